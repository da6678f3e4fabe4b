// Part of the Unity stand-in (UnityEngine): blank prefabs for missing art; GetComponent<T> on one adds T with its serialized object fields filled by blank children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 4;

        // a blank prefab: not in a scene (no callbacks until it is instantiated)
        internal static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name, true, true);
            go.m_IsPlaceholder = true;
            return go;
        }

        // adds a missing component to a placeholder: first its null serialized GameObject/Component fields (not those
        // the Inspector hides) get blank children named after the fields (with that component; not again for a type being filled), arrays and lists
        // become empty, an AnimationCurve an empty curve (as Unity deserializes one), [Serializable] classes and structs
        // of the game get the same inside; then Awake/OnEnable
        internal static Component AddFilled(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform))
            {
                Player.MakeRectTransform(go);
                return go.m_Transform;
            }
            List<Component> created = new List<Component>();
            Component c = Build(go, type, created, 0, new HashSet<Type>());
            if (go.IsLive)
                foreach (Component added in created)
                    if (!added.m_Destroyed && added.m_GameObject.IsLive) Player.ActivateComponent(added);
            return c;
        }

        static Component Build(GameObject go, Type type, List<Component> created, int depth, HashSet<Type> path)
        {
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent r = (RequireComponent)a;
                foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (req == null || req == type || req.IsAbstract || req.IsInterface || Has(go, req)) continue;
                    if (req == typeof(RectTransform)) Player.MakeRectTransform(go);
                    else if (req != typeof(Transform)) Build(go, req, created, MaxDepth, path);
                }
            }
            Component c = Player.CreateComponent(go, type);
            created.Add(c);
            if (depth >= MaxDepth) return c;
            Fill(c, created, depth, path);
            return c;
        }

        // a component of a prefab view (PrefabViews): its null serialized object fields get blank children as above
        internal static void FillMissing(Component c, ICollection<string> keepNull)
        {
            Type type = c.GetType();
            Fill(c.m_GameObject, c, type, new List<Component>(), 0, new HashSet<Type> { type }, 0, keepNull);
        }

        static void Fill(Component c, List<Component> created, int depth, HashSet<Type> path)
        {
            Type type = c.GetType();
            path.Add(type);
            Fill(c.m_GameObject, c, type, created, depth, path, 0);
            path.Remove(type);
        }

        // the serialized fields of a component, or of a [Serializable] class or struct of the game inside it (Unity
        // never leaves those null: their own fields are filled the same way)
        static void Fill(GameObject go, object target, Type type, List<Component> created, int depth, HashSet<Type> path, int nest, ICollection<string> keepNull = null)
        {
            foreach (FieldInfo f in SerializedFields.Of(type))
            {
                Type ft = f.FieldType;
                if (!SerializedFields.IsFromGame(f) || path.Contains(ft) || (keepNull != null && keepNull.Contains(f.Name))) continue;
                object v = f.GetValue(target);
                if (nest < 3 && IsSerializableData(ft))
                {
                    if (v == null)
                    {
                        try { v = Activator.CreateInstance(ft, true); }
                        catch (MissingMethodException) { continue; }
                    }
                    Fill(go, v, ft, created, depth, path, nest + 1);
                    f.SetValue(target, v);
                    continue;
                }
                if (v != null) continue;
                // a link the Inspector hides was never made in the editor: it stays null (the code sets it)
                if ((ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && f.IsDefined(typeof(HideInInspector), true)) continue;
                if (ft == typeof(GameObject))
                    f.SetValue(target, Child(go, f.Name));
                else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                    f.SetValue(target, Child(go, f.Name).m_Transform);
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                    f.SetValue(target, Build(Child(go, f.Name), ft, created, depth + 1, path));
                else if (ft.IsArray && ft.GetArrayRank() == 1)
                    f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(ft));
                else if (ft == typeof(AnimationCurve))
                    f.SetValue(target, new AnimationCurve());
            }
        }

        static bool IsSerializableData(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.Assembly != SerializedFields.StubAssembly && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && !t.Assembly.GetName().Name.StartsWith("System") && t.Assembly.GetName().Name != "mscorlib";
        }

        static bool Has(GameObject go, Type type)
        {
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c)) return true;
            return false;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, true, parent.m_Transform.root.m_GameObject.m_IsAsset);
            child.m_IsPlaceholder = true;
            child.m_Scene = parent.EffectiveScene;
            Player.Reparent(child.m_Transform, parent.m_Transform);
            return child;
        }
    }
}
