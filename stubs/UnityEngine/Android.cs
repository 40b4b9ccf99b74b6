// Stand-in for the Unity engine: the Android Java bridge (prints each call; throws off Android) and Handheld.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string name_;

        internal AndroidJavaObject(string name, bool check)
        {
            if (check && Application.platform != RuntimePlatform.Android) throw new Exception(GetType().Name + " is only available on Android");
            name_ = name;
        }
        public AndroidJavaObject(string className, params object[] args) : this(className, true) { Print("new " + className, args); }

        public void Call(string methodName, params object[] args)
        {
            Print(name_ + "." + methodName, args);
            // Runnables among the arguments run at once on the calling thread; Unity hands them to
            // Java instead.
            foreach (AndroidJavaRunnable r in args.OfType<AndroidJavaRunnable>()) r();
        }
        public T Call<T>(string methodName, params object[] args) { Print(name_ + "." + methodName, args); return Result<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { Debug.Log("[Android] " + name_ + "." + fieldName); return Result<T>(fieldName); }
        public void Dispose() { }

        T Result<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name_ + "." + member, false);
            // Calls give empty strings, default values or a named placeholder object, never values
            // from Java.
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }

        static void Print(string call, object[] args)
        {
            Debug.Log("[Android] " + call + "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject o ? o.name_ : a is Delegate ? "Runnable" : Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput, Hidden }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("[Handheld] PlayFullScreenMovie " + path + " " + controlMode);
            // Plays nothing and just returns true.
            return true;
        }
    }
}
