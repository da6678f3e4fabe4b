// Stand-in for Unity's Coroutine (UnityEngine): a running coroutine; yielding it waits until it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;              // the enumerator StartCoroutine was given
        internal string m_MethodName;                // when started by name
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;                      // what the routine yielded last
        internal int m_WaitKind;                     // Coroutines.Kind*
        internal double m_WaitUntil;                 // WaitForSeconds: Time.time to resume at
        internal int m_ReadyFrame;                   // first frame the wait may end
        internal List<Coroutine> m_Waiters;          // coroutines that yielded this one

        internal Coroutine() { }
    }
}
