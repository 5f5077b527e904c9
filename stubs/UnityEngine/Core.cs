// Stand-in for the Unity engine: the value types, input, physics, camera, time, maths, media and logging that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
    }

    /// <summary>
    /// Unity's Color also has an alpha channel, and its black has alpha 1; this stub keeps only r,
    /// g and b.
    /// </summary>
    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color black => new Color(0, 0, 0);
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which does
        /// not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Repeat(float t, float length) => t - MathF.Floor(t / length) * length;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so this stub never returns maxInclusive, unlike Unity, whose
        /// float Range can return either bound.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Evaluated straight between its keys, and held at the first and last key outside them.
    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public float Evaluate(float time)
        {
            int next = Array.FindIndex(keys, k => k.time >= time);
            if (next <= 0)
            {
                return next < 0 ? keys[keys.Length - 1].value : keys[0].value;
            }
            var a = keys[next - 1];
            return Mathf.Lerp(a.value, keys[next].value, (time - a.time) / (keys[next].time - a.time));
        }
    }

    public static class Input
    {
        internal static readonly HashSet<int> pressed = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => pressed.Contains(button);

        // The host presses a button: it is down in the next frame only.
        public static void PressMouseButton(int button) => pressed.Add(button);
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    // Plain: a screen point is the world point under it, and the camera looks along z.
    public class Camera : Component
    {
        /// <summary>
        /// The first camera found of any kind is used here, unlike Unity, where main is the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        public Ray ScreenPointToRay(Vector3 pos) => new Ray { origin = new Vector3(pos.x, pos.y, transform.position.z) };
    }

    public class BoxCollider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        // Hits the nearest active collider whose box lies under the ray, within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            var nearest = Object.FindObjectsOfType<BoxCollider>()
                .Where(c =>
                {
                    var p = c.transform.position;
                    return Math.Abs(p.x - ray.origin.x) <= c.size.x / 2 && Math.Abs(p.y - ray.origin.y) <= c.size.y / 2
                        && p.z >= ray.origin.z && p.z - ray.origin.z <= maxDistance;
                })
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            hitInfo = new RaycastHit { transform = nearest?.transform };
            return nearest != null;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        // Every clip played, kept for the host to show.
        public static readonly List<AudioClip> played = new List<AudioClip>();

        public AudioClip clip;

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Animation : Component
    {
        public string playing;

        public void Play(string animation) => playing = animation;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        // Raised when the game asks to quit: the host stops.
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }
}
