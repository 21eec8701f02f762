// Stand-in for Unity's UnityEvent (UnityEngine.Events): listener lists; Instantiate points listeners on the copied objects at the copies.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> calls = new List<Delegate>();

        protected void Add(Delegate call) => calls.Add(call);
        /// <summary>
        /// List.Remove drops only the first equal delegate, whereas Unity's RemoveListener removes
        /// every runtime listener with the same target and method.
        /// </summary>
        protected void Remove(Delegate call) => calls.Remove(call);
        protected Delegate[] Calls => calls.ToArray();

        /// <summary>A copy whose listeners on objects the map knows are bound to the mapped objects.</summary>
        internal UnityEventBase CopyFor(Func<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = new List<Delegate>();
            foreach (Delegate call in calls)
            {
                object target = map(call.Target);
                copy.calls.Add(target == call.Target ? call : Delegate.CreateDelegate(call.GetType(), target, call.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (Delegate call in Calls) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls) ((UnityAction<T0>)call)(arg0);
        }
    }
}
