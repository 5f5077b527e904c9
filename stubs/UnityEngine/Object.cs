// Stand-in for the Unity engine: objects, components and transforms, with only the members that the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject is accepted here and a Component fails the cast, unlike Unity, which
        /// keeps that component's whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
        /// <summary>
        /// A Component fails the cast here, whereas Unity's DestroyImmediate removes just that
        /// component.
        /// </summary>
        public static void DestroyImmediate(Object obj) => ((GameObject)obj).Destroy();

        // The components of the active objects, in the order their objects were made.
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Engine.Wake(this);
            }
        }

        internal void Destroy()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Destroy();
            }
            transform.parent = null;
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            live.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get => parentTransform;
            // Keeps localPosition as it is, so the object moves with its new parent, unlike Unity,
            // which changes the local values to keep the world position.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // Plain: a parent moves its children but does not turn them.
        public Vector3 position => parent is null ? localPosition : parent.position + localPosition;

        // The local up axis turned as Unity turns it: about z, then x, then y.
        public Vector3 up
        {
            get
            {
                var a = localEulerAngles * (MathF.PI / 180.0f);
                float x = -MathF.Sin(a.z), y = MathF.Cos(a.z) * MathF.Cos(a.x), z = MathF.Cos(a.z) * MathF.Sin(a.x);
                return new Vector3(x * MathF.Cos(a.y) + z * MathF.Sin(a.y), y, z * MathF.Cos(a.y) - x * MathF.Sin(a.y));
            }
        }
    }
}
