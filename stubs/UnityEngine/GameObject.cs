// Stand-in for UnityEngine.GameObject: a named object with a Transform and its components in
// the order they were added, a layer and a tag, and its own and its hierarchy's active state.
// Activating it wakes its behaviours (Awake, OnEnable); deactivating sends OnDisable and stops
// their coroutines.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        /// <summary>A prefab held by the host: outside the scene, never active in it.</summary>
        internal bool isAsset;
        private bool _activeSelf = true;
        private Transform _transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            Engine.Register(this);
            foreach (Type t in components) { AddComponent(t); }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || destroyed) { return false; }
                Transform parent = _transform.parent;
                if (parent != null) { return parent.gameObject.activeInHierarchy; }
                return !isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf) { return; }
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) { Engine.ActiveChanged(this, !was); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type) == null) { AddComponent(req.m_Type); }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A RectTransform takes the place of the plain Transform, as on a UI object.
                if (type.IsInstanceOfType(_transform)) { return _transform; }
                Transform old = _transform;
                _transform = (Transform)Activator.CreateInstance(type);
                _transform.TakeOver(old);
                components[0] = _transform;
                _transform.gameObject = this;
                return _transform;
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (activeInHierarchy) { Engine.Wake(c); }
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) { return c; }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal void Collect<T>(List<T> into, bool children)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T) { into.Add((T)(object)c); }
            }
            if (!children) { return; }
            foreach (Transform child in _transform.children)
            {
                child.gameObject.Collect(into, true);
            }
        }

        /// <summary>Unity 4's shortcuts to the object's AudioSource, Collider2D and Renderer.</summary>
        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Collider2D collider2D
        {
            get { return GetComponent<Collider2D>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>A cube: an object with a MeshRenderer (nothing is drawn here).</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            return new GameObject(type.ToString(), typeof(MeshRenderer));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, true);
            if (!includeInactive) { list.RemoveAll(c => !((Component)(object)c).gameObject.activeInHierarchy); }
            return list.ToArray();
        }
    }
}
