// Stand-in for the Unity engine: the UI, Events and SceneManagement members that the scripts call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        // How each scene is built, registered by the host in place of Unity's scene files.
        public static readonly Dictionary<string, UnityAction> builders = new Dictionary<string, UnityAction>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Builds the scene at once, inside this call, unlike Unity, which finishes the load in the
        /// next frame; an unregistered name throws here, where Unity logs an error.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var old in GameObject.live.Where(g => g.transform.parent is null && !g.kept).ToArray())
            {
                old.Destroy();
            }
            Engine.building = true;
            builders[sceneName]();
            Engine.building = false;
            foreach (var root in GameObject.live.Where(g => g.transform.parent is null).ToArray())
            {
                Engine.Wake(root);
            }
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}
