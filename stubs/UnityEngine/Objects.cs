// Stand-in for the Unity engine's objects and components: not the engine, only the members that
// src/, the example and the tests use. Objects live in the running scene (Engine.objects).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool IsDestroyed => destroyed;

        /// <summary>As in the engine, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.IsDestroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame, with the object's children.</summary>
        public static void Destroy(GameObject obj) => Engine.destroyQueue.Add(obj);

        /// <summary>Clones a GameObject (a prefab is an inactive one) and its components into the scene, active.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.transform.localScale = original.transform.localScale;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)component.MemberwiseClone();
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                clone.components.Add(copy);
            }
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Adding a RectTransform replaces the object's Transform, as for a UI object.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform replacement)
            {
                components.Remove(transform);
                transform = replacement;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool IsDestroyed => gameObject.IsDestroyed;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>Calls the method, public or not, on each MonoBehaviour of this object and of its parents.</summary>
        public void SendMessageUpwards(string methodName, object value = null)
        {
            for (var level = transform; level != null; level = level.parent)
            {
                foreach (var behaviour in level.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    behaviour.Call(methodName, value == null ? new object[0] : new[] { value });
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string method, params object[] args)
        {
            var found = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            found?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    /// <summary>
    /// position is in the world. A child keeps its place relative to its parent and is mirrored by
    /// the parent's scale; setting parent keeps the world position.
    /// </summary>
    public class Transform : Component
    {
        Vector3 localPosition;
        Transform parentTransform;

        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 right => rotation * Vector3.right;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                var offset = value - parent.position;
                var scale = parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                parentTransform = value;
                position = world;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
