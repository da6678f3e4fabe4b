/*
 * Shows a popup for discarding part or all of one bag item, then sends the discard to the server.
 * Create builds the window from a prefab and Init fills the count input and item bar, after which
 * SetWeaponInfo or SetArmorInfo can overwrite the bar for equipment. The destroy button asks a
 * yes/no question, and a yes leads to CheckValuableItem. That method may show a second
 * confirmation for valuable items before DestroyTask sends the dump request. On a successful
 * discard the shortcuts and quest target count are updated, and each handled server result ends by
 * calling m_Result and destroying the window. isWindowDisp is shared by the click flow and
 * OnBackKey so the back key is ignored while a confirmation is showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameConstants;

public class ItemDestroyWindow : UiPanelControl {
	// 所持ﾀｲﾄﾙ
	[SerializeField]
	private UILabel	m_TitleLabel;
	// ﾀﾞｽﾄﾎﾞﾀﾝ
	[SerializeField]
	private UILabel	m_DestroyButtonLabel;
	// もどるボタン
	[SerializeField]
	private UILabel	m_BackButtonLabel;
	// ﾃｷｽﾄ
	[SerializeField]
	private UILabel	m_TextLabel;
	// ｱｲﾃﾑ表示ﾊﾞｰ
	[SerializeField]
	private DispItemBarBase		m_DispItemBar;
	// ｶｳﾝﾄ入力部品
	[SerializeField]
	private CountInput	m_CountInput;
	// ウィンドウ開いてるか
	private bool	isWindowDisp{get;set;}
	// Bag情報
	private InventoryListResponsePacket.Bag m_Bag;
	// data_item情報
	private ItemElement m_Element;
	// 結果
	private System.Action<WindowResult> m_Result;
	/// <summary>
	/// Holds the focus controller that SetFocus builds over the count input's objects and the two
	/// buttons.
	/// </summary>
	private UIFocusableComponent m_FocusCom = null;

	/// <summary>
	/// Callers get a window that Init has already filled, and SetWeaponInfo or SetArmorInfo may be
	/// called on it afterwards.
	/// </summary>
	public static ItemDestroyWindow Create(
		System.Action<WindowResult> res,
		InventoryListResponsePacket.Bag in_Bag
	) {
		GameObject ui_prefab = CommonApiBase.CreateUi("UI Root (2D)", "ui/ItemBag/ItemDestroyWindow");
		ItemDestroyWindow wnd = ui_prefab.GetComponent<ItemDestroyWindow>();
		wnd.Init(res, in_Bag);
		return wnd;
	}

	void Init(
		System.Action<WindowResult> res,
		InventoryListResponsePacket.Bag in_Bag
	) {
		// ｺｰﾙﾊﾞｯｸ保存
		m_Result = res;
		// Bag情報
		m_Bag = in_Bag;
		// ｶｳﾝﾄ入力部品設定
		m_CountInput.MinCnt = 1;
		// The count is limited to 1 through the stack size and starts at the full stack, so for a
		// stack of 5 pressing destroy at once discards all 5.
		m_CountInput.MaxCnt = m_Bag.itemCount;
		m_CountInput.NowCnt = m_Bag.itemCount;
		// アイテム表示バー情報設定
		m_Element = GlobalResources.instance.itemData.find(m_Bag.itemNo);
		m_DispItemBar.NameLabel.text = m_Element.jpName;
		// A plain item has no parameter text or element icon, and its common parts are reset; the
		// weapon and armor setters fill these fields instead.
		m_DispItemBar.ParamLabel.text = string.Empty;
        m_DispItemBar.SetItemIcon(m_Element);
        m_DispItemBar.ElementIconPath = string.Empty;
        m_DispItemBar.CommonParts.Reset();
    }

    // 武器情報の設定
    public void SetWeaponInfo(CommonUtil.WeaponUniqueInfos weapon)
    {
		m_DispItemBar.NameLabel.text = weapon.name;
		m_DispItemBar.ParamLabel.text = weapon.param;
        m_DispItemBar.ElementIconPath = weapon.ElementIconPath;
        m_DispItemBar.CommonParts.SetInfoEx(weapon);
	}

    // 防具情報の設定
    public void SetArmorInfo(CommonUtil.ClothUniqueInfos cloth)
    {
		m_DispItemBar.NameLabel.text = cloth.name;
		m_DispItemBar.ParamLabel.text = cloth.param;
        m_DispItemBar.ElementIconPath = cloth.ElementIconPath;
        m_DispItemBar.CommonParts.SetInfoEx(cloth);
    }

    protected override void Awake() {
		base.Awake();

		// Set so OnBackKey closes the window until a confirmation hides it.
		isWindowDisp = true;

		// 項目更新
		m_TitleLabel.text  = StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_DESTROY );
		m_DestroyButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_DESTROY_BUTTON );
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BUY_BACKBUTTON );
		m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_DESTROY_TEXT );

		this.SetFocus();
	}

	/// <summary>
	/// The connect dialog covers the request, and the response is taken from the exchange callback
	/// before its result is examined.
	/// </summary>
	IEnumerator DestroyTask() {
		// 魔通信中
		CommonUtil.CreateConnectDialog();

		InventoryDumpResponsePacket inventoryDumpResPacket = null;
		yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>( (dst_packet) => {
            inventoryDumpResPacket = dst_packet;
		}, new InventoryDumpRequestPacket( m_Bag.itemUniqueNo, (short)m_CountInput.NowCnt ) );

        // 魔通信OK
        CommonUtil.DeleteConnectDialog();

		// A result outside these four cases opens no dialog and leaves the window open with its
		// children hidden.
		switch( inventoryDumpResPacket.inResult ) {
		case InventoryDumpResponsePacket.Result.SUCCESS: {
			// ★ｼｮｰﾄｶｯﾄの情報を書き換え
			// ｼｮｰﾄｶｯﾄ内に現在対象のｱｲﾃﾑIDが存在するか
			var shortcut_list = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
			// Every slot is scanned, so an item registered in several shortcut slots has each slot
			// updated.
			for ( int slot = 0; slot < shortcut_list.Length; slot++ ) {
				if ( shortcut_list[slot] is ItemShortcutData ) {
					ItemShortcutData is_data = (ItemShortcutData)shortcut_list[slot];
					if ( is_data.itemUniqueID == m_Bag.itemUniqueNo ) {
						// 残数量
						int stack_count = m_Bag.itemCount - m_CountInput.NowCnt;
						// 全部破棄したか
						if ( stack_count > 0 ) {
							// ﾃﾞｰﾀ書き換え
							ItemInfo iteminfo = new ItemInfo( m_Bag.itemUniqueNo, m_Bag.itemNo,
																stack_count, m_Bag.locked );
							iteminfo.SetInfo( m_Element );
							is_data.itemInfo = iteminfo;

							ShortCutManager.m_inst.myCharaShortcut.ShortcutSet<ItemShortcutData>( slot, is_data );
						} else {
							// ﾃﾞｰﾀ削除
							is_data.itemUniqueID = 0;
							is_data.itemInfo = null;

							// itemUniqueID is zeroed first, so the value saved as the key is "0".
							ShortCutManager.m_inst.ShortcutSave<ItemShortcutData>( is_data, ShortcutKind.Item, slot, is_data.itemUniqueID.ToString() );
						}
						ShortCutManager.m_inst.ShortCutButtonUpdate();
					}
				}
			}
			// Quest progress gets the remaining count from the same subtraction as the shortcuts.
			SceneManager.questProgressManager.SetTargetItemInfo(m_Element.itemNo, m_Bag.itemCount - m_CountInput.NowCnt );

			// 成功
			OkWindowExec.Create(
				( bool res ) => {
					// OK is reported only after the player dismisses the success message.
					m_Result( WindowResult.OK );

					GameObject.DestroyImmediate( this.gameObject );
				},
				StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_SUCCESS ),
				string.Format( StringTable.GetStringTable( StringTable.TableData.ID_ITEM_DESTROY_TEXT ), "「" + m_Element.jpName + " × " + m_CountInput.NowCnt + "」\n" ));
			} break;
		case InventoryDumpResponsePacket.Result.NO_EXIST:
			// 破棄失敗
			OkWindowExec.Create(
				( bool res ) => {
					m_Result( WindowResult.UI_BACK );

					GameObject.DestroyImmediate( this.gameObject );
				},
				StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_FAILED ),
				StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_NG01 ));
			break;
		case InventoryDumpResponsePacket.Result.DONT_ENOUGH_ITEM:
			// 破棄失敗
			OkWindowExec.Create(
				( bool res ) => {
					m_Result( WindowResult.UI_BACK );

					GameObject.DestroyImmediate( this.gameObject );
				},
				StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_FAILED ),
				StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_NG02 ));
			break;
		case InventoryDumpResponsePacket.Result.RESULT_LOCK_EQUIP:
			// 破棄失敗
			OkWindowExec.Create(
				( bool res ) => {
					m_Result( WindowResult.UI_BACK );

					GameObject.DestroyImmediate( this.gameObject );
				},
				StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_FAILED ),
				StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_NG03 ));
			break;
		}
	}

	// ボタンコールバック
	public override void OnChildClick(GameObject component){
		StartCoroutine( OnClickTask(component) );
	}

	IEnumerator OnClickTask(GameObject component) {
		// Buttons are identified by GameObject name, and any other name is ignored.
		switch(component.name) {
		case "DestroyButton":
			// 破棄する確認ウィンドウ
			YesNoExec.Create(
			( bool res ) => {
				// Yes continues to the valuable-item check. No reactivates the whole window and
				// lets the back key work again.
				if ( res ) {
					StartCoroutine( CheckValuableItem() );
				}else {
					CommonUtil.SetActiveRecursively( this.gameObject, true );
					isWindowDisp = true;
				}
			},
			StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_CHECK ),
			string.Format( StringTable.GetStringTable( StringTable.TableData.ID_ITEM_DESTROY_CHECK ), "「" + m_Element.jpName + " × " + m_CountInput.NowCnt + "」" ) + "\n" +
			StringTable.GetStringTable( StringTable.TableData.ID_ITEM_BAG_DESTROY_LAST_CHECK ));

			// This runs as soon as the question is created, before the player answers, so the
			// window's contents stay hidden while the question is open.
			CommonUtil.SetChildActiveRecursively( this.gameObject, false );
			isWindowDisp = false;
			break;
		case "BackButton":
			ClickBackButton();
			break;
		}

		yield break;
	}

	IEnumerator CheckValuableItem() {
		// Starts empty so the later length check holds even when the finder returns nothing.
		FullItemInfo[] items = new FullItemInfo[0];
		var item_uids = new long[1] {m_Bag.itemUniqueNo};
		CommonUtil.CreateConnectDialog();
		yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(item_uids, InventoryType.BAG, (FullItemInfo[] result)=> {
			ItemFinderDirector ifd = new ItemFinderDirector();
			ItemFinder f = ifd.Create(new ValuableItemFinderBuilder());
			// Only results that the valuable-item finder matches are kept.
			items = f.FindItems(result);
			//任意の数を代入
			if (items.Length > 0) {
				// The chosen count replaces the amount, so the confirmation shows the quantity
				// being destroyed.
				items[0].item_amount = m_CountInput.NowCnt;
			}
		});
		CommonUtil.DeleteConnectDialog();

		// A valuable item needs a second confirmation, and cancelling it closes the window with
		// UI_BACK. Other items go straight to the discard request.
		if (items.Length > 0) {
			CommonUtil.CreateValuableItemConfirmationWindow((ValuableItemConfirmationResult confirmation_result) => {
				if (confirmation_result == ValuableItemConfirmationResult.kConfirmationOK) {
					StartCoroutine(DestroyTask());
				}else {
					ClickBackButton();
				}
			},
			  StringTable.GetStringTable(StringTable.TableData.ID_VALUABLE_ITEM_CONFIRMATION_DESTROY_WINDOW_TITLE),
			  StringTable.GetStringTable(StringTable.TableData.ID_VALUABLE_ITEM_CONFIRMATION_DESTROY_WINDOW_QUESTION_TEXT),
			  StringTable.GetStringTable(StringTable.TableData.ID_VALUABLE_ITEM_CONFIRMATION_INFORMATION_TEXT),
			  StringTable.GetStringTable(StringTable.TableData.ID_ITEM_BAG_DESTROY_BUTTON),
			  items,
			  this.gameObject);
		} else {
			StartCoroutine(DestroyTask());
		}
	}

	/*
	 * 戻るボタンが押された
	 */
	void ClickBackButton() {
		m_Result( WindowResult.UI_BACK );

		GameObject.DestroyImmediate( this.gameObject );
	}

	// 戻るキー処理
	public override void OnBackKey(){
		// Ignored while the children are hidden for the yes/no question.
		if(!isWindowDisp) {
			return;
		}

		m_Result( WindowResult.UI_BACK );

		GameObject.DestroyImmediate( this.gameObject );
	}

	private void SetFocus() {
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			this.GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Default,
			this.gameObject
		);
	}

	private List<GameObject> GetFocusObjList() {
		List<GameObject> resultList = new List<GameObject>();

		resultList.AddRange(this.m_CountInput.GetFocusObjList());
		// The button objects are the parents of their labels, so those parents are registered as
		// focus targets.
		resultList.Add(this.m_DestroyButtonLabel.transform.parent.gameObject);
		resultList.Add(this.m_BackButtonLabel.transform.parent.gameObject);

		return resultList;
	}
}
