/*
 * A modal panel that asks the player to confirm buying an item. Awake fills the fixed labels from
 * the string table, hides the ticket alert and puts cursor focus on the Yes and No buttons. One of
 * two Init overloads then fills the item bar and price, stores the result callback and makes the
 * panel modal. Yes, No or the back key reports true or false through that callback and destroys
 * the panel at once, so Init must run before any click.
 */
using UnityEngine;
using System.Collections.Generic;

public class StStallBuyConfirmWindow : UiPanelControl
{
	[SerializeField]
	DispItemBarBase m_DispItembar;
	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_YesLabel;
	[SerializeField]
	UILabel m_NoLabel;
	[SerializeField]
	UILabel m_MsgLabel;
	[SerializeField]
	UILabel m_PriceLabel;
	[SerializeField]
	BoxCollider m_ModalCol;
  [SerializeField]
	UILabel m_TicketAlertLabel;

	public DispItemBarBase DispBar
	{
		get{ return m_DispItembar; }
		set{ m_DispItembar = value; }
	}

	System.Action<bool> m_ResultFunc;

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.Get(STRING_CATEGORY.shop,1943);
		m_MsgLabel.text = StringTable.Get(STRING_CATEGORY.shop,1955);
		m_YesLabel.text = StringTable.Get(STRING_CATEGORY.system,12);
		m_NoLabel.text = StringTable.Get(STRING_CATEGORY.system,13);
    m_TicketAlertLabel.text = StringTable.Get(STRING_CATEGORY.shop,1956);
    m_TicketAlertLabel.enabled = false;
    SetFocus();
	}

	/// <summary>
	/// Used when the caller already has the ItemElement. The element icon is hidden, and the ticket
	/// alert stays disabled as Awake left it.
	/// </summary>
	public void Init(System.Action<bool> result,
									 ItemElement item_ele,string itemName,string itemPrice,string itemAbility,string itemCount,
								   string iconName,string icon_waku,int rank,int slot)
  {
		m_ResultFunc = result;
		m_DispItembar.NameLabel.text = itemName;
    m_DispItembar.ParamLabel.text = itemAbility;
    m_DispItembar.ItemCountLabel.text = itemCount;
		// アイコン
    m_DispItembar.SetItemIcon(item_ele);
		// 属性を非表示にする
		m_DispItembar.ElementIcon.enabled = false;
    // 装備ならばスキルレベルなどを表示
		m_DispItembar.CommonParts.SetInfo(item_ele, slot);
		// お値段
		m_PriceLabel.text = itemPrice;
    //モーダル
    SetModal();
	}

  public void Init(System.Action<bool> result,
									 string itemName,string itemPrice,string itemAbility,string itemCount,
								   string iconName,string icon_waku,int rank,int slot,ElementType attribute,AuctionDisplayInfo auc_info)
  {
		// Here the item is looked up by auc_info.item_no. The element icon comes from attribute,
		// and the ticket alert shows only when premium_buyer_flg is set.
		ItemElement target_item = GlobalResources.instance.itemData.find(auc_info.item_no);
		m_ResultFunc = result;
		m_DispItembar.NameLabel.text = itemName;
    m_DispItembar.ParamLabel.text = itemAbility;
    m_DispItembar.ItemCountLabel.text = itemCount;
		// アイコン
    m_DispItembar.SetItemIcon(target_item);
		// 属性
    m_DispItembar.ElementIconPath = CommonUtil.GetElementIconName(attribute);
    // スキルレベルなどを表示
		m_DispItembar.CommonParts.SetInfo(target_item, slot);
		// チケット利用アラートの表示
    m_TicketAlertLabel.enabled = auc_info.premium_buyer_flg;
		// お値段
		m_PriceLabel.text = itemPrice;
    //モーダル
    SetModal();
	}

  //モーダルの曲者
  void SetModal()
  {
    // Sizing the collider to 1.5 times the UI root in each direction makes it cover the whole
    // screen, so touches cannot reach what lies behind the panel.
    m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 0);
    // Zだけ調整する
    Vector3 pos = gameObject.transform.position;
    // Multiplying by lossyScale.z turns -600 in UI units into a world Z, so the panel keeps the
    // same depth under any root scale.
    pos.z = -600.0f * gameObject.transform.lossyScale.z;
    gameObject.transform.position = pos;
  }

	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched by GameObject name, and clicks on other children are ignored.
		switch(component.name)
		{
		case "YesButton":
			ClickYesButton();
			break;
		case "NoButton":
			ClickNoButton();
			break;
		}
	}

	void ClickYesButton()
	{
		// The callback runs before the panel is destroyed.
		m_ResultFunc(true);
		DestroyImmediate(this.gameObject);
	}

	void ClickNoButton()
	{
		m_ResultFunc(false);
		DestroyImmediate(this.gameObject);
	}

	public override void OnBackKey()
	{
		// The back key is treated the same as pressing No.
		ClickNoButton();
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
				UIFocusableComponent.OperationMode.Cursor,
				this.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// The parents of the labels are the button objects, which take focus in Yes, No order.
		list.Add(m_YesLabel.transform.parent.gameObject);
		list.Add(m_NoLabel.transform.parent.gameObject);
		return list;
	}
}
