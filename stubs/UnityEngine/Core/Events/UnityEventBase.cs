// Stand-in for Unity's UnityEventBase (UnityEngine.Events): the listener list of a UnityEvent: the calls set in the inspector
// (persistent: a method without arguments of a component of an object) and the runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

        // a call set in the inspector; a view writes them as "onClick": { "m_PersistentCalls": [ { "target": "#object",
        // "methodName": "Show" } ] }
        [Serializable]
        public class PersistentCall
        {
            public GameObject target;
            public string methodName;
        }

        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // the persistent calls, before the runtime listeners as in Unity: the method of that name of the target's first
        // component that has one (active or not)
        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                foreach (Component c in call.target.GetComponents<Component>())
                {
                    System.Reflection.MethodInfo m = c.GetType().GetMethod(call.methodName, Type.EmptyTypes);
                    if (m == null) continue;
                    m.Invoke(c, null);
                    break;
                }
            }
        }

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.RemoveAll(d => d.Equals(call));
        }

        // the listeners at the time of the call (a listener may add or remove others)
        protected Delegate[] Calls() { return m_Calls.ToArray(); }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }
}
