// Stand-in for the Unity engine (UnityEngine.AndroidJavaClass, AndroidJavaObject): there is no Java VM here, so every call throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NoJava(className); }

        protected AndroidJavaObject() { }

        internal static Exception NoJava(string what) { return new InvalidOperationException("No Java VM: " + what); }

        public T Call<T>(string methodName, params object[] args) { throw NoJava(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoJava(methodName); }
        public T GetStatic<T>(string fieldName) { throw NoJava(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NoJava(className); }
    }
}
