/*
 * Shows one returned stall item with a single OK button that only deactivates the window. A caller
 * creates it and fills it through SetText, and optionally SetItemInfo and SetPremiumTicketText. It
 * can then wait for the window to go inactive. Start registers the window with
 * CommonApiBase.AddDeleteUIObject. SetModal adds a large collider on the Back child to catch
 * background taps and moves the window forward.
 */
using UnityEngine;
using System.Collections.Generic;

public class StStallReturnItemWindow : UiPanelControl
{
	[SerializeField] private DispItemBarBase m_DispItemBar;
	[SerializeField] private GameObject m_OKButtonObj;
	[SerializeField] private GameObject m_TitleLabelObj;
	[SerializeField] private GameObject m_MessageObj;
	[SerializeField] private GameObject m_PremiumTicketMessageObj;

	private readonly string WAKU_WHITE = "waku";
	private readonly string WAKU_BLUE = "waku_blue";


	protected override void Awake()
	{
		base.Awake ();
		SetFocus();
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	private void Start()
	{
		// The OK caption comes from the string table, not from StreetStallManager's texts.
		m_OKButtonObj.transform.Find("Label").GetComponent<UILabel>().text	= StringTable.GetStringTable(StringTable.TableData.BTN_OK);
		CommonApiBase.AddDeleteUIObject(this.gameObject);
	}


	/// <summary>
	/// 子ボタンのクリック処理
	/// </summary>
	/// <param name="component">呼び出し先Component</param>
	public override void OnChildClick (GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			// The window is deactivated but not destroyed; ItemReturn polls activeSelf and
			// destroys it itself.
			this.gameObject.SetActive (false);
			break;
		}
	}


	/// <summary>
	/// テキストの設定
	/// </summary>
	public void SetText(string in_Title,string in_Message,string in_Name,int in_ItemCount, string in_IconPath, ItemElement ele, int totalslot)
	{
		m_TitleLabelObj.GetComponent<UILabel>().text = in_Title;
		m_DispItemBar.ItemCountLabel.text = in_ItemCount.ToString();
		m_MessageObj.GetComponent<UILabel>().text = in_Message;
		m_DispItemBar.NameLabel.text = in_Name;
		m_DispItemBar.SetItemIcon(ele);
		// totalslot goes straight to the common parts' SetInfo; ItemReturn always passes 0.
		m_DispItemBar.CommonParts.SetInfo (ele, totalslot);
	}
	
	public void SetItemInfo(InventoryListResponsePacket.Bag info, ItemInfoWeaponResponsePacket wep, ItemElement itemElement, string param)
	{
		m_DispItemBar.ParamLabel.text = param;
		m_DispItemBar.SetItemIcon(itemElement);
		// Slot capacity, count and item numbers come from the weapon response, unlike SetText,
		// which passes only a slot total.
		m_DispItemBar.CommonParts.SetInfoEx (info, wep.slot_cap, wep.slot_cnt, wep.slot_item_no);
	}

	public void SetPremiumTicketText (bool enable)
	{
		if (enable)
		{
			ItemElement premiumTicketElement = null;
			if (StreetStallManager.inst.PremiumTicketItemNo.HasValue)
			{
				premiumTicketElement = GlobalResources.instance.itemData.find (StreetStallManager.inst.PremiumTicketItemNo.Value);
			}
			// The template's placeholder is filled with the jpName of the item found by
			// PremiumTicketItemNo.
			m_PremiumTicketMessageObj.GetComponent<UILabel>().text = string.Format (StringTable.GetStringTable (StringTable.TableData.MSG_PREMIUM_TICKET_RETURN), premiumTicketElement.jpName);
		}

		else
		{
			// Passing false clears the label, so the window does not keep an earlier ticket
			// message.
			m_PremiumTicketMessageObj.GetComponent<UILabel>().text = string.Empty;
		}
	}

	/// <summary>
	/// 呼び出し元（ToDialogWindow）からキャンセルボタンのBoxCollider範囲の設定
	/// ※ 背景部分をTapすると反応するため、最大値でとる ※
	/// </summary>
	public void SetModal()
	{
		GameObject back = this.transform.Find("Back").gameObject;

		//モーダルオブジェクト
		BoxCollider modal = back.AddComponent<BoxCollider>();
		//モーダルのサイズを設定
		modal.size = new Vector3(
			GameSystemBase.UIRootWidth / back.transform.localScale.x * 1.5f,
			GameSystemBase.UIRootHeight / back.transform.localScale.y * 1.5f,
			1);

		//縮小時用にwindowを前に配置
		Vector3 modalWindowPosition = this.gameObject.transform.position;
		// The same forward z placement as the password window, -600 times lossyScale.z; the
		// collider, however, is added to Back again on every call.
		modalWindowPosition.z = -600f * this.gameObject.transform.lossyScale.z;
		this.gameObject.transform.position = modalWindowPosition;
	}

	private void SetFocus()
	{
		List <GameObject> focusObjList = new List <GameObject> ();
		// The OK button is the only focus target.
		focusObjList.Add (m_OKButtonObj);

		UIFocusableComponent.CreateAndSetFocus (focusObjList.ToArray (),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);
	}
}
