// Stand-in for the mobile plug-ins' common parts (SA.Common): the scene singleton pattern and the
// result type that their callbacks hand back.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        private static T instance;

        /// <summary>The scene's one, found or made on an object of its own.</summary>
        public static T Instance
        {
            get
            {
                if ((Object)instance == null)
                    instance = FindObjectOfType<T>();
                if ((Object)instance == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public readonly string Message;

        public Error(string message) => Message = message;
    }

    public class Result
    {
        public readonly Error Error;

        public Result() { }

        public Result(Error error) => Error = error;

        public bool IsSucceeded => Error == null;
    }
}

namespace SA.Android.App
{
    public class AndroidActivityResult { }
}

namespace SA.Android.Content
{
}
