// Part of the Unity stand-in (UnityEngine): the live objects, their activation (Awake, OnEnable, OnDisable) and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static partial class Player
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_DelayedDestroys = new List<KeyValuePair<Object, double>>();

        // while a scene is built, activation (Awake/OnEnable) waits here until all its roots exist
        static int s_DeferDepth;
        static readonly List<Behaviour> s_Deferred = new List<Behaviour>();

        internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }

        // scene objects not destroyed, in creation order
        internal static IEnumerable<GameObject> AllGameObjects()
        {
            for (int i = 0; i < s_GameObjects.Count; i++)
            {
                GameObject go = s_GameObjects[i];
                if (!go.m_Destroyed) yield return go;
            }
        }

        // scene objects active in hierarchy, in creation order
        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < s_GameObjects.Count; i++)
            {
                GameObject go = s_GameObjects[i];
                if (go.IsLive) yield return go;
            }
        }

        // the same, those of the loaded scenes before those kept over scene loads (the DontDestroyOnLoad scene comes last,
        // as in the hierarchy)
        internal static IEnumerable<GameObject> LiveGameObjectsScenesFirst()
        {
            foreach (GameObject go in LiveGameObjects())
                if (go.EffectiveScene != DontDestroyOnLoadScene) yield return go;
            foreach (GameObject go in LiveGameObjects())
                if (go.EffectiveScene == DontDestroyOnLoadScene) yield return go;
        }

        internal static IEnumerable<Object> FindLiveObjects(Type type, bool first)
        {
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in LiveGameObjects())
            {
                if (wantGo) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                    yield return c;
                }
            }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c;
            Component.s_Creating = go;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                Component.s_Creating = null;
            }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null) s_Behaviours.Add(b);
            return c;
        }

        // swaps the Transform of a GameObject for a RectTransform that keeps its place in the hierarchy
        internal static void MakeRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            if (old is RectTransform) return;
            RectTransform r = new RectTransform();
            r.m_GameObject = go;
            r.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = r;
            }
            r.m_Children.AddRange(old.m_Children);
            foreach (Transform c in old.m_Children) c.m_Parent = r;
            old.m_Children.Clear();
            r.CopyFrom(old);
            go.m_Components[go.m_Components.IndexOf(old)] = r;
            go.m_Transform = r;
            old.m_Destroyed = true;
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            int scene = t.m_GameObject.EffectiveScene;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            t.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(t);
            else t.m_GameObject.m_Scene = scene;
        }

        // ---- activation ----

        internal static void ActivateComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null) ActivateBehaviour(b);
        }

        static void ActivateBehaviour(Behaviour b)
        {
            if (b.m_Destroyed) return;
            if (s_DeferDepth > 0) { s_Deferred.Add(b); return; }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Call(b, Messages.Awake);
                if (b.m_Destroyed || !b.m_GameObject.IsLive) return;
            }
            if (b.m_Enabled && !b.m_EnableCalled)
            {
                b.m_EnableCalled = true;
                Messages.Call(b, Messages.OnEnable);
            }
        }

        // the object became active in hierarchy: Awake (first time) and OnEnable on it and its active children
        internal static void ActivateHierarchy(GameObject go)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.IsLive) return;
                if (c.m_GameObject == go) ActivateComponent(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_Parent == go.m_Transform && go.IsLive) ActivateHierarchy(child.m_GameObject);
        }

        // the object stopped being active in hierarchy: OnDisable, and its coroutines stop
        internal static void DeactivateHierarchy(GameObject go) { Deactivate(go, true); }

        static void Deactivate(GameObject go, bool top)
        {
            if (!top && !go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                if (b.m_EnableCalled)
                {
                    b.m_EnableCalled = false;
                    Messages.Call(b, Messages.OnDisable);
                }
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Deactivate(child.m_GameObject, false);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f) s_DelayedDestroys.Add(new KeyValuePair<Object, double>(obj, s_Time + t));
            else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        static void RunDestroys()
        {
            for (int i = 0; i < s_DelayedDestroys.Count; i++)
            {
                if (s_DelayedDestroys[i].Value > s_Time + 1E-6) continue;
                if (!s_DestroyQueue.Contains(s_DelayedDestroys[i].Key)) s_DestroyQueue.Add(s_DelayedDestroys[i].Key);
                s_DelayedDestroys.RemoveAt(i--);
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void Compact()
        {
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || obj.m_Destroying) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                MarkDestroying(go);
                if (go.IsLive) Deactivate(go, true);
                CallOnDestroy(go);
                if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                MarkDestroyed(go);
                return;
            }
            Component c = obj as Component;
            if (c is Transform && c.m_GameObject != null && !c.m_GameObject.m_Destroyed)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (c != null)
            {
                c.m_Destroying = true;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    if (b.m_EnableCalled)
                    {
                        b.m_EnableCalled = false;
                        Messages.Call(b, Messages.OnDisable);
                    }
                    if (b.m_Awoken) Messages.Call(b, Messages.OnDestroy);
                    MonoBehaviour mb = b as MonoBehaviour;
                    if (mb != null) Coroutines.OwnerGone(mb);
                }
                if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        static void MarkDestroying(GameObject go)
        {
            go.m_Destroying = true;
            foreach (Component c in go.m_Components) c.m_Destroying = true;
            foreach (Transform child in go.m_Transform.m_Children) MarkDestroying(child.m_GameObject);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.m_Destroyed) continue;
                if (b.m_Awoken) Messages.Call(b, Messages.OnDestroy);
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null) Coroutines.OwnerGone(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
        }
    }
}
