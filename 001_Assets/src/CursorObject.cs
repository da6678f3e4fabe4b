using UnityEngine;

/// <summary>
/// パッド操作でフォーカス中の UI を囲むカーソル
/// </summary>
public class CursorObject : MonoBehaviour
{
	private const string RESOURCE_PATH = "ui/Common/CursorObject";

	// 選択中の UI を囲む枠
	[SerializeField]
	private UISprite m_FocusSprite;

	// 選択中の UI を指す矢印
	[SerializeField]
	private GameObject m_ArrowObj;

	/// <summary>
	/// 矢印を表示するか
	/// </summary>
	public bool ArrowObj
	{
		set { m_ArrowObj.SetActive(value); }
	}

	public static CursorObject Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, RESOURCE_PATH, true).GetComponent<CursorObject>();
	}

	/// <summary>
	/// 枠の大きさを選択中の UI のワールドでの大きさに合わせる
	/// </summary>
	public void SetFocusSpriteSize(Vector2 size)
	{
		Vector3 scale = transform.lossyScale;
		m_FocusSprite.transform.localScale = new Vector3(size.x / scale.x, size.y / scale.y, 1f);
	}
}
