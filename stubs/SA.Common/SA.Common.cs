// Stand-in for the plug-ins' common code (SA.Common): the component singleton and the result model.
using UnityEngine;

namespace SA.Common.Pattern
{
    // Instance finds the component in the scene, else creates it on a new GameObject kept across
    // scenes.
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        instance = go.AddComponent<T>();
                        DontDestroyOnLoad(go);
                    }
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public bool IsSucceeded { get; private set; }
    }
}
