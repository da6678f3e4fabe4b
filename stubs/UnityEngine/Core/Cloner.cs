// Part of the Unity stand-in (UnityEngine): Instantiate, a deep copy of a hierarchy and its components' serialized fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).m_GameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, map, pairs);
            root.m_ActiveSelf = false;   // no callbacks until the copy is complete
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                Behaviour sb = p.Key as Behaviour;
                if (sb != null) ((Behaviour)p.Value).m_Enabled = sb.m_Enabled;
                ISerializationCallbackReceiver r = p.Key as ISerializationCallbackReceiver;
                if (r != null) r.OnBeforeSerialize();
                SerializedFields.Copy(p.Key, p.Value, p.Key.GetType(), map, 0);
                r = p.Value as ISerializationCallbackReceiver;
                if (r != null) r.OnAfterDeserialize();
            }
            root.name = src.name + "(Clone)";

            Transform rt = root.m_Transform, st = src.m_Transform;
            if (parent != null) Player.Reparent(rt, parent);
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent == null || worldSpace)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
            }

            root.m_ActiveSelf = src.m_ActiveSelf;
            if (root.IsLive) Player.ActivateHierarchy(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            Transform st = src.m_Transform;
            GameObject go = new GameObject(src.name, st is RectTransform, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_IsPlaceholder = src.m_IsPlaceholder;
            go.m_IsView = src.m_IsView;
            map[src] = go;
            Transform t = go.m_Transform;
            map[st] = t;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform) ((RectTransform)t).CopyRect((RectTransform)st);
            else t.m_LocalPosition = st.m_LocalPosition;
            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = Player.CreateComponent(go, c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.m_Children.ToArray())
            {
                GameObject cg = CopyTree(child.m_GameObject, map, pairs);
                Player.Reparent(cg.m_Transform, t);
            }
            return go;
        }
    }
}
