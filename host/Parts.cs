using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Building the objects of scenes and prefabs, in the part of Unity's scene and prefab files: named children with
	/// their components, and the links of serialized fields.
	/// </summary>
	public static class Parts
	{
		// the child of that name, made with those components when there is none (its components wake as the parent's
		// would: at once in a live object, after the whole scene during a scene load, never in a prefab)
		public static GameObject Part(GameObject parent, string name, params Type[] components)
		{
			Transform found = parent.transform.Find(name);
			if (found != null) return found.gameObject;
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			foreach (Type type in components) go.AddComponent(type);
			return go;
		}

		public static void Set(object target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		// the links of the file: each serialized object field still empty gets a child named after the field holding that
		// component; arrays and lists get no elements; [Serializable] classes and structs of the game get the same inside
		public static T Linked<T>(T c) where T : Component
		{
			Fill(c.gameObject, c, c.GetType(), 0);
			return c;
		}

		static void Fill(GameObject owner, object target, Type type, int nest)
		{
			for (Type t = type; t != null && t.Assembly == typeof(SceneStart).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(target);
					if (nest < 3 && ft.Assembly == typeof(SceneStart).Assembly && !ft.IsEnum && !typeof(UnityEngine.Object).IsAssignableFrom(ft)
						&& ft.IsDefined(typeof(SerializableAttribute), false))
					{
						if (v == null) v = Activator.CreateInstance(ft, true);
						Fill(owner, v, ft, nest + 1);
						f.SetValue(target, v);
						continue;
					}
					if (v != null) continue;
					if (ft == typeof(GameObject))
						f.SetValue(target, Part(owner, f.Name));
					else if (ft == typeof(Transform))
						f.SetValue(target, Part(owner, f.Name).transform);
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
						f.SetValue(target, Part(owner, f.Name, ft).GetComponent(ft));
					else if (ft.IsArray && ft.GetArrayRank() == 1)
						f.SetValue(target, System.Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(target, Activator.CreateInstance(ft));
				}
			}
		}
	}
}
