// Stand-in for UnityEngine.AndroidJavaObject: a Java object, here a C# object of the type with the
// Java class's full name (the phone stand-in in stubs/Plugins/Android), reached by reflection.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
        internal readonly Type javaType;
        internal readonly object instance;

        internal AndroidJavaObject(Type type, object instance)
        {
            javaType = type;
            this.instance = instance;
        }

        internal static Type FindClass(string className)
        {
            Type type = EngineHost.FindType(className.Replace('/', '.'));
            // Failures here throw a plain Exception carrying the Java error text, where Unity
            // throws AndroidJavaException, so a catch for that type will not catch them.
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(BindingFlags.Instance, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(Invoke(BindingFlags.Instance, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(Read(BindingFlags.Static, fieldName));
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose releases the underlying Java reference.
        /// </summary>
        public void Dispose()
        {
        }

        object Target(BindingFlags scope)
        {
            if (scope == BindingFlags.Instance && instance == null)
                throw new Exception("java.lang.NullPointerException: no object of " + javaType.FullName);
            return scope == BindingFlags.Instance ? instance : null;
        }

        object Invoke(BindingFlags scope, string methodName, object[] args)
        {
            object[] plain = Unwrap(args ?? new object[0]);
            for (Type t = javaType; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(scope | Any | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    object[] converted = Match(m.GetParameters(), plain);
                    if (converted == null) continue;
                    try
                    {
                        return m.Invoke(Target(scope), converted);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            throw new Exception("java.lang.NoSuchMethodError: " + javaType.FullName + "." + methodName);
        }

        object Read(BindingFlags scope, string fieldName)
        {
            FieldInfo f = javaType.GetField(fieldName, scope | Any | BindingFlags.FlattenHierarchy);
            if (f != null) return f.GetValue(Target(scope));
            // The fallback to a C# property has no counterpart in Unity, where GetStatic reads
            // only a Java static field.
            PropertyInfo p = javaType.GetProperty(fieldName, scope | Any | BindingFlags.FlattenHierarchy);
            if (p != null) return p.GetValue(Target(scope), null);
            throw new Exception("java.lang.NoSuchFieldError: " + javaType.FullName + "." + fieldName);
        }

        static object[] Unwrap(object[] args)
        {
            object[] plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject j = args[i] as AndroidJavaObject;
                plain[i] = j != null ? j.instance : args[i];
            }
            return plain;
        }

        static object[] Match(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return null;
            object[] converted = new object[args.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type want = ps[i].ParameterType;
                object a = args[i];
                if (a == null)
                {
                    if (want.IsValueType) return null;
                }
                else if (!want.IsInstanceOfType(a))
                {
                    if (!want.IsPrimitive || !(a is IConvertible)) return null;
                    a = Convert.ChangeType(a, want);
                }
                converted[i] = a;
            }
            return converted;
        }

        static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            if (value == null) return default(T);
            if (value is T) return (T)value;
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
