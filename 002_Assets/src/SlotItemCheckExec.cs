/*
 * Shows a confirmation window for attaching an item to an equipment slot, detaching one, or
 * unlocking a slot, then sends the matching server request. Create instantiates the prefab, stores
 * it in the static m_instance, fills it through SetItemInfo and only then assigns the result
 * callback. SetItemInfo sets the mode texts through ChangeWindowMode and the item view through
 * UpdateLabel. UpdateLabel draws rank stars and slot icons from the sprite lists Awake builds.
 * Cancel, Back, a declined bind warning and the final result dialog each call the callback and
 * destroy the window.
 */
using System.Collections;
using UnityEngine;

public class SlotItemCheckExec : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_textLabel;

	[SerializeField]
	private UILabel m_messageLabel;

	[SerializeField]
	private UILabel m_slotInfoLabel;

	[SerializeField]
	private UISprite m_slotInfoWindow;

	[SerializeField]
	private GameObject m_enterButtonObj;

	[SerializeField]
	private UILabel m_enterButtonLabel;

	[SerializeField]
	private GameObject m_cancelButtonObj;

	[SerializeField]
	private UILabel m_cancelButtonLabel;

	[SerializeField]
	private UILabel m_itemNameLabel;

	[SerializeField]
	private UILabel m_itemEffectLabel;

	[SerializeField]
	private UIGrid m_rankIconRoot;

	[SerializeField]
	private UIGrid m_slotIconRoot;

	[SerializeField]
	private UILabel m_slashLabel;

	[SerializeField]
	private UISprite m_elementIcon;

	[SerializeField]
	private GameObject m_ItemIconRoot;

	/// <summary>
	/// Icon widget created under m_ItemIconRoot in Awake; UpdateLabel switches it between an empty
	/// state and the looked-up item.
	/// </summary>
	private ItemIcon m_ItemIcon;

	private int m_itemRank;

	/// <summary>
	/// Horizontal layout constants for SlotRootReposition: the x where the row starts and the
	/// spacing per rank star.
	/// </summary>
	private readonly float SLOT_ICON_BASE_X = -70f;

	private readonly float SLOT_ICON_WIDTH = 20f;

	/// <summary>
	/// Rank star sprites collected in Awake from children of m_rankIconRoot whose names contain
	/// "_RankStar"; the ItemRank setter toggles them by index.
	/// </summary>
	private System.Collections.Generic.List<UISprite> m_rankIconList;

	/// <summary>
	/// Slot sprites collected from m_slotIconRoot children named with "_SlotIcon". SetSlotInfo uses
	/// the first slot-capacity entries for slots and the entries after them for the race and
	/// arousal icons.
	/// </summary>
	private System.Collections.Generic.List<UISprite> m_slotIconList;

	/// <summary>
	/// Set by SetItemInfo. A non-zero race type and a true arousal flag each take one extra icon
	/// after the slot icons.
	/// </summary>
	private int m_raceType;

	private bool m_isArosal;

	private string m_elementIconPath;

	/// <summary>
	/// Setting the rank splits it into an icon tier from CalcRankIconIndex and a star count within
	/// that tier. Stars below the count show the tier's sprite and the rest are hidden. For
	/// instance, if the tier came back as 1 and LankDispMax were 5, a rank of 7 would show 2 stars.
	/// The grid is then re-laid out and the slash and slot icons are shifted past the visible
	/// stars. This needs m_rankIconList, which Awake builds.
	/// </summary>
	public int ItemRank
	{
		get
		{
			return this.m_itemRank;
		}
		set
		{
			this.m_itemRank = value;
			int num = ItemData.CalcRankIconIndex(this.m_itemRank);
			int num2 = this.m_itemRank - ItemData.LankDispMax * num;
			for (int num3 = 0; num3 < this.m_rankIconList.Count; num3++)
			{
				if (num3 < num2)
				{
					this.m_rankIconList[num3].gameObject.SetActive(true);
					this.m_rankIconList[num3].enabled = true;
					this.m_rankIconList[num3].spriteName = ItemData.LankIconName[num];
				}
				else
				{
					this.m_rankIconList[num3].gameObject.SetActive(false);
					this.m_rankIconList[num3].enabled = false;
				}
			}
			this.m_rankIconRoot.sorted = true;
			this.m_rankIconRoot.Reposition();
			// Passes the visible star count rather than the raw rank, so the slot icons follow the
			// last drawn star.
			this.SlotRootReposition(num2);
		}
	}

	[SerializeField]
	private GameObject m_itemBar2Obj;

	[SerializeField]
	private UISprite m_detachItemTexture;

	[SerializeField]
	private UILabel m_detachItemNameLabel;

	private ItemInfo m_itemInfo;

	private ItemElement m_element;

	private ItemInfo m_slotItemInfo;

	/// <summary>
	/// Number of slot entries with an item number above zero, counted in SetSlotInfo.
	/// </summary>
	private int m_slotAttachCount;

	/// <summary>
	/// Unlocked slot count from the packet. The unlock mode in UpdateLabel prints it as "(n→n+1)",
	/// so SetSlotInfo must set it before that text is built.
	/// </summary>
	private int m_slotUnlockCount;

	protected int CommonParts;

	private ItemInfo m_removeItemInfo;

	private ItemDetailWindow.ItemDetailWindowMode m_windowMode;

	/// <summary>
	/// The setter only changes the title and text through ChangeWindowMode. It does not rerun
	/// UpdateLabel, so the mode-specific panels keep what the previous mode drew.
	/// </summary>
	public ItemDetailWindow.ItemDetailWindowMode WindowMode
	{
		get
		{
			return this.m_windowMode;
		}
		set
		{
			this.ChangeWindowMode(value);
		}
	}

	/// <summary>
	/// Outcome callback. Create assigns it after SetItemInfo, so nothing that runs during setup may
	/// call it.
	/// </summary>
	private System.Action<GameConstants.WindowResult> result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Overload for attach and unlock modes, which have no removed item.
	/// </summary>
	public static void Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
	{
		(SlotItemCheckExec.m_instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/SlotItemWindow/SlotItemCheckWindow").GetComponent<SlotItemCheckExec>()).SetItemInfo(slotItemInfo, null, itemInfo, windowMode, elementIconPath, raceType, isArosal);
		SlotItemCheckExec.m_instance.result = res;
	}

	/// <summary>
	/// Overload for detach, where removeItemInfo is the item being taken out; SlotItemSelectExec
	/// passes its selected bar's item here.
	/// </summary>
	public static void Create(System.Action<GameConstants.WindowResult> res, ItemInfo slotItemInfo, ItemInfo removeItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
	{
		(SlotItemCheckExec.m_instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/SlotItemWindow/SlotItemCheckWindow").GetComponent<SlotItemCheckExec>()).SetItemInfo(slotItemInfo, removeItemInfo, itemInfo, windowMode, elementIconPath, raceType, isArosal);
		SlotItemCheckExec.m_instance.result = res;
	}

	/// <summary>
	/// Points at the most recently created window; each Create overwrites it.
	/// </summary>
	public static SlotItemCheckExec m_instance;

	/// <summary>
	/// Builds the star and slot sprite lists and hides every child of both grids, including
	/// children that do not match the name filters. Nothing shows until ItemRank and SetSlotInfo
	/// enable it. Awake also sets the fixed button texts, creates the item icon and puts cursor
	/// focus on the two buttons.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_rankIconList = new System.Collections.Generic.List<UISprite>();
		this.m_slotIconList = new System.Collections.Generic.List<UISprite>();
		int childCount = this.m_rankIconRoot.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject gameObject = this.m_rankIconRoot.transform.GetChild(i).gameObject;
			if (gameObject.name.Contains("_RankStar"))
			{
				UISprite component = gameObject.GetComponent<UISprite>();
				this.m_rankIconList.Add(component);
				component.enabled = false;
			}
			gameObject.SetActive(false);
		}
		int childCount2 = this.m_slotIconRoot.transform.childCount;
		for (int j = 0; j < childCount2; j++)
		{
			GameObject gameObject2 = this.m_slotIconRoot.transform.GetChild(j).gameObject;
			if (gameObject2.name.Contains("_SlotIcon"))
			{
				UISprite component2 = gameObject2.GetComponent<UISprite>();
				this.m_slotIconList.Add(gameObject2.GetComponent<UISprite>());
				component2.enabled = false;
			}
			gameObject2.SetActive(false);
		}
		this.m_slashLabel.gameObject.SetActive(false);
		this.m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBENServer1);
		this.m_enterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_MSG_DIALOG_OK);
		this.m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_MSG_DIALOG_CANCEL);
		this.m_ItemIcon = ItemIcon.Create(this.m_ItemIconRoot.transform);
		this.SetFocus();
	}

	/// <summary>
	/// ChangeWindowMode must run before UpdateLabel, because the final switch in UpdateLabel reads
	/// m_windowMode.
	/// </summary>
	public void SetItemInfo(ItemInfo slotItemInfo, ItemInfo removeItemInfo, ItemInfo itemInfo, ItemDetailWindow.ItemDetailWindowMode windowMode, string elementIconPath, int raceType = 0, bool isArosal = false)
	{
		this.m_slotItemInfo = slotItemInfo;
		this.m_removeItemInfo = removeItemInfo;
		this.m_itemInfo = itemInfo;
		this.m_raceType = raceType;
		this.m_isArosal = isArosal;
		this.m_elementIconPath = elementIconPath;
		this.ChangeWindowMode(windowMode);
		this.UpdateLabel();
	}

	/// <summary>
	/// An item with a unique ID of zero or below is drawn as a placeholder. Only its name appears,
	/// and the method returns before the rank, the slot icons and the mode-specific panels are
	/// touched.
	/// </summary>
	private void UpdateLabel()
	{
		if (this.m_itemInfo.m_itemUniqueID <= 0L)
		{
			this.m_ItemIcon.NonItemState();
			this.m_itemNameLabel.text = this.m_itemInfo.m_itemName;
			this.m_itemEffectLabel.text = string.Empty;
			this.m_elementIcon.enabled = false;
			return;
		}
		this.m_element = GlobalResources.instance.itemData.find(this.m_itemInfo.m_itemNo);
		this.m_ItemIcon.SetItemInfo(this.m_element);
		this.m_itemInfo.m_itemTexture = this.m_element.iconPath;
		string charaNameFromCharaNo = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(this.m_itemInfo.m_released_character_no);
		// Items tied to a released character, meaning the helper returns a non-empty name, get
		// their name wrapped in NGUI color tags: green, then back to white.
		if (charaNameFromCharaNo != string.Empty)
		{
			this.m_itemNameLabel.text = "[00FF00]" + this.m_itemInfo.m_itemName + "[FFFFFF]";
		}
		else
		{
			this.m_itemNameLabel.text = this.m_itemInfo.m_itemName;
		}
		this.m_itemEffectLabel.text = ItemBagUIManager.ItemEffectGet(this.m_itemInfo);
		// Stars are taken from itemLv only for weapons and for armor whose sub-kind is not 4.
		if (this.m_element.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			this.ItemRank = this.m_element.itemLv;
		}
		else if (this.m_element.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && this.m_element.itemsubKind != 4)
		{
			this.ItemRank = this.m_element.itemLv;
		}
		else
		{
			this.ItemRank = 0;
		}
		// The element icon is shown only for a non-empty path, which is used directly as the
		// sprite name.
		if (this.m_elementIconPath != string.Empty)
		{
			this.m_elementIcon.enabled = true;
			this.m_elementIcon.spriteName = this.m_elementIconPath;
		}
		else
		{
			this.m_elementIcon.enabled = false;
		}
		// Slot data comes from the weapon packet if present, otherwise from the cloth packet.
		// Without either, a capacity of 0 hides the whole slot row.
		if (this.m_itemInfo.weoinResPacket != null)
		{
			int slot_cap = this.m_itemInfo.weoinResPacket.slot_cap;
			int slot_cnt = this.m_itemInfo.weoinResPacket.slot_cnt;
			int[] slot_item_no = this.m_itemInfo.weoinResPacket.slot_item_no;
			this.SetSlotInfo(slot_cap, slot_cnt, slot_item_no);
		}
		else if (this.m_itemInfo.clothResPacket != null)
		{
			int slot_cap2 = this.m_itemInfo.clothResPacket.slot_cap;
			int slot_cnt2 = this.m_itemInfo.clothResPacket.slot_cnt;
			int[] slot_item_no2 = this.m_itemInfo.clothResPacket.slot_item_no;
			this.SetSlotInfo(slot_cap2, slot_cnt2, slot_item_no2);
		}
		else
		{
			this.SetSlotInfo(0, 0, null);
		}
		// Fills the lower panel by mode. Attach shows the buff text of the item being inserted,
		// using its generalValue1 as the slot buff ID. The text starts with a newline and stays
		// empty if either lookup fails.
		ItemDetailWindow.ItemDetailWindowMode windowMode = this.m_windowMode;
		switch (windowMode)
		{
		case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:
		{
			this.m_itemBar2Obj.SetActive(false);
			this.m_slotInfoWindow.gameObject.SetActive(true);
			string text = string.Empty;
			ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_slotItemInfo.m_itemNo);
			if (itemElement != null)
			{
				int generalValue = itemElement.generalValue1;
				SlotBuffElement slotBuffElement = GlobalResources.instance.slotBuffData.find(generalValue);
				if (slotBuffElement != null)
				{
					text = text + "\n" + slotBuffElement.buff_info_text;
				}
			}
			this.m_slotInfoLabel.text = text;
			return;
		}
		// Detach shows the second item bar with the removed item's name and sprite. It needs
		// m_removeItemInfo, which only the second Create overload supplies.
		case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
			this.m_itemBar2Obj.SetActive(true);
			this.m_slotInfoWindow.gameObject.SetActive(false);
			this.m_detachItemNameLabel.text = this.m_removeItemInfo.m_itemName;
			this.m_detachItemTexture.spriteName = this.m_removeItemInfo.m_itemTexture;
			this.m_slotInfoLabel.text = "↓";
			return;
		// Unlock appends the current and next unlocked counts; for example, 2 unlocked slots gives
		// "(2→3)".
		case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:
			this.m_itemBar2Obj.SetActive(false);
			this.m_slotInfoWindow.gameObject.SetActive(true);
			this.m_slotInfoLabel.text = string.Concat(new object[]
			{
				StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0006),
				"(",
				this.m_slotUnlockCount,
				"→",
				this.m_slotUnlockCount + 1,
				")"
			});
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Puts the slash right after the given number of stars, and the slot root one step further
	/// plus half a step. For example, with 3 stars the slash sits at -70 + 3*20 = -10 and the slot
	/// root at -70 + 4*20 + 10 = 20. The slash is enabled only when at least one star shows.
	/// </summary>
	private void SlotRootReposition(int rank)
	{
		this.m_slashLabel.enabled = (rank > 0);
		float num = this.SLOT_ICON_BASE_X;
		float num2 = this.SLOT_ICON_WIDTH;
		float num3 = this.SLOT_ICON_WIDTH * 0.5f;
		this.m_slashLabel.transform.localPosition = new Vector3(num + rank * num2, this.m_slashLabel.transform.localPosition.y, this.m_slashLabel.transform.localPosition.z);
		this.m_slotIconRoot.transform.localPosition = new Vector3(num + (rank + 1) * num2 + num2 * 0.5f, this.m_slotIconRoot.transform.localPosition.y, this.m_slotIconRoot.transform.localPosition.z);
	}

	/// <summary>
	/// A capacity of zero or below hides the slash, the slot root and every slot sprite. Otherwise
	/// slotAttachItems must be non-null, and its entries above zero are counted as attached. Each
	/// sprite's state comes from ItemInfo.GetSlotStateType, given its index, the capacity, the
	/// unlocked count and the attached count. Attached slots get a yellow jewel, open slots an
	/// empty jewel, locked slots a key, and NoneSlot hides the sprite.
	/// </summary>
	private void SetSlotInfo(int slotCapacityNum, int slotUnLockNum, int[] slotAttachItems)
	{
		if (slotCapacityNum <= 0)
		{
			this.m_slashLabel.gameObject.SetActive(false);
			this.m_slotIconRoot.gameObject.SetActive(false);
			foreach (UISprite uisprite in this.m_slotIconList)
			{
				uisprite.gameObject.SetActive(false);
				uisprite.enabled = false;
			}
			return;
		}
		this.m_slashLabel.gameObject.SetActive(true);
		this.m_slotIconRoot.gameObject.SetActive(true);
		this.m_slotAttachCount = 0;
		foreach (int num in slotAttachItems)
		{
			if (num > 0)
			{
				this.m_slotAttachCount++;
			}
		}
		this.m_slotUnlockCount = slotUnLockNum;
		for (int j = 0; j < this.m_slotIconList.Count; j++)
		{
			UISprite uisprite2 = this.m_slotIconList[j];
			ItemInfo.SlotStateType slotStateType = ItemInfo.GetSlotStateType(j, slotCapacityNum, slotUnLockNum, this.m_slotAttachCount);
			if (slotStateType != ItemInfo.SlotStateType.NoneSlot)
			{
				uisprite2.gameObject.SetActive(true);
				uisprite2.enabled = true;
				switch (slotStateType)
				{
				case ItemInfo.SlotStateType.AttachedSlot:
					uisprite2.spriteName = "Jewel_yellow";
					break;
				case ItemInfo.SlotStateType.SpaceSlot:
					uisprite2.spriteName = "Jewel_space";
					break;
				case ItemInfo.SlotStateType.LockedSlot:
					uisprite2.spriteName = "key";
					break;
				}
			}
			else
			{
				uisprite2.gameObject.SetActive(false);
				uisprite2.enabled = false;
			}
		}
		// The extra icons start right after the capacity: the race icon at index capacity, then
		// the arousal icon at the next index, or at capacity itself when the race type is 0. They
		// overwrite what the loop drew at those indices, and m_slotIconList needs enough entries
		// to hold them.
		int num2 = slotCapacityNum;
		if (this.m_raceType != 0)
		{
			this.SetRaceTypeIcon(this.m_slotIconList[num2], this.m_raceType);
			num2++;
		}
		if (this.m_isArosal)
		{
			this.SetArosalIcon(this.m_slotIconList[num2]);
		}
	}

	/// <summary>
	/// Records the mode and sets the title and text. Unknown modes get the generic error title and
	/// an empty text.
	/// </summary>
	private void ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode windowMode)
	{
		this.m_windowMode = windowMode;
		switch (windowMode)
		{
		case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:
			this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0001);
			this.m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0004);
			return;
		case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
			this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0002);
			this.m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0005);
			return;
		case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:
			this.m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0003);
			this.m_textLabel.text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0006);
			return;
		default:
			this.m_titleLabel.text = StringTable.ErrorUI1;
			this.m_textLabel.text = string.Empty;
			return;
		}
	}

	/// <summary>
	/// Toggles the whole hierarchy only when its active state differs from the requested one.
	/// </summary>
	public void Exec(bool in_active)
	{
		if (base.gameObject.activeInHierarchy != in_active)
		{
			CommonUtilBase.SetActiveRecursively(base.gameObject, in_active);
		}
	}

	/// <summary>
	/// Cancel reports CANCEL_CLICK and destroys the window. Enter in attach mode, when the item's
	/// tradeState is below the slot item's, asks a yes/no bind warning first. The warning uses the
	/// PP variant when the slot item's tradeState is 3 or more. Yes runs EnterTask and No cancels.
	/// Every other Enter goes straight to EnterTask.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (component.name != null)
		{
			if (!(component.name == "EnterButton"))
			{
				if (component.name == "CancelButton")
				{
					this.result(GameConstants.WindowResult.CANCEL_CLICK);
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			else if (this.m_itemInfo.tradeState < this.m_slotItemInfo.tradeState && this.m_windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem)
			{
				string text = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0001);
				string text2 = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN_RESULT_BIND_SLOT);
				if (this.m_slotItemInfo.tradeState >= 3)
				{
					text2 = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN_RESULT_PPBIND_SLOT);
				}
				// The window is hidden rather than destroyed, so the dialog callback can still use
				// its fields and callback. The coroutine is then started through CommonUtilBase,
				// not on this inactive object.
				base.gameObject.SetActive(false);
				YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						CommonUtilBase.StartCoroutine(this.EnterTask());
					}
					else
					{
						this.result(GameConstants.WindowResult.CANCEL_CLICK);
						UnityEngine.Object.Destroy(base.gameObject);
					}
				}, text, text2);
			}
			else
			{
				CommonUtilBase.StartCoroutine(this.EnterTask());
			}
		}
	}

	/// <summary>
	/// Shows the connecting dialog, sends one request chosen by mode and waits for it. Attach
	/// passes the slot item number and two zeros to WeaponSlotInstalling. Detach passes zero, the
	/// removed item number and the slot item number. Unlock calls WeaponSlotLockRelease with the
	/// slot item number. The title and message start as error strings and s_res as FailUnknown, and
	/// only GAMEAPIRESULT_OK replaces them. A failed request or an unknown mode therefore ends in
	/// the error dialog.
	/// </summary>
	private IEnumerator EnterTask()
	{
		CommonUtilBase.CreateConnectDialog();
		string title = StringTable.ErrorUI1;
		string message = StringTable.ErrorUI2;
		ServerApiResult s_res = ServerApiResult.FailUnknown;
		ItemDetailWindow.ItemDetailWindowMode windowMode = this.m_windowMode;
		if (windowMode != ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem)
		{
			if (windowMode != ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem)
			{
				if (windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem)
				{
					yield return CommonApi.WeaponSlotLockRelease(delegate(ServerApiResult res)
					{
						s_res = res;
					}, this.m_itemInfo.m_itemUniqueID, this.m_slotItemInfo.m_itemNo);
					if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
					{
						title = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0009);
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0012), this.m_itemInfo.m_itemName);
					}
				}
			}
			else
			{
				yield return CommonApi.WeaponSlotInstalling(delegate(ServerApiResult res)
				{
					s_res = res;
				}, this.m_itemInfo.m_itemUniqueID, 0, this.m_removeItemInfo.m_itemNo, this.m_slotItemInfo.m_itemNo);
				if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
				{
					title = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0008);
					message = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0011);
				}
			}
		}
		else
		{
			yield return CommonApi.WeaponSlotInstalling(delegate(ServerApiResult res)
			{
				s_res = res;
			}, this.m_itemInfo.m_itemUniqueID, this.m_slotItemInfo.m_itemNo, 0, 0);
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				title = StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0007);
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.IDS_KOUBEN0010), this.m_itemInfo.m_itemName, this.m_slotItemInfo.m_itemName);
			}
		}
		// After a successful change, the shortcut skill-learning check runs and is awaited before
		// the connecting dialog closes.
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck(null, null, 0f, false));
		}
		CommonUtilBase.DeleteConnectDialog();
		this.Exec(false);
		// This callback reports OK_CLICK whether the request succeeded or not; the outcome is
		// shown only in the dialog text.
		OkWindowExec.Create(delegate(bool res)
		{
			this.result(GameConstants.WindowResult.OK_CLICK);
			UnityEngine.Object.Destroy(this.gameObject);
		}, title, message);
		yield break;
	}

	/// <summary>
	/// Ignored while an overlay panel exists; otherwise behaves like Cancel.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		this.result(GameConstants.WindowResult.CANCEL_CLICK);
		UnityEngine.Object.Destroy(base.gameObject);
	}
	private void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	public System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		return new System.Collections.Generic.List<GameObject>
		{
			this.m_enterButtonObj,
			this.m_cancelButtonObj
		};
	}

	/// <summary>
	/// raceType is used directly as an index into DispItemBarBase.RaceIconPash.
	/// </summary>
	private void SetRaceTypeIcon(UISprite icon, int raceType)
	{
		icon.spriteName = DispItemBarBase.RaceIconPash[raceType];
		icon.gameObject.SetActive(true);
		icon.enabled = true;
	}

	/// <summary>
	/// Switches the sprite to main_atlas1 before naming "RecoveryIcon"; visibility follows
	/// m_isArosal.
	/// </summary>
	private void SetArosalIcon(UISprite icon)
	{
		if (icon != null)
		{
			icon.atlas = AtlasResources.inst.main_atlas1;
			icon.spriteName = "RecoveryIcon";
			icon.gameObject.SetActive(this.m_isArosal);
			icon.enabled = this.m_isArosal;
		}
	}
}
