// Stands in for the Unity engine's bridge to the phone's Android activity and its ad SDK: the
// UnityPlayer class gives one activity object that notes each call made on it for the host to
// read, runs handed runnables at once, and notes a toast's text when it is shown. Nothing answers
// but the host.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal string toastText;

        internal AndroidJavaObject(string className, string toastText)
        {
            this.className = className;
            this.toastText = toastText;
        }

        public void Call(string methodName, params object[] args)
        {
            if (this == UnityStandIn.Host.activity)
            {
                UnityStandIn.Host.ActivityCalls.Add((methodName, args));
            }
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable runnable)
            {
                runnable();
            }
            else if (methodName == "show" && toastText != null)
            {
                UnityStandIn.Host.Toasts.Add(toastText);
            }
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)UnityStandIn.Host.activity;
            }
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.widget.Toast" && methodName == "makeText")
            {
                return (T)(object)new AndroidJavaObject("android.widget.Toast", args[1]?.ToString());
            }
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null)
        {
        }
    }
}
