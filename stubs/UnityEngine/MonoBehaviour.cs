// Part of the Unity engine stand-in: MonoBehaviour (messages found by name whatever their access),
// coroutines and their yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enableCalled;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Awake on the first activation, then OnEnable when enabled.
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
            }
            if (enabledFlag && !enableCalled && !destroyed && go.activeInHierarchy)
            {
                enableCalled = true;
                Messages.Call(this, "OnEnable");
            }
        }

        internal void Sleep()
        {
            if (enableCalled)
            {
                enableCalled = false;
                Messages.Call(this, "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.Where(c => c.methodName == methodName).ToArray())
            {
                Coroutines.Finish(co);
            }
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Scene.invokes.Add(new Scene.PendingInvoke { owner = this, method = methodName, time = Time.time + time });
        }

        public void CancelInvoke()
        {
            Scene.invokes.RemoveAll(i => i.owner == this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The coroutine runner waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = methodName, routine = routine };
            owner.coroutines.Add(co);
            all.Add(co);
            Step(co);
            return co;
        }

        internal static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
            all.Remove(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in owner.coroutines.ToArray())
            {
                Finish(co);
            }
        }

        // Resumes every coroutine whose wait is over (after Update).
        internal static void Run()
        {
            foreach (var co in all.ToArray())
            {
                bool ready;
                try
                {
                    ready = !co.done && Time.frameCount > co.waitFrame && (co.wait is WaitForSeconds ? Time.time >= co.resumeAt
                        : co.wait is CustomYieldInstruction c ? !c.keepWaiting : !(co.wait is Coroutine k) || k.done);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    Finish(co);
                    continue;
                }
                if (ready)
                {
                    Step(co);
                }
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                object y;
                try
                {
                    if (!co.routine.MoveNext())
                    {
                        Finish(co);
                        return;
                    }
                    y = co.routine.Current;
                    if (y is CustomYieldInstruction c && !c.keepWaiting)
                    {
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    Finish(co);
                    return;
                }
                if (co.done || y is Coroutine inner && inner.done)
                {
                    continue;
                }
                // A yielded value that is not a WaitForSeconds, a CustomYieldInstruction or a
                // Coroutine, a plain IEnumerator included, only holds the routine until the next
                // frame, whereas Unity first runs a yielded IEnumerator to its end as a nested
                // coroutine.
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    co.resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }
    }

    // Finds a script's message methods by name, whatever their access, and calls them; an exception
    // thrown by a script is logged and the caller goes on.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            MethodInfo found;
            if (!cache.TryGetValue((type, name, argCount), out found))
            {
                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
                }
                cache[(type, name, argCount)] = found;
            }
            return found;
        }

        internal static bool Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name, 0);
            if (m != null)
            {
                // A message method that returns IEnumerator is only invoked here, so its iterator
                // body never runs, whereas Unity runs a Start declared that way as a coroutine.
                Invoke(mb, m, null);
            }
            return m != null;
        }

        // Calls name(value) if the script has it with one parameter of a fitting type, else name().
        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            var m = Find(mb.GetType(), name, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(mb, m, new[] { value });
                return true;
            }
            return Call(mb, name);
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }
    }
}
