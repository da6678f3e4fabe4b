// Part of the Unity stand-in (UnityEngine): runs coroutines and Invoke timers in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal const int KindNextFrame = 0;
        internal const int KindSeconds = 1;
        internal const int KindCustom = 2;
        internal const int KindAsync = 3;
        internal const int KindCoroutine = 4;
        internal const int KindEndOfFrame = 5;
        internal const int KindFixed = 6;

        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal MethodInfo info;
            internal double time;
            internal float repeat;
            internal bool cancelled;
        }

        internal static void Clear()
        {
            foreach (Coroutine co in s_Running) co.m_Done = true;
            s_Running.Clear();
            s_Invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        // runs the coroutine until it waits or ends
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    // as in Unity, a nested routine that throws ends there and the routine that waits on it goes on; a
                    // coroutine the routine stopped before it threw (its object switched off) stays ended
                    Debug.LogException(e, co.m_Owner);
                    if (co.m_Done) return;
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                if (Wait(co, top.Current)) return;
            }
        }

        // records what the routine waits for; false when it goes on at once
        static bool Wait(Coroutine co, object y)
        {
            int frame = Time.frameCount;
            co.m_Wait = y;
            co.m_ReadyFrame = frame + 1;
            CustomYieldInstruction custom = y as CustomYieldInstruction;
            if (custom != null)
            {
                co.m_WaitKind = KindCustom;
                try { bool unused = custom.keepWaiting; }
                catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); }
                return true;
            }
            IEnumerator nested = y as IEnumerator;
            if (nested != null)
            {
                co.m_Stack.Push(nested);
                return false;
            }
            Coroutine other = y as Coroutine;
            if (other != null)
            {
                if (other.m_Done) return false;
                co.m_WaitKind = KindCoroutine;
                if (other.m_Waiters == null) other.m_Waiters = new List<Coroutine>();
                other.m_Waiters.Add(co);
                return true;
            }
            WaitForSeconds seconds = y as WaitForSeconds;
            if (seconds != null)
            {
                co.m_WaitKind = KindSeconds;
                co.m_WaitUntil = Player.s_Time + seconds.m_Seconds;
                return true;
            }
            if (y is AsyncOperation) { co.m_WaitKind = KindAsync; return true; }
            if (y is WaitForEndOfFrame)
            {
                co.m_WaitKind = KindEndOfFrame;
                if (Player.s_Phase >= 1 && Player.s_Phase < 3) co.m_ReadyFrame = frame;
                return true;
            }
            if (y is WaitForFixedUpdate)
            {
                co.m_WaitKind = KindFixed;
                if (Player.s_Phase == 1) co.m_ReadyFrame = frame;
                return true;
            }
            co.m_WaitKind = KindNextFrame;
            return true;
        }

        static void Finish(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_Stack.Clear();
            List<Coroutine> waiters = co.m_Waiters;
            co.m_Waiters = null;
            if (waiters == null) return;
            foreach (Coroutine w in waiters)
                if (!w.m_Done && w.m_Wait == co) Advance(w);
        }

        // resumes the coroutines whose wait is over; phase: KindNextFrame (after Update), KindEndOfFrame or KindFixed
        internal static void Run(int phase)
        {
            int frame = Time.frameCount;
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done || co.m_ReadyFrame > frame) continue;
                if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
                bool ready;
                int kind = co.m_WaitKind;
                if (phase == KindEndOfFrame || phase == KindFixed)
                {
                    if (kind != phase) continue;
                    ready = true;
                }
                else
                {
                    switch (kind)
                    {
                        case KindEndOfFrame:
                        case KindFixed:
                            continue;
                        case KindSeconds:
                            ready = Player.s_Time + 1E-6 >= co.m_WaitUntil;
                            break;
                        case KindCustom:
                            try { ready = !((CustomYieldInstruction)co.m_Wait).keepWaiting; }
                            catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); continue; }
                            break;
                        case KindAsync:
                            try { ready = ((AsyncOperation)co.m_Wait).isDone; }
                            catch (Exception e) { Debug.LogException(e, co.m_Owner); Finish(co); continue; }
                            break;
                        case KindCoroutine:
                            ready = ((Coroutine)co.m_Wait).m_Done;
                            break;
                        default:
                            ready = true;
                            break;
                    }
                }
                if (ready) Advance(co);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner && co.m_Routine == routine) Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null) return;
            if (routine.m_Owner == (object)owner) Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner && co.m_MethodName == methodName) Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (co.m_Owner == (object)owner) Finish(co);
        }

        // ---- Invoke / InvokeRepeating ----

        internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo m = Messages.Find(owner.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.method = methodName;
            e.info = m;
            e.time = Player.s_Time + Math.Max(0f, time);
            e.repeat = repeatRate;
            s_Invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.owner == (object)owner && (methodName == null || e.method == methodName)) e.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (!e.cancelled && e.owner == (object)owner && (methodName == null || e.method == methodName)) return true;
            return false;
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Player.s_Time + 1E-6 < e.time) continue;
                if (e.repeat > 0f) e.time += e.repeat;
                else e.cancelled = true;
                try { Messages.Invoke(e.info, e.owner, null); }
                catch (Exception ex) { Debug.LogException(ex, e.owner); }
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        internal static void OwnerGone(MonoBehaviour owner)
        {
            StopAll(owner);
            CancelInvoke(owner, null);
        }
    }
}
