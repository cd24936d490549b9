using UnityEngine;

namespace Vo
{
    /// <summary>The scene's T, made on a new GameObject on first use when there is none.</summary>
    public static class SingletonManager<T> where T : Component, new()
    {
        static T instance;

        public static T I
        {
            get
            {
                if (instance == null)
                    instance = Object.FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }
}
