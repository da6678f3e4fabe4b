/*
 * Runs a gacha window for one shop: the left list shows every gacha of the manager's shop number,
 * and the right list shows the paged lineup of the selected gacha. Selecting a gacha restarts two
 * server coroutines. One loads the lineup and the heaviest non-pet item weight. The other totals
 * the cost item held in bag and garage and records free bag slots, weight and garage slots. A run
 * first checks cost, pet box space and bag/garage capacity, then asks for confirmation, calls the
 * server and passes the response to the manager's result window. The flags m_isCheckCostItem,
 * m_isLoading_Lineup, m_isDoing_Button and m_isBackKeyEnable keep these steps from overlapping,
 * and SetManager must be assigned before Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PaidShop;

public class EventCollaboGachaWindow : UiPanelControl
{
	/// <summary>
	/// Where gacha rewards were delivered, chosen by CheckSendInventry to pick the message shown
	/// with the result window.
	/// </summary>
	public enum SendInventry
	{
		GMMail = 0,
		Bag = 1,
		Garage = 2,
		BagGarage = 3
	}

	/// <summary>
	/// Values 0 to 3 are indexes into m_LineupBarInit and must match the order in which Awake fills
	/// that array.
	/// </summary>
	private enum LineupBarKind
	{
		Use = 0,
		Equip = 1,
		Avater = 2,
		Pet = 3,
		MaxKind = 4
	}

	[SerializeField] private UILabel m_Title_Label_left;

	[SerializeField] private UILabel m_Title_Label_right;

	[SerializeField] private UILabel m_CostItem_Lable;

	[SerializeField] private UILabel m_CostItem_Num_Label;

	[SerializeField] private UILabel m_Shop_Button_Label;

	[SerializeField] private UILabel m_Close_Button_Label;

	[SerializeField] private UILabel m_Lineup_Lable;

	[SerializeField] private UILabel m_Run_Button_Label;

	[SerializeField] private UILabel m_SetRun_Button_Label;

	[SerializeField] private ScrollBarPanel_lambda m_Scroll_bar_Panel_Left;

	[SerializeField] private ScrollBarPanel_lambda m_Scroll_bar_Panel_Right;

	[SerializeField] private UIScrollBar m_Scroll_bar_Left;

	[SerializeField] private BarPageControl m_BarPage_control;

	/// <summary>
	/// Number of lineup bars per page; it must be positive because CreateLineupBar divides by it.
	/// </summary>
	[SerializeField] private int m_PageBar_Max;

	[SerializeField] private GameObject m_LeftArrow;

	[SerializeField] private GameObject m_RightArrow;

	/// <summary>
	/// Overwritten by Awake and SetMaxWeight, so the inspector value has no effect at run time.
	/// </summary>
	[SerializeField] private int m_SelectGachaMaxWeight;

	[SerializeField] private GameObject m_helpBookButton;

	private EventCollaboGachaManager m_Manager;

	private List<CopperCoinGashaGashaBar> m_GachaBar_List;

	private List<CopperCoinGashaLineupBar> m_GachaLineup_List;

	private CopperCoinGashaGashaBar m_SelectGachaBar;

	private CopperCoinGashaLineupBar m_SelectLineupBar;

	/// <summary>
	/// Set when a click starts an action and cleared when that action ends; while it is set,
	/// further button clicks and lineup clicks are ignored.
	/// </summary>
	private bool m_isDoing_Button;

	private UIFocusableComponent m_Forcus;

	private GameGachaListLineupResponse.LineupData[] m_LineupData;

	private GameGachasData m_GachaData;

	private CopperCoinGashaLineupBarInitializer[] m_LineupBarInit;

	/// <summary>
	/// True while CreateLineupBar waits on the server; gacha selection, lineup clicks, runs and
	/// help are refused meanwhile.
	/// </summary>
	private bool m_isLoading_Lineup;

	/// <summary>
	/// True while UpdateCostItem waits on the server, and blocks the same actions as
	/// m_isLoading_Lineup.
	/// </summary>
	private bool m_isCheckCostItem;

	/// <summary>
	/// Sum of unlocked stacks of the selected gacha's cost item across bag and garage.
	/// </summary>
	private int m_PosessionCostItemNum;

	/// <summary>
	/// Cleared for the length of a run so that the close button and back key cannot close the
	/// window mid-gacha.
	/// </summary>
	private bool m_isBackKeyEnable;

	private int m_PetBoxEmptyNum;

	private int m_BagEmptyNum;

	private int m_GarageEmptyNum;

	/// <summary>
	/// Player max weight minus the total weight of every bag stack, compared in CheckBagGarage
	/// against worst-case pull weight.
	/// </summary>
	private int m_BagEmptyWeight;

	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// Must be set before Start, since CreateGachaBar reads the manager's shop number and close and
	/// result handling call into it.
	/// </summary>
	public EventCollaboGachaManager SetManager
	{
		set
		{
			m_Manager = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_Title_Label_left.text = string.Empty;
		m_Title_Label_right.text = string.Empty;
		m_Shop_Button_Label.text = StringTable.GetStringTable(StringTable.TableData.GachaShopButton);
		m_Close_Button_Label.text = StringTable.GetStringTable(StringTable.TableData.GachaCloseButton);
		m_Lineup_Lable.text = StringTable.GetStringTable(StringTable.TableData.GachaLineup);
		m_CostItem_Lable.text = string.Empty;
		m_CostItem_Num_Label.text = "0";
		// Placeholder text until UpdateCostItem fills in the real cost item name and amounts.
		m_Run_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GachaRunButton), 1, "        ", 1);
		m_SetRun_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GachaRunButton), 1, "        ", 1);
		// Each button's parent object gets a UiComponentControl pointing back at this panel, and
		// OnChildClick switches on those parent objects' names.
		m_Run_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_SetRun_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_Close_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_Shop_Button_Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		// Slots follow the LineupBarKind values: use item, equipment, avatar, pet.
		m_LineupBarInit = new CopperCoinGashaLineupBarInitializer[4];
		m_LineupBarInit[0] = new CopperCoinGashaUseItemBarInitializer();
		m_LineupBarInit[1] = new CopperCoinGashaWeaponArmorBarInitializer();
		m_LineupBarInit[2] = new CopperCoinGashaAvatarBarInitializer();
		m_LineupBarInit[3] = new CopperCoinGashaPetBarInitializer();
		m_isDoing_Button = false;
		m_isLoading_Lineup = false;
		m_PosessionCostItemNum = 0;
		m_isBackKeyEnable = true;
		m_Scroll_bar_Panel_Left.BarClickFunc = delegate(GameObject bar)
		{
			CopperCoinGashaGashaBar component = bar.GetComponent<CopperCoinGashaGashaBar>();
			ClickGachaBar(component);
		};
		m_Scroll_bar_Panel_Right.BarClickFunc = delegate(GameObject bar)
		{
			CopperCoinGashaLineupBar component = bar.GetComponent<CopperCoinGashaLineupBar>();
			ClickLineupBar(component);
		};
		// Changing page re-renders the existing lineup bars from m_LineupData instead of
		// rebuilding them.
		m_BarPage_control.UpdateFunc = delegate
		{
			UpdateLineupBar();
		};
		m_GachaBar_List = new List<CopperCoinGashaGashaBar>();
		m_GachaLineup_List = new List<CopperCoinGashaLineupBar>();
		// The shop button is hidden on platforms whose setting ignores the shop, which also drops
		// it from the focusable objects.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			m_Shop_Button_Label.transform.parent.gameObject.SetActive(false);
		}
		m_PetBoxEmptyNum = 0;
		m_GarageEmptyNum = 0;
		m_BagEmptyNum = 0;
		m_BagEmptyWeight = 0;
		m_SelectGachaMaxWeight = 0;
		SetHelpBookElement();
	}

	/// <summary>
	/// The help button stays visible only when the invite entry for this window exists, is enabled
	/// and points to a help book that is found.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.EventCollaboGachaWindow);
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private void Start()
	{
		m_GachaData = GlobalResources.instance.gameGachasData;
		CreateGachaBar();
		// CreateLineupBar is started before UpdateCostItem because it bails out when
		// m_isCheckCostItem is already set.
		CommonUtilBase.StartCoroutine(CreateLineupBar());
		CommonUtilBase.StartCoroutine(UpdateCostItem());
		CommonUtilBase.StartCoroutine(GetPetBoxEmpty());
		SetFocus();
	}

	private void CreateGachaBar()
	{
		// With no gachas for the shop, no bars are built and m_SelectGachaBar remains unset.
		List<GameGachasElement> list = m_GachaData.FindShopNoElements(m_Manager.ShoptNo);
		if (list.Count <= 0)
		{
			return;
		}
		m_Scroll_bar_Panel_Left.CreateAndSetBar(delegate
		{
		}, delegate(List<CopperCoinGashaGashaBar> list2)
		{
			m_GachaBar_List = list2;
		}, list.Count, CopperCoinGashaGashaBar.BAR_RES_PATH);
		// Relies on the result callback having replaced m_GachaBar_List before CreateAndSetBar
		// returns, giving one bar per element.
		for (int i = 0; i < list.Count; i++)
		{
			m_GachaBar_List[i].element = list[i];
		}
		// The first non-null bar becomes the initial selection and its label feeds the right-hand
		// title.
		for (int j = 0; j < m_GachaBar_List.Count; j++)
		{
			CopperCoinGashaGashaBar copperCoinGashaGashaBar = m_GachaBar_List[j];
			if (!(copperCoinGashaGashaBar == null))
			{
				copperCoinGashaGashaBar.ChangeColor(true);
				m_SelectGachaBar = copperCoinGashaGashaBar;
				m_Title_Label_right.text = m_SelectGachaBar.label.text;
				break;
			}
		}
		// The left scroll bar is hidden when three or fewer gachas exist.
		if (m_GachaBar_List.Count <= 3)
		{
			m_Scroll_bar_Left.gameObject.SetActive(false);
		}
		m_Title_Label_left.text = m_SelectGachaBar.element.title;
	}

	private void ClickGachaBar(CopperCoinGashaGashaBar bar)
	{
		// Clicking the selected bar again, or clicking during either server load, does nothing.
		if (!(m_SelectGachaBar == bar) && !m_isCheckCostItem && !m_isLoading_Lineup)
		{
			if ((bool)m_SelectGachaBar)
			{
				m_SelectGachaBar.ChangeColor(false);
			}
			m_SelectGachaBar = bar;
			m_SelectGachaBar.ChangeColor(true);
			m_Title_Label_right.text = m_SelectGachaBar.label.text;
			// Page resets to 1 so the new lineup is shown from its start; lineup is started before
			// cost refresh for the same flag reason as in Start.
			m_BarPage_control.NowPage = 1;
			CommonUtilBase.StartCoroutine(CreateLineupBar());
			CommonUtilBase.StartCoroutine(UpdateCostItem());
			m_Title_Label_left.text = m_SelectGachaBar.element.title;
		}
	}

	/// <summary>
	/// Both inventory requests run one after the other, and every counter is recomputed from zero
	/// each time. For example, a max weight of 100 with bag stacks weighing 5×2 and 10×1 gives
	/// m_BagEmptyWeight 80.
	/// </summary>
	private IEnumerator UpdateCostItem()
	{
		if (m_isCheckCostItem)
		{
			yield break;
		}
		m_isCheckCostItem = true;
		CommonUtilBase.CreateConnectDialog();
		m_PosessionCostItemNum = 0;
		int weight = 0;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj)
		{
			InventoryListResponsePacket.Bag[] inBag = obj.inBag;
			foreach (InventoryListResponsePacket.Bag bag in inBag)
			{
				// Locked stacks are not counted toward the cost, but every bag stack counts toward
				// weight.
				if (bag.itemNo == m_SelectGachaBar.element.cost_item && !bag.locked)
				{
					m_PosessionCostItemNum += bag.itemCount;
				}
				ItemElement itemElement = GlobalResources.instance.itemData.find(bag.itemNo);
				weight += itemElement.weight * bag.itemCount;
			}
			m_BagEmptyWeight = PlayerController.inst.playerStatus.maxWeight - weight;
			m_BagEmptyNum = obj.inBagFrameCount - obj.inBagItemCount;
		});
		yield return CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] obj, int num)
		{
			InventoryListResponsePacket.Bag[] array = obj;
			foreach (InventoryListResponsePacket.Bag bag in array)
			{
				if (bag.itemNo == m_SelectGachaBar.element.cost_item && !bag.locked)
				{
					m_PosessionCostItemNum += bag.itemCount;
				}
			}
			// Free garage slots are the second callback value minus the number of returned stacks.
			m_GarageEmptyNum = num - obj.Length;
		});
		m_CostItem_Num_Label.text = m_PosessionCostItemNum.ToString();
		ItemElement element = GlobalResources.instance.itemData.find(m_SelectGachaBar.element.cost_item);
		// Labels and run button texts change only when the cost item exists in item data;
		// otherwise they keep their previous text.
		if (element != null)
		{
			m_CostItem_Lable.text = element.jpName;
			m_Run_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GachaRunButton), 1, element.jpName, m_SelectGachaBar.element.cost_amount);
			// A set count of zero hides the set-run button.
			if (m_SelectGachaBar.element.set_count > 0)
			{
				m_SetRun_Button_Label.transform.parent.gameObject.SetActive(true);
				m_SetRun_Button_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GachaRunButton), m_SelectGachaBar.element.set_count, element.jpName, m_SelectGachaBar.element.set_cost_amount);
			}
			else
			{
				m_SetRun_Button_Label.transform.parent.gameObject.SetActive(false);
			}
		}
		m_isCheckCostItem = false;
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Example: 25 lineup entries with m_PageBar_Max 10 give 3 pages and 10 bars; 0 entries give 0
	/// pages and no bars.
	/// </summary>
	private IEnumerator CreateLineupBar()
	{
		if (m_isCheckCostItem || m_isLoading_Lineup)
		{
			yield break;
		}
		m_isLoading_Lineup = true;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GameGachaListLineupStart_New(delegate(GameGachaListLineupResponse.LineupData[] items)
		{
			m_LineupData = items;
		}, m_SelectGachaBar.element.id);
		int num = m_LineupData.Length;
		int num2 = ((num <= m_PageBar_Max) ? num : m_PageBar_Max);
		m_BarPage_control.MaxPage = num / m_PageBar_Max + ((num % m_PageBar_Max == 0) ? 0 : 1);
		// Old bars are dropped before the new set is created, and SetFocus is rerun afterwards so
		// focus holds the current bar objects.
		m_Scroll_bar_Panel_Right.AllBarDestroy();
		m_Scroll_bar_Panel_Right.CreateAndSetBar(delegate
		{
		}, delegate(List<CopperCoinGashaLineupBar> list)
		{
			m_GachaLineup_List = list;
		}, num2, CopperCoinGashaLineupBar.BAR_RES_PATH);
		UpdateLineupBar();
		SetFocus();
		CommonUtilBase.DeleteConnectDialog();
		m_isLoading_Lineup = false;
	}

	/// <summary>
	/// Bars are reused across pages: bar i shows entry NowPageAsIdx*m_PageBar_Max+i. For example,
	/// page index 2 with 10 per page and 25 entries fills bars 0 to 4 from entries 20 to 24 and
	/// hides bars 5 to 9.
	/// </summary>
	private void UpdateLineupBar()
	{
		int iNowPageAsIdx = m_BarPage_control.NowPageAsIdx;
		int num = iNowPageAsIdx * m_PageBar_Max;
		for (int i = 0; i < m_GachaLineup_List.Count; i++)
		{
			if (num < m_LineupData.Length)
			{
				CopperCoinGashaLineupBar copperCoinGashaLineupBar = m_GachaLineup_List[i];
				copperCoinGashaLineupBar.gameObject.SetActive(true);
				ItemElement itemEle = GlobalResources.instance.itemData.find(m_LineupData[num].item_no);
				InitLineupBar(copperCoinGashaLineupBar, itemEle);
				copperCoinGashaLineupBar.is_new = m_LineupData[num].new_flg;
			}
			else
			{
				m_GachaLineup_List[i].gameObject.SetActive(false);
			}
			m_GachaLineup_List[i].ChangeColor(false);
			num++;
		}
		// Selection returns to the first non-null bar on every render, whether or not that bar is
		// active.
		m_SelectLineupBar = null;
		for (int j = 0; j < m_GachaLineup_List.Count; j++)
		{
			CopperCoinGashaLineupBar copperCoinGashaLineupBar2 = m_GachaLineup_List[j];
			if (!(copperCoinGashaLineupBar2 == null))
			{
				copperCoinGashaLineupBar2.ChangeColor(true);
				m_SelectLineupBar = copperCoinGashaLineupBar2;
				break;
			}
		}
		m_Scroll_bar_Panel_Right.ScrollReset();
		// Max weight is recomputed from the whole lineup, not just the visible page.
		SetMaxWeight();
	}

	private void InitLineupBar(CopperCoinGashaLineupBar bar, ItemElement ItemEle)
	{
		// Precedence is pet, then avatar, then equipment; any other item uses the use item
		// initializer.
		LineupBarKind lineupBarKind = LineupBarKind.Use;
		if (ItemEle.isPet)
		{
			lineupBarKind = LineupBarKind.Pet;
		}
		else if (ItemEle.isAvatar)
		{
			lineupBarKind = LineupBarKind.Avater;
		}
		else if (ItemEle.isEquipItem)
		{
			lineupBarKind = LineupBarKind.Equip;
		}
		m_LineupBarInit[(int)lineupBarKind].InitializeBar(bar, ItemEle);
	}

	private void ClickLineupBar(CopperCoinGashaLineupBar bar)
	{
		if (!m_isCheckCostItem && !m_isLoading_Lineup && !m_isDoing_Button)
		{
			m_SelectLineupBar.ChangeColor(false);
			m_SelectLineupBar = bar;
			m_SelectLineupBar.ChangeColor(true);
			m_isDoing_Button = true;
			// Runs through CommonUtilBase because the next line deactivates this GameObject, which
			// would stop a coroutine started by this component itself.
			CommonUtilBase.StartCoroutine(ShowItemStatusWindow());
			base.gameObject.SetActive(false);
		}
	}

	private IEnumerator ShowItemStatusWindow()
	{
		CopperCoinGashaStatusWindow wnd = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaStatusWindow").GetComponent<CopperCoinGashaStatusWindow>();
		wnd.Initialize(m_SelectLineupBar.element.itemNo);
		// Waits until the status window hides itself, then destroys it and shows this panel again.
		while (wnd.gameObject.activeSelf)
		{
			yield return null;
		}
		Object.Destroy(wnd.gameObject);
		m_isDoing_Button = false;
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Keeps the heaviest non-pet item in the lineup, used by CheckBagGarage as the worst-case
	/// weight of one pull; pets are skipped, and an all-pet lineup yields 0.
	/// </summary>
	private void SetMaxWeight()
	{
		int num = 0;
		for (int i = 0; i < m_LineupData.Length; i++)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_LineupData[i].item_no);
			if (!itemElement.isPet && num < itemElement.weight)
			{
				num = itemElement.weight;
			}
		}
		m_SelectGachaMaxWeight = num;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_isDoing_Button)
		{
			return;
		}
		// Set before dispatch; each handler, or the window it opens, is responsible for clearing
		// it again.
		m_isDoing_Button = true;
		switch (component.name)
		{
		case "CloseButton":
			if (m_isBackKeyEnable)
			{
				CommonUtilBase.StartCoroutine(ClickCloseButton());
			}
			break;
		case "ShopButton":
			CommonUtilBase.StartCoroutine(ClickShopButton());
			break;
		case "RunButton":
			CommonUtilBase.StartCoroutine(ClickRunButton());
			break;
		case "SetRunButton":
			CommonUtilBase.StartCoroutine(ClickSetRunButton());
			break;
		case "HelpBookButton":
			ClickHelpBookButton();
			break;
		}
	}

	private IEnumerator ClickCloseButton()
	{
		// The manager is told first, then the flag is cleared and this panel destroyed.
		m_Manager.Close();
		m_isDoing_Button = false;
		Object.Destroy(base.gameObject);
		yield break;
	}

	private IEnumerator ClickShopButton()
	{
		// The shop closing callback reshows this panel, hides the main UI and marks game play
		// invalid.
		PaidShopManager.Create(delegate
		{
			base.gameObject.SetActive(true);
			UIManager.MainUIVisible = false;
			SceneManager.invalidGamePlay = true;
		}, PaidShopCategory.Pickup);
		base.gameObject.SetActive(false);
		m_isDoing_Button = false;
		yield break;
	}

	private IEnumerator ClickRunButton()
	{
		m_isBackKeyEnable = false;
		yield return CommonUtilBase.StartCoroutine(GachaTask(false));
		m_isDoing_Button = false;
	}

	private IEnumerator ClickSetRunButton()
	{
		m_isBackKeyEnable = false;
		yield return CommonUtilBase.StartCoroutine(GachaTask(true));
		m_isDoing_Button = false;
	}

	private void ClickHelpBookButton()
	{
		if (m_isCheckCostItem || m_isLoading_Lineup || m_helpBookElement == null)
		{
			m_isDoing_Button = false;
			return;
		}
		base.gameObject.SetActive(false);
		HelpContentExec helpContentExec = HelpContentExec.Create(delegate
		{
			base.gameObject.SetActive(true);
			m_isDoing_Button = false;
		}, m_helpBookElement);
	}

	public override void OnBackKey()
	{
		if (m_isBackKeyEnable)
		{
			StartCoroutine(ClickCloseButton());
		}
	}

	/// <summary>
	/// Checks run in order: cost item, pet box, bag/garage capacity, then confirmation. Example:
	/// set_count 10 with set_cost_amount 9 while holding 8 stops at the shortage message. Failed
	/// checks show an OK window whose close callback restores both flags, because the early exits
	/// skip the resets at the end.
	/// </summary>
	private IEnumerator GachaTask(bool set)
	{
		// Refused while either server load runs; flags are restored here because no window is
		// opened.
		if (m_SelectGachaBar == null || m_isCheckCostItem || m_isLoading_Lineup)
		{
			m_isBackKeyEnable = true;
			m_isDoing_Button = false;
			yield break;
		}
		GameGachasElement GachaEle = m_SelectGachaBar.element;
		int GachaNum = 1;
		int CostItemNum = GachaEle.cost_amount;
		if (set)
		{
			GachaNum = GachaEle.set_count;
			CostItemNum = GachaEle.set_cost_amount;
		}
		if (m_PosessionCostItemNum < CostItemNum)
		{
			ItemElement itemEle = GlobalResources.instance.itemData.find(GachaEle.cost_item);
			yield return CommonUtilBase.StartCoroutine(CreateOKWindow(StringTable.GetStringTable(StringTable.TableData.GachaErrorTitle), string.Format(StringTable.GetStringTable(StringTable.TableData.GachaCostItemShortage), itemEle.jpName)));
			yield break;
		}
		// Pet gachas need one free pet box slot per pull.
		if (GachaEle.petGachaFlg && m_PetBoxEmptyNum < GachaNum)
		{
			yield return CommonUtilBase.StartCoroutine(CreateOKWindow(StringTable.GetStringTable(StringTable.TableData.GachaErrorTitle), StringTable.GetStringTable(StringTable.TableData.GachaPetBoxFull)));
			yield break;
		}
		if (GachaEle.isSendLocationBagGarage)
		{
			bool end = false;
			yield return CommonUtilBase.StartCoroutine(CheckBagGarage(delegate(bool flag)
			{
				end = flag;
			}, GachaNum));
			if (!end)
			{
				yield break;
			}
		}
		bool result = false;
		// Hidden while the confirmation is open; its callback stores the answer and reshows this
		// panel.
		base.gameObject.SetActive(false);
		GameObject wnd = CopperCoinGashaYesNoWindow.Create(string.Format(StringTable.GetStringTable(StringTable.TableData.GachaConfirmTitle), GachaEle.name), string.Format(StringTable.GetStringTable(StringTable.TableData.GachaConfirmMessage), GlobalResources.instance.itemData.find(GachaEle.cost_item).jpName, CostItemNum, GachaNum), delegate(bool res)
		{
			result = res;
			base.gameObject.SetActive(true);
		}).gameObject;
		while (wnd.activeSelf)
		{
			yield return null;
		}
		Object.Destroy(wnd);
		if (result)
		{
			yield return CommonUtilBase.StartCoroutine(GameGachaDo(set));
		}
		m_isDoing_Button = false;
		m_isBackKeyEnable = true;
	}

	/// <summary>
	/// The panel stays hidden until the response callback decides what to show. On success the
	/// result window's close refreshes cost and, for GM mail gachas, unread mail. On failure with
	/// overflow items a notice names them. Any other failure just reshows the panel.
	/// </summary>
	private IEnumerator GameGachaDo(bool set_do)
	{
		base.gameObject.SetActive(false);
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GameGachaDoStart(delegate(GameGachaDoResponse res)
		{
			CommonUtilBase.DeleteConnectDialog();
			if (res.result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				CommonUtilBase.StartCoroutine(m_Manager.CreateResultWindow(res, delegate
				{
					base.gameObject.SetActive(true);
					CommonUtilBase.StartCoroutine(UpdateCostItem());
					if (m_SelectGachaBar.element.isSendLocationGmMail)
					{
						CommonUtilBase.StartCoroutine(MailMenuWindow.GetNotYetReadMail());
					}
				}, GetSendInventryMsg(CheckSendInventry(res))));
			}
			else if (res.overflowItemNoS.Length > 0)
			{
				string stringTable = StringTable.GetStringTable(StringTable.TableData.GachaOverflowItem);
				stringTable = string.Format(stringTable, Avabel.DataUtil.ItemElementToNameString(res.overflowItemNoS));
				OkWindowExec.CreateLabelScrollMenu(delegate
				{
					base.gameObject.SetActive(true);
					CommonUtilBase.StartCoroutine(UpdateCostItem());
				}, StringTable.GetStringTable(StringTable.TableData.CommonNoticeTitle), stringTable);
			}
			else
			{
				base.gameObject.SetActive(true);
			}
		}, m_SelectGachaBar.element.id, set_do);
	}

	/// <summary>
	/// Pulls that don't fit in the bag go to the garage, and bag weight must take the rest at
	/// worst-case weight. Example: bag 12 free, weight 20, max item weight 3, 10 pulls: 20 &lt; 30,
	/// so garage free space decides. With 4 garage slots, (10−4)×3 = 18 ≤ 20 passes.
	/// </summary>
	private IEnumerator CheckBagGarage(System.Action<bool> action, int GachaNum)
	{
		// Too few bag slots: fail only if bag and garage slots together can't take every pull,
		// otherwise fall through to the garage test.
		if (m_BagEmptyNum < GachaNum)
		{
			if (m_BagEmptyNum + m_GarageEmptyNum < GachaNum)
			{
				yield return CommonUtilBase.StartCoroutine(CreateOKWindow(StringTable.GetStringTable(StringTable.TableData.GachaErrorTitle), StringTable.GetStringTable(StringTable.TableData.GachaInventoryFull)));
				action(false);
				yield break;
			}
		}
		else if (m_BagEmptyWeight >= GachaNum * m_SelectGachaMaxWeight)
		{
			action(true);
			yield break;
		}
		// If the garage alone can take every pull, weight is not checked.
		if (m_GarageEmptyNum >= GachaNum)
		{
			action(true);
		}
		else if (m_BagEmptyWeight < (GachaNum - m_GarageEmptyNum) * m_SelectGachaMaxWeight)
		{
			yield return CommonUtilBase.StartCoroutine(CreateOKWindow(StringTable.GetStringTable(StringTable.TableData.GachaErrorTitle), StringTable.GetStringTable(StringTable.TableData.GachaInventoryFull)));
			action(false);
		}
		else
		{
			action(true);
		}
	}

	/// <summary>
	/// Precondition: when the gacha isn't a GM mail gacha, the response holds at least one gained
	/// item, since entry 0 is read. Example: garage, garage, bag gives BagGarage; three bag items
	/// give Bag.
	/// </summary>
	private SendInventry CheckSendInventry(GameGachaDoResponse res)
	{
		if (m_SelectGachaBar.element.isSendLocationGmMail)
		{
			return SendInventry.GMMail;
		}
		if (res.gain_item_infoS.Length <= 1)
		{
			return (!res.gain_item_infoS[0].is_garage) ? SendInventry.Bag : SendInventry.Garage;
		}
		bool is_garage = res.gain_item_infoS[0].is_garage;
		for (int i = 1; i < res.gain_item_infoS.Length; i++)
		{
			if (is_garage != res.gain_item_infoS[i].is_garage)
			{
				return SendInventry.BagGarage;
			}
		}
		return is_garage ? SendInventry.Garage : SendInventry.Bag;
	}

	private string GetSendInventryMsg(SendInventry Send)
	{
		switch (Send)
		{
		case SendInventry.GMMail:
			return StringTable.GetStringTable(StringTable.TableData.GachaSendGmMail);
		case SendInventry.Bag:
			return StringTable.GetStringTable(StringTable.TableData.GachaSendBag);
		case SendInventry.Garage:
			return StringTable.GetStringTable(StringTable.TableData.GachaSendGarage);
		case SendInventry.BagGarage:
			return StringTable.GetStringTable(StringTable.TableData.GachaSendBagGarage);
		default:
			return "aa";
		}
	}

	/// <summary>
	/// The first callback reshows this panel when the window closes, and the last restores the
	/// button and back-key flags for the early exits in GachaTask.
	/// </summary>
	private IEnumerator CreateOKWindow(string wndTitle, string wndMsg)
	{
		base.gameObject.SetActive(false);
		yield return CommonUtilBase.StartCoroutine(EventCollaboGachaManager.CreateOKWindow(delegate(bool flg)
		{
			base.gameObject.SetActive(true);
		}, wndTitle, wndMsg, delegate
		{
			m_isDoing_Button = false;
			m_isBackKeyEnable = true;
		}));
	}

	/// <summary>
	/// The previous focus component is destroyed so only one is attached. The cursor starts on the
	/// selected gacha bar, which must already exist.
	/// </summary>
	private void SetFocus()
	{
		if (m_Forcus != null)
		{
			Object.Destroy(m_Forcus);
		}
		m_Forcus = UIFocusableComponent.CreateAndSetFocus(GetForcusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		m_Forcus.SelectObject(m_SelectGachaBar.gameObject, false);
	}

	/// <summary>
	/// Holds every gacha bar, the shop and close buttons, all lineup bars including hidden ones,
	/// both page arrows and both run buttons.
	/// </summary>
	private List<GameObject> GetForcusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < m_GachaBar_List.Count; i++)
		{
			list.Add(m_GachaBar_List[i].gameObject);
		}
		list.Add(m_Shop_Button_Label.transform.parent.gameObject);
		list.Add(m_Close_Button_Label.transform.parent.gameObject);
		for (int j = 0; j < m_GachaLineup_List.Count; j++)
		{
			list.Add(m_GachaLineup_List[j].gameObject);
		}
		list.Add(m_LeftArrow);
		list.Add(m_RightArrow);
		list.Add(m_Run_Button_Label.transform.parent.gameObject);
		list.Add(m_SetRun_Button_Label.transform.parent.gameObject);
		return list;
	}

	private IEnumerator GetPetBoxEmpty()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PetGetBoxAmountStart(delegate(int num, int max)
		{
			// Free pet slots are max minus used; GachaTask compares this with the pull count for
			// pet gachas.
			m_PetBoxEmptyNum = max - num;
		});
		CommonUtilBase.DeleteConnectDialog();
	}
}
