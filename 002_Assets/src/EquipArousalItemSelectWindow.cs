/*
 * Holds inspector-assigned text labels for the material selection window; the class declares only
 * these label fields, with no methods of its own.
 */
using UnityEngine;

/// <summary>
/// 素材選択ウィンドウ
/// </summary>
public class EquipArousalItemSelectWindow : MonoBehaviour
{
	/// <summary>
	/// StringTable
	/// </summary>
	[SerializeField]
	private UILabel m_LeftTileLabel;
	[SerializeField]
	private UILabel m_RightTileLabel;
	[SerializeField]
	private UILabel m_ItemList;
	[SerializeField]
	private UILabel m_SelectItem;
	[SerializeField]
	private UILabel m_SelectItemInfoLebel;
	[SerializeField]
	private UILabel m_LeftButtonLabel;
	[SerializeField]
	private UILabel m_RightButtonLabel;
}
