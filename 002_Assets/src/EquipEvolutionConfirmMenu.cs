/*
 * Shows a confirmation panel for evolving one equipment item and, when confirmed, sends the
 * evolution request to the server. Init stores the recipe info it is given, fills the item bar,
 * starts SetMatBar to fill the material bars asynchronously, and builds the bonus-item bar list.
 * The evolution button runs ClickEvolutionButton. That coroutine collects material numbers through
 * the coroutine overload of GetMatItemList, calls CreationStart, and reloads inventory and
 * equipment. It then routes to a success menu, a fail menu or an error window. m_isBackKey starts
 * false and becomes true only at the end of Init and of ClickEvolutionButton, so the back key does
 * nothing before Init or while a request runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipEvolutionConfirmMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_Msglabel;

	[SerializeField]
	private UILabel m_EvolutionButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private EquipEvolutionDispBar m_DispBar;

	[SerializeField]
	private UILabel m_EvoLabel;

	[SerializeField]
	private UILabel m_MatLabel;

	[SerializeField]
	private DispItemBarBase[] m_MatDispBars;

	[SerializeField]
	private UILabel m_AuxiliaryItemLabel;

	[SerializeField]
	private BarListManager m_AuxiliaryItemList;

	private InventoryListResponsePacket.Bag m_SelectItem;

	private ClientRecipesElement m_ExecRecipie;

	private List<InventoryListResponsePacket.Bag> m_ItemList;

	private List<MinimumItemInfo> m_UseBonusItemList;

	private EquipEvolutionMenu.EvolutionRecipeInfo m_EvoInfo;

	private bool m_isBackKey;

	public List<InventoryListResponsePacket.Bag> SelectedAdditionalWeaponItems
	{
		get;
		set;
	}

	/// <summary>
	/// Labels and focus are set once when the panel wakes, before Init supplies any item data.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		SetText();
		SetFocus();
	}

	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MES_INFO_EVO_CONF);
		m_Msglabel.text = StringTable.GetStringTable(StringTable.TableData.MES_INFO_EVO_EXEC);
		m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_EVO_IT);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MES_BTN_RETURN);
		// Only the evolution and material captions are null-checked, so a prefab may leave them
		// unassigned; the other labels are written without a check.
		if (m_EvoLabel != null)
		{
			m_EvoLabel.text = StringTable.GetStringTable(StringTable.TableData.MES_INFO_SCT_EVO);
		}
		if (m_MatLabel != null)
		{
			m_MatLabel.text = StringTable.GetStringTable(StringTable.TableData.MES_INFO_USE_ITEM);
		}
		m_AuxiliaryItemLabel.text = StringTable.GetStringTable(StringTable.TableData.MES_INFO_SCT_BONUS);
	}

	public void Init(EquipEvolutionMenu.EvolutionRecipeInfo info, bool isUseSucessItem)
	{
		m_EvoInfo = info;
		// m_UseBonusItemList is the same list object as info.bonusItemList, so the success item
		// added below also grows info.bonusItemList and is counted when the bonus bars are built.
		m_UseBonusItemList = info.bonusItemList;
		m_SelectItem = info.item;
		m_ExecRecipie = info.ele;
		m_ItemList = info.allItemList;
		if (isUseSucessItem)
		{
			MinimumItemInfo useSucesccItemInfo = EquipEvolutionMenuManager.Inst.GetUseSucesccItemInfo();
			m_UseBonusItemList.Add(useSucesccItemInfo);
		}
		// Master data is looked up by item number so the bar can show the item's icon.
		ItemElement itemElement = GlobalResources.instance.itemData.find(m_SelectItem.itemNo);
		m_DispBar.NameLabel.text = info.nameLabel;
		m_DispBar.CommonParts.SetInfoEx(info);
		m_DispBar.SetItemIcon(itemElement);
		m_DispBar.ParamLabel.text = info.paramLabel;
		// An empty attribute icon name hides the element icon rather than showing a blank sprite.
		if (info.attIconName == string.Empty)
		{
			m_DispBar.ElementIcon.enabled = false;
		}
		else
		{
			m_DispBar.ElementIcon.enabled = true;
			m_DispBar.ElementIcon.spriteName = info.attIconName;
		}
		// Material bars fill in a coroutine because weapon and armor details are fetched
		// asynchronously, so Init returns before they are complete.
		if (m_MatDispBars != null)
		{
			StartCoroutine(SetMatBar());
		}
		int count = info.bonusItemList.Count;
		EquipEvolutionAuxiliaryItemBar.BarMetaData[] array = null;
		// With no bonus items, one bar with item number 0 and amount 0 is shown so the list is
		// never empty; two bonus items instead give a two-entry array in list order.
		if (count == 0)
		{
			array = new EquipEvolutionAuxiliaryItemBar.BarMetaData[1]
			{
				new EquipEvolutionAuxiliaryItemBar.BarMetaData(0, 0)
			};
		}
		else
		{
			array = new EquipEvolutionAuxiliaryItemBar.BarMetaData[count];
			for (int i = 0; i < count; i++)
			{
				MinimumItemInfo minimumItemInfo = info.bonusItemList[i];
				array[i] = new EquipEvolutionAuxiliaryItemBar.BarMetaData(minimumItemInfo.item_no, minimumItemInfo.item_amount);
			}
		}
		m_AuxiliaryItemList.meta_datas = array;
		m_isBackKey = true;
	}

	/// <summary>
	/// Hides every material bar, then shows and fills one per MatEquipItem entry, stopping at
	/// whichever runs out first; 3 materials with 2 bars fill only two. Weapon and armor entries
	/// wait for their detail request before the next bar is filled; other kinds keep only what
	/// SetItemInfo shows.
	/// </summary>
	private IEnumerator SetMatBar()
	{
		DispItemBarBase[] matDispBars = m_MatDispBars;
		foreach (DispItemBarBase dispItemBarBase in matDispBars)
		{
			dispItemBarBase.gameObject.SetActive(value: false);
		}
		for (int i = 0; i < EquipEvolutionMenuManager.Inst.MatEquipItem.Length && i < m_MatDispBars.Length; i++)
		{
			m_MatDispBars[i].gameObject.SetActive(value: true);
			InventoryListResponsePacket.Bag item = EquipEvolutionMenuManager.Inst.MatEquipItem[i];
			ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
			CommonUtilBase.CreateConnectDialog();
			m_MatDispBars[i].SetItemInfo(ele);
			if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
			{
				yield return CommonUtil.GetWeaponUniqueInfo(item, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
				{
					m_MatDispBars[i].NameLabel.text = arg1.name;
					m_MatDispBars[i].ParamLabel.text = arg1.param;
					m_MatDispBars[i].ElementIconPath = arg1.ElementIconPath;
					m_MatDispBars[i].CommonParts.SetInfoEx(arg1);
				});
			}
			else if (ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				yield return CommonUtil.GetClothUniqueInfo(item, delegate(CommonUtilBase.ClothUniqueInfos arg1)
				{
					m_MatDispBars[i].NameLabel.text = arg1.name;
					m_MatDispBars[i].ParamLabel.text = arg1.param;
					m_MatDispBars[i].ElementIconPath = arg1.ElementIconPath;
					m_MatDispBars[i].CommonParts.SetInfoEx(arg1);
				});
			}
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Dispatches on the clicked GameObject's name; clicks on any other object are ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "EvolutionButton":
			StartCoroutine(ClickEvolutionButton());
			break;
		case "CancelButton":
			ClickCancelButton();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickCancelButton();
		}
	}

	private void ClickCancelButton()
	{
		EquipEvolutionMenuManager.Inst.ChangeMainMenu();
	}

	private List<long> GetMatItemList()
	{
		List<long> list = new List<long>();
		for (int i = 1; i < m_ExecRecipie.createMaterialInfos.Length; i++)
		{
			int num = 0;
			foreach (InventoryListResponsePacket.Bag item in m_ItemList)
			{
				if (num < m_ExecRecipie.createMaterialInfos[i].need_count)
				{
					if (item.itemNo == m_ExecRecipie.createMaterialInfos[i].item_no)
					{
						num += item.itemCount;
						list.Add(item.itemUniqueNo);
					}
				}
				else
				{
					break;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Builds the material lists for the recipe, starting at createMaterialInfos[1];
	/// ClickEvolutionButton adds the selected item's unique number at the front itself. For each
	/// material, bags are scanned until need_count is reached, and locked bags and the selected
	/// item are never taken. For example, need_count 3 with two matching stacks of 2 takes both
	/// stacks, because num is 2 after the first. Both lists skip duplicates, and results reach the
	/// caller through dst before the coroutine ends.
	/// </summary>
	private IEnumerator GetMatItemList(Action<List<long>, List<int>> dst)
	{
		List<long> uls = new List<long>();
		List<int> ids = new List<int>();
		CommonUtilBase.CreateConnectDialog();
		ItemData itemData = GlobalResources.instance.itemData;
		int i = 0;
		for (int j = 1; j < m_ExecRecipie.createMaterialInfos.Length; j++)
		{
			int num = 0;
			ItemElement itemElement = itemData.find(m_ExecRecipie.createMaterialInfos[j].item_no);
			foreach (InventoryListResponsePacket.Bag item in m_ItemList)
			{
				if (num < m_ExecRecipie.createMaterialInfos[j].need_count)
				{
					if (itemElement.isArmor || itemElement.isWeapon)
					{
						// For weapon or armor materials, a bag counts as one when its item number
						// equals the next MatEquipItem entry. The unique number recorded comes
						// from that entry, and index i runs across all materials.
						if (item.locked || m_SelectItem.itemUniqueNo == item.itemUniqueNo || item.itemNo != EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemNo)
						{
							continue;
						}
						num++;
						if (!uls.Contains(EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo))
						{
							uls.Add(EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemUniqueNo);
						}
						if (!ids.Contains(EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemNo))
						{
							ids.Add(EquipEvolutionMenuManager.Inst.MatEquipItem[i].itemNo);
						}
						i++;
					}
					else
					{
						if (item.itemNo != m_ExecRecipie.createMaterialInfos[j].item_no || item.locked || m_SelectItem.itemUniqueNo == item.itemUniqueNo)
						{
							continue;
						}
						// Non-equipment materials count whole stacks, so the total can pass
						// need_count.
						num += item.itemCount;
						if (!uls.Contains(item.itemUniqueNo))
						{
							uls.Add(item.itemUniqueNo);
						}
						if (!ids.Contains(item.itemNo))
						{
							ids.Add(item.itemNo);
						}
					}
				}
				else
				{
					break;
				}
			}
		}
		dst(uls, ids);
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	/// <summary>
	/// Blocks the back key, gathers materials, puts the selected item first in the material list,
	/// and sends the evolution request. The overload carrying bonus items is used only when the
	/// bonus list has entries.
	/// </summary>
	private IEnumerator ClickEvolutionButton()
	{
		m_isBackKey = false;
		List<long> matList = null;
		List<int> rewriteItems = null;
		yield return GetMatItemList(delegate(List<long> arg1, List<int> arg2)
		{
			matList = arg1;
			rewriteItems = arg2;
		});
		matList.Insert(0, m_SelectItem.itemUniqueNo);
		CommonUtilBase.CreateConnectDialog();
		CreationResponsePacket resPacket = null;
		if (m_UseBonusItemList.Count == 0)
		{
			yield return CommonApi.CreationStart(delegate(CreationResponsePacket arg1)
			{
				resPacket = arg1;
			}, CreatinRequest.CreationMode.Evolution, m_ExecRecipie.recipe_no, matList.ToArray(), rewriteItems.ToArray());
		}
		else
		{
			yield return CommonApi.CreationStart(delegate(CreationResponsePacket arg1)
			{
				resPacket = arg1;
			}, CreatinRequest.CreationMode.Evolution, m_ExecRecipie.recipe_no, matList.ToArray(), m_UseBonusItemList.ToArray(), rewriteItems.ToArray());
		}
		// Inventory and equipment are reloaded whatever the result, so shortcuts and quest targets
		// match the server before the outcome is shown.
		InventoryListResponsePacket.Bag[] inItem = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj)
		{
			inItem = obj.inBag;
		});
		EquipListResponsePacket equip = null;
		yield return CommonUtil.GetEquipList(delegate(EquipListResponsePacket list)
		{
			equip = list;
		});
		ShortCutManager.m_inst.AllItemUpdate(inItem, equip);
		// The shortcut skill check and quest target update run as separate coroutines and are not
		// waited for.
		CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck(inItem, equip));
		CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(equip, inItem));
		CommonUtilBase.DeleteConnectDialog();
		// An OK result with item_no 0 goes to the fail menu; a nonzero item_no goes to the success
		// menu.
		if (resPacket.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			if (resPacket.item_no != 0)
			{
				// Totals the amounts of bonus entries whose number equals the first value of the
				// EVOLUTIONLEVEL_SAVE_ITEM constant. Entries of that item with amounts 1 and 2
				// pass 3 to the success menu.
				int num = int.Parse(GlobalResources.instance.constData.Find(GameConstants.EVOLUTIONLEVEL_SAVE_ITEM).value[0]);
				int num2 = 0;
				foreach (MinimumItemInfo useBonusItem in m_UseBonusItemList)
				{
					if (useBonusItem.item_no == num)
					{
						num2 += useBonusItem.item_amount;
					}
				}
				EquipEvolutionMenuManager.Inst.ChangeResultSuccessMenu(m_ExecRecipie, num2, m_EvoInfo, resPacket);
			}
			else
			{
				EquipEvolutionMenuManager.Inst.ChangeResultFailMenu();
			}
		}
		else
		{
			// Any non-OK result shows a modal OK window. Three shortage or error codes get their
			// own title and message; all others keep the generic API error text.
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.MES_BTN_OK));
			string title = StringTable.GetStringTable(StringTable.TableData.MES_TTL_INFO);
			string message = StringTable.GetStringTable(StringTable.TableData.MES_INFO_API_ERR);
			switch (resPacket.result)
			{
			case ServerApiResult.ENTITY_ITEM_NUM_SHORTAGE:
				title = StringTable.GetStringTable(StringTable.TableData.MES_TTL_EVO_FAIL_INFO);
				message = StringTable.GetStringTable(StringTable.TableData.MES_INFO_POS_SHORTAGE);
				break;
			case ServerApiResult.ITEM_AMOUNT_SHORTAGE:
				title = StringTable.GetStringTable(StringTable.TableData.MES_TTL_EVO_FAIL_INFO);
				message = StringTable.GetStringTable(StringTable.TableData.MES_INFO_ITEM_SHORTAGE);
				break;
			case ServerApiResult.UNI_ERROR:
				title = StringTable.GetStringTable(StringTable.TableData.MES_TTL_EVO_FAIL_INFO);
				message = StringTable.GetStringTable(StringTable.TableData.MES_INFO_USW_ERR);
				break;
			}
			okw.SetText(title, message);
			okw.SetModal();
			// Polls each frame until the window deactivates, then destroys it before the back key
			// is allowed again.
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(okWindow);
		}
		m_isBackKey = true;
	}

	/// <summary>
	/// Cursor focus moves between the two buttons, found as the parents of their labels.
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}
}
