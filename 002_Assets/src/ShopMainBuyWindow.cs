/*
 * Shows a scrollable list of shop items for purchase, rebuilt on each Boot from either the
 * manager's full buy list or the currently selected category, and reports closing through IsEnd
 * and SelectKind. SetManager must be called before Start, Update or Boot, since each of them reads
 * the ShopWindowManager for text, bag counts or item lists. Selecting a bar, whether by click,
 * cursor move or automatically on boot, deselects every bar, marks the chosen one and passes its
 * item to the manager as the planned purchase. A detail toggle flips all bars between two info
 * views and is reapplied to bars created later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopMainBuyWindow : UiPanelControl
{
	/// <summary>
	/// Invalid means the window is still open; Close is set by the close button or back key and
	/// makes IsEnd true.
	/// </summary>
	public enum eSelect
	{
		Invalid,
		Close
	}

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollPanel;

	private GameObject m_ButtonBackSprite;

	private ShopWindowManager m_Mane;

	private GameObject m_CloseButton;

	public bool m_isOthertDisplay;

	private List<ShopItemBar> m_BarList;

	[SerializeField]
	private GameObject m_CloseLabel;

	[SerializeField]
	private GameObject m_TitleLabelObj;

	private UILabel m_TitleLabel;

	/// <summary>
	/// Bag counters are copied from the manager every frame in Update and only used to fill the two
	/// "used/max" labels.
	/// </summary>
	private int m_BagFrameUse;

	private int m_BagFrameMax;

	private int m_BagWeight;

	private int m_BagWeightMax;

	/// <summary>
	/// Toggled by the info button; it persists across Boot calls because ItemBarCreate applies it
	/// to each newly created bar.
	/// </summary>
	private bool m_ItemInfoStatusFlag;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_WeightNameLabel;

	[SerializeField]
	private UILabel m_BagFrameNameLabel;

	[SerializeField]
	private UILabel m_WeightLabel;

	[SerializeField]
	private UILabel m_BagFrameInput;

	[SerializeField]
	private UILabel m_EquipInfoLabel;

	private UIFocusableComponent m_FocusCom;

	private ShopMainBuyWindow.eSelect m_Select;

	public bool IsEnd
	{
		get
		{
			return this.m_Select != ShopMainBuyWindow.eSelect.Invalid;
		}
	}

	public ShopMainBuyWindow.eSelect SelectKind
	{
		get
		{
			return this.m_Select;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_CloseButton = base.gameObject.transform.Find("CloseButton").gameObject;
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/ShopWindow/ShopItemBar", true);
		UnityEngine.Object.DestroyImmediate(gameObject);
		this.m_isOthertDisplay = false;
		this.m_BarList = new List<ShopItemBar>();
		this.m_TitleLabel = this.m_TitleLabelObj.GetComponent<UILabel>();
		// Clicks on bars inside the scroll panel go through the same selection path as
		// OnChildClick.
		this.m_ScrollPanel.BarClickFunc = delegate(GameObject obj)
		{
			this.SelectItemBar(obj);
		};
		// At this point m_BarList is empty, so the first focus list holds only the close control;
		// ItemBarCreate replaces the parts once bars exist.
		this.SetFocus();
	}

	private void Start()
	{
		this.m_BackButtonLabel.text = this.m_Mane.m_TextDict[11];
		this.m_BagFrameNameLabel.text = this.m_Mane.m_TextDict[19];
		this.m_WeightNameLabel.text = this.m_Mane.m_TextDict[18];
		this.m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_FILTER_EQUIP_SHOW);
	}

	private void Update()
	{
		// Polled each frame so the labels follow purchases; for example 12 used of 40 frames shows
		// as "12/40".
		this.m_BagFrameUse = this.m_Mane.BagFrameUse;
		this.m_BagFrameMax = this.m_Mane.BagFrameMax;
		this.m_BagWeight = this.m_Mane.BagWeight;
		this.m_BagWeightMax = this.m_Mane.BagWeightMax;
		if (this.m_WeightLabel != null)
		{
			this.m_WeightLabel.text = this.m_BagWeight.ToString() + "/" + this.m_BagWeightMax.ToString();
		}
		if (this.m_BagFrameInput != null)
		{
			this.m_BagFrameInput.text = this.m_BagFrameUse.ToString() + "/" + this.m_BagFrameMax.ToString();
		}
	}

	private void ItemBarCreate(int in_ShopNo)
	{
		this.m_ScrollPanel.AllBarDestroy();
		this.m_BarList.Clear();
		List<int> itemList = new List<int>();
		if (this.m_Mane.IsUseItemShop)
		{
			// This assigns the manager's own list, not a copy; in category mode a missing key in
			// m_CategoryItemDic throws KeyNotFoundException.
			itemList = this.m_Mane.m_AllBuyItemList;
		}
		else
		{
			itemList = this.m_Mane.m_CategoryItemDic[this.m_Mane.m_NowSelectCategory];
			this.m_CloseLabel.GetComponent<UILabel>().text = this.m_Mane.m_TextDict[11];
		}
		// The first callback fills the bar at index idx, giving weapons SetWeakWeapon and every
		// other kind SetArmor; the second stores the created bars as m_BarList.
		this.m_ScrollPanel.CreateAndSetBar<ShopItemBar>(delegate(ShopItemBar bar, int idx)
		{
			bar.SetItemInfo(itemList[idx], 0);
			TransformExtend.SetLocalPosZ(bar.transform, -1f);
			ItemElement itemElement = GlobalResources.instance.itemData.find(itemList[idx]);
			if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
			{
				bar.GetComponent<ShopItemBar>().SetWeakWeapon();
			}
			else
			{
				bar.GetComponent<ShopItemBar>().SetArmor();
			}
		}, delegate(List<ShopItemBar> list)
		{
			this.m_BarList = list;
		}, itemList.Count, "ui/ShopWindow/SwitchingShopItemBar");
		// Reapplies the current detail view so rebuilt bars match the toggle state.
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			this.m_BarList[i].SwitchStatusDetail(this.m_ItemInfoStatusFlag);
		}
		this.m_ScrollPanel.ScrollReset();
		// Rebuilds the cursor targets so keyboard focus covers the new bars plus the close
		// control.
		this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
	}

	public void SetManager(ShopWindowManager in_Mane)
	{
		this.m_Mane = in_Mane;
	}

	public override void OnChildClick(GameObject component)
	{
		// Input is ignored once the window has closed or while buy item info is loading.
		if (this.IsEnd || this.m_Mane.isLoadingBuyItemInfo)
		{
			return;
		}
		string name;
		if ((name = component.name) != null)
		{
			if (!(name == "ShopItemBar"))
			{
				if (!(name == "CloseButton"))
				{
					if (name == "InfoChangeButton")
					{
						this.ClickInfoButton();
					}
				}
				else if (!this.m_Mane.BuyDetailMenu.IsBuyWait())
				{
					// Closing is blocked while the buy detail menu is waiting on a purchase.
					this.m_Select = ShopMainBuyWindow.eSelect.Close;
				}
			}
			else
			{
				this.SelectItemBar(component);
			}
		}
	}

	public override void OnBackKey()
	{
		if (this.m_Mane.IsBuyWait())
		{
			return;
		}
		// Unlike the close button, this checks the manager's own IsBuyWait.
		this.m_Select = ShopMainBuyWindow.eSelect.Close;
	}

	private void SelectItemBar(GameObject component)
	{
		if (this.m_Mane.isLoadingBuyItemInfo)
		{
			return;
		}
		ShopItemBar component2 = component.GetComponent<ShopItemBar>();
		ShopItemBar.SHOP_ITEM shopItem = component2.GetShopItem();
		foreach (ShopItemBar current in this.m_BarList)
		{
			current.Select(false);
		}
		component2.Select(true);
		// The manager receives both the item and the bar's effect text for the planned purchase.
		this.m_Mane.SetPlanBuyItem(shopItem, component2.EffectText);
	}

	public void ButtonOnOff(bool in_Flag)
	{
		this.m_CloseButton.GetComponent<BoxCollider>().enabled = in_Flag;
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			// Only bars active in the hierarchy are switched; inactive ones keep their collider
			// state.
			if (this.m_BarList[i].gameObject.activeInHierarchy)
			{
				this.m_BarList[i].GetComponent<BoxCollider>().enabled = in_Flag;
			}
		}
	}

	private void ClickInfoButton()
	{
		this.SwitchItemInfoDetail();
		foreach (ShopItemBar current in this.m_BarList)
		{
			current.Select(false);
		}
	}

	private void SwitchItemInfoDetail()
	{
		// XOR with true flips the flag on each call.
		this.m_ItemInfoStatusFlag ^= true;
		if (this.m_ItemInfoStatusFlag)
		{
			this.m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_FILTER_CHANGE_EQUIP_INFO);
		}
		else
		{
			this.m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_FILTER_EQUIP_SHOW);
		}
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			this.m_BarList[i].SwitchStatusDetail(this.m_ItemInfoStatusFlag);
		}
	}

	private void CountLabelOff()
	{
		for (int i = 0; i < this.m_BarList.Count; i++)
		{
			this.m_BarList[i].CountLabelOff();
		}
	}

	public void Boot(int _shopNo)
	{
		CommonUtilBase.SetActiveRecursively(base.gameObject, true);
		// Resetting to Invalid lets IsEnd go false again for a reopened window.
		this.m_Select = ShopMainBuyWindow.eSelect.Invalid;
		this.ItemBarCreate(_shopNo);
		this.CountLabelOff();
		string text = this.m_Mane.m_TextDict[1];
		if (this.m_Mane != null && this.m_Mane.m_NowSelectCategory.subKind != ItemElementBase.NewItemSubKind.ASTERISK)
		{
			// The category name is appended in parentheses unless the category's sub-kind is
			// ASTERISK.
			text = text + "(" + this.m_Mane.m_SelectCategoryName + ")";
		}
		this.m_TitleLabel.text = text;
		// With no items nothing is selected and the manager's planned item is left as it was.
		if (this.m_BarList.Count > 0)
		{
			this.SelectItemBar(this.m_BarList[0].gameObject);
		}
		this.FocusReq();
	}

	public void End()
	{
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
	}

	private void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// Submitting on a bar hands focus to the buy detail menu.
		this.m_FocusCom.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				string name;
				if ((name = obj.name) != null)
				{
					if (name == "ShopItemBar")
					{
						this.m_Mane.BuyDetailMenu.FocusReq();
					}
				}
			}
		};
		this.m_FocusCom.OnCursorMoveAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				string name;
				if ((name = obj.name) != null)
				{
					if (name == "ShopItemBar")
					{
						// Moving the cursor onto a bar sends OnClick, so the bar is selected just
						// as if it were clicked.
						obj.SendMessage("OnClick");
					}
				}
			}
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (ShopItemBar current in this.m_BarList)
		{
			list.Add(current.gameObject);
		}
		// The close label's parent is appended after all bars, so it comes last in focus order.
		list.Add(this.m_CloseLabel.transform.parent.gameObject);
		return list;
	}

	public void FocusReq()
	{
		UIFocusManager.RequestFocus(this.m_FocusCom);
	}
}
