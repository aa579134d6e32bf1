// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, Transform.
// A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override string ToString() => name;

        public static Object Instantiate(Object original) => Clone.Of(original);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Clone.Of(original);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            t.localPosition = position;
            t.localRotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // The delay t is ignored, so the object goes at the end of the current step; Unity
            // waits t seconds.
            if (obj != null) Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component).gameObject;
            // Marks the root of the object's tree. Unity only warns for an object that is not a
            // root, and keeps nothing.
            go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) =>
            Host.InScene().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, inScene, persistent;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && transform.root.gameObject.inScene;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            inScene = !Host.building;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!InScene) return;
            if (!was && activeInHierarchy) Host.Enable(this);
            else if (was && !activeInHierarchy) Host.Disable(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (InScene && activeInHierarchy && c is MonoBehaviour mb) Host.Wake(mb);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when it is inactive; Unity returns a
            // component only from an active GameObject.
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// Matches the whole name only; Unity also reads a name containing / as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.InScene().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        /// <summary>Calls the named method on every script of this object, as Unity's SendMessage.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) c.Message(methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public Collider collider => gameObject.GetComponent<Collider>();
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                // Local position, rotation and scale are kept, so the world pose moves with the
                // new parent; Unity's parent setter keeps the world pose instead.
                _parent = value;
                value?.children.Add(this);
            }
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void DetachChildren()
        {
            foreach (var c in children.ToList()) c.parent = null;
        }

        public Quaternion rotation => _parent == null ? localRotation : _parent.rotation * localRotation;

        public Vector3 position
        {
            // Parent scale is left out; Unity's world position also applies each parent's scale.
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var look = Quaternion.LookRotation(worldPosition - position);
            localRotation = _parent == null ? look : Quaternion.Inverse(_parent.rotation) * look;
        }

        public void Translate(Vector3 translation) => localPosition += localRotation * translation;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
