// Stand-in for UnityEngine.AndroidJavaObject (a Java object through JNI): there is no Java here,
// so making one and calling its methods print the call.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        [NonSerialized] readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            SdkLog.Call("new AndroidJavaObject", new object[] { className }.Concat(args).ToArray());
        }

        public void Call(string methodName, params object[] args)
        {
            SdkLog.Call("AndroidJavaObject(\"" + className + "\").Call", new object[] { methodName }.Concat(args).ToArray());
        }

        public void Dispose() { }
    }
}
