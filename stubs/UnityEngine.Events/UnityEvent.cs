// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent. Listeners wired by the
// host's builders (in place of the inspector) are persistent: Instantiate copies them, pointed at
// the clone. Listeners added at run time by AddListener are not copied, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [NonSerialized] protected List<Delegate> runtime = new List<Delegate>();
        protected List<Delegate> persistent = new List<Delegate>();

        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(d => (Delegate)remap(d)).ToList();
            return copy;
        }

        protected IEnumerable<Delegate> Calls() { return persistent.Concat(runtime).ToList(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }

        public void RemoveListener(UnityAction call) { runtime.RemoveAll(d => d.Equals(call)); }

        /// <summary>The host's wiring of a listener, as the inspector does (kept by Instantiate).</summary>
        public void AddPersistentListener(UnityAction call) { persistent.Add(call); }

        public void Invoke() { foreach (UnityAction d in Calls()) d(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { runtime.Add(call); }

        /// <summary>The host's wiring of a listener, as the inspector does (kept by Instantiate).</summary>
        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }

        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Calls()) d(arg0); }
    }
}
