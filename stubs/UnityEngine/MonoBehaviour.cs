// Stand-in for the Unity engine: MonoBehaviour and the player loop that the host steps one frame at a time.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        // The scripts' Awake, Start and Update are private: Unity finds them by name.
        internal void Call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public static class Engine
    {
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float time;
        internal static bool building;

        // Awake once, when a behaviour's object is first active in the hierarchy after its scene is built.
        internal static void Wake(GameObject gameObject)
        {
            if (building || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (gameObject.activeInHierarchy && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
            foreach (var child in gameObject.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        // One frame: Start for the newly running behaviours, Update for those still active, then the Invokes that are due.
        // Behaviours switched on during the frame wait for the next one.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            var running = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.awoken).ToArray();
            foreach (var behaviour in running.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in running.Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }
            foreach (var due in invokes.Where(i => i.time <= time).ToArray())
            {
                invokes.Remove(due);
                if (!due.target.destroyed)
                {
                    due.target.Call(due.method);
                }
            }
            Input.pressed.Clear();
        }
    }
}
