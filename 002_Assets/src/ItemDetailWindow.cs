/*
 * Shows the detail panel for one inventory bag entry and runs the actions its buttons offer: use,
 * equip or unequip, destroy, lock, shortcut registration, and the slot attach, copy and unlock
 * flows. SetInfo loads the item's master data, asks the owning ItemBagWindow whether the item is
 * equipped, sets button states in ButtonModeSet and fills the text through a description
 * coroutine. Clicks pass through OnChildClick, which uses m_isUseClick as a busy flag, into the
 * OnClickTask coroutine. Its branches hide this window and the bag window, open a dialog or run a
 * server task, then show both again, restore the mode through ChangeWindowMode and usually restart
 * the bag window's Init. Update keeps the equipment attribute timer and the boost remaining-time
 * line current.
 */
using Avabel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using RestorationDeletedCharacter.Ctrl;	//RestorationDeletedCharacterUI
using UnityEngine;
using ChangeGender;

/// <summary>
/// Instances come from Create, which wires the owning bag window. SetInfo must run before any
/// button is used, because ButtonModeSet and the click handlers read m_Bag and m_Element, which
/// only SetInfo assigns.
/// </summary>
public class ItemDetailWindow : UiPanelControl
{
	public enum Hand : byte
	{
		RIGHT,
		LEFT,
		MAX,
	}
	/// <summary>
	/// Normal shows the use, destroy, shortcut and lock buttons. Every other value hides them and
	/// shows the single slot button together with the slot info panel, as ChangeWindowMode
	/// arranges.
	/// </summary>
	public enum ItemDetailWindowMode
	{
		Normal,
		SlotAttachItem,
		SlotDetachItem,
		SlotUnLockItem,
	}

	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_UseButtonLabel;
	[SerializeField]
	private UILabel m_DestroyButtonLable;
	[SerializeField]
	private UILabel m_ShortcutButtonLabel;
	[SerializeField]
	private UILabel m_ItemLockButtonLabel;
	[SerializeField]
	private DispItemBarBase m_DispItemBar;
	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;
	[SerializeField]
	private GameObject m_UseButtonObj;
	[SerializeField]
	private UISprite m_UseButtonBack;
	[SerializeField]
	private GameObject m_DestroyButtonObj;
	[SerializeField]
	private UISprite m_DestroyButtonBack;
	[SerializeField]
	private GameObject m_ShortCutButtonObj;
	[SerializeField]
	private UISprite m_ShortCutButtonBack;
	[SerializeField]
	private GameObject m_ItemLockButtonObj;

	/// <summary>
	/// Bag is a struct, so this is a copy of the entry passed to SetInfo. The server calls in this
	/// class do not write back into it, so fields such as locked describe the item as of the last
	/// SetInfo.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Bag;
	private ItemElement m_Element;
	private ItemElementBase.NewItemKind m_SelectItemCategory;
	private ItemElementBase.NewItemSubKind m_SelectItemSubCategory;
	/// <summary>
	/// True only when the bag window reports this unique item as equipped, and only for weapon,
	/// armor and avatar categories. It drives the attribute timer in Update, the use-button label,
	/// and the equip, unequip and destroy branches of OnClickTask.
	/// </summary>
	private bool m_isEquip;
	private ItemBagWindow m_ItemBagWindow;
	/// <summary>
	/// Filled by the SetDescription callback. Update passes it, together with m_AttDeltaTime, by
	/// ref to ItemDescription.AttributeTimeUpdate, and the callback resets the delta to 0 for each
	/// newly shown item.
	/// </summary>
	private ItemDescription.ItemDescInfo m_ItemDescInfo;
	private float m_AttDeltaTime;
	/// <summary>
	/// Busy flag. SetInfo sets it until the description arrives, and OnChildClick sets it until
	/// OnClickTask reports back. While it is true, further clicks are ignored and UpdateElapsedTime
	/// writes the plain description instead of the timer line.
	/// </summary>
	private bool m_isUseClick;

	/// <summary>
	/// Last mode passed to ChangeWindowMode. The dialogs' close callbacks pass it back in to
	/// restore the same button layout after they hide this window.
	/// </summary>
	private ItemDetailWindowMode m_WindowMode;
	[SerializeField]
	private GameObject m_SlotUseButtonObj;
	[SerializeField]
	private UILabel m_SlotUseButtonLabel;
	[SerializeField]
	private UISprite m_SlotItemInfoWindow;
	[SerializeField]
	private UILabel m_SlotItemInfoLabel;
	private string m_BuffInfoText;

