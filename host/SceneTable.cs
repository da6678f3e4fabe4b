using System;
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
			Parts.Linked(logo.AddComponent<GameLogoScene>());
			Parts.Linked(Root("AtlasResourcesLoader").AddComponent<AtlasResourcesLoader>());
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
			GameObject myPlayer = Child(system.transform, "MyPlayer", typeof(CharacterController), typeof(PlayerController), typeof(PlayerCamera), typeof(AudioListener));
			// the player's capsule as the code makes the other characters' (OPCManager.cs): its foot at the object's position
			CharacterController capsule = myPlayer.GetComponent<CharacterController>();
			capsule.height = 2.2f;
			capsule.slopeLimit = 89f;
			capsule.center = new Vector3(0f, 1.1f, 0f);
			// the player's camera work is off until a field's login turns it on (NetManager.StartLoginInternal), as the return to the title
			// turns it off (NetManager.LogoutInternal): the title, the character select and the creation keep their own cameras
			myPlayer.GetComponent<PlayerCamera>().enabled = false;
			Parts.Linked(Child(system.transform, "ShortCutManager").AddComponent<ShortCutManager>());
			Root("VoiceSoundManager");
			GameObject mainCamera = Root("Main Camera", typeof(Camera), typeof(AudioListener));
			mainCamera.tag = "MainCamera";
		}

		static void SceneTitle()
		{
			Root("SceneTitle", typeof(SceneTitle));
			// the title window, an NGUI panel under the scene's UI root; the buttons it looks up by name (the start button
			// is the one a click starts the game with; the menu button holds the menu label and opens the two menu lists;
			// the account button starts the inheritance; the shop, Facebook, icon and client buttons stand on the title;
			// the lists hold the tool menu's buttons, each with the label its list writes)
			GameObject window = Child(UIRootWithCamera(null).transform, "TitleWindow");
			GameObject menuButton = Child(window.transform, "MenuButton", typeof(BoxCollider));
			GameObject shopButton = LabelledButton(window.transform, "ShopButton");
			GameObject[] buttons = new GameObject[]
			{
				Child(window.transform, "GameStartButton", typeof(BoxCollider)),
				menuButton,
				Child(window.transform, "MenuListL", typeof(TitleMenuListExec)),
				Child(window.transform, "MenuListR", typeof(TitleMenuListExec)),
				Child(window.transform, "AccountButton", typeof(BoxCollider)),
				shopButton,
				Child(window.transform, "FacebookButton", typeof(BoxCollider)),
				Child(window.transform, "IconButton", typeof(BoxCollider)),
				Child(window.transform, "IrunaButton", typeof(BoxCollider)),
			};
			MenuList(buttons[2], "WebButton", "InformationButton", "InquiryButton", "SerialCodeButton", "FriendCodeButton");
			MenuList(buttons[3], "AffiliateButton", "ResourceDownloadButton", "DeleteCacheButton", "OptionButton");
			TitleWindowExec exec = window.AddComponent<TitleWindowExec>();
			Parts.Set(exec, "m_Buttons", buttons);
			Parts.Set(exec, "m_ShopButton", shopButton);
			Parts.Set(exec, "MenuLabel", Child(menuButton.transform, "Label", typeof(UILabel)).GetComponent<UILabel>());
			Parts.Set(exec, "MenuListL", Parts.Linked(buttons[2].GetComponent<TitleMenuListExec>()));
			Parts.Set(exec, "MenuListR", Parts.Linked(buttons[3].GetComponent<TitleMenuListExec>()));
			Parts.Linked(exec);
		}

		// a title menu list's buttons, in its order
		static void MenuList(GameObject list, params string[] names)
		{
			GameObject[] buttons = Array.ConvertAll(names, name => LabelledButton(list.transform, name));
			Parts.Set(list.GetComponent<TitleMenuListExec>(), "m_Buttons", buttons);
		}

		static GameObject LabelledButton(Transform parent, string name)
		{
			GameObject button = Child(parent, name, typeof(BoxCollider));
			Child(button.transform, "Label", typeof(UILabel));
			return button;
		}

		// the scene's own UI root holds the select window (CharacterSelectWindowManager.CreateWindow), which goes with the scene
		static void SceneCharaSelect()
		{
			Root("CharacterSelectWindowManager", typeof(CharacterSelectWindowManager));
			UIRootWithCamera(null);
		}

		// the scene's own UI root holds the creation window (CharacterCreateWindowManager.CreateWindow), which goes with the scene
		static void SceneCharaMaking()
		{
			Parts.Linked(Root("CharacterCreateWindowManager").AddComponent<CharacterCreateWindowManager>());
			UIRootWithCamera(null);
		}

		// the field's map comes from an asset bundle after the scene is loaded; the scene holds the camera that views it and
		// its own UI root, which holds the windows opened in the field: they go with the scene at a field's or channel's change
		static void SceneField()
		{
			Root("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
			UIRootWithCamera(null);
		}

		// ---- building ----

		static GameObject Root(string name, params Type[] components)
		{
			return new GameObject(name, components);
		}

		static GameObject Child(Transform parent, string name, params Type[] components)
		{
			return Parts.Part(parent.gameObject, name, components);
		}

		// "UI Root (2D)" with its UI camera
		static GameObject UIRootWithCamera(Transform parent)
		{
			GameObject root = parent == null ? Root("UI Root (2D)", typeof(UIRoot)) : Child(parent, "UI Root (2D)", typeof(UIRoot));
			Child(root.transform, "Camera", typeof(Camera), typeof(UICamera));
			return root;
		}
	}
}
