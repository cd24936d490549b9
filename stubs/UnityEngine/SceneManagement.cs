// Stand-in for UnityEngine.SceneManagement: loading a scene destroys the objects of the current one and builds the
// next one as the host registered it (the build's scene list).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host: the scene of that name is built by <paramref name="build"/>.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string sceneName)
        {
            foreach (Transform root in PlayerLoop.roots.ToList()) Object.Destroy(root.gameObject);
            if (scenes.TryGetValue(sceneName, out Action build)) build();
            else Debug.LogError($"Scene '{sceneName}' is not in the build");
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
