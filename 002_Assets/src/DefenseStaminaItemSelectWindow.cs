/*
 * Lets the player pick one recovery item and reports the choice through the callback passed to
 * Init. Init stores the list, builds one bar per distinct item number with the counts merged,
 * preselects the first bar, and then registers the bars with the focus component created in Awake.
 * Clicking a bar moves the selection and refreshes the icon, name and description. OK returns the
 * selected bag, after a confirmation if the bag is locked; back returns false with null. Both
 * exits clear the bars and destroy the window, which is what ends the caller's WaitWhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseStaminaItemSelectWindow : UiPanelControl
{
	/// <summary>
	/// Set to true in Awake and not changed here, so the back key takes the back-button exit.
	/// </summary>
	private bool m_isBackKey;

	private List<EvolutionDungeonItemBar> m_ItemBarList;

	private EvolutionDungeonItemBar m_NowSelectBar;

	[SerializeField]
	private ScrollBarPanel m_ScrollBarPannel;

	[SerializeField]
	private UILabel m_DescLabel;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_SelectButtonLabel;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UISprite m_IconSprite;

	private UIFocusableComponent m_FocusCom;

	private List<InventoryListResponsePacket.Bag> itemList { get; set; }

	private Action<bool, InventoryListResponsePacket.Bag?> resultAction { get; set; }

	protected override void Awake()
	{
		base.Awake();
		m_isBackKey = true;
		m_ItemBarList = new List<EvolutionDungeonItemBar>();
		SetText();
		SetFocus();
	}

	protected virtual void SetText()
	{
		m_SelectButtonLabel.text = StringTable.GetStringTable(5733u);
		m_LeftTitleLabel.text = StringTable.GetStringTable(2310u);
		m_BackButtonLabel.text = StringTable.GetStringTable(1u);
	}

	public void Init(Action<bool, InventoryListResponsePacket.Bag?> resultAction, List<InventoryListResponsePacket.Bag> itemList)
	{
		m_NowSelectBar = null;
		this.resultAction = resultAction;
		this.itemList = itemList;
		CreateBar();
		// Focus parts are set after CreateBar because GetFocusObjList reads m_ItemBarList, which
		// was still empty when Awake first built the focus.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateBar()
	{
		// Merges bags that share an item number. For example, two bags of item 10 with counts 3
		// and 2 become one entry with count 5, keeping the other fields of the first bag.
		CompactDictionary<int, InventoryListResponsePacket.Bag> compactDictionary = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		foreach (InventoryListResponsePacket.Bag item in itemList)
		{
			if (compactDictionary.ContainsKey(item.itemNo))
			{
				// Bag is a struct (it is used as Bag?), so the copy is changed and then written
				// back into the dictionary.
				InventoryListResponsePacket.Bag value = compactDictionary[item.itemNo];
				value.itemCount += item.itemCount;
				compactDictionary[item.itemNo] = value;
			}
			else
			{
				compactDictionary.Add(item.itemNo, item);
			}
		}
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		foreach (InventoryListResponsePacket.Bag value2 in compactDictionary.Values)
		{
			EvolutionDungeonItemBar component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemBar").GetComponent<EvolutionDungeonItemBar>();
			m_ScrollBarPannel.AddBar(component.gameObject, this);
			component.Item = value2;
			m_ItemBarList.Add(component);
			// Only the first bar built is selected and fills the detail pane. Later bars stay
			// unselected.
			if (!m_NowSelectBar)
			{
				m_NowSelectBar = component;
				component.Select();
				ItemElement itemElement = GlobalResources.instance.itemData.find(m_NowSelectBar.Item.itemNo);
				AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
				string text2 = (m_ItemNameLabel.text = itemElement.jpName);
				m_RightTitleLabel.text = text2;
				StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
				{
					m_DescLabel.text = arg1.desc;
				}));
			}
		}
		m_ScrollBarPannel.ScrollReset(false);
	}

	public override void OnChildClick(GameObject component)
	{
		// Children are routed by GameObject name, so the bar, back and OK objects must keep
		// exactly these names.
		switch (component.name)
		{
		case "EvolutionDungeonItemBar":
			ClickRepairItemBar(component);
			break;
		case "BackButton":
			ClickBackButton();
			break;
		case "OKButton":
			StartCoroutine(ClickOKButton());
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickBackButton();
		}
	}

	private void ClickRepairItemBar(GameObject obj)
	{
		// The previous bar is deselected first. CreateBar selects one whenever any bar exists, so
		// a bar click always has a previous selection.
		m_NowSelectBar.NonSelect();
		m_NowSelectBar = obj.GetComponent<EvolutionDungeonItemBar>();
		m_NowSelectBar.Select();
		ItemElement itemElement = GlobalResources.instance.itemData.find(m_NowSelectBar.Item.itemNo);
		AtlasResources.inst.SetItemSpriteAtlas(m_IconSprite, itemElement.iconPath);
		string text2 = (m_ItemNameLabel.text = itemElement.jpName);
		m_RightTitleLabel.text = text2;
		// The description is filled later by a coroutine callback, not set directly like the icon
		// and name.
		StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			m_DescLabel.text = arg1.desc;
		}));
	}

	private void ClickBackButton()
	{
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		this.resultAction(false, null);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private IEnumerator ClickOKButton()
	{
		// The bag is copied before any wait, so the result refers to the bar that was selected
		// when OK was pressed.
		InventoryListResponsePacket.Bag selectItem = m_NowSelectBar.Item;
		if (selectItem.locked)
		{
			// Starts true, so if the dialog closes without calling back, the item counts as
			// confirmed. Answering no leaves this window open and reports nothing.
			bool isSelect = true;
			YesNoExec window = YesNoExec.Create(delegate(bool res)
			{
				isSelect = res;
			}, StringTable.GetStringTable(2996u), string.Format(StringTable.GetStringTable(2979u), selectItem.itemElement.jpName));
			while ((bool)window)
			{
				yield return null;
			}
			if (!isSelect)
			{
				yield break;
			}
		}
		m_ItemBarList.Clear();
		m_ScrollBarPannel.AllBarDestroy();
		this.resultAction(true, selectItem);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// Links the back and select buttons to each other in the cursor navigation.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BackButtonLabel.transform.parent.gameObject, null, null, m_SelectButtonLabel.transform.parent.gameObject, null));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SelectButtonLabel.transform.parent.gameObject, null, null, null, m_BackButtonLabel.transform.parent.gameObject));
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (EvolutionDungeonItemBar item in m_ItemBarList)
		{
			list.Add(item.gameObject);
		}
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		// Found by path under this window, so the prefab must contain Deteil/DragObj or reading
		// .gameObject throws.
		list.Add(base.transform.Find("Deteil/DragObj").gameObject);
		list.Add(m_SelectButtonLabel.transform.parent.gameObject);
		return list;
	}
}
