// Stand-in for UnityEngine.Events: the one-argument UnityEvent (uGUI's Toggle.onValueChanged)
// and its UnityAction; Invoke calls the listeners in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners) { call(arg0); }
        }
    }
}
