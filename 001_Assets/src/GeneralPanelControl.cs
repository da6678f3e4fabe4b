using System;
using UnityEngine;

/// <summary>
/// 子のクリックをそのままハンドラに渡すパネル（プレハブ化する前の汎用 UI 用）
/// </summary>
public class GeneralPanelControl : UiPanelControl
{
	/// <summary>
	/// クリック時に呼ぶ（パネル, クリックされた子）
	/// </summary>
	[HideInInspector]
	public Action<GameObject, GameObject> onClickAction;

	public override void OnChildClick(GameObject component)
	{
		if (onClickAction != null)
		{
			onClickAction(gameObject, component);
		}
	}
}
