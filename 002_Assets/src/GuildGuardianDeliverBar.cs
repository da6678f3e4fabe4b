/*
 * A scroll-list row that shows one item's name and icon and lets the player pick a count between
 * zero and a given maximum.
 */
using UnityEngine;

// 素材選択とかに使うアイテムバー
public class GuildGuardianDeliverBar : ScrollBarBase
{
	[SerializeField]
	private CountInput m_CountInput;	//! 数選択
	[SerializeField]
	private UISprite m_IconSprite; 		//! 表示アイコン

	private int m_ItemNo;				//! または opt_id

	public int ItemNo{ get{ return this.m_ItemNo; } }			//! アイテム番号はReadOnly
	/// <summary>
	/// Returns the count currently chosen in the count input, not a stored amount.
	/// </summary>
	public int ItemAmount{ get{ return this.m_CountInput.NowCnt; } }		//! アイテムの所持数はReadOnly
	
	public GameObject GetUpArrow { get { return (m_CountInput.UpArrowObj);}}
	public GameObject GetDownArrow { get { return (m_CountInput.DownArrowObj);}}

	// リソースの場所
	public static string ResPath{ get { return "ui/GuildWindow/GuildGuardianDeliverBar"; } }

	// アイテムをセットする。
	public void SetParameter( int itemNo , int maxAmount )
	{
		// If itemNo is not found, nothing changes, so ItemNo, name, icon and count limits keep
		// their previous values.
		ItemElement item = GlobalResources.instance.itemData.find( itemNo );
		if( item != null )
		{
			m_NameLabel.text = item.jpName;
			AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite , item.iconPath );
			m_ItemNo = itemNo;
			m_CountInput.MinCnt = 0;
			m_CountInput.MaxCnt =  maxAmount;
			// Set after the limits so every new item starts at zero, e.g. maxAmount 5 gives range
			// 0–5 with 0 selected.
			m_CountInput.NowCnt = 0;
		}
	}
	
	// ロード直後に呼ばれる処理
	protected virtual void Awake()
	{
	}
	
	// ロード直後に一度のみ呼ばれる処理
	protected virtual void Start ()
	{
		GetPanelRange();
	}
}
