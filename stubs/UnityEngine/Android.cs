// Part of the Unity engine stand-in: AndroidJavaClass / AndroidJavaObject, routed by Java class name
// to the C# stand-ins of the Java side (stubs/Android, built into this assembly), and
// UnitySendMessage from that side, delivered at the start of the next frame.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly Type type;
        internal readonly object instance;

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.Instance, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, BindingFlags.Instance, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, BindingFlags.Static, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            var field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            }
            return Wrap<T>(field.GetValue(null));
        }

        object Invoke(string methodName, BindingFlags flags, object[] args)
        {
            // Overloads are told apart only by argument count, taking the first match, where Unity
            // builds the Java signature from the argument types.
            var method = type.GetMethods(flags | BindingFlags.Public).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
            }
            try
            {
                return method.Invoke(instance, args);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.ToString());
            }
        }

        static T Wrap<T>(object value)
        {
            // When T is AndroidJavaObject, a null result throws here, while Unity returns null.
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Resolve(className), null)
        {
        }

        static Type Resolve(string className)
        {
            var type = typeof(AndroidJavaClass).Assembly.GetType("Java." + className);
            if (type == null)
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    internal static class NativeBridge
    {
        static readonly ConcurrentQueue<string[]> queue = new ConcurrentQueue<string[]>();

        internal static void UnitySendMessage(string objectName, string methodName, string message)
        {
            queue.Enqueue(new[] { objectName, methodName, message });
        }

        // Delivers what the native side sent, at the start of a frame.
        internal static void Deliver()
        {
            string[] m;
            while (queue.TryDequeue(out m))
            {
                var go = GameObject.Find(m[0]);
                if (go == null)
                {
                    Debug.LogWarning("SendMessage: object " + m[0] + " not found!");
                }
                else
                {
                    go.SendMessage(m[1], m[2]);
                }
            }
        }
    }
}
