// Stand-in for UnityEngine.Animator: no animation runs here; it keeps the parameters the
// scripts set (bool, int, float, trigger) and answers them back (unset ones read false or 0).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        private T Get<T>(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) ? (T)value : default(T);
        }

        public bool GetBool(string name) { return Get<bool>(name); }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }
}
