// Stand-in for UnityEngine.Object, the engine's base of every scene object: a name, a
// destroyed state that compares equal to null, Destroy at the end of the frame, Instantiate
// of a whole object with its children and its components' public fields, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) { return aNull && bNull; }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>Removes the object (or component) at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) { Engine.QueueDestroy(obj); }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) { go = ((Component)target).gameObject; }
            if (go != null) { go.transform.root.gameObject.dontDestroyOnLoad = true; }
        }

        /// <summary>
        /// Clones a GameObject or a component's GameObject with its children. Public fields are
        /// copied; references into the cloned hierarchy point at the clones.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            if ((object)source == null) { source = ((Component)(Object)original).gameObject; }

            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) { CopyFields(pair.Key, pair.Value, map); }
            }
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.SetActive(false);
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            Transform s = source.transform;
            if (s.GetType() != typeof(Transform)) { go.AddComponent(s.GetType()); }
            if (parent != null) { go.transform.SetParent(parent); }
            go.transform.localPosition = s.localPosition;
            go.transform.localRotation = s.localRotation;
            go.transform.localScale = s.localScale;
            map[s] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) { continue; }
                Component clone = go.AddComponent(c.GetType());
                if (c is Behaviour) { ((Behaviour)clone).enabledField = ((Behaviour)c).enabledField; }
                map[c] = clone;
            }
            foreach (Transform child in s.children.ToArray())
            {
                GameObject childCopy = CloneTree(child.gameObject, go.transform, map);
                childCopy.SetActive(child.gameObject.activeSelf);
            }
            return go;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Transform) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of the game's own scripts are never copied here, even with
                    // [SerializeField], while public fields marked [NonSerialized] are copied;
                    // Unity's Instantiate copies the first and leaves the second at its default.
                    if (!f.IsPublic && t.Assembly != typeof(Object).Assembly) { continue; }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null) { return map.TryGetValue(o, out Object m) ? m : o; }
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) { a.SetValue(Remap(a.GetValue(i), map), i); }
                return a;
            }
            // A dictionary's entries are copied into the clone here, while Unity does not
            // serialize dictionaries and leaves the clone's field as its initializer sets it.
            if (value is IDictionary)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in (IDictionary)value) { d[e.Key] = Remap(e.Value, map); }
                return d;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) { l.Add(Remap(item, map)); }
                return l;
            }
            // An instance of a plain serializable class comes back unchanged, so the clone shares
            // it with the original, while Unity gives the clone its own copy.
            return value;
        }
    }
}
