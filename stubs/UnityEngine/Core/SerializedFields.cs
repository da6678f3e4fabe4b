// Part of the Unity stand-in (UnityEngine): which fields Unity would serialize, and the copy of their values that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        internal static readonly Assembly StubAssembly = typeof(Object).Assembly;
        internal static readonly object Skip = new object();

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        // the game's serialized fields (public or [SerializeField], not [NonSerialized], not readonly);
        // for the stand-ins' own classes every instance field, as their state is what Unity would serialize
        internal static FieldInfo[] Of(Type type)
        {
            lock (s_Cache)
            {
                FieldInfo[] found;
                if (s_Cache.TryGetValue(type, out found)) return found;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    bool stub = t.Assembly == StubAssembly;
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        if (f.IsNotSerialized || f.FieldType.IsPointer || f.FieldType.IsByRef) continue;
                        if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                        list.Add(f);
                    }
                }
                found = list.ToArray();
                s_Cache[type] = found;
                return found;
            }
        }

        internal static bool IsFromGame(FieldInfo f) { return f.DeclaringType.Assembly != StubAssembly; }

        static bool IsFramework(Type t)
        {
            string a = t.Assembly.GetName().Name;
            return a == "mscorlib" || a == "netstandard" || a.StartsWith("System") || a.StartsWith("Microsoft") || a.StartsWith("Newtonsoft") || a.StartsWith("ICSharpCode");
        }

        internal static void Copy(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Of(type))
            {
                object v = Clone(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        // a copy of a serialized value: engine objects of the copied hierarchy map to their copies, others are shared;
        // arrays, lists and [Serializable] classes are copied; what Unity does not serialize is skipped
        internal static object Clone(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is AnimationCurve) return v;              // serialized by Unity (its keys); unchanged once made here
            if (v is Delegate) return Skip;
            if (v is Events.UnityEventBase)
            {
                // a new event: the persistent calls copied, the runtime listeners not
                object e = Activator.CreateInstance(t, true);
                Copy(v, e, typeof(Events.UnityEventBase), map, depth + 1);
                return e;
            }
            if (depth > 10) return Skip;
            if (t.IsValueType)
            {
                if (IsFramework(t) || !HasReferences(t)) return v;
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                Copy(v, copy, t, map, depth + 1);
                return copy;
            }
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return Skip;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = Clone(a.GetValue(i), map, depth + 1);
                    if (e != Skip) copy.SetValue(e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object e in src)
                {
                    object c = Clone(e, map, depth + 1);
                    copy.Add(c == Skip ? null : c);
                }
                return copy;
            }
            if (t.IsClass && !t.IsAbstract && !IsFramework(t) && t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
                Copy(v, copy, t, map, depth + 1);
                return copy;
            }
            return Skip;
        }

        static readonly Dictionary<Type, bool> s_HasRefs = new Dictionary<Type, bool>();

        static bool HasReferences(Type t)
        {
            lock (s_HasRefs)
            {
                bool r;
                if (s_HasRefs.TryGetValue(t, out r)) return r;
                s_HasRefs[t] = false;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = f.FieldType;
                    if (ft.IsPrimitive || ft.IsEnum || ft.IsPointer) continue;
                    if (!ft.IsValueType || HasReferences(ft)) { r = true; break; }
                }
                s_HasRefs[t] = r;
                return r;
            }
        }
    }
}
