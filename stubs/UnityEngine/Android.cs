// A stand-in for the Unity engine: the Android Java bridge of a machine with no Java side. Every
// class is unknown: GetRawClass() is IntPtr.Zero, GetStatic and Call<T> give default(T), Call
// does nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public IntPtr GetRawClass() { return IntPtr.Zero; }

        public T GetStatic<T>(string fieldName) { return default(T); }

        public T Call<T>(string methodName, params object[] args) { return default(T); }

        public void Call(string methodName, params object[] args)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }
}
