// Stand-in for the Unity engine (UnityEngine.AndroidJavaClass, AndroidJavaObject): the device's Java VM answers plainly: a call for an object
// gives a stand-in object, Settings.Secure's getString(..., "android_id") gives SystemInfo's device id, any other value its default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }
        public void Dispose() { }

        T Answer<T>(string member, object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
            if (typeof(T) == typeof(string) && member == "getString" && Array.IndexOf(args, "android_id") >= 0) return (T)(object)SystemInfo.deviceUniqueIdentifier;
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
