// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no Android here, so calls do nothing and return defaults.

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        /// <summary>
        /// Gives default(T) in this stub; Unity calls the Java method.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
