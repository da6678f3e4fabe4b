/*
 * Lists items from the controller's LvUnlimitItemList that qualify for the equipment passed to
 * Create, lets the player pick one, and sends ReleaseEquipingLevelStart for the equipment and the
 * picked item. Create instantiates the prefab, and Init hides the calling window, builds one bar
 * per qualifying item and wires cursor focus links. Clicks arrive through OnChildClick and are
 * routed to bar selection, back, or the OK coroutine. The highlighted bar in m_SelectBar is shared
 * by ClickBar, SetInfo and ClickOK. m_isBackKey blocks the back key while ClickOK's dialogs and
 * server call are running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipLvUnlimitItemSelectWindow : UiPanelControl
{
	/// <summary>
	/// Source of LvUnlimitItemList, which CreateBar filters into bars.
	/// </summary>
	private EquipSetPartsController ctrl;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	/// <summary>
	/// Equipment being worked on: its equipLv filters candidates, and its itemUniqueNo and
	/// released_character_no are used in ClickOK.
	/// </summary>
	private InventoryListResponsePacket.Bag m_SelectEQItem;

	/// <summary>
	/// Highlighted bar, preselected as the first bar in CreateBar; its ItemInfo.itemNo is the item
	/// sent to the server on OK.
	/// </summary>
	private ItemBarBase m_SelectBar;

	private List<ItemBarBase> m_BarList;

	/// <summary>
	/// Hidden in Init and reactivated on back or on a successful request.
	/// </summary>
	private GameObject m_PreWindow;

	/// <summary>
	/// Cleared while ClickOK shows dialogs or waits on the server, so OnBackKey does nothing during
	/// that time.
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// Invoked only after the server answers GAMEAPIRESULT_OK.
	/// </summary>
	private Action m_Func;

	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		this.SetText();
		this.m_BarList = new List<ItemBarBase>();
		// Awake runs before Init, so m_BarList is still empty and this focus set holds only the
		// fixed controls; Init later calls SetParts with the bars included.
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// The cancel key moves the cursor to the back button instead of closing the window.
		this.m_FocusCom.onCancelKeyAction = delegate
		{
			this.m_FocusCom.SelectObject(this.m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Rebuilt from the current m_BarList on each call: bars first, then back button, the
	/// description panel's DragCol, and the OK button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (ItemBarBase current in this.m_BarList)
		{
			list.Add(current.gameObject);
		}
		list.Add(this.m_BackButtonLabel.transform.parent.gameObject);
		list.Add(this.m_ItemDescPanel.transform.Find("DragCol").gameObject);
		list.Add(this.m_OKButtonLabel.transform.parent.gameObject);
		return list;
	}

	private void SetText()
	{
		this.m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2310);
		this.m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
		this.m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1395);
		this.m_MsgLabel.text = StringTable.GetStringTable((StringTable.TableData)1393);
	}

	/// <summary>
	/// Init relies on m_BarList and m_FocusCom, which Awake creates.
	/// </summary>
	public static EquipLvUnlimitItemSelectWindow Create(Action dst, GameObject preWindow, InventoryListResponsePacket.Bag selectItem, EquipSetPartsController _ctrl)
	{
		EquipLvUnlimitItemSelectWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipWindow/EquipLvUnlimitItemSelectWindow").GetComponent<EquipLvUnlimitItemSelectWindow>();
		component.Init(dst, preWindow, selectItem, _ctrl);
		return component;
	}

	private void Init(Action dst, GameObject preWindow, InventoryListResponsePacket.Bag selectItem, EquipSetPartsController _ctrl)
	{
		this.m_Func = dst;
		this.m_isBackKey = true;
		this.m_PreWindow = preWindow;
		// preWindow must be non-null; it stays hidden until back or success reactivates it.
		this.m_PreWindow.SetActive(false);
		this.ctrl = _ctrl;
		this.m_SelectEQItem = selectItem;
		// CreateBar must come first because UpdateFocusLink and GetFocusObjList both read
		// m_BarList.
		this.CreateBar();
		this.UpdateFocusLink();
		this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
	}

	private void CreateBar()
	{
		// Clearing both the list and the scroll panel keeps a rebuild from leaving stale bars
		// behind.
		this.m_BarList.Clear();
		this.m_ScrollBarPanel.AllBarDestroy();
		ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_SelectEQItem.itemNo);
		// Keyed by itemNo, so bag entries are grouped by item number before bars are made from the
		// values.
		CompactDictionary<int, InventoryListResponsePacket.Bag> compactDictionary = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		foreach (InventoryListResponsePacket.Bag current in this.ctrl.Mane.LvUnlimitItemList)
		{
			ItemElement itemElement2 = null;
			// Uses the bag's cached element when present, otherwise looks it up in master data by
			// itemNo.
			if (null == current.itemElement)
			{
				itemElement2 = GlobalResources.instance.itemData.find(current.itemNo);
			}
			else
			{
				itemElement2 = current.itemElement;
			}
			// Example: equipment with equipLv 50 accepts items whose generalValue1 is 50 or 60 and
			// rejects 40.
			if (itemElement.equipLv <= itemElement2.generalValue1)
			{
				GenericDictionaryExtention.Add(compactDictionary, current.itemNo, current);
			}
		}
		foreach (InventoryListResponsePacket.Bag current2 in compactDictionary.Values)
		{
			ItemBarBase component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemBarbase", true).GetComponent<ItemBarBase>();
			// Kept inactive while its info is assigned and it is added to the scroll panel, then
			// shown.
			component.gameObject.SetActive(false);
			component.ItemInfo = current2;
			// Runs as a coroutine on this window, so the bar's display may finish filling in after
			// the bar is shown.
			base.StartCoroutine(component.SetItemInfoByItemNo(current2, false));
			this.m_ScrollBarPanel.AddBar(component.gameObject, this);
			this.m_BarList.Add(component);
			component.gameObject.SetActive(true);
		}
		// The first bar starts selected, highlighted, and shown in the detail panel.
		this.m_SelectBar = this.m_BarList[0];
		this.m_SelectBar.ChangeSelectColor();
		this.m_ScrollBarPanel.ScrollReset(false);
		this.SetInfo(this.m_SelectBar.ItemInfo);
	}

	public override void OnChildClick(GameObject component)
	{
		// Dispatches on the clicked child's GameObject name; other names are ignored.
		switch (component.name)
		{
		case "OKButton":
			base.StartCoroutine(this.ClickOK());
			break;
		case "ItemBarBase":
			this.ClickBar(component);
			break;
		case "BackButton":
			this.ClickBackButton();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (!this.m_isBackKey)
		{
			return;
		}
		this.ClickBackButton();
	}

	private void SetInfo(InventoryListResponsePacket.Bag item)
	{
		// Clears the detail bar and sets the count right away; everything else is filled in by the
		// description callback.
		this.m_DispItemBar.CommonParts.Reset();
		this.m_DispItemBar.ParamLabel.text = string.Empty;
		this.m_DispItemBar.ItemCountLabel.text = item.itemCount.ToString();
		// When the description is ready, this sets the icon, the slot icons, the description text,
		// and the same name on both the item bar and the right title.
		base.StartCoroutine(ItemDescription.SetDescription(item, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			AtlasResources.inst.SetItemSpriteAtlas(this.m_DispItemBar.IconSprite, arg1.iconPath);
			this.m_DispItemBar.NameLabel.text = arg1.name;
			this.m_RightTitleLabel.text = arg1.name;
			this.m_ItemDescPanel.DescText = arg1.desc;
			this.m_DispItemBar.CommonParts.SetSlotIcon(arg1);
		}));
	}

	/// <summary>
	/// Flow: an optional confirmation, then the server request behind a connect dialog, then a
	/// result dialog. On success it restores the previous window, invokes m_Func and destroys this
	/// window. The back key is re-enabled at the end or when the player declines.
	/// </summary>
	private IEnumerator ClickOK()
	{
		this.m_isBackKey = false;
		// A confirmation appears only when released_character_no is nonzero and a character name
		// is found; that name is formatted into the message.
		if (this.m_SelectEQItem.released_character_no != 0)
		{
			string name = CommonUtil.GetUnlockEquipLvItemCharaName(this.m_SelectEQItem);
			if (name != string.Empty)
			{
				YesNoWindow ynw = YesNoWindow.Create();
				ynw.SetText(StringTable.GetStringTable((StringTable.TableData)1386), string.Format(StringTable.GetStringTable((StringTable.TableData)1391), name));
				ynw.SetButtonText(StringTable.GetStringTable((StringTable.TableData)12), StringTable.GetStringTable((StringTable.TableData)13));
				ynw.SetModal();
				// The dialog deactivates itself when answered; this polls each frame, then reads
				// m_result before destroying it.
				while (ynw.gameObject.activeSelf)
				{
					yield return null;
				}
				bool ynres = ynw.m_result;
				UnityEngine.Object.Destroy(ynw.gameObject);
				if (!ynres)
				{
					this.m_isBackKey = true;
					yield break;
				}
			}
		}
		CommonUtilBase.CreateConnectDialog();
		// Starts as ERROR, so if the callback never sets it, the generic failure text is shown.
		ServerApiResult result = ServerApiResult.ERROR;
		yield return CommonApi.ReleaseEquipingLevelStart(delegate(ServerApiResult arg1)
		{
			result = arg1;
		}, this.m_SelectEQItem.itemUniqueNo, this.m_SelectBar.ItemInfo.itemNo);
		CommonUtilBase.DeleteConnectDialog();
		OKWindow okw = OKWindow.Create();
		okw.SetModal();
		okw.SetButtonText(StringTable.GetStringTable((StringTable.TableData)11));
		// NOT_ENOUGH, NOT_SETTING and OK each get their own message; every other result shares one
		// fallback message.
		switch (result)
		{
		case ServerApiResult.NOT_ENOUGH:
			okw.SetText(StringTable.GetStringTable((StringTable.TableData)1386), StringTable.GetStringTable((StringTable.TableData)1390));
			break;
		case ServerApiResult.NOT_SETTING:
			okw.SetText(StringTable.GetStringTable((StringTable.TableData)1386), StringTable.GetStringTable((StringTable.TableData)325));
			break;
		case ServerApiResult.GAMEAPIRESULT_OK:
			okw.SetText(StringTable.GetStringTable((StringTable.TableData)1386), StringTable.GetStringTable((StringTable.TableData)1389));
			break;
		default:
			okw.SetText(StringTable.GetStringTable((StringTable.TableData)1386), StringTable.GetStringTable((StringTable.TableData)2503));
			break;
		}
		while (okw.gameObject.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.Destroy(okw.gameObject);
		// On failure the window stays open with the same selection, so the player can retry or go
		// back.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			this.m_PreWindow.SetActive(true);
			this.m_Func.Invoke();
			UnityEngine.Object.Destroy(base.gameObject);
		}
		this.m_isBackKey = true;
		yield break;
	}

	/// <summary>
	/// Reverts the old bar's color before highlighting the new one, then refreshes the detail
	/// panel.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		ItemBarBase component = obj.GetComponent<ItemBarBase>();
		this.m_SelectBar.ChangeNormalColor();
		component.ChangeSelectColor();
		this.m_SelectBar = component;
		this.SetInfo(component.ItemInfo);
	}

	/// <summary>
	/// Restores the previous window without invoking m_Func.
	/// </summary>
	private void ClickBackButton()
	{
		this.m_PreWindow.SetActive(true);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Builds cursor links: each bar points to the description panel's first focus object in its
	/// last two slots; the back button links to the last and first bars and to OK; the description
	/// links to OK and the first bar; OK links to the description and back.
	/// </summary>
	private void UpdateFocusLink()
	{
		this.m_FocusCom.RemoveOwnerNullLinkElement();
		GameObject gameObject = this.m_OKButtonLabel.transform.parent.gameObject;
		GameObject gameObject2 = this.m_BackButtonLabel.transform.parent.gameObject;
		GameObject gameObject3 = this.m_ItemDescPanel.GetFocusObjList()[0].gameObject;
		using (List<ItemBarBase>.Enumerator enumerator = this.m_BarList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ItemBarBase current = enumerator.Current;
				this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(current.gameObject, null, null, gameObject3, gameObject3));
			}
		}
		// Both ends are null when there are no bars.
		GameObject gameObject4 = (this.m_BarList.Count <= 0) ? null : this.m_BarList[0].gameObject;
		GameObject gameObject5 = (this.m_BarList.Count <= 0) ? null : this.m_BarList[this.m_BarList.Count - 1].gameObject;
		// When AddItemLinkElem returns false, the existing entry for the back button is
		// overwritten with the same targets through UpdateItemLinkElem.
		if (!this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(gameObject2, gameObject5, gameObject4, gameObject, gameObject)))
		{
			this.m_FocusCom.UpdateItemLinkElem(gameObject2, gameObject5, gameObject4, gameObject, gameObject);
		}
		if (!this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(gameObject3, gameObject, gameObject, gameObject4, gameObject4)))
		{
			this.m_FocusCom.UpdateItemLinkElem(gameObject3, gameObject, gameObject, gameObject4, gameObject4);
		}
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(gameObject, gameObject3, gameObject3, gameObject2, gameObject2));
	}
}
