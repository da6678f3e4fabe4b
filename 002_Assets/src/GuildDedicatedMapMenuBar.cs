/*
 * A selectable dungeon entry in a map menu. It holds a field number, dungeon name, DP cost and
 * transfer ID, and shows the name and cost in labels when those labels are assigned. Selecting the
 * entry changes the background sprite and tint. A click passes this entry's GameObject to the
 * handler registered through SetClickAction. Each property setter calls the matching Set method,
 * so assigning through either path updates the display the same way.
 */
using UnityEngine;

public class GuildDedicatedMapMenuBar : MonoBehaviour
{
	[SerializeField] 
	private UILabel			m_DungeonNameLabel;
	[SerializeField] 
	private UILabel			m_CostDPLabel;
	[SerializeField] 
	private UISprite		m_BackGroundSprite;

	public static readonly string SELECT_SPRITE_NAME		= "windowFrameWhite";
	public static readonly string NON_SELECT_SPRITE_NAME	= "windowFrameBlack";
	
	/// <summary>
	/// Tint applied together with SELECT_SPRITE_NAME when the bar is selected. The white
	/// NON_SELECT_COLOR leaves the unselected sprite untinted.
	/// </summary>
	public static readonly Color32 SELECT_COLOR				= new Color32(0x54, 0xFF, 0x00, 0x80);
	public static readonly Color32 NON_SELECT_COLOR			= new Color32(0xFF, 0xFF, 0xFF, 0xFF);

	// 変数.
	private bool	m_IsSelected;
	private int 	m_FieldNo;			// フィールド番号
	private string	m_DungeonName;		// ダンジョン名
	private int		m_CostDP;			// 消費DP
    private int 	m_TransID;          // 転送ID

	// コールバック関数
	protected System.Action<GameObject>	m_ClickAction	= null;

	/// <summary> 選択状態を取得. </summary>
	public bool IsSelected
	{
		get { return m_IsSelected; }
		set { SetSelected(value); }
	}

	/// <summary> ダンジョン名を取得. </summary>
	public string DungeonName
	{
		get { return m_DungeonName; }
		set { SetDungeonName(value); }
	}

	/// <summary> 消費DPを取得. </summary>
	public int CostDP
	{
		get { return m_CostDP; }
		set { SetCostDP(value); }
	}

	/// <summary> フィールド番号を取得. </summary>
	public int FieldNo
	{
		get { return m_FieldNo; }
		set { SetFieldNo(value); }
	}

    /** テレポ番号を取得 */
    public int TransID
    {
        get { return m_TransID; }
        set { SetTransID(value); }
    }

	/// <summary> クリック時の処理. </summary>
	private void OnClick()
	{
		// Passes this bar's own GameObject, so one handler shared by several bars can tell which
		// one was clicked. SetClickAction must have been called first, because the delegate is
		// invoked here without a check.
		m_ClickAction(gameObject);
	}

	/// <summary> このオブジェクトがクリックされた時に実行されるメソッドを登録する. </summary>
	public void SetClickAction( System.Action<GameObject> action ){ m_ClickAction = action; }

	/// <summary> 選択状態のセット. </summary>
	public void SetSelected(bool isSelected)
	{
		m_IsSelected = isSelected;
		// The colour and the sprite name always change together, so the background never shows a
		// mix of the two states.
		if (m_IsSelected) {
			m_BackGroundSprite.color = SELECT_COLOR;
			m_BackGroundSprite.spriteName = SELECT_SPRITE_NAME;
		} else {
			m_BackGroundSprite.color = NON_SELECT_COLOR;
			m_BackGroundSprite.spriteName = NON_SELECT_SPRITE_NAME;
		}
	}

	/// <summary> フィールド番号のセット. </summary>
	public void SetFieldNo(int fieldNo)
	{
		// Only stored, never displayed. Callers read it back through FieldNo.
		m_FieldNo = fieldNo;
	}

	/// <summary> ダンジョン名のセット. </summary>
	public void SetDungeonName(string dungeonName)
	{
		m_DungeonName = dungeonName;
		if (m_DungeonNameLabel) {
			m_DungeonNameLabel.text = m_DungeonName;
		}
	}

	/// <summary> 消費DPのセット. </summary>
	public void SetCostDP(int costDP)
	{
		m_CostDP = costDP;
		if (m_CostDPLabel) {
			// The string-table entry serves as the format pattern, and the cost is its only
			// argument.
			m_CostDPLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GT_INFO_MAIN_0002), m_CostDP);
		}
	}

    /** テレポ番号のセット */
    public void SetTransID(int in_transID)
    {
        // Only stored, like the field number, with no label to refresh.
        m_TransID = in_transID;
    }
}
