// Stands in for the Unity engine: the Android bridge (AndroidJavaObject, AndroidJavaClass), calling the Java-side stand-ins by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Wraps an object of a Java-side stand-in: a C# type whose full name is the Java class name.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly Type type;
        private readonly object target;

        internal AndroidJavaObject(Type type, object target)
        {
            this.type = type;
            this.target = target;
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, false, args);

        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(methodName, false, args));

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, true, args);

        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(methodName, true, args));

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            if (type.GetField(fieldName, flags) is FieldInfo field)
            {
                return Result<T>(field.GetValue(null));
            }
            if (type.GetProperty(fieldName, flags) is PropertyInfo property)
            {
                return Result<T>(property.GetValue(null));
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }

        // Assembly.GetType, not Type.GetType: the class may live in any loaded assembly.
        internal static Type FindClass(string className) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(className)).FirstOrDefault(found => found != null)
            ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);

        private object Invoke(string methodName, bool isStatic, object[] args)
        {
            object[] values = args.Select(arg => arg is AndroidJavaObject wrapped ? wrapped.target : arg).ToArray();
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo method = type.GetMethods(flags).FirstOrDefault(candidate => candidate.Name == methodName && Accepts(candidate.GetParameters(), values))
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            // An exception thrown by the called method passes through unchanged, unlike Unity,
            // which turns a Java exception into AndroidJavaException.
            return method.Invoke(isStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, values, null);
        }

        private static bool Accepts(ParameterInfo[] parameters, object[] values) =>
            parameters.Length == values.Length
            && parameters.Zip(values).All(pair => pair.Second == null ? !pair.First.ParameterType.IsValueType : pair.First.ParameterType.IsInstanceOfType(pair.Second));

        private static T Result<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)(value == null ? null : new AndroidJavaObject(value.GetType(), value));
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
