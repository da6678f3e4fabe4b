// Part of the Unity stand-in (UnityEngine): the player loop that the host and the tests drive (Step, RunFrames, RunUntil, scenes, Reset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Player
    {
        // ---- time ----
        internal static int s_Frame;
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_Realtime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = -1f;

        // 0 outside a frame; 1 scene loads, Start, FixedUpdate; 2 Update, coroutines, LateUpdate; 3 end of frame; 4 destroys
        internal static int s_Phase;
        static bool s_InStep;

        static readonly List<string> s_OpenedUrls = new List<string>();

        // the length of one frame in seconds; Time advances by it (times Time.timeScale) on every Step
        public static float FixedStep { get; set; } = 1f / 30f;

        // set when the game called Application.Quit (the process is not ended)
        public static bool QuitRequested { get; internal set; }

        // the addresses the game asked Application.OpenURL to open (nothing is opened)
        public static IReadOnlyList<string> OpenedUrls { get { return s_OpenedUrls; } }

        // raised at the start of each frame (after Time advanced) and at its end (after the destroys)
        public static event Action FrameStarted;
        public static event Action FrameEnded;

        // raised by Reset after the engine state is cleared, so other stand-ins can clear theirs
        public static event Action Resetting;

        // raised for every Debug.LogError / LogException (the message text)
        public static event Action<string> ErrorLogged;

        internal static void RecordUrl(string url) { s_OpenedUrls.Add(url); }

        internal static void RaiseError(string message)
        {
            Action<string> h = ErrorLogged;
            if (h != null) h(message);
        }

        // runs one frame: pending scene loads, Start, FixedUpdate, Update, coroutines and Invoke, LateUpdate, end of frame, destroys
        public static void Step()
        {
            if (s_InStep) throw new InvalidOperationException("Player.Step was called from inside a frame.");
            s_InStep = true;
            try
            {
                float dt = FixedStep;
                s_Frame++;
                s_UnscaledDeltaTime = dt;
                s_UnscaledTime += dt;
                s_Realtime += dt;
                s_DeltaTime = dt * s_TimeScale;
                s_Time += s_DeltaTime;
                s_Phase = 1;
                Raise(FrameStarted);
                RunSceneLoads();
                RunStarts();
                RunMessage(Messages.FixedUpdate);
                Coroutines.Run(Coroutines.KindFixed);
                s_Phase = 2;
                RunMessage(Messages.Update);
                Coroutines.RunInvokes();
                Coroutines.Run(Coroutines.KindNextFrame);
                RunMessage(Messages.LateUpdate);
                s_Phase = 3;
                Coroutines.Run(Coroutines.KindEndOfFrame);
                s_Phase = 4;
                RunDestroys();
                Compact();
                PlayerPrefs.Flush();
                Raise(FrameEnded);
            }
            finally
            {
                s_Phase = 0;
                s_InStep = false;
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        // steps frames until cond() is true (checked before each frame); false when maxSeconds of frame time passed first
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            double end = s_UnscaledTime + maxSeconds;
            while (true)
            {
                if (cond()) return true;
                if (s_UnscaledTime >= end - 1E-6) return false;
                Step();
            }
        }

        // destroys every object (with OnDisable/OnDestroy), forgets the scene table and loaded scenes, zeroes time and queues
        public static void Reset()
        {
            if (s_InStep) throw new InvalidOperationException("Player.Reset was called from inside a frame.");
            // (again for the objects an OnDisable/OnDestroy made meanwhile, e.g. a singleton asked for while its users go)
            for (int pass = 0; pass < 10 && s_GameObjects.Exists(go => !go.m_Destroyed && go.m_Transform.m_Parent == null); pass++)
                foreach (GameObject go in s_GameObjects.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            s_DelayedDestroys.Clear();
            s_Deferred.Clear();
            s_DeferDepth = 0;
            Coroutines.Clear();
            ResetScenes();
            Resources.ResetCache();
            s_Frame = 0;
            s_Time = s_UnscaledTime = s_Realtime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = -1f;
            FixedStep = 1f / 30f;
            QuitRequested = false;
            Application.ResetLanguage();
            s_OpenedUrls.Clear();
            Raise(Resetting);
        }

        static void Raise(Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.m_Awoken || b.m_Destroyed || !b.m_Enabled || !b.m_GameObject.IsLive) continue;
                b.m_Started = true;
                Messages.Call(b, Messages.Start);
            }
        }

        static void RunMessage(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || b.m_Destroyed || !b.m_Enabled || !Messages.Has(b, message) || !b.m_GameObject.IsLive) continue;
                Messages.Call(b, message);
            }
        }
    }
}
