using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the prefabs on the start path hold that the code finds by name or by type, in their plainest form. A prefab
	/// with no file is a blank placeholder; here it gets those children and components, with nothing drawn. A window whose
	/// parts are found through its serialized fields is filled first (its fields get children named after them), then the
	/// parts the code finds by name are added or moved under the names the code looks for.
	/// </summary>
	public static class PrefabTable
	{
		public static void Register()
		{
			// the base avatar: its animation, the bones FieldPlayerController.SetAvatar looks up and the body's renderer
			Prefab("avatar/base/cm_0001_base", p =>
			{
				p.AddComponent<Animation>();
				Parts.Part(p, "Hips", typeof(SkinnedMeshRenderer));
				Parts.Part(p, "RightWeapon");
				Parts.Part(p, "LeftWeapon");
			});

			// the title's BGM: a source holding its clip (a blank one, of that name)
			Prefab("bgm/Prefab/001_BGM_TITLE", p => p.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("bgm/001_BGM_TITLE"));

			// the map behind character select and creation, with its camera (the main camera of those scenes)
			Prefab("CharaSelectMap/CharaSelectMap", p =>
			{
				GameObject camera = Parts.Part(p, "CS0001_Main_Camera", typeof(Camera), typeof(AudioListener));
				camera.tag = "MainCamera";
			});

			// character creation: the model stand, the main window's buttons (each the parent of its label, as the window
			// finds them) and its page control, the name input
			Prefab("ui/CharacterCreateWindow/CharacterCreateModelShow", p => Parts.Part(p, "CharacterModel", typeof(CharacterSelectPlayer)));
			Prefab("ui/CharacterCreateWindow/CharacterCreateMainWindow", p =>
			{
				p.GetComponent<CharacterCreateMainWindow>();
				Parts.Under(p, "completeButtonLabel", "CompleteButton");
				Parts.Under(p, "cancelButtonLabel", "BackButton");
				Parts.Under(p, "hairButtonLabel", "HairButton");
				Parts.Under(p, "faceButtonLabel", "FaceButton");
				Parts.Under(p, "skinButtonLabel", "SkinButton");
				Parts.Under(p, "hairColorButtonLabel", "HairColorButton");
				GameObject pages = p.transform.Find("barPageCtrl").gameObject;
				Parts.Part(pages, "LeftButton", typeof(BoxCollider));
				Parts.Part(pages, "PageInput", typeof(UIInput));
				Parts.Part(pages, "RightButton", typeof(BoxCollider));
			});
			Prefab("ui/CharacterCreateWindow/NameInputWindow", p =>
			{
				p.GetComponent<NameInputWindow>();
				Parts.Part(p, "OKButton", typeof(BoxCollider));
				Parts.Part(p, "CancelButton", typeof(BoxCollider));
			});

			// the main UI: the chat menu holds a cell for each fixed chat message
			Prefab("UGUI/MainUI/MainUI", p =>
			{
				p.GetComponent<UGUI.MainUI>();
				UGUI.ChatMenuPanel chat = p.GetComponentInChildren<UGUI.ChatMenuPanel>(true);
				Parts.Array<UGUI.FixedChatCell>(chat, "_fixedChatCells", FixedChatManager.FixedChatMax);
			});

			// the NGUI dialogs the windows add YesNoWindow / OKWindow to, with the parts those find by name
			foreach (string path in new[] { "ui/PlayerTower/EditTowerMember/YesNoWindow", "ui/JobWindow/YesNoWindow" })
				Prefab(path, p =>
				{
					Dialog(p);
					Parts.Part(Parts.Part(p, "YesButton", typeof(BoxCollider)), "Label", typeof(UILabel));
					Parts.Part(Parts.Part(p, "NoButton", typeof(BoxCollider)), "Label", typeof(UILabel));
				});
			Prefab("ui/PlayerTower/EditTowerMember/OKWindow", p =>
			{
				Dialog(p);
				Parts.Part(Parts.Part(p, "OKButton", typeof(BoxCollider)), "Label", typeof(UILabel));
			});
		}

		// title, message and the modal back of an NGUI dialog
		static void Dialog(GameObject p)
		{
			Parts.Part(p, "TitleLabel", typeof(UILabel));
			Parts.Part(p, "Message", typeof(UILabel));
			Parts.Part(Parts.Part(p, "Back"), "Collider", typeof(BoxCollider));
		}

		static void Prefab(string path, Action<GameObject> fill)
		{
			fill(Resources.Load<GameObject>(path));
		}
	}
}
