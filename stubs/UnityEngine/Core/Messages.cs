// Part of the Unity stand-in (UnityEngine): finds and calls script messages (Awake, Update, SendMessage targets...) by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal const string Awake = "Awake";
        internal const string OnEnable = "OnEnable";
        internal const string Start = "Start";
        internal const string FixedUpdate = "FixedUpdate";
        internal const string Update = "Update";
        internal const string LateUpdate = "LateUpdate";
        internal const string OnDisable = "OnDisable";
        internal const string OnDestroy = "OnDestroy";

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // the methods of that name a script type declares or inherits (most derived first), below the engine's base classes
        static MethodInfo[] All(Type type, string name)
        {
            lock (s_Cache)
            {
                Dictionary<string, MethodInfo[]> byName;
                if (!s_Cache.TryGetValue(type, out byName)) s_Cache[type] = byName = new Dictionary<string, MethodInfo[]>();
                MethodInfo[] found;
                if (byName.TryGetValue(name, out found)) return found;
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(Declared))
                        if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
                found = list.ToArray();
                byName[name] = found;
                return found;
            }
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_NoArgs = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            if (argCount == 0)
            {
                lock (s_NoArgs)
                {
                    Dictionary<string, MethodInfo> byName;
                    if (!s_NoArgs.TryGetValue(type, out byName)) s_NoArgs[type] = byName = new Dictionary<string, MethodInfo>();
                    MethodInfo found;
                    if (!byName.TryGetValue(name, out found)) byName[name] = found = FindIn(type, name, 0);
                    return found;
                }
            }
            return FindIn(type, name, argCount);
        }

        static MethodInfo FindIn(Type type, string name, int argCount)
        {
            foreach (MethodInfo m in All(type, name))
                if (m.GetParameters().Length == argCount) return m;
            return null;
        }

        internal static bool Has(Behaviour b, string name) { return Find(b.GetType(), name, 0) != null; }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // calls a message without arguments; an exception is logged
        internal static void Call(Behaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name, 0);
            if (m == null) return;
            try
            {
                object r = Invoke(m, b, null);
                IEnumerator routine = r as IEnumerator;
                MonoBehaviour mb = b as MonoBehaviour;
                if (routine != null && mb != null && name == Start) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e, b);
            }
        }

        // calls a message with one argument, or without it when the script's method takes none
        internal static void CallWithOptionalArg(Behaviour b, string name, object arg)
        {
            MethodInfo m = Find(b.GetType(), name, 1);
            MethodInfo m0 = m == null ? Find(b.GetType(), name, 0) : null;
            if (m == null && m0 == null) return;
            try { if (m != null) Invoke(m, b, new[] { arg }); else Invoke(m0, b, null); }
            catch (Exception e) { Debug.LogException(e, b); }
        }

        // SendMessage on one object: every behaviour with a matching method; true when one received it
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.m_Destroyed) continue;
                MethodInfo m = null;
                object[] args = null;
                foreach (MethodInfo cand in All(b.GetType(), name))
                {
                    ParameterInfo[] ps = cand.GetParameters();
                    if (ps.Length == 0 && (value == null || m == null)) { m = cand; args = null; if (value == null) break; }
                    else if (ps.Length == 1)
                    {
                        object arg;
                        if (Fits(value, ps[0].ParameterType, out arg)) { m = cand; args = new[] { arg }; if (value != null) break; }
                    }
                }
                if (m == null) continue;
                received = true;
                try { Invoke(m, b, args); }
                catch (Exception e) { Debug.LogException(e, b); }
            }
            return received;
        }

        static bool Fits(object value, Type type, out object arg)
        {
            arg = value;
            if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value)) return true;
            if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
            {
                try
                {
                    arg = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
                    return true;
                }
                catch (Exception) { }
            }
            return false;
        }
    }
}
