using System;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the prefabs on the start path hold that the code finds by name or by type, in their plainest form. A prefab
	/// with no file is a blank placeholder; here it gets those children and components, with nothing drawn.
	/// </summary>
	public static class PrefabTable
	{
		public static void Register()
		{
			// the base avatar: its animation, the bones FieldPlayerController.SetAvatar looks up and the body's renderer
			Prefab("avatar/base/cm_0001_base", p =>
			{
				p.AddComponent<Animation>();
				Child(p, "Hips", typeof(SkinnedMeshRenderer));
				Child(p, "RightWeapon");
				Child(p, "LeftWeapon");
			});
		}

		static void Prefab(string path, Action<GameObject> fill)
		{
			fill(Resources.Load<GameObject>(path));
		}

		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			go.transform.SetParent(parent.transform, false);
			return go;
		}
	}
}
