// Part of the Unity stand-in (UnityEngine): prefab views, the plain stand-in for prefabs that Resources.Load reads.
// Resources/<path>.prefab.json lists only what the code needs of a prefab. An object: "name" (the root's defaults to the
// file's), "active" (default true), "layer" (number or name), "tag", "components" {type (full or simple class name; "Transform"/"RectTransform"
// for the transform): {serialized field or settable property: value}}, "children" [objects]. Values: numbers, strings,
// bools, enums by name, structs as number arrays (Vector3 [x,y,z], Color [r,g,b(,a)]) or objects, arrays/lists as arrays;
// an engine object is "#" (the root), "#child/path" (from the root; a component field takes that object's component) or
// "res:<path>" (Resources.Load); null keeps a field null. The rest follows the placeholder rule. Not live: Instantiate wakes the copy. Example:
//   { "components": { "HelloWindow": { "m_Title": "#Title", "m_Speed": 2.5, "m_Mode": "Fast", "m_Icon": "res:ui/Icon" } },
//     "children": [
//       { "name": "Title", "components": { "UILabel": { "text": "Hello" } } },
//       { "name": "OKButton", "active": false, "layer": 5,
//         "components": { "Transform": { "localPosition": [0, -80, 0] }, "BoxCollider": { "size": [200, 60, 1] } } } ] }
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PrefabViews
    {
        internal const string Extension = ".prefab.json";

        static Dictionary<string, Type> s_FullNames;
        static Dictionary<string, List<Type>> s_Names;
        static int s_AssemblyCount;

        internal static GameObject Load(string file)
        {
            JObject json;
            try { json = JObject.Parse(File.ReadAllText(file)); }
            catch (Exception e) { throw new FormatException(file + ": " + e.Message, e); }
            string name = Path.GetFileName(file);
            name = name.Substring(0, name.Length - Extension.Length);

            // the objects and their components first, then the members (references may point anywhere in the view),
            // then the placeholder rule for the rest
            List<KeyValuePair<Component, JObject>> members = new List<KeyValuePair<Component, JObject>>();
            List<GameObject> objects = new List<GameObject>();
            GameObject root = Create(json, name, null, file, members, objects);
            foreach (KeyValuePair<Component, JObject> m in members)
                foreach (JProperty p in m.Value.Properties())
                    SetMember(m.Key, p.Name, p.Value, root, file + ": " + PathOf(m.Key.m_GameObject) + ": " + m.Key.GetType().Name);
            foreach (GameObject go in objects) go.m_IsPlaceholder = go.m_IsView = true;
            foreach (GameObject go in objects)
                foreach (Component c in go.m_Components.ToArray())
                    if (!(c is Transform)) Placeholders.FillMissing(c, NullMembers(members, c));
            return root;
        }

        static GameObject Create(JObject json, string name, GameObject parent, string file, List<KeyValuePair<Component, JObject>> members, List<GameObject> objects)
        {
            GameObject go = new GameObject((string)json["name"] ?? name, false, true);
            objects.Add(go);
            if (parent != null) Player.Reparent(go.m_Transform, parent.m_Transform);
            string where = file + ": " + PathOf(go);
            JToken v;
            if ((v = json["active"]) != null) go.m_ActiveSelf = (bool)v;
            if ((v = json["layer"]) != null) go.layer = v.Type == JTokenType.String ? LayerMask.NameToLayer((string)v) : (int)v;
            if ((v = json["tag"]) != null) go.tag = (string)v;
            JObject components = json["components"] as JObject;
            if (components != null)
            {
                foreach (JProperty p in components.Properties())
                {
                    Type type = FindType(p.Name, where);
                    Component c = null;
                    foreach (Component has in go.m_Components)
                        if (has.GetType() == type) c = has;
                    if (c == null) c = go.AddComponent(type);
                    if (c == null) throw new FormatException(where + ": cannot add " + p.Name);
                    JObject values = p.Value as JObject;
                    if (values != null) members.Add(new KeyValuePair<Component, JObject>(c, values));
                }
            }
            JArray children = json["children"] as JArray;
            if (children != null)
                foreach (JToken child in children) Create((JObject)child, "GameObject", go, file, members, objects);
            return go;
        }

        static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.m_Transform.m_Parent; t != null; t = t.m_Parent) path = t.m_GameObject.name + "/" + path;
            return path;
        }

        // a component class by full name, else by simple name (one of that name, or the one without a namespace)
        static Type FindType(string name, string where)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_FullNames == null || (!s_FullNames.ContainsKey(name) && !s_Names.ContainsKey(name) && assemblies.Length != s_AssemblyCount))
            {
                Dictionary<string, Type> full = new Dictionary<string, Type>();
                Dictionary<string, List<Type>> simple = new Dictionary<string, List<Type>>();
                foreach (Assembly a in assemblies)
                {
                    if (a.IsDynamic) continue;
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                    {
                        if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
                        full[t.FullName] = t;
                        List<Type> list;
                        if (!simple.TryGetValue(t.Name, out list)) simple[t.Name] = list = new List<Type>();
                        list.Add(t);
                    }
                }
                s_FullNames = full;
                s_Names = simple;
                s_AssemblyCount = assemblies.Length;
            }
            Type found;
            if (s_FullNames.TryGetValue(name, out found)) return found;
            List<Type> named;
            if (s_Names.TryGetValue(name, out named))
            {
                if (named.Count == 1) return named[0];
                List<Type> global = named.FindAll(t => t.Namespace == null);
                if (global.Count == 1) return global[0];
                throw new FormatException(where + ": the component name " + name + " is ambiguous (" + string.Join(", ", named.ConvertAll(t => t.FullName)) + ")");
            }
            throw new FormatException(where + ": no component class " + name);
        }

        // a serialized field (as Unity would write it), else a settable property
        // the members a view sets to null: they stay null (a field the code assigns itself, e.g. to a window it creates)
        static List<string> NullMembers(List<KeyValuePair<Component, JObject>> members, Component c)
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<Component, JObject> m in members)
                if (m.Key == c)
                    foreach (JProperty p in m.Value.Properties())
                        if (p.Value.Type == JTokenType.Null) names.Add(p.Name);
            return names;
        }

        static void SetMember(object target, string name, JToken value, GameObject root, string where)
        {
            Type type = target.GetType();
            foreach (FieldInfo f in SerializedFields.Of(type))
            {
                if (f.Name != name) continue;
                f.SetValue(target, Convert(value, f.FieldType, root, where + "." + name));
                return;
            }
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (p == null || !p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                p.SetValue(target, Convert(value, p.PropertyType, root, where + "." + name));
                return;
            }
            throw new FormatException(where + ": " + type.FullName + " has no serialized field or settable property " + name);
        }

        static object Convert(JToken value, Type type, GameObject root, string where)
        {
            if (value.Type == JTokenType.Null) return null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (typeof(Object).IsAssignableFrom(type)) return Reference((string)value, type, root, where);
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return value.ToObject(type);
                if (type.IsArray && type.GetArrayRank() == 1)
                {
                    JArray items = (JArray)value;
                    Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(Convert(items[i], type.GetElementType(), root, where + "[" + i + "]"), i);
                    return array;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    JArray items = (JArray)value;
                    IList list = (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < items.Count; i++) list.Add(Convert(items[i], type.GetGenericArguments()[0], root, where + "[" + i + "]"));
                    return list;
                }
                if (value is JArray) return FromNumbers((JArray)value, type);
                if (value is JObject)
                {
                    object o = Activator.CreateInstance(type, true);
                    foreach (JProperty p in ((JObject)value).Properties()) SetMember(o, p.Name, p.Value, root, where);
                    return o;
                }
            }
            catch (FormatException) { throw; }
            catch (Exception e) { throw new FormatException(where + ": " + e.Message, e); }
            throw new FormatException(where + ": cannot make a " + type.Name + " of " + value.ToString(Newtonsoft.Json.Formatting.None));
        }

        // a struct from its numbers: its constructor taking that many numbers (Color [r,g,b] has alpha 1), else its fields in order
        static object FromNumbers(JArray items, Type type)
        {
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length != items.Count || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive)) continue;
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) args[i] = items[i].ToObject(ps[i].ParameterType);
                return c.Invoke(args);
            }
            object o = Activator.CreateInstance(type, true);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            if (items.Count > fields.Length) throw new FormatException("a " + type.Name + " has " + fields.Length + " fields");
            for (int i = 0; i < items.Count; i++) fields[i].SetValue(o, items[i].ToObject(fields[i].FieldType));
            return o;
        }

        static Object Reference(string reference, Type type, GameObject root, string where)
        {
            if (reference.StartsWith("res:")) return Resources.Load(reference.Substring(4), type);
            if (!reference.StartsWith("#")) throw new FormatException(where + ": a reference is \"#child/path\" or \"res:path\", not " + reference);
            Transform t = reference.Length == 1 ? root.m_Transform : root.m_Transform.Find(reference.Substring(1));
            if (t == null) throw new FormatException(where + ": no object " + reference);
            GameObject go = t.m_GameObject;
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            if (!typeof(Component).IsAssignableFrom(type)) throw new FormatException(where + ": a " + type.Name + " is not an object of the view");
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            if (c == null) throw new FormatException(where + ": " + reference + " has no " + type.Name);
            return c;
        }
    }
}
