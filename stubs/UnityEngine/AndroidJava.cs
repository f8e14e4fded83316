// Stand-in for the engine's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy): there is no Java here, so calls return defaults and a Java object result is a blank object.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { }

        public T Call<T>(string methodName, params object[] args) { return Default<T>(); }

        public T Get<T>(string fieldName) { return Default<T>(); }

        /// <summary>A Java object result is a blank object of no class; anything else is its type's default.</summary>
        internal static T Default<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T);
        }

        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args) { return Default<T>(); }

        public T GetStatic<T>(string fieldName) { return Default<T>(); }
    }

    /// <summary>A C# object that Java would call back by name; no Java calls it here.</summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
