// Stand-in for the Unity engine's events.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _Listeners.Add(call);
        }

        /// <summary>
        /// Calls only listeners added with AddListener, while Unity's UnityEvent also invokes the
        /// persistent calls set in the Inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction listener in _Listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _Listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
