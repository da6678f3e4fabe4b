/*
 * Lists the items currently fitted in a weapon's or armor's slots, lets the player pick one, then
 * hands off to SlotItemCheckExec. Create instantiates the prefab and calls Init, which stores the
 * inputs and runs UpdateInfo to build the bars and set focus. Awake wires bar clicks to
 * ChangeSelectItem, and ChangeSelectItem with SetItem keeps m_selectItemInfo and the right panel
 * in step with the highlighted bar. On Enter the window hides, detach mode checks bag weight, and
 * the check window opens with the selection as the removed item. This window is destroyed once
 * that window reports.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotItemSelectExec : UiPanelControl
{
	[SerializeField]
	private UILabel m_leftTitleLabel;

	[SerializeField]
	private UILabel m_rightTitleLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private UILabel m_enterButtonLabel;

	[SerializeField]
	private UILabel m_messageTextLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_selectItemNameLabel;

	[SerializeField]
	private UILabel m_selectItemEffectLabel;

	[SerializeField]
	private UISprite m_selectItemTexture;

	[SerializeField]
	private UISprite m_selectItemFrameTexture;

	[SerializeField]
	private UILabel m_slotItemInfoLabel;

	/// <summary>
	/// Bars in creation order. Each bar's stored index equals its position in this list.
	/// </summary>
	private List<SlotItemBar> m_barList;

	private GameObject m_barPrefab;

	private ItemInfo m_itemInfo;

	private ItemElement m_element;

	private ItemInfo m_slotItemInfo;

	private int m_slotAttachCount;

	private ItemInfo m_selectItemInfo;

	/// <summary>
	/// monster_type becomes the check window's race type, and an arousal_count above zero becomes
	/// its arousal flag.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Bag;

	private string m_elementIconPath;

	private System.Action<GameConstants.WindowResult> m_result;

	private ItemDetailWindow.ItemDetailWindowMode m_windowMode;

	public static SlotItemSelectExec Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, InventoryListResponsePacket.Bag bag)
	{
		SlotItemSelectExec component = CommonApiBase.CreateUi("UI Root (2D)", "ui/SlotItemWindow/SlotItemSelectWindow").GetComponent<SlotItemSelectExec>();
		component.Init(res, slotItemInfo, itemInfo, windowMode, elementIconPath, bag);
		return component;
	}

	private void Init(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, InventoryListResponsePacket.Bag bag)
	{
		this.m_result = res;
		this.m_slotItemInfo = slotItemInfo;
		this.m_itemInfo = itemInfo;
		this.m_windowMode = windowMode;
		this.m_Bag = bag;
		this.m_elementIconPath = elementIconPath;
		this.UpdateInfo();
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0013);
		this.m_enterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0013);
		this.m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_MSG_DIALOG_CANCEL);
		this.m_messageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0014);
		// Clicks on objects without a SlotItemBar component are ignored.
		this.m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			SlotItemBar component = bar.GetComponent<SlotItemBar>();
			if (component != null)
			{
				this.ChangeSelectItem(component.GetBarIndex());
			}
		};
	}

	private void UpdateInfo()
	{
		this.CreateBar();
		this.SetFocus();
	}

	/// <summary>
	/// Creates one bar per slot entry above zero, read from the weapon packet for weapons and the
	/// cloth packet for armor; other kinds get no bars. The index is the count before adding, so
	/// skipped slots leave no gaps: {12, 0, 34} gives bar 0 for item 12 and bar 1 for item 34. The
	/// first bar is selected if any exist; otherwise nothing is selected.
	/// </summary>
	private void CreateBar()
	{
		this.m_barPrefab = (GameObject)Resources.Load("ui/SlotItemWindow/SlotItemBar");
		this.m_barList = new List<SlotItemBar>();
		if (this.m_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			foreach (int num in this.m_itemInfo.weoinResPacket.slot_item_no)
			{
				if (num > 0)
				{
					GameObject gameObject = CommonApiBase.CreatePreUI(this.m_barPrefab, this.m_ScrollBarPanel.BarRoot.transform);
					// Each bar gets a UIDragPanelContents pointing at the panel's draggable panel,
					// so a drag that starts on a bar scrolls the list.
					global::UIDragPanelContents uidragPanelContents = gameObject.gameObject.AddComponent<global::UIDragPanelContents>();
					uidragPanelContents.draggablePanel = this.m_ScrollBarPanel.draggablePanel;
					SlotItemBar component = gameObject.GetComponent<SlotItemBar>();
					component.SetSlotSelectExec(this, this.m_barList.Count);
					component.SetItem(num);
					this.m_barList.Add(component);
					this.m_ScrollBarPanel.AddBar(gameObject);
				}
			}
		}
		else if (this.m_itemInfo.m_itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			foreach (int num2 in this.m_itemInfo.clothResPacket.slot_item_no)
			{
				if (num2 > 0)
				{
					GameObject gameObject2 = CommonApiBase.CreatePreUI(this.m_barPrefab, this.m_ScrollBarPanel.BarRoot.transform);
					global::UIDragPanelContents uidragPanelContents2 = gameObject2.gameObject.AddComponent<global::UIDragPanelContents>();
					uidragPanelContents2.draggablePanel = this.m_ScrollBarPanel.draggablePanel;
					SlotItemBar component2 = gameObject2.GetComponent<SlotItemBar>();
					component2.SetSlotSelectExec(this, this.m_barList.Count);
					component2.SetItem(num2);
					this.m_barList.Add(component2);
					this.m_ScrollBarPanel.AddBar(gameObject2);
				}
			}
		}
		if (this.m_barList.Count > 0)
		{
			this.ChangeSelectItem(0);
		}
		this.m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// Out-of-range indices are ignored. Matching uses the bar's stored index rather than list
	/// position, and only the matching bar is marked selected.
	/// </summary>
	public void ChangeSelectItem(int barIndex)
	{
		if (barIndex < 0 || barIndex >= this.m_barList.Count)
		{
			return;
		}
		foreach (SlotItemBar slotItemBar in this.m_barList)
		{
			if (slotItemBar.GetBarIndex() == barIndex)
			{
				slotItemBar.ChangeSelected(true);
				this.SetItem(slotItemBar.GetItemInfo());
			}
			else
			{
				slotItemBar.ChangeSelected(false);
			}
		}
	}

	/// <summary>
	/// Shows the name in both the title and the detail label and sets the sprite through the atlas
	/// helper. The buff text uses the same generalValue1 lookup as the attach mode of
	/// SlotItemCheckExec.
	/// </summary>
	private void SetItem(ItemInfo itemInfo)
	{
		this.m_selectItemInfo = itemInfo;
		this.m_rightTitleLabel.text = this.m_selectItemInfo.m_itemName;
		this.m_selectItemNameLabel.text = this.m_selectItemInfo.m_itemName;
		AtlasResources.inst.SetItemSpriteAtlas(this.m_selectItemTexture, this.m_selectItemInfo.m_itemTexture);
		string text = string.Empty;
		ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_selectItemInfo.m_itemNo);
		if (itemElement != null)
		{
			int generalValue = itemElement.generalValue1;
			SlotBuffElement slotBuffElement = GlobalResources.instance.slotBuffData.find(generalValue);
			if (slotBuffElement != null)
			{
				text = text + "\n" + slotBuffElement.buff_info_text;
			}
		}
		this.m_slotItemInfoLabel.text = text;
	}

	public void Exec(bool in_active)
	{
		if (base.gameObject.activeInHierarchy != in_active)
		{
			CommonUtilBase.SetActiveRecursively(base.gameObject, in_active);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name != null)
		{
			if (!(component.name == "EnterButton"))
			{
				if (component.name == "CancelButton")
				{
					this.m_result(GameConstants.WindowResult.CANCEL_CLICK);
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			else
			{
				// Hidden before any follow-up window opens; destroyed only when that follow-up
				// reports back.
				this.Exec(false);
				// In detach mode, the selected item's weight minus the slot item's weight is
				// passed to CheckItemOver with a count of 1; weights 5 and 2 pass 3. A false
				// result shows an error and reports CANCEL_CLICK. The check is skipped if either
				// lookup fails.
				if (this.m_windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem)
				{
					ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_selectItemInfo.m_itemNo);
					ItemElement itemElement2 = GlobalResources.instance.itemData.find(this.m_slotItemInfo.m_itemNo);
					if (itemElement != null && itemElement2 != null && !ItemBagUIManager.m_inst.CheckItemOver(itemElement.weight - itemElement2.weight, 1))
					{
						OkWindowExec.Create(delegate(bool res)
						{
							this.m_result(GameConstants.WindowResult.CANCEL_CLICK);
							UnityEngine.Object.Destroy(base.gameObject);
						}, StringTable.GetStringTable(StringTable.TableData.IDS_MSG_TITLE_DIALOG_ERROR), StringTable.GetStringTable(StringTable.TableData.IDS_COMMON_MSG_WEAPON_OVER));
						return;
					}
				}
				// The selected item goes in as removeItemInfo, and the check window's result is
				// forwarded unchanged.
				SlotItemCheckExec.Create(delegate(GameConstants.WindowResult res)
				{
					this.m_result(res);
					UnityEngine.Object.Destroy(base.gameObject);
				}, this.m_slotItemInfo, this.m_selectItemInfo, this.m_itemInfo, this.m_windowMode, this.m_elementIconPath, this.m_Bag.monster_type, (this.m_Bag.arousal_count > 0) ? true : false);
			}
		}
	}

	/// <summary>
	/// Unlike SlotItemCheckExec, this has no overlay check.
	/// </summary>
	public override void OnBackKey()
	{
		this.m_result(GameConstants.WindowResult.CANCEL_CLICK);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	/// <summary>
	/// Focus order is the bars, then the close button, then the enter button; each button is taken
	/// as the parent of its label.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (SlotItemBar slotItemBar in this.m_barList)
		{
			list.Add(slotItemBar.gameObject);
		}
		list.Add(this.m_closeButtonLabel.transform.parent.gameObject);
		list.Add(this.m_enterButtonLabel.transform.parent.gameObject);
		return list;
	}

	private UIFocusableComponent m_FocusCom;
}