	/// <summary>
	/// The slot item chosen with the use button. It is set before ChangeWindowMode switches to a
	/// slot mode, and it is handed to the slot exec windows as the item being applied, while the
	/// bag shown at that moment becomes the target.
	/// </summary>
	private ItemInfo m_SlotItemInfo;

	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f, 0f);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 430f, 300f);

	/// <summary>
	/// A grey tint paired with a disabled collider marks a button as unusable. OnChildClick checks
	/// only the collider, so the tint is purely visual.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
	private readonly float SLOT_ICON_BASE_X = -60f;
	private readonly float SLOT_ICON_WIDTH = 20f;

	//特殊アイテムのアイテム番号
	private int m_WhitePaperItemNo = 0;
	/// <summary>
	/// Like the white-paper number above, these stay 0 when Awake finds no constant entry.
	/// OnClickTask compares the clicked item's number against each of them to pick a special flow.
	/// </summary>
	private int m_MapChangeItemNo = 0;
	private int m_WorldChatItemNo = 0;

	//ブーストアイテム
	private float elapsedTime = 0;
	private StringBuilder stringBuilderCache;
	/// <summary>
	/// A shared builder, created on first access. Callers clear it before and after each use, and
	/// GetElapsedTimeString leaves it empty when it returns, which the callers that append its
	/// result rely on.
	/// </summary>
	private StringBuilder stringBuilder { get { return stringBuilderCache ?? (stringBuilderCache = new StringBuilder()); } }

	//回復無効エリアか
	private bool isRecoveryInvalidField = false;

	public bool IsUseClick { get { return this.m_isUseClick; } }

	/// <summary>
	/// Instantiates the prefab under the root named UI Root (2D), records the owning bag window
	/// that SetInfo and the click handlers call into, and registers the object through
	/// CommonApi.AddDeleteUIObject.
	/// </summary>
	public static ItemDetailWindow Create(ItemBagWindow in_bag_window)
	{
		ItemDetailWindow detailWindow = CommonApi.CreateUi("UI Root (2D)", "ui/ItemBag/ItemDetailWindow").GetComponent<ItemDetailWindow>();
		detailWindow.m_ItemBagWindow = in_bag_window;
		CommonApi.AddDeleteUIObject(detailWindow.gameObject);
		return detailWindow;
	}

	/// <summary>
	/// Fills the fixed button labels and caches three special item numbers from constant data, plus
	/// whether the current channel field is listed in recoveryInvalidFieldData. These are read once
	/// here, so they reflect the field that was current when the window was created.
	/// </summary>
	protected override void Awake()
    {
		//ラベルの設定
		base.Awake();
		this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Title);
		this.m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_0);
		this.m_DestroyButtonLable.text = StringTable.GetStringTable(StringTable.TableData.ST12_Exec_Item_Detail_Label_0);
		this.m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_3);
		this.m_ItemLockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_Title); //アイテムのロック

		//白紙登録用のアイテムIDを取得
		int whitePaperItemNo = 0;
		// The first element of the constant's value array is parsed with int.Parse, which throws
		// if the text is not an integer. A missing constant leaves the number at 0.
		ConstElement constEle = GlobalResources.instance.constData.Find(GameConstants.COLLECT_BOOK_WHITE_PAPER_ITEM_ID);
		if (constEle != null)
			whitePaperItemNo = int.Parse(constEle.value[0]);
		m_WhitePaperItemNo = whitePaperItemNo;

		//マップ移動アイテムのIDを取得
		int mapChangeItemNo = 0;
		ConstElement constEle2 = GlobalResources.instance.constData.Find(GameConstants.MAIN_TOWER_TRANSPORT_ITEM_NO);
		if (constEle2 != null)
			mapChangeItemNo = int.Parse(constEle2.value[0]);
		m_MapChangeItemNo = mapChangeItemNo;


		//ワールドチャット用アイテムのIDを取得
		int worldChatItemNo = 0;
		ConstElement constEle3 = GlobalResources.instance.constData.Find(GameConstants.WORLD_REGION_CHAT_MEGAPHONE_ITEM_ID);
		if (constEle3 != null)
			worldChatItemNo = int.Parse(constEle3.value[0]);
		m_WorldChatItemNo = worldChatItemNo;

		//回復無効エリアのチェック
		RecoveryInvalidFieldElement eleInvalidField = GlobalResources.instance.recoveryInvalidFieldData.find(NetManager.inst.channelFieldNo);
		// Any matching entry marks the field as recovery-invalid. ButtonModeSet then disables both
		// the use and the shortcut button for sub-kind 13.
		isRecoveryInvalidField = (eleInvalidField != null);
	}


	void Update()
	{
		// Only equipped items have their attribute timer advanced. ItemDescription updates
		// m_ItemDescInfo and the delta in place and writes to the panel's Desc.
		if(m_isEquip) {
			ItemDescription.AttributeTimeUpdate(ref m_ItemDescInfo, ref m_AttDeltaTime, this.m_ItemDescPanel.Desc);
		}

		UpdateElapsedTime();
	}

	/// <summary>
	/// Loads one bag entry into the panel. The order matters: m_isEquip and the boost time are
	/// worked out before ButtonModeSet reads them. The busy flag stays set until the description
	/// callback clears it, so clicks made while the text is loading are dropped.
	/// </summary>
	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
		//クリック可能にする
		m_isUseClick = true;

		//詳細文のスクロールを初期化
		m_ItemDescPanel.ScrollReset();

		m_Bag = in_Bag;
		// The result of itemData.find is dereferenced on the next line, so the bag's item number
		// must exist in the master data.
		this.m_Element = GlobalResources.instance.itemData.find(this.m_Bag.itemNo);
		this.m_SelectItemCategory = (ItemElementBase.NewItemKind)this.m_Element.itemKind;
		this.m_SelectItemSubCategory = (ItemElementBase.NewItemSubKind)this.m_Element.itemsubKind;
		ItemDescription.EQItemDesc? eq_desc = null;

		//装備中か
		if(m_SelectItemCategory == ItemElementBase.NewItemKind.WEAPON || m_SelectItemCategory == ItemElementBase.NewItemKind.ARMOR) {
			m_isEquip = m_ItemBagWindow.IsWeaponEquip(m_Bag.itemUniqueNo);
		} else if(m_SelectItemCategory == ItemElementBase.NewItemKind.Avatar || m_SelectItemCategory == ItemElementBase.NewItemKind.AvatarInvalid) {
			m_isEquip = m_ItemBagWindow.IsAvatarEquip(m_Bag.itemUniqueNo);
		} else {
			m_isEquip = false;
		}

		//残り時間が有効なアイテムが使用された場合、残り時間を計算代入
		InitItemSpecialBuffInfo(m_Bag.itemUniqueNo);

		//武器の場合
		if(this.m_SelectItemCategory == ItemElementBase.NewItemKind.WEAPON)
		{
			// For weapons, the currently equipped weapon, if any, is looked up too, so
			// SetWeaponDesc can compare the two. With nothing equipped, both comparison arguments
			// stay null. arousal_count is nullable and is passed as 0 when it is absent.
			ItemInfoWeaponResponsePacket unique_info = m_ItemBagWindow.GetWeaponUniqueInfo(m_Bag.itemUniqueNo).wepPacket;
			ItemInfoWeaponResponsePacket eq_info = null;
			ItemElement eq_item_element = null;
			InventoryListResponsePacket.Bag? eq_bag = m_ItemBagWindow.GetEquipWeaponInfo();
			if(eq_bag != null) {
				eq_info = m_ItemBagWindow.GetWeaponUniqueInfo(eq_bag.Value.itemUniqueNo).wepPacket;
				eq_item_element = GlobalResources.instance.itemData.find(eq_bag.Value.itemNo);
			}
			ItemBagUIManager.SetWeaponDesc(delegate (ItemDescription.EQItemDesc desc) { eq_desc = desc; }, unique_info, this.m_Element, m_Bag.uneven_reduce, eq_item_element, eq_info, in_Bag.arousal_count??0);
		}
		//防具かアクセサリの場合
		else if(this.m_SelectItemCategory == ItemElementBase.NewItemKind.ARMOR)
		{
			ItemInfoClothingResponsePacket unique_info = m_ItemBagWindow.GetClothUniqueInfo(m_Bag.itemUniqueNo).clothPacket;
			ItemInfoClothingResponsePacket eq_info = null;
			ItemElement eq_item_element = null;
			// For armor, EquipPartsCheck maps kind and sub-kind to an equip site, and whatever is
			// equipped at that site becomes the comparison item.
			InventoryListResponsePacket.Bag? eq_bag = m_ItemBagWindow.GetEquipArmorInfo(ItemBagUIManager.EquipPartsCheck(this.m_Element.itemKind, this.m_Element.itemsubKind));
			if(eq_bag != null) {
				eq_info = m_ItemBagWindow.GetClothUniqueInfo(eq_bag.Value.itemUniqueNo).clothPacket;
				eq_item_element = GlobalResources.instance.itemData.find(eq_bag.Value.itemNo);
			}
			ItemBagUIManager.SetArmorDesc(delegate (ItemDescription.EQItemDesc desc) { eq_desc = desc; }, unique_info, this.m_Element, m_Bag.uneven_reduce, eq_item_element, eq_info, in_Bag.arousal_count??0);
		}

		

		//ボタンの操作モード
		ButtonModeSet();


		// The description is built in a coroutine. Its callback fills the name, param, icon and
		// text, and only then clears m_isUseClick, which also lets UpdateElapsedTime start
		// refreshing the timer line.
		StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, delegate(ItemDescription.ItemDescInfo arg1){

			m_ItemDescInfo = arg1;
			m_AttDeltaTime = 0;
			// The builder is cleared first. GetElapsedTimeString uses and clears this same builder
			// before it returns, so when Append runs, the builder holds only the boost line
			// followed by the description.
			stringBuilder.Remove(0, stringBuilder.Length);
			m_ItemDescPanel.DescText = stringBuilder.Append(GetElapsedTimeString()).Append(arg1.desc).ToString();
			stringBuilder.Remove(0, stringBuilder.Length);

			this.m_DispItemBar.NameLabel.text = arg1.name;
			//装備可能アイテムでセットした時は確率なので表示しない
			if(m_Element.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && m_Element.itemsubKind == 4){
				m_DispItemBar.ParamLabel.text = string.Empty;
			}
			else{
				m_DispItemBar.ParamLabel.text = arg1.param;
			}
			
			this.m_DispItemBar.SetItemIcon(this.m_Element);
			this.m_DispItemBar.ElementIconPath = arg1.attIconName;
			this.m_DispItemBar.CommonParts.SetDescription(arg1);
			
			m_isUseClick = false;

		})); 
	}

	/*****************
	 *ブーストアイテム	*
	 *****************/
	private void InitItemSpecialBuffInfo(long itemUid)
	{
		// A non-null EnableItemSpecialBuffRes enables the timer. The stored remaining seconds
		// count from ItemSpecialBuffInitTime, so the wall-clock seconds since then are subtracted.
		// With 600 s stored and the init time 100 s ago, elapsedTime becomes 500. A result of zero
		// or less shows no timer line.
		bool isUsedBuffNum1044701 = (ItemBagUIManager.m_inst.EnableItemSpecialBuffRes != null);
		if (isUsedBuffNum1044701) {
			//UpdateタイミングでdeltaTimeを引いていくと、計算上の残り時間と実際の残り時間にズレが生じていくようです。
			//なのでタイムスタンプで管理するようにしましたが、これだとサーバーとクライアントで時刻のズレが発生するかもしれません。
			//タイムスタンプならdeltaTimeを残り秒に足してあげれば常に正確な値が取れます。
			elapsedTime = ItemBagUIManager.m_inst.GetItemSpecialBuffRemainingTime(itemUid) - (float)(DateTime.Now - ItemBagUIManager.m_inst.ItemSpecialBuffInitTime).TotalSeconds;
		}
		else {
			elapsedTime = 0;
		}
	}

	/// <summary>
	/// Returns the remaining-time line while elapsedTime is positive, and an empty string
	/// otherwise. The [FF0000] and [FFFFFF] tags colour the label text. Hours, minutes and seconds
	/// are appended without zero padding, so 3725 s reads 1:2:5.
	/// </summary>
	private string GetElapsedTimeString()
	{
		if (elapsedTime > 0) {
			string remainingTime = string.Empty;
			TimeSpan ts = TimeSpan.FromSeconds (elapsedTime);
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("[FF0000]").Append(StringTable.GetStringTable(StringTable.TableData.ST13_ItemBag_Boost_RemainingTime)).Append(ts.Hours).Append(":").Append(ts.Minutes).Append(":").Append(ts.Seconds).Append("[FFFFFF]\n");
			remainingTime = stringBuilder.ToString();
			stringBuilder.Remove(0, stringBuilder.Length);
			return remainingTime;
		}
		else {
			return string.Empty;
		}
	}


	/// <summary>
	/// Counts elapsedTime down by the frame time. While it is still positive and the window is not
	/// busy, the timer line is rebuilt every frame through SetDescText. On the frame it reaches
	/// zero, or while busy, the plain description is written instead. When it is already zero or
	/// below, nothing happens.
	/// </summary>
	private void UpdateElapsedTime()
	{
		if (elapsedTime > 0) {
			elapsedTime -= Time.deltaTime;
			if (elapsedTime > 0 && !m_isUseClick) {
				stringBuilder.Remove(0, stringBuilder.Length);
				m_ItemDescPanel.SetDescText(stringBuilder.Append(GetElapsedTimeString()).Append(m_ItemDescInfo.desc).ToString());
				stringBuilder.Remove(0, stringBuilder.Length);
			}
			else {
				m_ItemDescPanel.DescText = m_ItemDescInfo.desc;
			}
		}
	}


	//操作の種類を決める
	private void ButtonModeSet()
	{
		//ユーザーレイド開始アイテム判定
		bool isXmasEnabledItem = true;
		// Items flagged isUserRaidStart are usable only where the current channel field has
		// userraid_start set, and a field missing from fieldData counts as not allowed. All other
		// items keep the flag true.
		if (GlobalResources.instance.itemData.find(m_Bag.itemNo).isUserRaidStart) {
			FieldElement element = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
			isXmasEnabledItem = (element != null && element.userraid_start == true);
		}


		// Each category case sets the text, tint and collider of the use and shortcut buttons. The
		// destroy button is handled after the switch, from the lock flag alone.
		switch (m_SelectItemCategory)
		{
			case ItemElementBase.NewItemKind.USE:

				this.m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_0);

				//変身道具は使用不可にする
				if( (m_Element.itemsubKind != 24 && !m_Bag.locked) &&
				    (isXmasEnabledItem == true && 
				     //進化ダンジョン系のアイテムの場合はウィンドウ表示時に見た目チェック（ゲーム開始時にチェック）
				     (EvolutionDungeonController.m_inst == null || (m_Element.itemsubKind != 35 && m_Element.itemsubKind != 36))) &&
				    (m_Element.itemsubKind != 13 || !isRecoveryInvalidField) ){
					// Reached only when every condition holds: sub-kind is not 24, the item is
					// unlocked, isXmasEnabledItem is true, sub-kinds 35 and 36 are excluded while
					// an EvolutionDungeonController instance exists, and sub-kind 13 is excluded
					// in a recovery-invalid field. A locked item, for instance, always takes the
					// grey branch.
					this.m_UseButtonLabel.color = Color.white;
					this.m_UseButtonBack.color = Color.white;
					this.m_UseButtonObj.GetComponent<Collider>().enabled = true;
				}
				else{
					this.m_UseButtonLabel.color = OFF_BUTTON_COLOR;
					this.m_UseButtonBack.color = OFF_BUTTON_COLOR;
					this.m_UseButtonObj.GetComponent<Collider>().enabled = false;
				}

				// The shortcut button needs isShortCut above zero, an unlocked item, and the same
				// sub-kind 13 field rule as the use button. Both branches set the same label text.
				if ((m_Element.isShortCut > 0) && !m_Bag.locked && !(m_Element.itemsubKind == 13 && isRecoveryInvalidField)) {
					this.m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_3);
					this.m_ShortcutButtonLabel.color = Color.white;
					this.m_ShortCutButtonBack.color = Color.white;
					this.m_ShortCutButtonObj.GetComponent<Collider>().enabled = true;
				} else {
					this.m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_3);
					this.m_ShortcutButtonLabel.color = OFF_BUTTON_COLOR;
					this.m_ShortCutButtonBack.color = OFF_BUTTON_COLOR;
					this.m_ShortCutButtonObj.GetComponent<Collider>().enabled = false;
				}
				break;

			case ItemElementBase.NewItemKind.WEAPON:
			case ItemElementBase.NewItemKind.ARMOR:

				// Equipment never gets a shortcut. The use button shows Label_2 when equipped and
				// Label_1 otherwise.
				m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_3);
				this.m_ShortcutButtonLabel.color = OFF_BUTTON_COLOR;
				this.m_ShortCutButtonBack.color = OFF_BUTTON_COLOR;
				this.m_ShortCutButtonObj.GetComponent<Collider>().enabled = false;

				if (m_isEquip) {
					this.m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_2);

					// For an equipped weapon or sub-kind 42 item, the button is greyed and its
					// collider disabled, so OnChildClick drops the click before the unequip
					// prompt. Other equipped armor keeps the button enabled.
					if (m_SelectItemCategory == ItemElementBase.NewItemKind.WEAPON || m_Element.itemsubKind == 42) {
						this.m_UseButtonLabel.color = OFF_BUTTON_COLOR;
						this.m_UseButtonBack.color = OFF_BUTTON_COLOR;
						this.m_UseButtonObj.GetComponent<Collider>().enabled = false;
					}
					else {
						this.m_UseButtonLabel.color = Color.white;
						this.m_UseButtonBack.color = Color.white;
						this.m_UseButtonObj.GetComponent<Collider>().enabled = true;
					}
				}
				else {
					this.m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_1);
					this.m_UseButtonLabel.color = Color.white;
					this.m_UseButtonBack.color = Color.white;
					this.m_UseButtonObj.GetComponent<Collider>().enabled = true;
				}
				break;

			case ItemElementBase.NewItemKind.Avatar:
			case ItemElementBase.NewItemKind.AvatarInvalid:

				// Avatars have no shortcut, and their use button is always enabled. Only its label
				// depends on whether the avatar is equipped.
				this.m_ShortcutButtonLabel.color = OFF_BUTTON_COLOR;
				this.m_ShortCutButtonBack.color = OFF_BUTTON_COLOR;
				this.m_ShortCutButtonObj.GetComponent<Collider>().enabled = false;

				this.m_UseButtonLabel.color = Color.white;
				this.m_UseButtonBack.color = Color.white;
				this.m_UseButtonObj.GetComponent<Collider>().enabled = true;

				if (m_isEquip) {
					m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_2);
				}
				else {
					m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_1);
				}
				break;

			default:
				// Every other category gets both buttons greyed and disabled.
				this.m_UseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_0);
				this.m_UseButtonLabel.color = OFF_BUTTON_COLOR;
				this.m_UseButtonBack.color = OFF_BUTTON_COLOR;
				this.m_UseButtonObj.GetComponent<Collider>().enabled = false;

				this.m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_3);
				this.m_ShortcutButtonLabel.color = OFF_BUTTON_COLOR;
				this.m_ShortCutButtonBack.color = OFF_BUTTON_COLOR;
				this.m_ShortCutButtonObj.GetComponent<Collider>().enabled = false;
				break;
		}

		// Destroy is blocked only for locked items. Equipped items keep it enabled and are refused
		// later, in the DestroyButton branch of OnClickTask.
		if (this.m_Bag.locked)
		{
			//ロック中のアイテムの場合は押せないようにする
			this.m_DestroyButtonLable.color = OFF_BUTTON_COLOR;
			this.m_DestroyButtonBack.color = OFF_BUTTON_COLOR;
			this.m_DestroyButtonObj.GetComponent<Collider>().enabled = false;
		}
		else
		{
			this.m_DestroyButtonLable.color = Color.white;
			this.m_DestroyButtonBack.color = Color.white;
			this.m_DestroyButtonObj.GetComponent<Collider>().enabled = true;
		}
	}

	private IEnumerator ItemLockTask()
	{
		// Sends a request to flip the lock state, then reports the result. The request does not
		// update m_Bag, so m_Bag.locked still holds the earlier state: true below means an unlock
		// was requested. result starts as OK, and only NOT_EXSISTS selects the messages that
		// include the item name.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
		CommonUtil.CreateConnectDialog();
		yield return CommonApi.ItemLockStart(delegate (ServerApiResult res) {
			result = res;
		}, m_Bag.itemUniqueNo, !m_Bag.locked);
		CommonUtil.DeleteConnectDialog();

		string title = StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_Title);
		string text = string.Empty;

		//ロックの解除
		if(m_Bag.locked) {
			if(result == ServerApiResult.NOT_EXSISTS) {
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_OFF_MSG_2), m_Element.jpName);
			} else {
				text = StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_OFF_MSG_3);
			}
		}
		//ロックの設定
		else {

			//ショートカットから削除
			int[] raceNo = ShortCutManager.m_inst.myCharaShortcut.GetItemIndexs(m_Bag.itemUniqueNo);
			// Before a lock, every shortcut slot that holds this unique item is reset, and the bar
			// is redrawn once after the loop. This happens whatever the server returned.
			for (int i = 0; i < raceNo.Length; i++) {
				ShortCutManager.m_inst.ShortcutReset(raceNo[i]);
			}
			ShortCutManager.m_inst.ShortCutButtonUpdate();

			if(result == ServerApiResult.NOT_EXSISTS) {
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_ON_MSG_3), m_Element.jpName);
			} else {
				text = StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_OFF_MSG_3);
			}
		}

		// Both windows stay hidden while the result dialog is open. Its close callback shows them,
		// restores m_WindowMode and reloads the bag window through Init.
		CommonApi.SetActiveRecursively(this.gameObject, false);
		m_ItemBagWindow.gameObject.SetActive(false);

		OkWindowExec obj = OkWindowExec.Create(delegate(bool res)
        {
			CommonApi.SetActiveRecursively(this.gameObject, true);
			m_ItemBagWindow.gameObject.SetActive(true);
			ChangeWindowMode(m_WindowMode);
			StartCoroutine(m_ItemBagWindow.Init());
		}, title, text);
	}


	//アイテム使用処理
	public IEnumerator ItemUseTask(InventoryListResponsePacket.Bag use_bag,int num = 1)
	{
		// Uses the bag entry num times, one server request after another, then shows a single
		// dialog. ItemMultiUseWindow receives this method as a delegate and passes its own count,
		// while the confirm dialog passes 1. An item number missing from master data only restores
		// the windows.
		ItemElement item_element = GlobalResources.instance.itemData.find(use_bag.itemNo);
		if (item_element == null) {
			CommonApi.SetActiveRecursively (this.gameObject, true);
			m_ItemBagWindow.gameObject.SetActive (true);
			ChangeWindowMode (m_WindowMode);
			StartCoroutine (m_ItemBagWindow.Init ());
			yield break;
		}

		// Holds the response to the last request. The result handling after the loop reads it.
		InventoryUseResponsePacket inventoryUseResPacket = null;


		//集会書作成関連
		int collectBookPaperItemNo = 0;

		// The connect dialog stays up across the paper lookup and all use requests, and is removed
		// after the loop.
		CommonUtil.CreateConnectDialog();

		//集会の書作成アイテムの場合は、集会所登録
		int copyPaperItemNo = 0;
		// The copy-paper constant is read on every call and stays 0 when it is missing.
		ConstElement constEle = GlobalResources.instance.constData.Find(GameConstants.COLLECT_BOOK_COPY_PAPER_ITEM_ID);
		if (constEle != null)
			copyPaperItemNo = int.Parse(constEle.value[0]);



		if(copyPaperItemNo == use_bag.itemNo) {

			// For the copy-paper item, the registered id is fetched before any use. The preset
			// value remains if the callback never assigns one, and it is passed to
			// UsePaperResultTask later.
			collectBookPaperItemNo = 1010001;

			yield return CommonApi.CollectBookGetPaperRegisteredId(
				delegate(ServerApiResult sRes, int id){
				collectBookPaperItemNo = id;
			},use_bag.itemUniqueNo);
		}


		// Raid-start items save their reception info before the use requests go out.
		if(item_element.isUserRaidStart) {
			UserRaidUtil.SaveReceptionBackInfo();
		}

		string message = string.Empty;
		// Each pass overwrites inventoryUseResPacket and message, and the loop does not stop on a
		// failure. After the loop, both hold only the last request's outcome. With num 3, the
		// server receives three identical requests for the same unique number.
		for (int useCounter = 0; useCounter < num; useCounter++){
			yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
				delegate(InventoryUseResponsePacket dst){ inventoryUseResPacket = dst; }, new InventoryUseRequestPacket(use_bag.itemUniqueNo));
		
			// Maps the result code to a text. Several failure codes share NG_Message_0, and any
			// code not listed here falls to it as well.
			switch(inventoryUseResPacket.inResult){
				case InventoryUseResponsePacket.Result.OK:
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_OK_Message), item_element.jpName);
				break;
				case InventoryUseResponsePacket.Result.NG_NON:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_0);
				break;
				case InventoryUseResponsePacket.Result.KIND:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_1);
				break;
				case InventoryUseResponsePacket.Result.NG_BUFFEX_LIMIT_SAME_COUNT:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_3);
				break;
				case InventoryUseResponsePacket.Result.NG_BUFFEX_LIMIT_VALUE:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_4);
				break;
				case InventoryUseResponsePacket.Result.NG_BUFFEX_SLOT_NOFREE:
				// The number in this text comes from BUFFEX_ITEM_USE_LIMIT, and defaults to 10
				// when that constant is absent.
				int? limit_val = GlobalResources.instance.constData.GetIntValueTry(GameConstants.BUFFEX_ITEM_USE_LIMIT);
				if (limit_val == null) limit_val = 10;
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_5) ,limit_val);
				break;
				case InventoryUseResponsePacket.Result.NG:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_2);
				break;
				case InventoryUseResponsePacket.Result.WILD_ERROR:
				message = StringTable.GetStringTable(StringTable.TableData.ST11_ItemBag_UseItem_NG_Message_1);
				break;
				case InventoryUseResponsePacket.Result.EVOLUTION_MAX:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_0);
				break;
				case InventoryUseResponsePacket.Result.EVOLUTION_MAX_ERROR:
				message = StringTable.GetStringTable(StringTable.TableData.ST11_ItemBag_UseItem_NG_Message_8);
				break;
				case InventoryUseResponsePacket.Result.MODEL_NG:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_0);
				break;
				case InventoryUseResponsePacket.Result.CARD_OVER:
				message = StringTable.GetStringTable(StringTable.TableData.ST34_BonusSkill_ErrorMsg_NodeNotNull);
				break;
				case InventoryUseResponsePacket.Result.CARD_EMPTY_OVER:
				message = StringTable.GetStringTable(StringTable.TableData.ST34_BonusSkill_ErrorMsg_EmptyNodeExceeded);
				break;
				case InventoryUseResponsePacket.Result.NOT_CHARA_LIMIT_ERROR:
				message = StringTable.GetStringTable(StringTable.TableData.ST35_ItemBag_UseItem_NG_Message_CharNoNotFitInArea);
				break;
				case InventoryUseResponsePacket.Result.MAX_LIMIT_MINUS:
				case InventoryUseResponsePacket.Result.NOT_USE_AREA:
				case InventoryUseResponsePacket.Result.NOT_USE_STATE:
				message = StringTable.GetStringTable(StringTable.TableData.ST36_ItemBag_UseItem_NG_Message_NotItemUse__Not_Currently_Possible);
				break;				
				case InventoryUseResponsePacket.Result.CHANGE_GENDER_LIMIT:
				message = StringTable.GetStringTable(StringTable.TableData.ST3_UseItem_NG_Message_3);
				break;
				case InventoryUseResponsePacket.Result.NG_RANDOMBOX_MYBE_CANNOT_STACK:
				// This result uses the OK-style format filled with the names built from itemNoS.
				// Further down, it is shown in the scrollable dialog.
				message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST999_ItemBag_UseItem_OK_Message), DataUtil.ItemElementToNameString(inventoryUseResPacket.itemNoS));
				break;
				case InventoryUseResponsePacket.Result.NPC_YARI:
				message = StringTable.GetStringTable(StringTable.TableData.ST3221_UseItem_NG_NpcYari);
				break;
				case InventoryUseResponsePacket.Result.SAME_ITEM_ERROR:
				message = StringTable.GetStringTable(StringTable.TableData.ST4337_Use_StatusCheck_AlreadyUsing);
				break;
				default:
				message = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_NG_Message_0);
				break;
			}
		
		}

		CommonUtil.DeleteConnectDialog();

		// After a batch, the code waits one second before the shortcut and quest updates.
		if(num > 1){
			yield return new WaitForSeconds(1.0f);
		}

		object[] Boxes = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
		// Sub-kind 34 resets every shortcut slot that holds SkillShortcutData. Because of the
		// else-if, such items skip the script check below.
		if (item_element.itemsubKind == 34) {
			for (int i = 0; i < Boxes.Length; i++) {
				if (Boxes[i] is SkillShortcutData) {
					ShortCutManager.m_inst.ShortcutReset(i);
				}
			}
			ShortCutManager.m_inst.ShortCutButtonUpdate();
		}
		else if(item_element.script.Contains("mapchange") || item_element.script.Contains("gohome")) {
			ItemBagUIManager.m_inst.AllDelete();
			yield break;
		}

		//アイテム所持登録チェック
		SceneManager.questProgressManager.ReservationQuestProgressCheck(0.0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
		// Quest progress is notified for this item number with -1 after the uses, whatever their
		// result.
		SceneManager.questProgressManager.AddTargetItemInfo(use_bag.itemNo,-1);



		// Picks the closing popup. A successful copy-paper use runs the collect-book result task
		// and then restores the windows. The random-box code uses a scrollable dialog, and
		// everything else uses the plain OK dialog. Each path restores both windows and reloads
		// the bag.
		if (inventoryUseResPacket.inResult == InventoryUseResponsePacket.Result.OK && item_element.itemNo == copyPaperItemNo) {
			//集会書の場合は、ポップアップ処理を分ける
			yield return CollectBookMenuManager.UsePaperResultTask(collectBookPaperItemNo, this.gameObject);
			CommonApi.SetActiveRecursively(this.gameObject, true);
			m_ItemBagWindow.gameObject.SetActive (true);
			ChangeWindowMode (m_WindowMode);
			StartCoroutine (m_ItemBagWindow.Init ());
			
		} else if(inventoryUseResPacket.inResult == InventoryUseResponsePacket.Result.NG_RANDOMBOX_MYBE_CANNOT_STACK){
			OkWindowExec.CreateLabelScrollMenu(delegate (bool res)
			{
				CommonApi.SetActiveRecursively(this.gameObject, true);
				m_ItemBagWindow.gameObject.SetActive(true);
				ChangeWindowMode(m_WindowMode);
				StartCoroutine(m_ItemBagWindow.Init());
			}, StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage_Title), message);

		}else{
			OkWindowExec.Create(delegate (bool res)
			{
				CommonApi.SetActiveRecursively(this.gameObject, true);
				m_ItemBagWindow.gameObject.SetActive(true);
				ChangeWindowMode(m_WindowMode);
				StartCoroutine(m_ItemBagWindow.Init());
			}, StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage_Title), message);
		}
	}


	//装備処理
	private IEnumerator ItemEquipTask()
	{
		// The response's inResult is preset to 0 before the call, and result is cast from whatever
		// the response holds afterwards.
		EquipPutOnResponsePacket.Result result = EquipPutOnResponsePacket.Result.SUCCESS;
		EquipPutOnResponsePacket equipPutOnResPacket = new EquipPutOnResponsePacket();
		equipPutOnResPacket.inResult = 0;
		
		CommonUtil.CreateConnectDialog();
		yield return CommonUtil.ItemEquip(delegate (EquipPutOnResponsePacket response) {
			equipPutOnResPacket = response;
		}, m_Bag, m_ItemBagWindow.GetItemBagInfos());
		
		
		result = (EquipPutOnResponsePacket.Result)equipPutOnResPacket.inResult;
		// KIND_CHANGE_OK refreshes the avatar and re-checks learned shortcut skills before the
		// connect dialog goes. SUCCESS removes the dialog first and runs EquipCheck, which shows
		// its own window. Other codes only remove the dialog. Every path then shows both windows
		// and reloads the bag.
		switch(result)
		{
			case EquipPutOnResponsePacket.Result.KIND_CHANGE_OK:
			{
				//アバター更新
				yield return AvatarUpdate();
				//スキル習得チェック
				yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck ();
				CommonUtil.DeleteConnectDialog();
				break;
			}
			case EquipPutOnResponsePacket.Result.SUCCESS:
				//通常装備
				CommonUtil.DeleteConnectDialog();
				yield return EquipCheck(m_Element);
				break;
			default:
				CommonUtil.DeleteConnectDialog();
				break;
		}

		
		CommonApi.SetActiveRecursively(this.gameObject, true);
		m_ItemBagWindow.gameObject.SetActive(true);
		ChangeWindowMode(m_WindowMode);
		StartCoroutine(m_ItemBagWindow.Init());
	}

	//装備中アバター更新
	private IEnumerator AvatarUpdate()
	{
		// Fetches the equip list, then rebuilds the player's avatar from it and the bag's item
		// infos. The second step waits for the first to finish.
		EquipListResponsePacket EquipRes = null;
		yield return CommonUtil.GetEquipList(delegate (EquipListResponsePacket list) { EquipRes = list; });
		yield return AvatarUtil.SetAvatarTask(PlayerController.inst, EquipRes, m_ItemBagWindow.GetItemBagInfos());
	}

	//装備制限判定
	private IEnumerator EquipCheck(ItemElement element)
	{
		// Collects one bulleted line per failed rule into errorText, then shows either those lines
		// or the OK text in an EquipFailureWindow. The coroutine ends only after that window is
		// destroyed.
		string errorText = string.Empty;

		//装備制限チェック
		ChrStatResponsePacket packet = null;
		// The character status is fetched fresh from the server for each check.
		yield return CommonApi.GetCharaStatusStart((ChrStatResponsePacket res) => { packet = res; });


		// Level rule: an item with equipLv 50 fails for a base level of 45.
		if (element.equipLv > packet.inBaseLv)
		{
			errorText += "・" + StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Not_Equip_Lv) + "\n";
		}

		if(!element.CheckEquipJobAllTree(packet.inJobNo)) {
			errorText += "・" + StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Not_Equip_Job) + "　　\n";
		}

		// Unisex items pass. Otherwise, gender minus 1 must equal the avatar's sex_no, so gender 2
		// matches sex_no 1.
		if ((element.gender != (int)ItemGenderFlag.Unisex) && (element.gender - 1) != PlayerController.inst.GetAvatar.sex_no)
		{
			errorText += "・" + StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Not_Equip_Sex) + "　　";
		}

		// An avatar weapon fails when a WEAPON-kind item of another sub-kind is equipped. Avatar
		// armor of sub-kind 52 fails when the ARMOR site holds ARMOR kind of another sub-kind, or
		// holds nothing. Any other sub-kind 52 item needs something at RightHand.
		if (element.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON) {
			InventoryListResponsePacket.Bag? eq = m_ItemBagWindow.GetEquipWeaponInfo();
			if(eq != null) {
				ItemElement temp = GlobalResources.instance.itemData.find(eq.Value.itemNo);
				if(temp != null && temp.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON && temp.itemsubKind != element.itemsubKind) {
					errorText += "・" + StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Not_Equip_Not_Duo);
				}
			}
		} else if (element.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR && element.itemsubKind == 52) {
			InventoryListResponsePacket.Bag? eq = m_ItemBagWindow.GetEquipArmorInfo(EquipSite.ARMOR);
			if(eq != null) {
				ItemElement temp = GlobalResources.instance.itemData.find(eq.Value.itemNo);
				if(temp != null && temp.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && temp.itemsubKind != element.itemsubKind) {
					errorText += "・" + StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Not_Shield_Secondhand);
				}
			} else {
				errorText += "・" + StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Not_Shield_Secondhand);
			}
		} else if (element.itemsubKind == 52 && !m_ItemBagWindow.IsEquipParts(EquipSite.RightHand)) {
			errorText += "・" + StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Not_Shield_OH);
		}

		EquipFailureWindow window = EquipFailureWindow.Create();
		if (string.IsNullOrEmpty(errorText))
		{
			window.SetMessages(string.Empty, StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Equip_OK));
		}
		else
		{
			window.SetMessages(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Equip_NG), errorText);
		}

		GameObject windowObj = window.gameObject;
		// WaitWhile re-evaluates windowObj each frame, and a destroyed Unity object converts to
		// false, so this waits until the window has been closed.
		yield return new WaitWhile(() => windowObj);
	}

	//装備解除処理
	private IEnumerator ItemRemoveTask()
	{
		// Follows the same pattern as ItemEquipTask, but sends the take-off request directly.
		// SUCCESS shows a detach message and waits for it to close. KIND_CHANGE_OK refreshes the
		// avatar and skills without a message.
		CommonUtil.CreateConnectDialog();

		EquipTakeOffResponsePacket equipTakeOffResPacket = null;
		yield return NetManager.inst.ExchangePacket<EquipTakeOffResponsePacket>(
				delegate (EquipTakeOffResponsePacket dst) { equipTakeOffResPacket = dst; }, new EquipTakeOffRequestPacket(m_Bag.itemUniqueNo));

		EquipTakeOffResponsePacket.Result result = (EquipTakeOffResponsePacket.Result)equipTakeOffResPacket.inResult;
		switch (result)
		{
			case EquipTakeOffResponsePacket.Result.KIND_CHANGE_OK:
				{
					//アバター更新
					yield return AvatarUpdate();
					//スキル習得チェック
					yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();
					CommonUtil.DeleteConnectDialog();
				}
				break;
			case EquipTakeOffResponsePacket.Result.SUCCESS:
				CommonUtil.DeleteConnectDialog();
				yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseOff_Item_Title) ,StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Item_Detach_OK));
				break;
			default:
				CommonUtil.DeleteConnectDialog();
				break;
		}

		CommonApi.SetActiveRecursively(this.gameObject, true);
		m_ItemBagWindow.gameObject.SetActive(true);
		ChangeWindowMode(m_WindowMode);
		StartCoroutine(m_ItemBagWindow.Init());
	}

	private void ElementUpgradeWindowCreateExec()
	{
		// Gathers strengthening materials from the bag window and opens the upgrade window, or a
		// missing-material dialog when there are none. Both choices hide this window and the bag
		// window first.
		bool isIcon2 = m_Element.isElementStrengthening2;
		ElementType elementType = ItemData.GetElementType(m_Element);
		// % 10 keeps the last decimal digit of the element value, so an element value of 23 yields
		// 3.
		ElementType charaElemType = (ElementType)((int)elementType % 10);

		// These start as empty arrays. The GetElementWeapons callback replaces all three, and
		// bags.Length then decides which dialog opens.
		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		CommonUtil.WeaponUniqueInfos[] weapons = new CommonUtil.WeaponUniqueInfos[0];
		CommonUtil.ClothUniqueInfos[] cloths = new CommonUtil.ClothUniqueInfos[0];
		m_ItemBagWindow.GetElementWeapons(charaElemType, !isIcon2, true, delegate (InventoryListResponsePacket.Bag[] b, CommonUtil.WeaponUniqueInfos[] w, CommonUtil.ClothUniqueInfos[] c) { bags = b; weapons = w; cloths = c; });

		if (bags.Length <= 0) {
			//所持数0なら素材が足りない旨を表示して戻る
			m_ItemBagWindow.gameObject.SetActive(false);
			gameObject.SetActive(false);
			OkWindowExec.Create(delegate (bool res) {
				gameObject.SetActive(true);
				m_ItemBagWindow.gameObject.SetActive(true);
				ChangeWindowMode(m_WindowMode);
			}, StringTable.GetStringTable(StringTable.TableData.ST3502_ElementStrengthening_NotHasMaterialMessageTitle), StringTable.GetStringTable(StringTable.TableData.ST3503_ElementStrengthening_NotHasMaterialMessage));
		}
		else {
			//アイコンタイプからセットアイテム選択ウィンドウを作成
			m_ItemBagWindow.gameObject.SetActive(false);
			gameObject.SetActive(false);
			// Both windows come back after the upgrade window closes, but the bag is reloaded only
			// on OK.
			ElementUpgradeWindow.Create(delegate (GameConstants.WindowResult res){
				gameObject.SetActive(true);
				m_ItemBagWindow.gameObject.SetActive(true);
				ChangeWindowMode(m_WindowMode);
				if (res == GameConstants.WindowResult.OK) {
					StartCoroutine(m_ItemBagWindow.Init());
				}
			}, m_Bag, bags, weapons, cloths, m_ItemBagWindow.EQListPacket);
		}
	}



	/// <summary>
	/// Entry point for every button. Clicks are dropped while this window or the bag window is
	/// busy, or when the clicked object's collider is disabled, which is how ButtonModeSet marks
	/// buttons as unusable. The busy flag is set here and cleared through the callback that
	/// OnClickTask receives.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		//何かの処理が動作中、もしくはGachaWindowが開かれているときはスルー
		if (this.m_isUseClick || m_ItemBagWindow.IsUseClick)
		{
			return;
		}

		if (!component.GetComponent<Collider>().enabled)
		{
			return;
		}

		this.m_isUseClick = true;

		StartCoroutine(OnClickTask((bool result) => { m_isUseClick = result; }, component));
	}

	/// <summary>
	/// ウィンドウが途中で閉じられた時にボタン処理が多重実行されないようにする
	/// </summary>
	void OnDisable()
	{
		StopCoroutine("OnClickTask");
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Nearly all paths call result(false), either early
	/// before yield break or at the bottom, which clears m_isUseClick. The world-chat path destroys
	/// this window instead. Dialogs opened here keep running, so the flag is usually already clear
	/// while a dialog is still shown.
	/// </summary>
	private IEnumerator OnClickTask(Action<bool> result, GameObject component)
	{
		switch (component.name)
		{
			case "UseButton":

				// For usable items, the checks run in order and the first match wins: the recovery
				// popup, shortcut availability, element strengthening, slot items, the special
				// item numbers and flags, and finally multi-use or the plain confirm dialog.
				if (m_SelectItemCategory == ItemElementBase.NewItemKind.USE)
				{

					// The check receives whether HP and SP are already full. A false return stops
					// the use here.
					if (!ItemUtil.UseCheckRecoveryItemWithPopUp(m_Element, PlayerController.inst.isHPMax, PlayerController.inst.isSPMax)) {						result(false);
						yield break;
					}

					// While ShortcutItemUnavailable is set, use is refused with a message, and the
					// busy flag is cleared only when that dialog closes.
					if (ShortCutManager.m_inst.ShortcutItemUnavailable) {
						m_ItemBagWindow.gameObject.SetActive(false);
						gameObject.SetActive(false);
						OkWindowExec.Create(delegate (bool res) {
							gameObject.SetActive(true);
							m_ItemBagWindow.gameObject.SetActive(true);
							result(false);
						}, StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage_Title), StringTable.GetStringTable(StringTable.TableData.ST3462_ShortcutAssignment_ErrorMsgItemCount));
						yield break;
					}

					if(m_Element.isElementStrengtheningCategory) {
						ElementUpgradeWindowCreateExec();
						result(false);
						yield break;
					}

					// Slot items switch the bag window into the matching selection mode for this
					// item number. If the bag window refuses, an error dialog for that mode is
					// shown and this window returns to Normal. Otherwise, the item info is stored
					// and this window takes the slot layout.
					if(CheckSlotItem(m_Element)) {
						ItemDetailWindowMode type = ItemSubKindToItemDetailWindowMode(m_Element);

						ItemInfo temp_info = new ItemInfo(m_Bag.itemUniqueNo, m_Bag.itemNo, m_Bag.itemCount, m_Bag.locked);
						temp_info.SetInfo(m_Element);
						temp_info.tradeState = m_Bag.tradeState;
						if(!m_ItemBagWindow.ChangeWindowMode(type, m_Element.itemNo)) {
							m_ItemBagWindow.gameObject.SetActive(false);
							gameObject.SetActive(false);

							string dialogTitle = string.Empty;
							string dialogMessage = string.Empty;
							GetSlotItemUseErrorDialogText(type, (title, text) => {
								dialogTitle = title;
								dialogMessage = text;
							});
							
							OkWindowExec obj = OkWindowExec.Create(delegate (bool res)
							{
								gameObject.SetActive(true);
								m_ItemBagWindow.gameObject.SetActive(true);
								ChangeWindowMode (ItemDetailWindowMode.Normal);
								result(false);
							}, dialogTitle, dialogMessage);
							yield return new WaitWhile(() => obj);
						} else {
							// m_SlotItemInfo must be set before ChangeWindowMode, because the
							// SlotAttachItem case reads its item number.
							m_SlotItemInfo = temp_info;
							ChangeWindowMode(type);
							result(false);

							m_ItemBagWindow.SelectFrontBar();
						}
						yield break;
					}

					if (m_Element.itemNo == m_WhitePaperItemNo)
					{
						//白紙解放（ゲストボードを基にした、登録するキャラクターを選ぶウィンドウを作成する）
						m_ItemBagWindow.gameObject.SetActive(false);
						CollectBookMenuManager mane = null;
						mane = CollectBookMenuManager.CreateUseWhitePaper(PlayerController.inst.playerStatus.charaNo, this.gameObject);

						// The loop polls once per frame. Unity's bool conversion ends it once the
						// manager object has been destroyed, and then the bag is restored and
						// reloaded.
						while (mane)
						{
							yield return null;
						}
						m_ItemBagWindow.gameObject.SetActive(true);
						ChangeWindowMode(ItemDetailWindowMode.Normal);
						StartCoroutine(m_ItemBagWindow.Init());
						result(false);
						yield break;
					}

					//メインタワー内でのマップ移動石
					if (m_Element.itemNo == m_MapChangeItemNo)
					{
						m_ItemBagWindow.gameObject.SetActive(false);
						gameObject.SetActive(false);
						// The current field number and model number 0 go to the transporter
						// window. On success this window is destroyed, and on cancel both windows
						// come back in Normal mode. result(false) is called right away and again
						// on cancel.
						int currentFieldNo = NetManager.inst.channelFieldNo;
						int currentModelNo = 0;
						GameObject mane = MainTowerTransporterLevelWindow.Create(delegate (bool res){
							if (res) {
								Destroy(this.gameObject);
							} else {
								gameObject.SetActive(true);
								m_ItemBagWindow.gameObject.SetActive(true);
								ChangeWindowMode (ItemDetailWindowMode.Normal);
								result(false);
							}
						}, currentFieldNo, currentModelNo, m_Bag.itemUniqueNo).gameObject;

						result(false);
						yield break;
					}

					// The reincarnation bonus, name change and restoration flows all hide both
					// windows and bring them back in Normal mode when done. Each reloads the bag
					// only if its callback reports a change.
					if (m_Element.isChangeReincarnationBonusSkill) {
						m_ItemBagWindow.gameObject.SetActive(false);
						gameObject.SetActive(false);

						ReincarnationBonusSkillChange.UIClient effect = new ReincarnationBonusSkillChange.UIClient();
						effect.Start(delegate (bool res) {
							m_ItemBagWindow.gameObject.SetActive(true);
							gameObject.SetActive(true);
							ChangeWindowMode(ItemDetailWindowMode.Normal);
							if (res) {
								StartCoroutine(m_ItemBagWindow.Init());
							}
						}, m_Element.jpName, m_Bag.itemUniqueNo);
						result(false);
						yield break;
					}

					if(m_Element.isNameChangeItem) {
						m_ItemBagWindow.gameObject.SetActive(false);
						gameObject.SetActive(false);

						CharacterNameChange.CharacterNameChangeTask(delegate (bool isChange, string newName) {
							m_ItemBagWindow.gameObject.SetActive(true);
							gameObject.SetActive(true);
							ChangeWindowMode(ItemDetailWindowMode.Normal);
							if(isChange) {
								StartCoroutine(m_ItemBagWindow.Init());
							}
						}, m_Bag);
						result(false);
						yield break;
					}
					

					if(m_Element.isRestorationCharaItem) {
						//削除キャラ復活
						m_ItemBagWindow.gameObject.SetActive(false);
						gameObject.SetActive(false);

						RestorationDeletedCharacterController.Create(delegate (bool isUsed) {
							m_ItemBagWindow.gameObject.SetActive(true);
							gameObject.SetActive(true);
							ChangeWindowMode(ItemDetailWindowMode.Normal);
							if(isUsed) {
								StartCoroutine(m_ItemBagWindow.Init());
							}
						}, m_Bag.itemUniqueNo);
						result(false);
						yield break;
					}

					if(m_Element.isGenderChangeItem) {
						//性別変更ウィンドウ作成
						m_ItemBagWindow.gameObject.SetActive(false);
						gameObject.SetActive(false);

						// When the gender change is used, the bag UI is cleared and a relogin
						// started, and neither window is shown again. A cancel restores both
						// windows.
						ChangeGenderController.Create(delegate (bool isUsed) {
							if (isUsed) {
								//所持道具クリア
								ItemBagUIManager.m_inst.AllDelete();

								//性別変更後の再ログイン
								NetManager.inst.ReloginStart(false, true);

							} else {
								m_ItemBagWindow.gameObject.SetActive(true);
								gameObject.SetActive(true);
								ChangeWindowMode(ItemDetailWindowMode.Normal);
							}
						}, m_Element, m_Bag.itemUniqueNo);
						result(false);
						yield break;
					}	

					// The megaphone item switches the remark window to world chat, then destroys
					// this window and the bag window and clears the bag UI. This path never calls
					// result.
					if (m_Element.itemNo == m_WorldChatItemNo) {
						m_ItemBagWindow.gameObject.SetActive(false);
						gameObject.SetActive(false);
						GameSystem.inst.chatDatas.remarkType = ChatType.WORLD;
						GameSystem.inst.remark_window.StartWindow ();
						DestroyImmediate (this.gameObject);
						DestroyImmediate (m_ItemBagWindow.gameObject);
						ItemBagUIManager.m_inst.AllDelete ();
						yield break;
					}

					// Only the children are hidden, so this GameObject stays active and
					// StartCoroutine in the Yes callback can still run on it. Unity does not start
					// coroutines on an inactive object.
					m_ItemBagWindow.gameObject.SetActive(false);
					CommonApi.SetChildActiveRecursively(this.gameObject, false);

					//複数個所持している場合はまとめて使用できる
					bool isItemAvailable = (m_Bag.itemCount > 1) ? true : false;
					// With more than one in stock and a sub-kind from this list,
					// ItemMultiUseWindow takes over and calls ItemUseTask with the chosen count,
					// and break skips the confirm dialog. A single item, or any other sub-kind,
					// goes to the confirm dialog and uses exactly one.
					if (isItemAvailable) {
						if (m_Element.ItemSubKindId == (int)ItemElementBase.NewItemSubKind.BUFFEX_MIX_CATEGORY ||
							m_Element.ItemSubKindId == (int)ItemElementBase.NewItemSubKind.BUFFEX_ABILITY ||
							m_Element.ItemSubKindId == (int)ItemElementBase.NewItemSubKind.MUTATION_SCROLL ||
							m_Element.ItemSubKindId == (int)ItemElementBase.NewItemSubKind.DUNGEON_KEY ||
							m_Element.ItemSubKindId == (int)ItemElementBase.NewItemSubKind.ICON_CHANGE_1 ||
							m_Element.ItemSubKindId == (int)ItemElementBase.NewItemSubKind.SET_EQUIPMENT_PACKED2 ||
							m_Element.ItemSubKindId == (int)ItemElementBase.NewItemSubKind.GENOMU_DROP_UP
						) {
							ItemMultiUseWindow.Create(delegate (GameConstants.WindowResult res) {
								CommonApi.SetActiveRecursively(this.gameObject, true);
								m_ItemBagWindow.gameObject.SetActive(true);
								ChangeWindowMode (m_WindowMode);
								StartCoroutine(m_ItemBagWindow.Init ());
							}, ItemUseTask, m_Bag);
							m_ItemBagWindow.gameObject.SetActive(false);
							gameObject.SetActive(false);
							ChangeWindowMode (m_WindowMode);
							break;
						}
					}

					YesNoExec.Create(delegate (bool res)
					{
						if (res)
						{
							StartCoroutine(ItemUseTask(m_Bag,1));
						}
						else
						{
							CommonApi.SetActiveRecursively(this.gameObject, true);
							m_ItemBagWindow.gameObject.SetActive(true);
							ChangeWindowMode(m_WindowMode);
							StartCoroutine(m_ItemBagWindow.Init());
						}
					}, StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage_Title), string.Format(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_Message), m_Element.jpName) + "\n" + StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage));
				}
				else
				{
					// Non-usable categories get an equip or unequip confirm. Yes starts the server
					// task, and No restores both windows without reloading.
					m_ItemBagWindow.gameObject.SetActive(false);
					CommonApi.SetChildActiveRecursively(this.gameObject, false);

					string message = string.Empty;
					string title = string.Empty;

					if (m_isEquip)
					{
						title = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseOff_Item_Title);
						message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseOff_Item_Message), m_Element.jpName) + "\n" + StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage);

						YesNoExec.Create(delegate (bool res)
						{
							if (res)
							{
								StartCoroutine(ItemRemoveTask());
							}
							else
							{
								CommonApi.SetActiveRecursively(this.gameObject, true);
								m_ItemBagWindow.gameObject.SetActive(true);
								ChangeWindowMode(m_WindowMode);
							}
						}, title, message);
					}
					else 
					{
						title = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_Equip_Title);
						// A sub-kind 42 item while the BANGLE site is occupied gets a different
						// message. In both cases, Yes starts ItemEquipTask.
						if(m_Element.itemsubKind == 42 && m_ItemBagWindow.IsEquipParts(EquipSite.BANGLE)) {
							message = StringTable.GetStringTable(StringTable.TableData.ST2453_ItemMessage_SubweaponNotEquipped);
						} else {
							message = string.Format(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_Equip_Message), m_Element.jpName) + "\n" + StringTable.GetStringTable(StringTable.TableData.ST313_ItemMessage);
						}

						YesNoExec.Create(delegate (bool res)
						{
							if (res)
							{
								StartCoroutine(ItemEquipTask());
							}
							else
							{
								CommonApi.SetActiveRecursively(this.gameObject, true);
								m_ItemBagWindow.gameObject.SetActive(true);
								ChangeWindowMode(m_WindowMode);
							}
						}, title, message);
					}
				}
				break;


			case "ShortCutButton":

				//ボタンが押せない（モードでボタン押せなくしているから、いらないかも
				if (!m_ShortCutButtonObj.GetComponent<Collider>().enabled)
				{
					result(false);
					yield break;
				}

				//アバターのショートカットはない
				if (!m_Element.isAvatar)
				{
					// Non-avatar items open the shortcut registration window with an ItemInfo
					// built from the bag, and the bag is reloaded when it closes. Avatars only
					// clear the busy flag.
					ItemInfo shortcutInfo = new ItemInfo(m_Bag.itemUniqueNo, m_Bag.itemNo, m_Bag.itemCount, m_Bag.locked);
					shortcutInfo.SetInfo(m_Element);

					m_ItemBagWindow.gameObject.SetActive(false);
					gameObject.SetActive(false);

					ShortCutRegistExec.Create<ItemInfo>(delegate (bool res)
					{
						gameObject.SetActive(true);
						m_ItemBagWindow.gameObject.SetActive(true);
						StartCoroutine(m_ItemBagWindow.Init());
					}, shortcutInfo, ShortcutKind.Item, ShortcutMode.Normal);
				}
				else
				{
					result(false);
				}
				break;

			case "ItemLockButton": {

				// The message follows the current lock state, and the red warning line is added
				// only when locking.
				string message = (m_Bag.locked == false) ? string.Format(StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_ON_MSG_1), m_Element.jpName) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_ON_MSG_2) : string.Format(StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_OFF_MSG_1), m_Element.jpName);

				m_ItemBagWindow.gameObject.SetActive(false);
				// As in the use branch, only the children are hidden, so ItemLockTask can still be
				// started on this object from the Yes callback.
				CommonApi.SetChildActiveRecursively(this.gameObject, false);

				YesNoExec.Create(delegate (bool res)
				{
					if (res)
					{
						StartCoroutine(ItemLockTask());
					}
					else
					{
						CommonApi.SetChildActiveRecursively(this.gameObject, true);
						m_ItemBagWindow.gameObject.SetActive(true);
						ChangeWindowMode(m_WindowMode);
					}
				}, StringTable.GetStringTable(StringTable.TableData.ST10_ItemBag_ItemLock_Title), message);

				break;
			}
			
			case "DestroyButton":

				// Equipped items cannot be destroyed here, and an error dialog is shown instead.
				if (m_isEquip) {
					m_ItemBagWindow.gameObject.SetActive (false);
					gameObject.SetActive (false);

					OkWindowExec.Create(delegate(bool res){
						gameObject.SetActive (true);
						m_ItemBagWindow.gameObject.SetActive (true);
						ChangeWindowMode (m_WindowMode);
					}, StringTable.GetStringTable(StringTable.TableData.ST312_ItemBag_ItemErrorMessage), StringTable.GetStringTable(StringTable.TableData.ST12_Exec_Item_Detail_Error_Message));
				} else {
					// The destroy window gets the weapon or armor unique info, except for armor of
					// sub-kind 42. Both windows return when it closes, but the bag is reloaded
					// only on OK.
					ItemDestroyWindow destroyWindow = ItemDestroyWindow.Create(delegate(GameConstants.WindowResult res) {
						gameObject.SetActive(true);
						m_ItemBagWindow.gameObject.SetActive(true);
						if (res == GameConstants.WindowResult.OK) {
							StartCoroutine(m_ItemBagWindow.Init());
						}
					}, m_Bag);

					if (m_SelectItemCategory == ItemElementBase.NewItemKind.WEAPON) {
						destroyWindow.SetWeaponInfo(m_ItemBagWindow.GetWeaponUniqueInfo(m_Bag.itemUniqueNo));
					} else if (m_SelectItemCategory == ItemElementBase.NewItemKind.ARMOR && m_Element.itemsubKind != 42) {
						destroyWindow.SetArmorInfo(m_ItemBagWindow.GetClothUniqueInfo(m_Bag.itemUniqueNo));
					}
					
					m_ItemBagWindow.gameObject.SetActive(false);
					gameObject.SetActive(false);

					ChangeWindowMode(m_WindowMode);
				}
				break;

			case "SlotUseButton":

				// Visible only in slot modes. The bag shown now becomes the target ItemInfo, with
				// weapon or armor unique data and the element icon added, while m_SlotItemInfo is
				// the slot item chosen earlier.
				ItemInfo i_info = new ItemInfo(m_Bag.itemUniqueNo, m_Bag.itemNo, m_Bag.itemCount, m_Bag.locked);
				i_info.SetInfo(m_Element);

				string elementIconPath = string.Empty;
				if(m_SelectItemCategory == ItemElementBase.NewItemKind.WEAPON) {
					CommonUtil.WeaponUniqueInfos temp = m_ItemBagWindow.GetWeaponUniqueInfo(m_Bag.itemUniqueNo);
					i_info.weoinResPacket = temp.wepPacket;
					i_info.m_elementType = temp.elementType;
					elementIconPath = temp.ElementIconPath;
				}
				else if(m_SelectItemCategory == ItemElementBase.NewItemKind.ARMOR) {
					CommonUtil.ClothUniqueInfos temp = m_ItemBagWindow.GetClothUniqueInfo(m_Bag.itemUniqueNo);
					i_info.clothResPacket = temp.clothPacket;
					i_info.m_elementType = temp.elementType;
					elementIconPath = temp.ElementIconPath;
				}

				m_ItemBagWindow.gameObject.SetActive(false);
				gameObject.SetActive(false);

				//更新を消したのでデータ整合性をここで合わせる
				InventoryListResponsePacket.Bag saveBag = m_Bag;
				i_info.tradeState = m_Bag.tradeState;
				// saveBag is a struct copy captured by the callbacks, so they drop the unique info
				// of the bag that was clicked even if m_Bag changes meanwhile. SlotDetachItem
				// opens the select window. Attach and unlock open the check window, which also
				// gets monster_type and whether arousal_count is above zero.
				if (m_WindowMode == ItemDetailWindowMode.SlotDetachItem) {
					SlotItemSelectExec.Create(delegate (GameConstants.WindowResult res) {
						gameObject.SetActive(true);
						m_ItemBagWindow.gameObject.SetActive(true);
						// Both windows return to Normal whatever the result. Only OK drops the
						// cached unique info and reloads the bag.
						m_ItemBagWindow.ChangeWindowMode(ItemDetailWindowMode.Normal, 0);
						ChangeWindowMode(ItemDetailWindowMode.Normal);

						if(res == GameConstants.WindowResult.OK) {
							m_ItemBagWindow.DeleteUniqueInfo(ref saveBag);
							StartCoroutine(m_ItemBagWindow.Init());
						}
					}, m_SlotItemInfo, i_info, m_WindowMode, elementIconPath, m_Bag);
				} else {
					SlotItemCheckExec.Create(delegate (GameConstants.WindowResult res) {
						gameObject.SetActive(true);
						m_ItemBagWindow.gameObject.SetActive(true);
						m_ItemBagWindow.ChangeWindowMode(ItemDetailWindowMode.Normal, 0);
						ChangeWindowMode(ItemDetailWindowMode.Normal);

						if(res == GameConstants.WindowResult.OK) {
							m_ItemBagWindow.DeleteUniqueInfo(ref saveBag);
							StartCoroutine(m_ItemBagWindow.Init());
						}
					}, m_SlotItemInfo, i_info, m_WindowMode, elementIconPath, m_Bag.monster_type, (m_Bag.arousal_count??0) > 0);
				}

				

				break;
		}

		result(false);
	}

	//新規モード切替
	public void ChangeWindowMode(ItemDetailWindowMode windowMode)
	{
		// Normal and the slot modes show disjoint button sets. The switch then fills the slot
		// texts for each slot mode.
		m_WindowMode = windowMode;
		if (m_WindowMode == ItemDetailWindowMode.Normal) {
			m_DestroyButtonObj.SetActive(true);
			m_UseButtonObj.SetActive(true);
			m_ShortCutButtonObj.SetActive(true);
			m_ItemLockButtonObj.SetActive(true);

			m_SlotUseButtonObj.SetActive(false);
			m_SlotItemInfoLabel.gameObject.SetActive(false);
			m_SlotItemInfoWindow.gameObject.SetActive(false);
		} else {
			m_DestroyButtonObj.SetActive(false);
			m_UseButtonObj.SetActive(false);
			m_ShortCutButtonObj.SetActive(false);
			m_ItemLockButtonObj.SetActive(false);

			m_SlotUseButtonObj.SetActive(true);
			m_SlotItemInfoLabel.gameObject.SetActive(true);
			m_SlotItemInfoWindow.gameObject.SetActive(true);
		}

		switch (m_WindowMode) {
			case ItemDetailWindowMode.Normal:
			break;
			case ItemDetailWindowMode.SlotAttachItem:
			// The buff text comes from the slot item's master data. Its generalValue1 keys
			// slotBuffData, and buff_info_text is added on a new line after the fixed info. With
			// no item entry or no buff entry, only the fixed text shows.
			m_BuffInfoText = string.Empty;
			ItemElement ele = GlobalResources.instance.itemData.find(m_SlotItemInfo.m_itemNo);
			if(ele != null) {
				SlotBuffElement slotBuffEle = GlobalResources.instance.slotBuffData.find(ele.generalValue1);
				if(slotBuffEle != null) {
					m_BuffInfoText += "\n" + slotBuffEle.buff_info_text;
				}
			}
			m_SlotItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_AddInfo) + m_BuffInfoText;
			m_SlotUseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_4);
			break;
			case ItemDetailWindowMode.SlotDetachItem:
			m_SlotUseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_5);
			m_SlotItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_SelectEquip);
			break;
			case ItemDetailWindowMode.SlotUnLockItem:
			m_SlotUseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_Exec_Item_Detail_Label_6);
			m_SlotItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_SelectUnlock);
			break;
		}
	}

	//新規モード取得
	public ItemDetailWindowMode ItemSubKindToItemDetailWindowMode(ItemElement ele)
	{
		// isSlotAttachItem takes priority over the sub-kind. SLOT_COPY maps to SlotDetachItem and
		// SLOT_OPEN to SlotUnLockItem, and anything else is Normal.
		if(ele.isSlotAttachItem) {
			return ItemDetailWindowMode.SlotAttachItem;
		}

		switch((ItemElementBase.NewItemSubKind)ele.ItemSubKindId) {
			case ItemElementBase.NewItemSubKind.SLOT_COPY: //スロットのコピー
				return ItemDetailWindowMode.SlotDetachItem;
			case ItemElementBase.NewItemSubKind.SLOT_OPEN:
				return ItemDetailWindowMode.SlotUnLockItem;
		}

		return ItemDetailWindowMode.Normal;
	}

	private bool CheckSlotItem(ItemElement ele)
	{
		//装備アイテムにスロット追加
		if(ele.isSlotAttachItem) {
			return true;
		}

		// Returns true for the attach flag and the SLOT_COPY and SLOT_OPEN sub-kinds, here read
		// from itemsubKind.
		switch((ItemElementBase.NewItemSubKind)ele.itemsubKind) {
			case ItemElementBase.NewItemSubKind.SLOT_COPY: //スロットのコピー
			return true;
			case ItemElementBase.NewItemSubKind.SLOT_OPEN:
			return true;
		}

		return false;
	}

	private void GetSlotItemUseErrorDialogText(ItemDetailWindowMode in_windowMode, Action<string,string> dst)
	{
		// Hands a title and message to dst. Detach and unlock share the copy texts, and Normal or
		// any other value gets the unknown-error message.
		switch(in_windowMode) {
			case ItemDetailWindowMode.SlotAttachItem:
			dst.Invoke(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_AddTitle),StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_Add));
			return;
			case ItemDetailWindowMode.SlotDetachItem:
			dst.Invoke(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_CopyTitle),StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_CopyDesc));
			return;
			case ItemDetailWindowMode.SlotUnLockItem:
			dst.Invoke(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_CopyTitle),StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_CopyDesc));
			return;
		}
		dst.Invoke(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_CopyTitle),StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_Slot_Item_NG_Unknown));
	}

	#region カメラ間のドラッグ処理
	public List<GameObject> GetFocusObjList()
	{
		// Returns the description panel's focus objects followed by the five buttons. Buttons are
		// added whether or not they are currently active.
		var list = new List<GameObject>();
		list.AddRange(this.m_ItemDescPanel.GetFocusObjList());
		list.Add(this.m_UseButtonObj);
		list.Add(this.m_DestroyButtonObj);
		list.Add(this.m_ItemLockButtonObj);
		list.Add(this.m_ShortCutButtonObj);
		list.Add(this.m_SlotUseButtonObj);
		return list;
	}
	#endregion
}
