/*
 * Shows a choice between buying, selling, bulk selling and closing at a shop-type NPC, and stores
 * that choice so a caller can poll IsEnd and SelectKind. SetManager must be called before Start,
 * because Start reads the manager's NPC type and text dictionary to fill the labels and to pick a
 * help-book entry. Boot reactivates the window and resets the choice to Invalid, so one instance
 * can be reused, and End hides it. Four sell-option checkboxes are loaded from PlayerPrefs in
 * Start, copied onto the manager when Sell or bulk sale is chosen, and written back to PlayerPrefs
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopBuySellSelectWindow : UiPanelControl {

	/// <summary>
	/// Invalid means no choice yet. Every other value makes IsEnd true, which ends the window for
	/// the polling caller.
	/// </summary>
	public enum eSelect
	{
		Invalid,
		Buy,
		Sell,
        BulkSale,
        Close
	}

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_BuyLabel;
    [SerializeField]
    private UILabel m_SellLabel;
    [SerializeField]
    private UILabel m_BulkSaleButtonLabel;
    [SerializeField]
    private UILabel m_CloseLabel;

	/// <summary>
	/// Set at most once per Boot through clicks, because OnChildClick ignores input once this
	/// leaves Invalid. OnBackKey still overwrites it with Close.
	/// </summary>
	eSelect		m_Select;
	ShopWindowManager m_Manager;

	/// <summary>
	/// Stays null when the NPC type has no help entry or the entry is disabled. In that case the
	/// help button is hidden and OnClickHelpBook returns at once.
	/// </summary>
	HelpBookElement m_helpBookElement;

	public bool IsEnd
	{
		get
		{
			return m_Select != eSelect.Invalid;
		}
    }

	public eSelect SelectKind
	{
		get
		{
			return m_Select;
		}
    }

    protected override void Awake()
    {
        base.Awake();
        // SetFocus touches only serialized references, so it can run here before SetManager has
        // supplied the manager.
        SetFocus();   // 最初にライトの位置を設定しておく
    }

    void Start()
	{
		// m_Manager must already be set, because it is dereferenced here. NPC types other than
		// these three keep whatever title text the label already holds.
		switch (m_Manager.NpcType) {
        case NPCType.Shop:
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SEL_BS_TITLE_SHOP);
            break;
        case NPCType.Deliverer:
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SEL_BS_TITLE_RESALE);
            break;
        case NPCType.AlchemyShop:
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SEL_BS_TITLE_ALCHEMY);
            break;
        }

		m_BuyLabel.text = m_Manager.m_TextDict[ 13 ];
		m_SellLabel.text = m_Manager.m_TextDict[ 12 ];
		m_CloseLabel.text = m_Manager.m_TextDict[ 10 ];
		// The bulk sale caption is optional. When it is absent, the label is skipped here, and
		// GetFocusObjList likewise skips a missing bulk sale button.
		if (m_BulkSaleButtonLabel != null)
		{
			m_BulkSaleButtonLabel.text = m_Manager.m_TextDict[ 69 ];
		}

		m_DetCheckMsgLabel.text = m_Manager.m_TextDict[75];
		m_CntCheckMsgLabel.text = m_Manager.m_TextDict[76];
		m_AlreadyEQItemMsgLabel.text = m_Manager.m_TextDict[77];
		m_RareItemMsgLabel.text = m_Manager.m_TextDict[79];
		m_RareItemDescMsgLabel.text = m_Manager.m_TextDict[78];
		m_SellOptionTitleLabel.text = m_Manager.m_TextDict[66];
        // The saved options are read only here in Start, once per window instance, and not again
        // on each Boot. SetHelpBookElement comes last because it needs the manager's NPC type.
        LoadCheckBoxOption();
		SetHelpBookElement();
    }

    public override void OnChildClick(GameObject _component)
    {
        // After a choice is made, further clicks are ignored until Boot resets m_Select to
        // Invalid.
        if (IsEnd)
            return;

        switch (_component.name)
        {
            case "ButtonBuy":
                m_Select = eSelect.Buy;
                break;
            case "ButtonSell":
				// Sell copies all four options to the manager. Bulk sale copies only the two
				// exclusion options, so the detail and count flags on the manager keep whatever
				// values they already had.
				m_Manager.IsNoDetailCheck = m_DetCheck.isChecked;
				m_Manager.IsCntCheck = m_CntCheck.isChecked;
				m_Manager.IsNoUpgradeItemCheck = m_EQItemCheck.isChecked;
				m_Manager.IsNoRareItemCheck = m_RareItemCheck.isChecked;
                m_Select = eSelect.Sell;
                break;
            case "ButtonBulkSell":
                m_Manager.IsNoUpgradeItemCheck = m_EQItemCheck.isChecked;
                m_Manager.IsNoRareItemCheck = m_RareItemCheck.isChecked;
                m_Select = eSelect.BulkSale;
                break;
            case "ButtonClose":
                m_Select = eSelect.Close;
                break;
            // The help book does not set m_Select, so the window stays open while help is shown
            // and after it closes.
            case "ButtonHelpBook":
                OnClickHelpBook();
                break;
        }
    }

    //----------------------------------------------------------------
    public void SetManager(ShopWindowManager _manager)
    {
        m_Manager = _manager;
    }

    /// <summary>
    /// Maps the NPC type to a window-name key and looks that key up in contentInviteData. The
    /// help-book element is kept only if the entry exists and isEnable is true. Unknown NPC types
    /// hide the button and return early.
    /// </summary>
    void SetHelpBookElement()
    {
        UiWindowNameEnum uiName;

        switch (m_Manager.NpcType)
        {
            case NPCType.Shop:
                uiName = UiWindowNameEnum.ShopBuySellSelectWindow_Shop;
                break;

            case NPCType.Deliverer:
                uiName = UiWindowNameEnum.HELPBOOK_DELIVER;
                break;

            case NPCType.AlchemyShop:
                uiName = UiWindowNameEnum.HELPBOOK_ALCHEMYSHOP;
                break;

            default:
                this.m_helpBookButton.SetActive(false);
                return;
        }

        var data = GlobalResources.instance.contentInviteData.Find(uiName);
        if (data.HasValue)
        {
            if (data.Value.isEnable)
                this.m_helpBookElement = GlobalResources.instance.helpBookData.find(data.Value.help_book_id);
        }

        // Only a found element shows the button. When none is found, the button state is not
        // changed here, and Boot hides it instead.
        if (this.m_helpBookElement != null)
            this.m_helpBookButton.SetActive(true);
    }
    //----------------------------------------------------------------

    public void Boot()
    {
        CommonUtilBase.SetActiveRecursively(gameObject, true);
        // Clearing the choice lets the same instance be shown again after a previous Buy, Sell or
        // Close.
        m_Select = eSelect.Invalid;

		// SetActiveRecursively has just re-enabled every child, including the help button, so it
		// is hidden again when there is no help content.
		if( m_helpBookElement == null )
			m_helpBookButton.SetActive( false );
    } 

    public void End()
    {
        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

    /// <summary>
    /// Unlike OnChildClick, this skips the IsEnd check, so the back key switches any earlier choice
    /// to Close.
    /// </summary>
    public override void OnBackKey()
    {
        m_Select = eSelect.Close;
    }

    //----------------------------------------------------------------
    void OnClickHelpBook()
    {
        if (m_helpBookElement == null) return;
        // The window is hidden while the help content shows, and the callback passed to
        // HelpContentExec.Create reactivates it.
        gameObject.SetActive(false);

        var hbce = HelpContentExec.Create((act) =>
        {
            gameObject.SetActive(true);
        },
                                    m_helpBookElement
                                    );
    }
    //----------------------------------------------------------------

	#region ------------------------ [追加] UIFocusableComponent生成 ------------------------
	// フォーカスパーツ周りの設定
	private void SetFocus()
	{
		// ノードリスト作成
		var node = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(),
		                                                   UIFocusableComponent.OperationMode.Default,
		                                                   this.gameObject );

		// Ties the Buy button to the detail checkbox and the Sell button to the equipment
		// checkbox, with each checkbox linking back to its button. The rare-item checkbox only
		// links back to Sell.
		node.AddItemLinkElem( new UIFocusableItemLinkElem( m_BuyLabel.transform.parent.gameObject, null, null, m_DetCheck.gameObject, null ) );
		node.AddItemLinkElem( new UIFocusableItemLinkElem( m_DetCheck.gameObject, null, null, null, m_BuyLabel.transform.parent.gameObject ) );
		node.AddItemLinkElem( new UIFocusableItemLinkElem( m_SellLabel.transform.parent.gameObject, null, null, m_EQItemCheck.gameObject, null ) );
		node.AddItemLinkElem( new UIFocusableItemLinkElem( m_EQItemCheck.gameObject, null, null, null, m_SellLabel.transform.parent.gameObject ) );
		node.AddItemLinkElem( new UIFocusableItemLinkElem( m_RareItemCheck.gameObject, null, null, null, m_SellLabel.transform.parent.gameObject ) );
	}

	private List<GameObject> GetFocusObjList()
	{
		var result = new List<GameObject>();

		// Each button object is taken as the parent of its caption label. Buttons are added first,
		// then the four checkboxes.
		result.Add( m_BuyLabel.transform.parent.gameObject );
		result.Add( m_SellLabel.transform.parent.gameObject );
		if (m_BulkSaleButton != null)
		{
			result.Add( m_BulkSaleButton );
		}
		result.Add( m_CloseLabel.transform.parent.gameObject );
		result.Add( m_DetCheck.gameObject );
		result.Add( m_CntCheck.gameObject );
		result.Add( m_EQItemCheck.gameObject );
		result.Add( m_RareItemCheck.gameObject );

		return result;
	}
	#endregion

	// [追加] ----------------------- ダイアログ系
	[SerializeField]
	private UICheckbox m_DetCheck;
	[SerializeField]
	private UICheckbox m_CntCheck;
	[SerializeField]
	private UILabel m_CntLabel;
	[SerializeField]
	private UICheckbox m_EQItemCheck;
	[SerializeField]
	private UICheckbox m_RareItemCheck;
	[SerializeField]
	private UILabel m_DetCheckMsgLabel;
	[SerializeField]
	private UILabel m_CntCheckMsgLabel;
	[SerializeField]
	private UILabel m_AlreadyEQItemMsgLabel;
	[SerializeField]
	private UILabel m_RareItemMsgLabel;
	[SerializeField]
	private UILabel m_RareItemDescMsgLabel;
	[SerializeField]
	private UILabel m_SellOptionTitleLabel;
	[SerializeField]
	private GameObject m_BulkSaleButton;
	[SerializeField]
	private GameObject m_helpBookButton;
	/// <summary>
	/// The values are stored as 1 for checked and 0 for unchecked.
	/// </summary>
	private const string SHOP_OP_ITEM_DETAIL = "SHOP_OP_ITEM_DETAIL";  // 売却確認時に詳細表示するかどうか
	private const string SHOP_OP_EACH_SELECT = "SHOP_OP_EACH_SELECT";  // 売却確認時に個数指定するかどうか
	private const string SHOP_OP_NO_UPGRADE  = "SHOP_OP_NO_UPGRADE";   // 自由売却時に選択不可装備を除くかどうか
    private const string SHOP_OP_NO_RARE     = "SHOP_OP_NO_RARE";      //  自由売却時にレア装備を除くかどうか
    private void LoadCheckBoxOption()
	{
		// When a key is missing, detail, no-upgrade and no-rare default to checked (1), and count
		// defaults to unchecked (0). Any stored value other than 1 reads as unchecked.
		m_DetCheck.isChecked = (PlayerPrefs.GetInt( SHOP_OP_ITEM_DETAIL, 1 ) == 1);
		m_CntCheck.isChecked = (PlayerPrefs.GetInt( SHOP_OP_EACH_SELECT, 0 ) == 1);
		m_EQItemCheck.isChecked = (PlayerPrefs.GetInt( SHOP_OP_NO_UPGRADE, 1 ) == 1);
		m_RareItemCheck.isChecked = (PlayerPrefs.GetInt( SHOP_OP_NO_RARE, 1 ) == 1);
	}

	// 売却確認時に個数選択するかどうか のオン／オフ切り替え
	private void OnDetActivate()
	{
		// When detail is off, the count option is greyed out and its collider is disabled, so it
		// cannot be clicked. When detail is on, the count option is restored to white with a red
		// tick.
		if (m_DetCheck.isChecked)
		{
			m_CntLabel.color = Color.white;
			m_CntCheck.GetComponent<Collider>().enabled = true;
			m_CntCheck.checkSprite.color = Color.red;
		}
		else
		{
			m_CntLabel.color = Color.gray;
			m_CntCheck.GetComponent<Collider>().enabled = false;
			m_CntCheck.checkSprite.color = Color.gray;
		}
		// The tick visibility is reset from the current checked state after its colour changes, so
		// an unchecked box stays hidden.
		m_CntCheck.checkSprite.alpha = m_CntCheck.isChecked ? 1 : 0;
	}

    // ウィンドウの状態を保存しておく
	void OnDestroy()
	{
		// Options are saved only when the component is destroyed. Boot and End do not save them.
		PlayerPrefs.SetInt( SHOP_OP_ITEM_DETAIL, m_DetCheck.isChecked ? 1 : 0 );
		PlayerPrefs.SetInt( SHOP_OP_EACH_SELECT, m_CntCheck.isChecked ? 1 : 0 );
		PlayerPrefs.SetInt( SHOP_OP_NO_UPGRADE, m_EQItemCheck.isChecked ? 1 : 0 );
		PlayerPrefs.SetInt( SHOP_OP_NO_RARE, m_RareItemCheck.isChecked ? 1 : 0 );
	}
}
