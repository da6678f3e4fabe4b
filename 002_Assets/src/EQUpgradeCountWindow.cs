/*
 * Lets the player pick how many of one material to add to, or remove from, the upgrade list, while
 * showing the item's description, item bar and exp ratio. Calls go in this order: ItemBar, then
 * MaxCnt (its setter looks up m_Item), then Init. Init sets the count range and starts DescSet. OK
 * passes the item with the chosen count to ItemSelectWindow and returns to it. Cancel and the back
 * key return without changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class EQUpgradeCountWindow : UiPanelControl
{
	public enum WINDOW_MODE
	{
		ADD,
		DEL
	}

	private enum BUTTON_KIND
	{
		UP,
		DOWN
	}

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OKLabel;

	[SerializeField]
	private UILabel m_CancelLabel;

	[SerializeField]
	private UILabel m_CountLabel;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private DispItemBarBase m_DispItemBarBase;

	[SerializeField]
	private CountInput m_CountInput;

	private EQUpgradeItemBar m_itemBar;

	private InventoryListResponsePacket.Bag m_Item;

	private WINDOW_MODE m_Mode;

	private const string FILL_SLOT_ICON = "Jewel_yellow";

	private const string EMPTY_SLOT_ICON = "Jewel_space";

	private readonly string WAKU_WHITE = "waku";

	private readonly string WAKU_BLUE = "waku_blue";

	public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;

	public const float COUNT_INTERVAL_TIME_FAST = 0.05f;

	private const string BLUE_COLOR = "[4CCCFF]";

	[SerializeField]
	private UISlider m_ExpBar;

	/// <summary>
	/// Holds the last description received. Only the DescSet callback sets it.
	/// </summary>
	private ItemDescription.ItemDescInfo m_ItemDescInfo;

	public EQUpgradeItemBar ItemBar
	{
		get
		{
			return m_itemBar;
		}
		set
		{
			m_itemBar = value;
			m_Item = m_itemBar.Item;
		}
	}

	public int MaxCnt
	{
		get
		{
			return m_CountInput.MaxCnt;
		}
		set
		{
			// The value is capped at the item's maxStack, e.g. 50 with a maxStack of 30 gives 30.
			// ItemBar must already be set.
			m_CountInput.MaxCnt = value;
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_Item.itemNo);
			if (itemElement.maxStack < m_CountInput.MaxCnt)
			{
				m_CountInput.MaxCnt = itemElement.maxStack;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}

	private void Start()
	{
		SetText();
	}

	private void SetText()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		m_TitleLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_TITLE);
		m_CancelLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_CANCEL);
		m_CountLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_COUNT);
	}

	public void Init(WINDOW_MODE mode)
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		m_Mode = mode;
		// The count range starts at 1. ADD starts at the capped maximum and DEL at 1.
		m_CountInput.MinCnt = 1;
		m_CountInput.NowCnt = ((mode == WINDOW_MODE.ADD) ? m_CountInput.MaxCnt : 1);
		if (m_Mode == WINDOW_MODE.DEL)
		{
			m_OKLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_DELETE);
		}
		else
		{
			m_OKLabel.text = inst.GetText(EQUpgradeWindowManager.TEXT_KEY.CNT_SELECT);
		}
		DescSet();
	}

	private void DescSet()
	{
		// The description arrives through the callback, after Init has returned. exp_per is a
		// percentage, so 75 sets the slider to 0.75.
		StartCoroutine(ItemDescription.SetDescription(m_Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			m_ItemDescInfo = arg1;
			m_ItemDescPanel.DescText = arg1.desc;
			ItemElement itemElement = GlobalResources.instance.itemData.find(m_Item.itemNo);
			m_DispItemBarBase.SetItemDescInfo(arg1, itemElement);
			m_ExpBar.sliderValue = arg1.exp_per / 100f;
		}));
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			ClickOK();
			break;
		case "CancelButton":
			EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
			break;
		}
	}

	public override void OnBackKey()
	{
		EQUpgradeWindowManager.inst.ChangeItemSelectWindow(false);
	}

	private void ClickOK()
	{
		EQUpgradeWindowManager inst = EQUpgradeWindowManager.inst;
		// ItemSelectWindow is switched on only around the add or remove call and off again before
		// ChangeItemSelectWindow(true).
		inst.ItemSelectWindow.gameObject.SetActive(true);
		InventoryListResponsePacket.Bag bag = m_Item;
		bag.itemCount = m_CountInput.NowCnt;
		if (m_Mode == WINDOW_MODE.ADD)
		{
			inst.ItemSelectWindow.MaterialAdd(bag);
		}
		else
		{
			inst.ItemSelectWindow.MaterialRemove(bag);
		}
		inst.ItemSelectWindow.gameObject.SetActive(false);
		inst.ChangeItemSelectWindow(true);
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		// Focus order is the description panel, then the count controls, then OK, then Cancel.
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_OKLabel.transform.parent.gameObject);
		list.Add(m_CancelLabel.transform.parent.gameObject);
		return list;
	}
}
