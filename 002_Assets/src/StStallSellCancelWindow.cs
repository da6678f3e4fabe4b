/*
 * Drives the popup where a player withdraws one of their own street-stall listings. Init resets
 * the panel, fills it from an AuctionDisplayInfo and starts loading the item description; only
 * when that load's callback sets isInitialized do OK, Cancel and the back key act. OK hides the
 * panel and runs PushOK on the StreetStallManager. PushOK re-reads the player's listings and takes
 * one of two paths: AlreadySell if the listing's remaining count is zero, otherwise ItemReturn.
 * Both paths end by calling ChangeSellCheckItem, as Cancel does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallSellCancelWindow : UiPanelControl
{
	//カラーリング（出品数）
	private const string BLUE_COLOR = "[4CCCFF]";
	private UILabel m_AlartMessage;
	private UILabel m_Message;
	//現在のアイテム
	private ItemElement m_ItemInfo;
	/// <summary>
	/// Bag rebuilt from the listing in Init and passed to the description loader.
	/// </summary>
	private InventoryListResponsePacket.Bag m_Item;
	private string m_Description;
	/// <summary>
	/// Item number read from StreetStallManager in Init and passed to the description loader as the
	/// comparison item.
	/// </summary>
	private int m_CompareItemNo;
	private int m_Price;
	private UILabel m_PriceLabelCom;
	private UILabel m_PassInputLabel;
	/// <summary>
	/// Gates OnBackKey; ButtonOnOff sets it false while server calls run.
	/// </summary>
	private bool m_isBackKey;
	private DispItemBarBase m_DispBar;
	private ItemDescription.ItemDescInfo m_ItemDescInfo;
	private float m_attDeltaTime;
	//前回の値（削除に使う）
	private AuctionDisplayInfo m_AucInfo;

	private ItemDescPanel m_ItemDescPanel = null;
	/// <summary>
	/// Becomes true only inside the DescSet callback and false again in Clear.
	/// </summary>
	private bool isInitialized;

	/// <summary>
	/// Child lookups here use fixed hierarchy paths, so renaming a child in the prefab makes Find
	/// return null.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_AlartMessage = transform.Find("AlartLabel").GetComponent<UILabel>();
		m_Message = transform.Find("MessageLabel").GetComponent<UILabel>();
		m_PriceLabelCom = transform.Find("PriceInputLabel").GetComponent<UILabel>();
		m_PassInputLabel = transform.Find("PassInput/Label").gameObject.GetComponent<UILabel>();
		m_DispBar = transform.Find("DispItemBarBase").GetComponent<DispItemBarBase>();
		m_ItemDescPanel = gameObject.transform.Find("ItemDescPanel").GetComponent<ItemDescPanel>();
		SetFocus();
		m_isBackKey = true;
	}

	private void SetText()
	{
		StreetStallManager mane = StreetStallManager.inst;
		transform.Find("TitleLabel").GetComponent<UILabel>().text = mane.m_TextDict[54];
		transform.Find("OKButton/Label").GetComponent<UILabel>().text = mane.m_TextDict[58];
		transform.Find("CancelButton/Label").GetComponent<UILabel>().text = mane.m_TextDict[135];
		transform.Find("PriceLabel").GetComponent<UILabel>().text = mane.m_TextDict[55];
		transform.Find("PasswordLabel").GetComponent<UILabel>().text = mane.GetText(StreetStallManager.TEXT_KEY.SCA_PASS_NAME);
	}

	private void Start()
	{
		SetText();
		CommonApiBase.AddDeleteUIObject(gameObject);
	}

	public void SetItemElement(ItemElement in_Element)
	{
		m_ItemInfo = in_Element;
	}

	/// <summary>
	/// OK is ignored until the description has loaded. The coroutine is started on
	/// StreetStallManager, not on this component, because the next line deactivates this
	/// gameObject, which would stop a coroutine running on it.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name) {
		case "OKButton":
			if ( isInitialized == false )
			{
				break;
			}
			StreetStallManager.inst.StartCoroutine(PushOK());
			gameObject.SetActive(false);
			break;
		case "CancelButton":
			PushCancel();
			break;
		default:
			break;
		}
	}

	/** BackKey処理をする */
	public override void OnBackKey()
	{
		if (m_isBackKey == true) {
			PushCancel();
		}
	}

	/*
	 * OKを押した際の処理
	 */
	private IEnumerator PushOK()
	{
		if (isInitialized == false)
		{
			yield break;
		}
		// Disables both buttons and the back key so the flow cannot be entered twice while
		// requests are pending.
		ButtonOnOff(false);
		//一覧の取得
		List<AuctionDisplayInfo> itemList = new List<AuctionDisplayInfo>();
		CommonUtilBase.CreateConnectDialog();
		// The callback copies the returned array into itemList, so the loop below runs only after
		// this request's coroutine has finished.
		yield return CommonApi.AuctionDisplayListByOwnStart((AuctionDisplayInfo[] obj) =>
		{
			for (int i = 0 ; i < obj.Length ; ++i) {
				itemList.Add(obj[i]);
			}
		});
		CommonUtilBase.DeleteConnectDialog();
		//確認する
		foreach (AuctionDisplayInfo item in itemList) {
			//買われていたら、期限切れへ
			if (item.display_no == this.m_AucInfo.display_no && item.current_item_count == 0) {
				// A match with current_item_count 0 means the listing sold out. ButtonOnOff(true)
				// is not called on this path.
				yield return StreetStallManager.inst.StartCoroutine(AlreadySell(m_AucInfo));
				StreetStallManager.inst.ChangeSellCheckItem();
				yield break;
			}
		}
		//買われていなかったらアイテム返却
		yield return StreetStallManager.inst.StartCoroutine(ItemReturn(m_AucInfo));
		ButtonOnOff(true);
		StreetStallManager.inst.ChangeSellCheckItem();
	}

	/*
	 * 出品取消機能 アイテムを返す
	 */
	private IEnumerator ItemReturn(AuctionDisplayInfo in_Item)
	{
		StreetStallManager mane = StreetStallManager.inst;
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		//AH取り消し（カウントを戻す）
		CommonUtilBase.CreateConnectDialog();
		// First withdrawal attempt with the flag false. If the result is kAlreadyBackedBullion,
		// the goods are reported as returned using current_item_count.
		yield return CommonApi.AuctionWithdrawalStart((ServerApiResult arg1, int arg2) =>
		{
			result = arg1;
		}, in_Item.display_no, false);
		CommonUtilBase.DeleteConnectDialog();
		//個数あり
		if (result == ServerApiResult.kAlreadyBackedBullion) {
			//インベントリのアップデート　減らして表示
			ItemElement item = GlobalResources.instance.itemData.find(in_Item.item_no);
			GameObject returnItem = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallReturnItem");
			returnItem.GetComponent<StStallReturnItemWindow>().SetText(
					mane.m_TextDict[59],
					mane.m_TextDict[60],
					m_DispBar.NameLabel.text, in_Item.current_item_count,
					item.iconPath, item, 0);
			returnItem.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);
			// Polls once per frame until the returned-item window deactivates itself, then
			// destroys it.
			while (returnItem.activeSelf == true) {
				yield return null;
			}
			GameObject.DestroyImmediate(returnItem);
			// Only USE-kind items refresh the shortcut entry. The kind is read from m_ItemInfo,
			// which Init loaded for the same item_no.
			if (m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.USE) {
				yield return StreetStallManager.inst.StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(item.itemNo));
			}
			// Reports the returned count to quest progress tracking.
			SceneManager.questProgressManager.AddTargetItemInfo(in_Item.item_no, in_Item.current_item_count);
			yield break;
		}
		//個数なし
		//倉庫アップデート
		CommonUtilBase.CreateConnectDialog();
		// Second attempt with the flag true, made only when the first attempt did not return
		// kAlreadyBackedBullion. A success here opens the garage variant of the window, shows
		// first_item_count and appends an extra red notice to the message.
		yield return CommonApi.AuctionWithdrawalStart((ServerApiResult arg1, int arg2) =>
		{
			result = arg1;
		}, in_Item.display_no, true);
		CommonUtilBase.DeleteConnectDialog();
		//個数あり
		//減らして表示
		if (result == ServerApiResult.kAlreadyBackedBullion) {
			//アイテム取得
			ItemElement item = GlobalResources.instance.itemData.find(in_Item.item_no);
			GameObject returnItem = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallReturnGarageItem");
			returnItem.GetComponent<StStallReturnItemWindow>().SetText(
					mane.m_TextDict[59],
					mane.m_TextDict[60] + "\n\n[FF0000]" + mane.m_TextDict[61] + "[FFFFFF]",
					m_DispBar.NameLabel.text, in_Item.first_item_count,
					item.iconPath, item, 0);
			returnItem.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);
			while (returnItem.activeSelf == true) {
				yield return null;
			}
			GameObject.DestroyImmediate(returnItem);
			yield break;
		}
		//何もない場合
		//既に回収されているため、その旨表示
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetText(mane.m_TextDict[62], mane.m_TextDict[63]);
		while (okWindow.activeSelf == true) {
			yield return null;
		}
		GameObject.DestroyImmediate(okWindow);
	}

	/*
	 * 取消前の商品(表示はされないがAH記録の削除)を、売却済みの時に呼び出すため
	 */
	private IEnumerator AlreadySell(AuctionDisplayInfo in_AuctionItem)
	{
		StreetStallManager mane = StreetStallManager.inst;
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		int price = in_AuctionItem.unitprice;
		CommonUtilBase.CreateConnectDialog();
		// Withdraws the sold listing with the flag false. Any result other than GAMEAPIRESULT_FAIL
		// continues, even if it is not kAlreadyBackedBullion.
		yield return CommonApi.AuctionWithdrawalStart((ServerApiResult arg1, int arg2) =>
		{
			result = arg1;
		}, in_AuctionItem.display_no, false);
		CommonUtilBase.DeleteConnectDialog();
		//現在データ消してるので失敗したら終了
		if (result == ServerApiResult.GAMEAPIRESULT_FAIL) {
			yield break;
		}
		result = ServerApiResult.GAMEAPIRESULT_FAIL;
		//取引したプレイヤー取得
		int playerNo = 0;
		// One connect dialog covers both the bid lookup and the profile fetch.
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.AuctionBidListByDisplayNo((AuctionBidInfo? arg1) =>
		{
			if (arg1.HasValue) {
				playerNo = arg1.Value.buyer_no;
			}
		}, in_AuctionItem.display_no);
		//キャラ情報取得
		GetCharacterProfileRespons.CharacterProfileInfo charaInfo = new GetCharacterProfileRespons.CharacterProfileInfo();
		yield return CommonApi.GetCharacterProfileStart(obj => charaInfo = obj, playerNo);
		CommonUtilBase.DeleteConnectDialog();
		//アイテム取得
		ItemElement itemEle = GlobalResources.instance.itemData.find(in_AuctionItem.item_no);
		// Assigns the name property of this component. Level text is appended only for weapons, or
		// for armor whose sub-kind is neither 4 nor 42, and only when build_count is nonzero; for
		// example, build_count 3 adds " Lv3".
		name = itemEle.jpName;
		if (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && itemEle.itemsubKind != 4 && itemEle.itemsubKind != 42)) {
			if (in_AuctionItem.build_count != 0) {
				name += string.Format(" Lv{0}", in_AuctionItem.build_count);
			}
		}
		//表示する
		GameObject sellComplete = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellCompleteItem");
		// The price shown is the unit price captured before withdrawal. The count is the listing's
		// current_item_count.
		sellComplete.GetComponent<StStallSellCompleteWindow>().SetText(
				mane.m_TextDict[64],
				charaInfo.character_name,
				price,
				m_DispBar.NameLabel.text,
				in_AuctionItem.current_item_count,
				itemEle.iconPath, itemEle, 0,
				in_AuctionItem.premium_buyer_flg);
		while (sellComplete.activeSelf == true) {
			yield return null;
		}
	}

	/// <summary>
	/// キャンセル：クリア
	/// </summary>
	private void PushCancel()
	{
		// Cancel before initialization does nothing, so the panel cannot be closed while the
		// description is still loading.
		if (isInitialized == false)
		{
			return;
		}
		Clear();
		StreetStallManager.inst.ChangeSellCheckItem();
	}

	/// <summary>
	/// クリア処理
	/// </summary>
	private void Clear()
	{
		// Clearing isInitialized blocks OK and Cancel until a later Init has finished loading.
		isInitialized = false;
		m_AucInfo = new AuctionDisplayInfo();
		m_Item = new InventoryListResponsePacket.Bag();
		m_Price = 0;
		m_Message.text = "";
		m_AlartMessage.text = "";
		m_PriceLabelCom.text = "";
		m_DispBar.ItemCountLabel.text = "";
		m_PassInputLabel.text = "";
		m_AlartMessage.text = "";
		m_ItemDescInfo = new ItemDescription.ItemDescInfo();
		m_attDeltaTime = 0f;
		m_ItemDescPanel.DescText = "";
		m_DispBar.SetItemDescInfo(m_ItemDescInfo, null);
	}

	/// <summary>
	/// 初期化（アイテム取得後にアイテムのパッケージ）
	/// </summary>
	public void Init(AuctionDisplayInfo info)
	{
		// Clear runs first so that fields from a previously shown listing never leak into this
		// one.
		Clear();
		m_AucInfo = info;
		StreetStallManager mane = StreetStallManager.inst;
		//アイテムの初期化
		m_Item.itemNo = info.item_no;
		m_Item.itemUniqueNo = info.item_uid;
		// The Bag takes the listed quantity (first_item_count), but the count label further down
		// shows the remaining current_item_count.
		m_Item.itemCount = info.first_item_count;
		m_Item.uneven_reduce = info.uneven_type;
		//比較する値
		m_CompareItemNo = StreetStallManager.inst.m_CompareItem;
		//アイテム取得
		m_ItemInfo = GlobalResources.instance.itemData.find(m_Item.itemNo);
		//値段
		m_Price = info.unitprice;
		//悩ませ文
		m_Message.text = mane.m_TextDict[57];
		//警告文
		m_AlartMessage.text = "";
		//値段
		m_PriceLabelCom.text = CommonUtil.GetTextOfMoneyAmount(info.unitprice, true) + "G";
		//個数
		m_DispBar.ItemCountLabel.text = info.current_item_count.ToString();
		//パスワード処理
		if (info.has_password == true) {
			//パスワードがあるとき
			if (info.password_option != string.Empty) {
				m_PassInputLabel.text = info.password_option;
			}
		} else {
			m_PassInputLabel.text = "";
		}
		//プレミアム処理
		if (info.premium_flg == true) {
			// PremiumTicketItemNo may be null. In that case no premium notice is shown, and the
			// alert text stays empty.
			if (StreetStallManager.inst.PremiumTicketItemNo != null) {
				ItemElement ticket = GlobalResources.instance.itemData.find((int)StreetStallManager.inst.PremiumTicketItemNo);
				m_AlartMessage.text = "[FFFFFF]" + string.Format(StringTable.GetStringTable(1874), ticket.jpName);
			}
		}
		//説明文
		DescSet();
	}

	/// <summary>
	/// 説明文をセットする
	/// </summary>
	private void DescSet()
	{
		ItemElement ele = GlobalResources.instance.itemData.find(m_Item.itemNo);
		// The callback may arrive in a later frame. It fills the description panel and bar, and
		// only then marks the window as ready.
		StartCoroutine(ItemDescription.SetDescription(m_Item, m_CompareItemNo, (info) =>
		{
			m_ItemDescInfo = info;
			m_attDeltaTime = 0f;
			m_ItemDescPanel.DescText = info.desc;
			m_DispBar.SetItemDescInfo(info, ele);
			isInitialized = true;
		}, true));
	}


	/// <summary>
	/// ボタンのオンオフ
	/// </summary>
	/// <param name="isFlag">成功したらtrue失敗したらfalse</param>
	private void ButtonOnOff(bool isFlag)
	{
		// Disabling the BoxColliders stops both buttons from receiving taps. Re-enabling them also
		// re-enables the back key.
		gameObject.transform.Find("OKButton").GetComponent<BoxCollider>().enabled = isFlag;
		gameObject.transform.Find("CancelButton").GetComponent<BoxCollider>().enabled = isFlag;
		m_isBackKey = isFlag;
	}

	//フォーカス
	private void SetFocus()
	{
		// Called from Awake, so m_ItemDescPanel must already be assigned before the list is built.
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		// Cursor order is the description panel's focus targets, then OK, then Cancel.
		focusObjList.AddRange(m_ItemDescPanel.GetFocusObjList());
		focusObjList.Add(transform.Find("OKButton").gameObject);
		focusObjList.Add(transform.Find("CancelButton").gameObject);
		return focusObjList;
	}
}
