/*
 * Lets the player pick one of their equipped weapons or non-cloak armor pieces and an unlocked
 * element item from the inventory, then opens a confirmation dialog for that pair. Init runs three
 * requests in order: player status, then inventory, then equip list. The equip step matches
 * equipped unique numbers against the inventory array, starts per-item info coroutines, and waits
 * until every one has reported. It then builds one bar per item and selects the first. Clicking a
 * bar goes through SelectExec and DetailUpdate to refresh the right panel and the cost. Every path
 * that closes the window calls the stored result callback with NoAct and then destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bag = InventoryListResponsePacket.Bag;
using System.Linq;

public class ElementGranrWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	
	[SerializeField]
	private UILabel m_RightTitleLabel;
	
	[SerializeField]
	private UILabel m_CloseButtonLabel;
	
	[SerializeField]
	private UILabel m_ShopButtonLabel;
	
	[SerializeField]
	private UILabel m_GranrButtonLabel;
	
	[SerializeField]
	private UILabel m_CostLabel;
	
	[SerializeField]
	private UILabel m_CostTextLabel;
	
	[SerializeField]
	private UILabel m_PossessionMoneyLabel;
	
	[SerializeField]
	private UILabel m_PossessionMoneyTextLabel;
	
	[SerializeField]
	private UILabel m_UsedItemSelectLabel;
	/// <summary>
	/// Element item chosen to be consumed. ItemBarUpdate enables the Granr button only while this
	/// has a value, and OnClickTask reads Value on the Granr path.
	/// </summary>
	private Bag?    m_SelectUsedItem = null;
	
	[SerializeField]
	private UILabel m_SelectItemNameLabel;
	
	[SerializeField]
	private UILabel m_SelectItemEffectLabel;
	
	[SerializeField]
	private UIGrid m_SelectItemRankRoot;
	
	[SerializeField]
	private UISprite m_SelectItemElementIcon;
	
	[SerializeField]
	private UILabel m_SlashLabel;
	/// <summary>
	/// Equipped item whose bar is highlighted. SelectExec compares unique numbers with it to ignore
	/// a repeat click, and Init checks whether it is empty so that only the first bar is
	/// auto-selected.
	/// </summary>
	private Bag? m_SelectItem = null;
	
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	/// <summary>
	/// Bars in creation order; GetLeftFocusObjList reads it, so it must be filled before SetFocus
	/// runs.
	/// </summary>
	List<ItemInfoBar> m_BarList;
	GameObject m_BarPrefab = null;
	
	private ItemInfoBar m_SelectBar = null;
	
	[SerializeField]
	private GameObject m_GranrButtonObj;
	
	[SerializeField]
	private GameObject m_ShopButtonObj;
	
	[SerializeField]
	private UISlicedSprite m_GranrButtonBack;
	/// <summary>
	/// Equip items are the weapons and armor that can be shown as bars; used items are the
	/// candidates handed to ElementGranrItemSelectWindow.
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_EquipItems;
	private InventoryListResponsePacket.Bag[] m_UsedItems;
	
	readonly private Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255); 
	
	/// <summary>
	/// Keyed by item unique number and filled by coroutines. Init and DetailUpdate index these
	/// directly, so Init waits for all of them before any bar reads them.
	/// </summary>
	CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
	CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
	/// <summary>
	/// Filled from armor info as well as weapon info; the Granr step compares it with the consumed
	/// item's element.
	/// </summary>
	private ElementType m_SelectWeaponElementType;
	
	/// <summary>
	/// Holds either a WeaponUniqueInfos or a ClothUniqueInfos; the Granr step type-tests it to
	/// choose which dialog to open.
	/// </summary>
	private object m_SelectComponentObj = null;
	/// <summary>
	/// The cost is the item's cost divided by this and then floored.
	/// </summary>
	private readonly float COST_DIVISION_INDEX = 2.0f;
	
	private int m_Cost;
	
	/// <summary>
	/// Set by Create and called with NoAct on every close path.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result = null;

	protected ItemBarCommonParts CommonParts;
	private UIFocusableComponent m_LeftFocusCom;
	private UIFocusableComponent m_RightFocusCom;
	
	[SerializeField]
	private Transform usedItemIconRoot;
	
	[SerializeField]
	private Transform selectItemIconRoot;
	private ItemIcon usedItemIcon;
	private ItemIcon selectItemIcon;
	
	/// <summary>
	/// Instantiates the window prefab under the 2D UI root and stores the callback that
	/// OnClickTask, OnBackKey and Init later invoke.
	/// </summary>
	public static ElementGranrWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		ElementGranrWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ElementGranrWindow/ElementGranrWindow").GetComponent<ElementGranrWindow>();
		window.m_Result = res;
		return window;
	}

	/// <summary>
	/// Sets the fixed label texts and calls ItemBarUpdate to show the "nothing selected" state with
	/// the Granr button disabled.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();
		m_BarList = new List<ItemInfoBar>();
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
		m_BarPrefab = Resources.Load("ui/ElementGranrWindow/ElementGranrItemBar") as GameObject;
		usedItemIcon = ItemIcon.Create(usedItemIconRoot);
		selectItemIcon = ItemIcon.Create(selectItemIconRoot);

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ElementGranrWindow);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.All_Back);
		if(m_ShopButtonLabel!=null)
		{
			m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WeaponList_Shop);
		}
		m_GranrButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ElementGranrWindow_Granr);
		m_CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.All_MoneyAmount);
		m_PossessionMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusUp_Possession);
		CommonParts.GetRankIcon(m_SelectItemRankRoot, m_SlashLabel);
		ItemBarUpdate();
		
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_ShopButtonObj != null)
		{
			GameObject.Destroy(m_ShopButtonObj);
			// Clearing the label reference is what keeps GetLeftFocusObjList from adding the
			// destroyed shop button.
			m_ShopButtonLabel = null;
		}

		m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			//イベントトリガーから呼び出されるの修正するの面倒だからBarClickFuncにつっこんどく
			SelectExec(bar);
		};
	}
	
	IEnumerator Start()
	{
		yield return Init();
	}
	
	/// <summary>
	/// Shows a connecting dialog for the whole sequence and hides it only at the end.
	/// </summary>
	IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj =>
		{
			PlayerController.inst.playerStatus.UpdateStatus(obj);
			m_PossessionMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(obj.inHaveMoney) + "G";
		}, new ChrStatRequestPacket());

		// Declared outside the callbacks so the equip-list step can search the inventory. If the
		// inventory response is null, this stays empty and no equipped item matches.
		InventoryListResponsePacket.Bag[] bag = new InventoryListResponsePacket.Bag[0];

		// Shared scratch buffer; it is cleared after each use so the equip step starts empty.
		var lists = new List<InventoryListResponsePacket.Bag>();

		yield return NetManager.inst.ExchangePacketWithOwner<InventoryListResponsePacket>(
			obj =>
			{
				if (obj != null)
				{
					bag = obj.inBag;

					for (var i = 0; i < bag.Length; i++)
					{
						var element = GlobalResources.instance.itemData.find(bag[i].itemNo);

						if (element == null)
							continue;

						// Only unlocked items of the IworkEquipment subkind are offered as
						// consumables; items missing from item data are skipped.
						if (element.itemsubKind == (int)ItemElementBase.NewItemSubKind.IworkEquipment && !bag[i].locked)
							lists.Add(bag[i]);
					}

					m_UsedItems = lists.ToArray();
						
					lists.Clear();
				}
			},
			new InventoryListRequestPacket(),
			this);

		// Counts the info coroutines that have been started. The loop below compares this count
		// with the total number of dictionary entries.
		int cnt = 0;
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj =>
		{
			if (obj != null)
			{
				foreach (var equip in obj.inEquipItemList)
				{
					// Non-positive ids are skipped.
					if (equip <= 0)
						continue;

					for(var i = 0; i < bag.Length; i++)
					{
						if (bag[i].itemUniqueNo == equip)
						{
							var item = GlobalResources.instance.itemData.find(bag[i].itemNo);

							if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
							{
								// Items with a fixed element are left out of the list.
								if (item.IsElementFixEquip())
									continue;
								cnt++;
								StartCoroutine(CommonUtil.GetWeaponUniqueInfo(bag[i], weapon => {
									m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
								}));
								lists.Add(bag[i]);
							}
							else if (item.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
							{
								if (item.IsElementFixEquip())
									continue;
								// Cloaks and master cloaks are excluded; every other unfixed armor
								// gets a bar.
								if (item.itemsubKind != (int)ItemElementBase.NewItemSubKind.Cloak && item.itemsubKind != (int)ItemElementBase.NewItemSubKind.MasterCloak)
								{
									cnt++;
									StartCoroutine(CommonUtil.GetClothUniqueInfo(bag[i], cloth => {
										m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
									}));
									lists.Add(bag[i]);
								}
							}
							// Stops scanning the inventory once the matching unique number is
							// found.
							break;
						}
					}
				}
				m_EquipItems = lists.ToArray();
			}
		}, new EquipListRequestPacket());
		
		lists.Clear();

		// Waits one frame at a time until every started request has added its entry. For example,
		// one weapon and two armors give cnt 3, and the loop ends once the two dictionaries hold 3
		// entries together.
		while (cnt != (m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count))
		{
			yield return null;
		}
		
		// With no eligible equipment, an OK dialog is shown instead, and dismissing it closes the
		// window with NoAct.
		if(m_EquipItems.Length > 0)
		{

			foreach(var equipBag in m_EquipItems)
			{

				var barObj = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);
				if(barObj!=null)
				{
					var bar = barObj.GetComponent<ItemInfoBar>();
					var item = GlobalResources.instance.itemData.find(equipBag.itemNo);
					barObj.transform.SetLocalPosZ(0f);
					bar.SetBag(equipBag);
					m_ScrollBarPanel.AddBar(barObj);
					if(item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
					{
						bar.SetWeaponInfo(m_WeaponUniqueInfoList[equipBag.itemUniqueNo]);
					}
					else if(item.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
					{
						bar.SetArmorInfo(m_ClothUniqueInfoList[equipBag.itemUniqueNo]);
					}
					else
					{
						bar.SetLabel(item.jpName, string.Empty);
					}
					m_BarList.Add(bar);
					// Only the first bar gets here, because SelectExec sets m_SelectItem.
					if(!m_SelectItem.HasValue)
					{
						SelectExec(barObj);
					}
				}
			}
			// Runs after every bar exists, because the left focus list is built from m_BarList.
			SetFocus();
			UIFocusManager.RequestFocus(m_LeftFocusCom);
		}
		else
		{
			OkWindowExec.Create((bool res) => {
				m_Result(GameConstants.WindowResult.NoAct);
				GameObject.Destroy(gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.ElementGranrWindow_Granr), StringTable.GetStringTable(StringTable.TableData.ElementGranrWindow_NotItem));
		}
		m_ScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();
	}
	
	/// <summary>
	/// Ignores a missing bar, a bar in off mode, or the bar already selected. Otherwise it moves
	/// the highlight from the previous bar to the new one and refreshes the detail panel.
	/// </summary>
	private void SelectExec(GameObject obj)
	{
		var bar = obj.GetComponent<ItemInfoBar>();
		if(bar == null || bar.IsOffMode ||
			(m_SelectItem.HasValue && m_SelectItem.Value.itemUniqueNo == bar.Bag.itemUniqueNo))
		{
			return;
		}
		if(m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		m_SelectItem = bar.Bag;
		bar.ChangeColor(true);
		m_SelectBar = bar;
		DetailUpdate(bar.Bag);
	}
	
	/// <summary>
	/// Weapons and armor fill the name, effect, shared parts and element icon from their cached
	/// info. For any kind, the title, icon, cost and money label are updated.
	/// </summary>
	private void DetailUpdate(Bag item)
	{
		var element = GlobalResources.instance.itemData.find(item.itemNo);
		var itemKind = (ItemElementBase.NewItemKind)element.itemKind;
		selectItemIcon.SetItemInfo(element);
		
		if(itemKind == ItemElementBase.NewItemKind.WEAPON)
		{
			var info = m_WeaponUniqueInfoList[item.itemUniqueNo];
			m_SelectComponentObj = info;
			m_SelectItemNameLabel.text = info.name;
			m_SelectItemEffectLabel.text = info.param;
			CommonParts.SetInfoEx(info);
			m_SelectWeaponElementType = info.elementType;
			
			if(info.ElementIconPath != string.Empty)
			{
				m_SelectItemElementIcon.enabled = true;
				m_SelectItemElementIcon.spriteName = info.ElementIconPath;
			}
			else
			{
				m_SelectItemElementIcon.enabled = false;
			}
			
		}
		else if(itemKind == ItemElementBase.NewItemKind.ARMOR)
		{
			var info = m_ClothUniqueInfoList[item.itemUniqueNo];
			m_SelectComponentObj = info;
			m_SelectItemNameLabel.text = info.name;
			m_SelectItemEffectLabel.text = info.param;
			CommonParts.SetInfoEx(info);
			m_SelectWeaponElementType = info.elementType;
			
			if(info.ElementIconPath != string.Empty)
			{
				m_SelectItemElementIcon.enabled = true;
				m_SelectItemElementIcon.spriteName = info.ElementIconPath;
			}
			else
			{
				m_SelectItemElementIcon.enabled = false;
			}
		}
		
		m_RightTitleLabel.text = element.jpName;
		
		// Example: a cost of 999 gives 999 / 2 = 499.5, which floors to 499.
		m_Cost = Mathf.FloorToInt(element.cost / COST_DIVISION_INDEX);
		m_CostLabel.text = CommonUtil.GetTextOfMoneyAmount(m_Cost) + "G";
		
		// Uses the same comparison that blocks the Granr action, and picks the color tag from the
		// result.
		if(PlayerController.inst.playerStatus.money < m_Cost)
		{
			m_PossessionMoneyLabel.text = "[FF0000]" + CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money) + "G";
		}
		else
		{
			m_PossessionMoneyLabel.text = "[FFFFFF]" + CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money) + "G";
		}
	}
	
	/// <summary>
	/// The Granr button's collider is enabled only when an element item is selected, so it cannot
	/// be clicked without one; the colors match that state.
	/// </summary>
	private void ItemBarUpdate()
	{
		if(m_SelectUsedItem.HasValue)
		{
			var element = GlobalResources.instance.itemData.find(m_SelectUsedItem.Value.itemNo);
			m_UsedItemSelectLabel.text = element.jpName;
			m_UsedItemSelectLabel.pivot = UIWidget.Pivot.Left;
			m_UsedItemSelectLabel.transform.localPosition = new Vector3(-120.0f, 0.0f, -1.0f);
			m_UsedItemSelectLabel.lineWidth = 340;
			usedItemIcon.SetIconEnable(true);
			usedItemIcon.SetItemInfo(element);

			m_GranrButtonObj.GetComponent<Collider>().enabled = true;
			m_GranrButtonBack.color = Color.white;
			m_GranrButtonLabel.color = Color.white;
		}
		else
		{
			m_UsedItemSelectLabel.text = StringTable.GetStringTable(StringTable.TableData.WithdrawItemSelectWindow_NotSelect);
			m_UsedItemSelectLabel.pivot = UIWidget.Pivot.Center;
			m_UsedItemSelectLabel.lineWidth = 450;
			m_UsedItemSelectLabel.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			usedItemIcon.SetIconEnable(false);
			
			m_GranrButtonObj.GetComponent<Collider>().enabled = false;
			m_GranrButtonBack.color = OFF_BUTTON_COLOR;
			m_GranrButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine so the shop case can wait until the shop closes.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Dispatches on the clicked child's GameObject name, so these strings must match the
		// prefab's object names.
		switch(component.name)
		{
			case "UsedItemSelectButton":
				// The window is hidden while the item picker is open. Its callback shows the
				// window again and stores the returned value; a null value puts the Granr button
				// back into its disabled state.
				gameObject.SetActive(false);
				ElementGranrItemSelectWindow.Create((Bag? resBag) => {
					gameObject.SetActive(true);
					m_SelectUsedItem = resBag;
					ItemBarUpdate();
					if(m_SelectUsedItem.HasValue && m_LeftFocusCom != null)
					{
						m_LeftFocusCom.SelectObject(m_GranrButtonObj);
					}
				}, m_UsedItems, m_SelectUsedItem);
				break;
			case "GranrButton":
				// Not enough money shows a notice and returns, leaving the window unchanged.
				if(PlayerController.inst.playerStatus.money < m_Cost)
				{
					OkWindowExec.Create((bool res) => {
					}, StringTable.GetStringTable(StringTable.TableData.ItemSellWindow_Title), StringTable.GetStringTable(StringTable.TableData.ItemSellWindow_NoMoney));
					yield break;
				}
				var baseType = GlobalResources.instance.itemData.GetElementType(m_SelectUsedItem.Value.itemNo);
				// Compares element types by their last decimal digit; for example, 12 and 2 both
				// give 2, so they count as the same element and a notice is shown instead.
				if((int)m_SelectWeaponElementType % 10 == (int)baseType % 10)
				{
					OkWindowExec.Create((bool res) => {
					}, StringTable.GetStringTable(StringTable.TableData.ItemSellWindow_Title), StringTable.GetStringTable(StringTable.TableData.ElementGranrWindow_SameElement));
					yield break;
				}
				// Hidden while the dialog is open. A finished result closes this window with
				// NoAct; any other result shows it again.
				gameObject.SetActive(false);
				
				if(m_SelectComponentObj is CommonUtilBase.WeaponUniqueInfos)
				{
					var weaponInfo = (CommonUtilBase.WeaponUniqueInfos)m_SelectComponentObj;
					ElementGranrDialogWindow.Create((GameConstants.WindowResult res) => {
						if(res == GameConstants.WindowResult.UBU_Item_Granr_Finished)
						{
							m_Result(GameConstants.WindowResult.NoAct);
							GameObject.Destroy(gameObject);
						}
						else
						{
							gameObject.SetActive(true);
						}
					}, m_SelectItem.Value, m_SelectUsedItem.Value, weaponInfo);
				}
				else
				{
					var clothInfo = (CommonUtilBase.ClothUniqueInfos)m_SelectComponentObj;
					ElementGranrDialogWindow.Create((GameConstants.WindowResult res) => {
						if(res == GameConstants.WindowResult.UBU_Item_Granr_Finished)
						{
							m_Result(GameConstants.WindowResult.NoAct);
							GameObject.Destroy(gameObject);
						}
						else
						{
							gameObject.SetActive(true);
						}
					}, m_SelectItem.Value, m_SelectUsedItem.Value, clothInfo);
				}
				break;
			case "CloseButton":
				m_Result(GameConstants.WindowResult.NoAct);
				GameObject.Destroy(gameObject);
				break;
			case "ShopButton":
				yield return ClickShopButton();
				break;
		}
	}
	
	/// <summary>
	/// Ignored while an overlay panel exists; otherwise it closes the window with NoAct.
	/// </summary>
	public override void OnBackKey()
	{
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.NoAct);
		GameObject.Destroy(gameObject);
	}
	
	/// <summary>
	/// Does nothing when the platform setting disables the shop.
	/// </summary>
	private IEnumerator ClickShopButton()
	{
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			yield break;
		}
		var pos = gameObject.transform.localPosition;
		var tmp_pos = pos;
		tmp_pos.x += 5000.0f;
		// Moves the window out of view instead of deactivating it, because deactivating the
		// GameObject would stop this coroutine.
		gameObject.transform.localPosition = tmp_pos;
		var obj = PaidShop.PaidShopManager.Create(_result => {},
									PaidShop.PaidShopCategory.ItemGacha,
									AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipElement).gameObject;
		// A destroyed Unity object compares equal to null, so this loop ends when the shop is
		// closed.
		while( obj != null)
		{
			yield return null;
		}
		gameObject.transform.localPosition = pos;
		UIManager.MainUIVisible = false;
	}
	
	/// <summary>
	/// Builds two cursor focus groups. On the left, moving the cursor onto a bar clicks it, so the
	/// selection follows the cursor, and submitting on a bar moves focus to the right group.
	/// Cancelling on the right returns focus to the left and puts the cursor back on the
	/// highlighted bar.
	/// </summary>
	private void SetFocus()
	{
		m_LeftFocusCom = UIFocusableComponent.CreateAndSetFocus(GetLeftFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_LeftFocusCom.onSubmitKeyAction = (GameObject obj) =>
		{
			if(obj != null && obj.name == "ElementGranrItemBar")
			{
				UIFocusManager.RequestFocus(m_RightFocusCom);
			}
		};
		m_LeftFocusCom.OnCursorMoveAction = (GameObject obj) => {
			if(obj != null && obj.name == "ElementGranrItemBar")
			{
				obj.SendMessage("OnClick");
			}
		};
		
		m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_RightFocusCom.onCancelKeyAction = () => {
			UIFocusManager.RequestFocus(m_LeftFocusCom);
			if(m_SelectBar != null)
			{
				m_LeftFocusCom.SelectObject(m_SelectBar.gameObject);
			}
		};
	}
	
	/// <summary>
	/// The order is the bars, then the shop button if it is still present, then the close button;
	/// each button object is taken as its label's parent.
	/// </summary>
	private List<GameObject> GetLeftFocusObjList()
	{
		var list = new List<GameObject>();
		foreach(var bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		if(m_ShopButtonLabel != null)
		{
			list.Add(m_ShopButtonLabel.transform.parent.gameObject);
		}
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
	
	/// <summary>
	/// Contains the used-item select button and the Granr button, again taken as the parents of
	/// their labels.
	/// </summary>
	private List<GameObject> GetRightFocusObjList()
	{
		var list = new List<GameObject>();
		list.Add(m_UsedItemSelectLabel.transform.parent.gameObject);
		list.Add(m_GranrButtonLabel.transform.parent.gameObject);
		return list;
	}
}
