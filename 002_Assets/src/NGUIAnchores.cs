/*
 * Loads the anchor prefab under a given parent and exposes its bottom-left and center anchors; on
 * Awake it renames the root and points the child UIAnchors at UICamera.mainCamera.
 */
using UnityEngine;

public class NGUIAnchores : MonoBehaviour {
	[SerializeField]
	private UIAnchor m_anchor_bottom_left;	// 画面左下アンカー
	[SerializeField]
	private UIAnchor m_anchor_center;		// 画面中央アンカー

	/// <summary>
	/// 生成
	/// </summary>
	public static NGUIAnchores Create( Transform parent ) {
		const string path = "ui/MainUI/NGUIAnchores";
		var obj = Resources.Load<GameObject>( path );
		return GameObject.Instantiate( obj, parent ).GetComponent<NGUIAnchores>();
	}

	public UIAnchor anchor_bottom_left {
		get { return m_anchor_bottom_left; }
	}
	public UIAnchor anchor_center {
		get { return m_anchor_center; }
	}

	public void Awake() {
		this.name = "StaticUI Root (2D)";
		// By default this finds only active anchors, on this object and its children.
		var anchors = GetComponentsInChildren<UIAnchor>();
		for ( int i = anchors.Length -1; i >= 0; i-- ) {
			anchors[i].uiCamera = UICamera.mainCamera;
		}
	}
}
