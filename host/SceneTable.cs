using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The scenes of the build, in the part of Unity's scene files: each builds the objects and components its scene holds.
	/// The engine runs their Awake once the whole scene exists, in the order they were added.
	/// </summary>
	public static class SceneTable
	{
		public static void Register()
		{
			Player.RegisterScene("SceneStart", SceneStartScene);
			Player.RegisterScene("SceneGameLogo", SceneGameLogo);
			Player.RegisterScene("SceneInitGameSystem", SceneInitGameSystem);
			Player.RegisterScene("SceneTitle", SceneTitle);
			Player.RegisterScene("SceneCharaSelect", SceneCharaSelect);
			Player.RegisterScene("SceneCharaMaking", SceneCharaMaking);
			Player.RegisterScene("SceneField", SceneField);
		}

		static void SceneStartScene()
		{
			Root("SceneStart", typeof(SceneStart));
		}

		static void SceneGameLogo()
		{
			GameObject logo = Root("GameLogoScene");
			Serialized(logo.AddComponent<GameLogoScene>());
			Serialized(Root("AtlasResourcesLoader").AddComponent<AtlasResourcesLoader>());
			UIRootWithCamera(null);
		}

		static void SceneInitGameSystem()
		{
			// SoundManager and UIFocusManager (with its PadController) wake before GameSystem, whose SceneManager and
			// UIManager use them
			Root("SoundManager", typeof(AudioSource), typeof(SoundManager));
			Root("UIFocusManager", typeof(UIFocusManager));
			GameObject system = Root("GameSystem", typeof(GameSystem), typeof(TargetCameraWork));
			UIRootWithCamera(system.transform);
			GameObject myPlayer = Child(system.transform, "MyPlayer", typeof(CharacterController), typeof(PlayerController), typeof(PlayerCamera));
			Serialized(Root("ShortCutManager").AddComponent<ShortCutManager>());
			Root("VoiceSoundManager");
			GameObject mainCamera = Root("Main Camera", typeof(Camera), typeof(AudioListener));
			mainCamera.tag = "MainCamera";
		}

		static void SceneTitle()
		{
			GameObject title = Root("SceneTitle", typeof(SceneTitle));
			GameObject window = Root("TitleWindow");
			// the buttons the title looks up by name; the start button is the one a click starts the game with
			GameObject[] buttons = new GameObject[]
			{
				Child(window.transform, "GameStartButton", typeof(BoxCollider)),
				Child(window.transform, "MenuListL", typeof(TitleMenuListExec)),
				Child(window.transform, "MenuListR", typeof(TitleMenuListExec)),
			};
			TitleWindowExec exec = window.AddComponent<TitleWindowExec>();
			Set(exec, "m_Buttons", buttons);
			Set(exec, "MenuListL", buttons[1].GetComponent<TitleMenuListExec>());
			Set(exec, "MenuListR", buttons[2].GetComponent<TitleMenuListExec>());
			Serialized(exec);
		}

		static void SceneCharaSelect()
		{
			Root("CharacterSelectWindowManager", typeof(CharacterSelectWindowManager));
		}

		static void SceneCharaMaking()
		{
			Serialized(Root("CharacterCreateWindowManager").AddComponent<CharacterCreateWindowManager>());
		}

		// the field's map comes from an asset bundle after the scene is loaded
		static void SceneField()
		{
		}

		// ---- building ----

		static GameObject Root(string name, params Type[] components)
		{
			return new GameObject(name, components);
		}

		static GameObject Child(Transform parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			go.transform.SetParent(parent, false);
			return go;
		}

		// "UI Root (2D)" with its UI camera
		static GameObject UIRootWithCamera(Transform parent)
		{
			GameObject root = parent == null ? Root("UI Root (2D)", typeof(UIRoot)) : Child(parent, "UI Root (2D)", typeof(UIRoot));
			Child(root.transform, "Camera", typeof(Camera), typeof(UICamera));
			return root;
		}

		static void Set(Component c, string field, object value)
		{
			FieldInfo f = FindField(c.GetType(), field);
			f.SetValue(c, value);
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(type.Name, name);
		}

		// the scene file's links: each serialized object field still empty gets a child named after the field holding
		// that component; arrays and lists get no elements
		static void Serialized(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly == typeof(SceneStart).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(GameObject))
						f.SetValue(c, Child(c.transform, f.Name));
					else if (ft == typeof(Transform))
						f.SetValue(c, Child(c.transform, f.Name).transform);
					else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
						f.SetValue(c, Child(c.transform, f.Name).AddComponent(ft));
					else if (ft.IsArray && ft.GetArrayRank() == 1 && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
		}
	}
}
