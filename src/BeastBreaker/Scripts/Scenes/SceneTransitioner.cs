/*
 * Loads the HomeBase or Battle scene by name and hands the given objects to the loaded scene. The
 * handler is subscribed before the load, and on load it passes one SceneData to every
 * MonoBehaviour implementing ISceneDataReceiver. Each receiver picks what it needs by type with
 * GetData.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeastBreaker
{
    public interface ISceneDataReceiver
    {
        void OnReceivedData(SceneData data);
    }

    public class SceneData
    {
        readonly object[] data;

        public SceneData(params object[] data)
        {
            this.data = data;
        }

        public T GetData<T>()
        {
            // The first object of type T, or default when none is present. A second object of the
            // same type can't be reached.
            return data.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>Loads a scene and hands the data to every ISceneDataReceiver in it.</summary>
    public class SceneTransitioner
    {
        public enum SceneID { HomeBase, Battle }

        public static SceneTransitioner I { get; } = new SceneTransitioner();

        public void TransitionToScene(SceneID scene, params object[] data)
        {
            SceneData sceneData = new SceneData(data);
            void OnSceneLoaded(Scene loaded, LoadSceneMode mode)
            {
                // The handler removes itself first, so a later scene load doesn't deliver this
                // data again.
                SceneManager.sceneLoaded -= OnSceneLoaded;
                foreach (ISceneDataReceiver receiver in Object.FindObjectsOfType<MonoBehaviour>().OfType<ISceneDataReceiver>())
                    receiver.OnReceivedData(sceneData);
            }
            SceneManager.sceneLoaded += OnSceneLoaded;
            // The enum name is the scene name, so each SceneID must match a scene registered under
            // that name.
            SceneManager.LoadScene(scene.ToString());
        }
    }
}
