/*
 * Base contract for panels that follow a world object on screen; subclasses report owner
 * existence, whether to show, the world anchor point and their RectTransform.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
	public abstract class OverheadPanelAbstract : MonoBehaviour
	{
		public abstract bool existOwner { get; }
		public abstract bool dispEnable { get; }

		/// <summary>ワールド座標を返す</summary>
		public abstract Vector3 position3D { get; }
		public abstract bool lerpPosition { get; }
		public abstract RectTransform rectTransform { get; }

		public static readonly string PrefabPath = "UGUI/OverheadPanel/OverheadPanel";
	}
}
