// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject, and a
// part that can be enabled and disabled (OnEnable/OnDisable follow while its object is active).
// Also RequireComponent, which adds the named component first when a component is added.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            _gameObject.Collect(list, false);
            return list.ToArray();
        }

        /// <summary>This object's and its active children's components of the type.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        /// <summary>Unity 4's shortcut to the object's ParticleSystem.</summary>
        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }

        /// <summary>Unity 4's shortcuts to the object's Camera and Collider2D.</summary>
        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Collider2D collider2D
        {
            get { return GetComponent<Collider2D>(); }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value == enabledField) { return; }
                enabledField = value;
                if (awoken && !destroyed && gameObject.activeInHierarchy)
                {
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }
}
