// Part of the Unity engine stand-in: 2D physics as data only (nothing is simulated). Contacts come
// from outside (the start's touch/untouch, or a test) through Physics2DContacts.
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public float gravityScale { get; set; } = 1;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // What the next physics step would add to a dynamic body's velocity (mass 1).
        public void AddForce(Vector2 force)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity = velocity + force * Time.fixedDeltaTime;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

    }

    internal static class Physics2DContacts
    {
        // A contact between body and other begins (or ends): a trigger gives OnTriggerEnter2D/Exit2D,
        // else OnCollisionEnter2D/Exit2D, to the behaviours of both objects, as in Unity. Returns
        // false when other has no enabled collider.
        public static bool Contact(GameObject body, GameObject other, bool begin)
        {
            var otherCollider = other.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled);
            var bodyCollider = body.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled);
            if (otherCollider == null)
            {
                return false;
            }
            if (otherCollider.isTrigger || bodyCollider != null && bodyCollider.isTrigger)
            {
                var message = begin ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                Deliver(body, message, otherCollider);
                Deliver(other, message, bodyCollider);
            }
            else
            {
                var message = begin ? "OnCollisionEnter2D" : "OnCollisionExit2D";
                Deliver(body, message, new Collision2D { collider = otherCollider });
                Deliver(other, message, bodyCollider == null ? null : new Collision2D { collider = bodyCollider });
            }
            return true;
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            if (arg == null)
            {
                return;
            }
            foreach (var mb in go.GetComponents<MonoBehaviour>())
            {
                if (!mb.destroyed)
                {
                    Messages.Send(mb, message, arg);
                }
            }
        }
    }
}
