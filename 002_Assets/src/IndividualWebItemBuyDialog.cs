/*
 * Shows a coin-priced purchase dialog for one web-shop item and reports how it ended through
 * m_Result. InfoUpdate runs first: it checks shop maintenance, reads the coin balance, and looks
 * up the product whose game_id equals m_ItemNo. The lookup either pages through the full product
 * list or makes one situation-filtered request, then fills the labels from the item master data.
 * The Buy button runs ItemAvailableCheck, which checks bag slots and weight and offers to buy
 * coins when short; only then does ItemBuyTask post the purchase and ItemBuyResult turn the server
 * code into a window result. m_ItemNo and the situation must be set before InfoUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PaidShop;
using UGUI;
public class IndividualWebItemBuyDialog : UiPanelControl
{
	/// <summary>
	/// NOT_SITUATION makes InfoUpdate page through every product; each other value except
	/// ENUM_COUNT is turned into a server situation_code by GetSituationCode.
	/// </summary>
	public enum ProductSituationCodeType :int
	{
		NOT_SITUATION = 0,
		character_death,    //キャラ死亡復活
		confirm_treasure,		//鑑定の書
		character_select,		//キャラ作成画面
		warehouse_normal,	//ワールドマップ
		warehouse_premium,	//ワールドマップ
		model_room,		//スキルショップ
		second_job_change,	//渡り鳥登録画面
		hair_salon,		//ヘヤーサロン
		quest_open,		//各種クエスト受付画面
		dp_repair,		//DP修理ポーション
		inventory_expand,	//インベントリ拡張
		furniture_create,	//家具作成ノート
		farm,			//農場各種
		ENUM_COUNT
	}
	[SerializeField] private UILabel	m_BuyButtonLabel;
	[SerializeField] private UILabel	m_BackButtonLabel;
	[SerializeField] private UILabel	m_CoinBuyButtonLabel;
	[SerializeField] private UILabel	m_CoinLabel;
	[SerializeField] private UILabel	m_CoinTextLabel;

	[SerializeField] private UILabel	m_ItemCountLabel;
	[SerializeField] private UILabel	m_ItemCostLabel;
	[SerializeField] protected UILabel	m_BuyItemNameLabel;
	[SerializeField] protected UILabel	m_BuyItemDetailLabel;
	[SerializeField] protected UILabel	paidTypeDiscLabel;

	[SerializeField] protected GameObject	m_CoinBuyButtonObject;
	[SerializeField] private Transform m_ItemIconRoot;

	/// <summary>
	/// Paid coin balance from the most recent GetCoinInfo call, compared against the product price
	/// before buying.
	/// </summary>
	private int m_NumCoin = 0;
	/// <summary>
	/// Relative page opened in the web shop view by CreateCoinBuyPage.
	/// </summary>
	private readonly string URL_BUYCOIN_PAGE = "/payment/coin/";
	/// <summary>
	/// Per-unit weight from the item master, set by InfoUpdate and multiplied by the product stack
	/// in the weight check.
	/// </summary>
	private int m_ItemWeight = 0;

	protected string item_count_text
	{
		set { m_ItemCountLabel.text = value; }
	}
	protected string item_cost_text
	{
		set { m_ItemCostLabel.text = value; }
	}
	protected string coin_text
	{
		set { m_CoinLabel.text = value; }
	}
	protected int num_coin
	{
		get { return m_NumCoin; }
		set { m_NumCoin = value; }
	}
	protected ProductSituationCodeType product_situation
	{
		get { return m_ProductSituation; }
		set { m_ProductSituation = value; }
	}
	protected int item_weight
	{
		get { return m_ItemWeight; }
		set { m_ItemWeight = value; }
	}

	/// <summary>
	/// Game item id; InfoUpdate keeps the first product entry whose game_id equals it.
	/// </summary>
	protected int m_ItemNo = 0;

	/// <summary>
	/// Stays null until InfoUpdate finds a match; ItemAvailableCheck and ItemBuyTask dereference
	/// it, so they need InfoUpdate to have succeeded.
	/// </summary>
	protected ACShopProductData m_ProductItem = null;

	/// <summary>
	/// Invoked without a null check on every closing path, so the creator must assign it before any
	/// of those paths can run.
	/// </summary>
	public Action<GameConstants.WindowResult> m_Result;
	/// <summary>
	/// Gates BackTask. Pressing Buy sets it false, and it becomes true again only after the coin
	/// prompt or the bag-discard window; a finished purchase destroys the dialog instead.
	/// </summary>
	private bool m_canClose = false;
	protected ItemIcon itemIcon;
	private ProductSituationCodeType m_ProductSituation;

	/// <summary>
	/// Localizes the fixed labels and builds the item icon once. When the platform's IgnoreACShop
	/// setting is on, the coin-buy button is hidden.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_BuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUY);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
		m_CoinBuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUY_COIN);
		m_CoinLabel.text = StringTable.GetStringTable(StringTable.TableData.OWN_COIN);
		m_CoinTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OWN_COIN);
		paidTypeDiscLabel.text = string.Empty;

		itemIcon = ItemIcon.Create(m_ItemIconRoot);

		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			m_CoinBuyButtonObject.SetActive(false);
		}

		m_canClose = true;
		SetFocus();
	}

	/// <summary>
	/// Common failure exit: it removes the connecting overlay, shows an OK window, and reports
	/// CANCEL and destroys the dialog once that window is closed.
	/// </summary>
	protected void FaildExec()
	{
		CommonUtilBase.DeleteConnectDialog();
		OkWindowExec.Create(res => {
			m_Result(GameConstants.WindowResult.CANCEL);
			GameObject.Destroy(this.gameObject);
		}, StringTable.SystemUI38, StringTable.SystemUI1, true, false);
	}

	/// <summary>
	/// Has the same effect as the product_situation setter; the value picks the lookup branch in
	/// InfoUpdate.
	/// </summary>
	protected void SetStuetion(ProductSituationCodeType situationCodeType)
	{
		m_ProductSituation = situationCodeType;
	}
	protected virtual IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		m_ProductItem = null;
		var get_res = false;
		var coinExpenseTypeId = 0;
		var isMaintenance = false;
		// get_res is true only when no error message came back; the maintenance flag is read
		// either way.
		yield return GetIsACShopMaintenance((isMainte,errorMsg)=>{
			isMaintenance = isMainte;
			get_res = (errorMsg == null);
		});
		if (!get_res)
		{
			FaildExec();
			yield break;
		}
		if (isMaintenance)
		{
			CommonUtilBase.DeleteConnectDialog();
			OkWindowExec.Create(res => {
				m_Result(GameConstants.WindowResult.CANCEL);
				GameObject.Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.USE_GAME_SETTING), StringTable.GetStringTable(StringTable.TableData.USE_GAME_ALERT_8)
			, true, false);
			yield break;
		}
		// The callback overwrites get_res with the coin request's own result; the free coin and
		// gacha ticket values are ignored.
		yield return PaidShopUtil.GetCoinInfo((coin,freeCoin,gachaTicket,res) => {
			m_NumCoin = coin;
			m_CoinLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SYS708),m_NumCoin);
			get_res = res;
		},this);

		if (!get_res)
		{
			FaildExec();
			yield break;
		}
		switch(m_ProductSituation)
		{
		case ProductSituationCodeType.NOT_SITUATION:
		{
			//商品ID取得
			var pagenum = 0;
			// Pages are numbered from 1 up to the count returned here.
			yield return GetProductNum((arg1,arg2) => { pagenum = arg1; get_res = arg2; });
			if (!get_res)
			{
				FaildExec();
				yield break;
			}

			//商品情報の取得
			JSONObject obj = null;
			// The loop stops after the page holding a match. With pagenum 3 and a match on page 2,
			// page 3 is never requested. With pagenum 0 nothing is requested, and the null check
			// after the switch ends the dialog.
			for (int i = 1; (i <= pagenum)&&(m_ProductItem == null); i++)
			{
				yield return GetProduct(i,(arg1 , arg2) => { obj = arg1; get_res = arg2; });

				if ((obj == null) || !get_res) {
					FaildExec();
					yield break;
				}
				var li = obj.list.GetEnumerator();
				while (li.MoveNext()) {
					var _json = (JSONObject)li.Current;
					var dic = _json.ToDictionary();
					if (dic == null) {
						continue;
					}
					// A missing or non-numeric field makes int.Parse throw out of the coroutine
					// rather than reach FaildExec.
					var id = int.Parse(dic["game_id"]);
					if (m_ItemNo == id) {
						m_ProductItem = new ACShopProductData();
						m_ProductItem.product_id = int.Parse(dic["product_id"]);
						m_ProductItem.game_id = int.Parse(dic["game_id"]);
						// Backslashes become percent signs before unescaping, so a category such
						// as "A\20B" becomes "A%20B" and then "A B".
						m_ProductItem.category = Uri.UnescapeDataString(dic["category"].Replace("\\", "%"));
						m_ProductItem.price = int.Parse(dic["price"]);
						m_ProductItem.stack = int.Parse(dic["stack"]);
						// game_product_id is optional and keeps its default when absent, whereas
						// coin_expense_type_id below is required.
						if (dic.ContainsKey("game_product_id"))
						{
							m_ProductItem.game_product_id = int.Parse(dic["game_product_id"]);
						}
						coinExpenseTypeId = int.Parse(dic["coin_expense_type_id"]);
						// This break leaves only the inner while; the outer for condition then
						// sees the non-null product and stops paging.
						break;
					}
				}
			}
			break;
		}
		default:
		{
			//商品情報の取得
			JSONObject obj = null;
			// One request filtered by situation code; the same first-match scan as the paged
			// branch is applied to its list.
			yield return GetSituationProduct(GetSituationCode(m_ProductSituation),(arg1,isOK) => { obj = arg1; get_res = isOK;});

			if ((obj == null) || !get_res) {
				FaildExec();
				yield break;
			}
			var li = obj.list.GetEnumerator();
			while (li.MoveNext()) {
				var _json = (JSONObject)li.Current;
				var dic = _json.ToDictionary();
				if (dic == null) {
					continue;
				}
				var id = int.Parse(dic["game_id"]);
				if (m_ItemNo == id) {
					m_ProductItem = new ACShopProductData();
					m_ProductItem.product_id = int.Parse(dic["product_id"]);
					m_ProductItem.game_id = int.Parse(dic["game_id"]);
					m_ProductItem.category = Uri.UnescapeDataString(dic["category"].Replace("\\", "%"));
					m_ProductItem.price = int.Parse(dic["price"]);
					m_ProductItem.stack = int.Parse(dic["stack"]);
					if (dic.ContainsKey("game_product_id"))
					{
						m_ProductItem.game_product_id = int.Parse(dic["game_product_id"]);
					}
					coinExpenseTypeId = int.Parse(dic["coin_expense_type_id"]);
					break;
				}
			}
			break;
		}
		}

		// No entry on any page matched m_ItemNo.
		if (m_ProductItem == null) {
			FaildExec();
			yield break;
		}

		
		// Item master data supplies the name, description, weight and icon.
		ItemElement ele = GlobalResources.instance.itemData.find(m_ProductItem.game_id);
		if (ele == null) {
			FaildExec();
			yield break;
		}

		// With IgnoreACShop the coin-buy button is hidden, so a balance below the price ends the
		// dialog here with CANCEL.
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_NumCoin < m_ProductItem.price)
		{
			CommonUtilBase.DeleteConnectDialog();
			OkWindowExec.Create(res => {
				m_Result(GameConstants.WindowResult.CANCEL);
				GameObject.Destroy(this.gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_2), StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_3)
			, true, false);
			yield break;
		}

		// Type 1 and any unknown type share the same disclaimer text; types 2 and 3 each have
		// their own.
		switch (coinExpenseTypeId)
		{
			case 1:
				paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_34);
				break;
			case 2:
				paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_36);
				break;
			case 3:
				paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_35);
				break;
			default:
				paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_34);
				break;
		}

		m_BuyItemNameLabel.text = ele.jpName;
		m_BuyItemDetailLabel.text = ele.jpDescription;
		m_ItemWeight = ele.weight;

		itemIcon.SetItemInfo(ele);
		
		// The stack count uses the same SYS708 format as the coin balance.
		m_ItemCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SYS708),m_ProductItem.stack) ;
		m_ItemCostLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SYS667), m_ProductItem.price);

		// Only the success path reaches here; every earlier exit removes the overlay itself or
		// through FaildExec.
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Reports (flag, null) on success and (false, message) on failure. A missing or unparsable
	/// is_shop_maintenance field, or a null dictionary, is caught and its exception text becomes
	/// the message. bool.Parse accepts "true" or "false" in any letter case.
	/// </summary>
	protected IEnumerator GetIsACShopMaintenance(Action<bool, string> result)
	{
		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		string _wwwText = null;
		string _wwwError = null;

		//NET:サーバへ通信
		yield return WWWUtil.WebAPIRequestTask((text, error, status) =>
		{
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "/ignition/shopmaintenance/", _webApiReqParam, this);
		bool isFailed = (_wwwText == null || _wwwError != null);
		if (isFailed)
		{
			result(false, _wwwError);
			yield break;
		}

		JSONObject obj = new JSONObject(_wwwText);
		var dic = obj.ToDictionary();

		bool isMaintenance;
		try
		{
			isMaintenance = bool.Parse(dic["is_shop_maintenance"]);
		}catch(Exception e)
		{
			result(false, e.ToString());
			yield break;
		}
		result(isMaintenance,null);
		yield break;
	}

	/// <summary>
	/// Reports the page_number field truncated to int, for example 3.0 becomes 3; a failed request
	/// or a missing field reports (0, false).
	/// </summary>
	protected IEnumerator GetProductNum(Action<int, bool> dst)
	{
		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		string _wwwText = null;
		string _wwwError = null;

		//NET:サーバへ通信
		yield return WWWUtil.WebAPIRequestTask((text, error, status) =>
		{
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "/product/number/", _webApiReqParam, this);
		bool isFailed = (_wwwText == null || _wwwError != null);
		if (isFailed)
		{
			dst(0,false);
			yield break;
		}

		JSONObject obj = new JSONObject(_wwwText);
		var j_obj = obj.GetField("page_number");
		if (j_obj != null)
		{
			int ret = (int)j_obj.n;
			dst(ret, true);
		}else{
			dst(0, false);
		}
	}

	/// <summary>
	/// Adds the page number to the base parameters and hands back the parsed JSON without checking
	/// its contents.
	/// </summary>
	protected IEnumerator GetProduct(int page, Action<JSONObject, bool> dst)
	{
		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		_webApiReqParam += "&page=" + page.ToString();
		string _wwwText = null;
		string _wwwError = null;

		//NET:サーバへ通信
		yield return WWWUtil.WebAPIRequestTask((text, error, status) =>
		{
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "/product/", _webApiReqParam, this);
		bool isFailed = (_wwwText == null || _wwwError != null);
		if (isFailed)
		{
			dst(null, false);
			yield break;
		}

		JSONObject obj = new JSONObject(_wwwText);
		dst(obj, true);
	}

	/// <summary>
	/// The situation code is appended as is; InfoUpdate never calls this for NOT_SITUATION.
	/// </summary>
	protected IEnumerator GetSituationProduct(string situationCode, Action<JSONObject, bool> dst)
	{
		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		_webApiReqParam += "&situation_code=" + situationCode;
		string _wwwText = null;
		string _wwwError = null;

		//NET:サーバへ通信
		yield return WWWUtil.WebAPIRequestTask((text, error, status) =>
		{
			_wwwText = text;
			_wwwError = error;
		} , GameConstants.WebAPIHttpHost, "/product/situation/", _webApiReqParam, this);
		bool isFailed = (_wwwText == null || _wwwError != null);
		if (isFailed)
		{
			dst(null, false);
			yield break;
		}

		JSONObject obj = new JSONObject(_wwwText);
		dst(obj, true);
	}

	/// <summary>
	/// Hides the dialog's children while billing runs. Billing is started on GameSystem.inst's
	/// coroutine runner, so it does not depend on this object. Unpaid receipts are consumed before
	/// the web shop opens, billing is always closed afterwards, and the coin balance is then
	/// re-read.
	/// </summary>
	private IEnumerator CreateCoinBuyPage()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);

		var isSuccess = false;

		var parentObj = GameSystem.inst;
		yield return parentObj.StartCoroutine(BillingUtil.InitBilling(isSuc =>
			{
				isSuccess = isSuc;
			}, parentObj));

		if (isSuccess)
		{
			if (BillingUtil.ExistUnpaidReceipt())
			{
				yield return PaidShopUtil.ConsumeReceiptTask();
			}

			var webViewShopWindow = PaidShopWebViewWindow.LoginWebShop(URL_BUYCOIN_PAGE, CanvasManager.Layer.Dialog);
			// A destroyed Unity object compares as false, so this waits until the web shop window
			// is gone.
			yield return new WaitWhile(() => webViewShopWindow);
		}
		else
		{
			yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
		}

		BillingUtil.CloseBilling();

		CommonUtilBase.SetChildActiveRecursively(gameObject, true);

		CommonUtilBase.CreateConnectDialog();

		bool get_res = false;
		yield return PaidShopUtil.GetCoinInfo((coin, freeCoin, gachaTicket, res) => {
			m_NumCoin = coin;
			m_CoinLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SYS708), m_NumCoin);
			get_res = res;
		}, this);

		if (!get_res)
		{
			// A failed balance refresh closes the whole dialog with CANCEL.
			FaildExec();
			yield break;
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	//基礎処理
	protected virtual IEnumerator ItemAvailableCheck()
	{
		CommonUtilBase.CreateConnectDialog();

		InventoryListResponsePacket inventory_res = null;
		var isSafeInventory = false;
		// If this callback never runs, isSafeInventory stays false and the bag-full message is
		// shown.
		yield return CommonApi.GetInventoryItemListStart(arg1 =>
		{
			inventory_res = arg1;
			var allWeight = 0;
			var id_counter = 0;
			foreach(var item in arg1.inBag)
			{
				// Bag entries of the same item are not counted, because the bought stack can join
				// them without using a new slot.
				if(m_ItemNo != item.itemNo){
					id_counter++;
				}
				var ele = GlobalResources.instance.itemData.find(item.itemNo);
				if(ele != null){
					allWeight = allWeight + (ele.weight * item.itemCount);
				}
			}
			// Both room and weight must pass. Example: 20 frames with 19 other items gives 19 <
			// 20; a current weight of 80 plus weight 5 times stack 3 gives 95, which passes when
			// maxWeight is at least 95.
			if( (id_counter < arg1.inBagFrameCount) && (allWeight + (m_ItemWeight * m_ProductItem.stack) <= PlayerController.inst.playerStatus.maxWeight))
			{
				isSafeInventory = true;
			}
		});

		CommonUtilBase.DeleteConnectDialog();

		if (!isSafeInventory)
		{
			// The dialog is hidden while the discard window is open; closing that window
			// re-enables Back and shows the dialog again without retrying the purchase.
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable(StringTable.TableData.FNA_310_9), StringTable.GetStringTable(StringTable.TableData.SYSTEMERR_11));
			this.gameObject.SetActive(false);
			IndividualItemDestroyBagWindow.Create((res) => {
				m_canClose = true;
				this.gameObject.SetActive(true);
			});
			yield break;
		}

		// Whatever the answer to the coin prompt, nothing is bought here; the user has to press
		// Buy again once the balance has been refreshed.
		if (m_NumCoin < m_ProductItem.price)
		{
			bool isBuyCoin = false;
			YesNoExec window = YesNoExec.Create(
				(res) => {
					isBuyCoin = res;
				},
				StringTable.GetStringTable(StringTable.TableData.BUY_COIN_ALERT),
				StringTable.GetStringTable(StringTable.TableData.BUY_COIN_ALERT_2)
			);
			yield return new WaitWhile(() => window);
			if (isBuyCoin)
			{
				yield return CreateCoinBuyPage();
			}
			m_canClose = true;
			yield break;
		}

		yield return ItemBuyTask();
	}

	protected virtual IEnumerator ItemBuyTask()
	{
		CommonUtilBase.CreateConnectDialog();

		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		// Always asks for exactly one unit of the product.
		_webApiReqParam += string.Format("&product_id={0}&purchase_number={1}", m_ProductItem.product_id, 1);
		string _wwwText = null;
		string _wwwError = null;

		//NET:サーバへ通信
		yield return WWWUtil.WebAPIRequestTask((text, error, status) =>
		{
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "/product/purchase/", _webApiReqParam, this);
		bool isFailed = (_wwwText == null || _wwwError != null);
		if(isFailed)
		{
			FaildExec();
			yield break;
		}

		JSONObject obj = new JSONObject(_wwwText);
		var dict = obj.ToDictionary();
		// The result code is read without a key check, so a reply without it throws out of the
		// coroutine.
		var code = dict["product_obtain_code"];//結果コード

		CommonUtilBase.DeleteConnectDialog();
		
		ItemBuyResult(code);
	}

	/// <summary>
	/// "10000" is the only code that calls ItemBuyEnterExec; "20002" and "20003" each get their own
	/// message, and "20001" shares a message with any unknown code. Every non-success code reports
	/// OK rather than YES, so the caller can tell the outcomes apart.
	/// </summary>
	protected virtual void ItemBuyResult(string code)
	{
		switch (code)
		{
			case "10000":
				ItemBuyEnterExec();
				break;
			case "20002":
				OkWindowExec.Create(res => {
					m_Result(GameConstants.WindowResult.OK);
					GameObject.Destroy(this.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_2), StringTable.GetStringTable(StringTable.TableData.BUY_COIN_ALERT_6));
				break;
			case "20003":
				OkWindowExec.Create(res => {
					m_Result(GameConstants.WindowResult.OK);
					GameObject.Destroy(this.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_2), StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_3));
				break;
			case "20001":
			default:
				OkWindowExec.Create(res => {
					m_Result(GameConstants.WindowResult.OK);
					GameObject.Destroy(this.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_2), StringTable.GetStringTable(StringTable.TableData.BUY_COIN_ALERT_10));
				break;
		}

	}

	/// <summary>
	/// Success hook that reports YES and destroys the dialog; subclasses can override it.
	/// </summary>
	protected virtual void ItemBuyEnterExec()
	{
		m_Result(GameConstants.WindowResult.YES);
		GameObject.Destroy(this.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		// Each click starts its own coroutine, and the case is chosen by the clicked object's
		// name.
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch(component.name)
		{
			case "CoinBuyButton":
				yield return CreateCoinBuyPage();
				break;
			case "BuyButton":
				// Back is blocked from here until ItemAvailableCheck restores it or the dialog is
				// destroyed.
				m_canClose = false;
				yield return ItemAvailableCheck();
				break;
			case "BackButton":
				BackTask();
				break;
		}
		yield break;
	}

	public override void OnBackKey()
	{
		BackTask();
	}

	/// <summary>
	/// Does nothing while m_canClose is false; otherwise reports Back and destroys the dialog.
	/// </summary>
	private void BackTask()
	{
		if (m_canClose == true)
		{
			m_Result(GameConstants.WindowResult.Back);
			GameObject.Destroy(this.gameObject);
		}
	}

	protected void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject
		);
	}

	/// <summary>
	/// The coin button is added even when hidden. The buy and back buttons are the direct parents
	/// of their labels, so each label must be a direct child of its button.
	/// </summary>
	protected List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_CoinBuyButtonObject);
		if (m_BuyButtonLabel != null)
		{
			list.Add(m_BuyButtonLabel.transform.parent.gameObject);
		}
		if (m_BackButtonLabel != null)
		{
			list.Add(m_BackButtonLabel.transform.parent.gameObject);
		}
		return list;
	}

	/// <summary>
	/// model_room is sent as "skill". NOT_SITUATION, ENUM_COUNT and any other unmapped value give
	/// an empty string.
	/// </summary>
	public string GetSituationCode(ProductSituationCodeType situationCodeType)
	{
		switch (situationCodeType)
		{
			case ProductSituationCodeType.NOT_SITUATION:
				return string.Empty;
			case ProductSituationCodeType.character_death:
				return "character_death";
			case ProductSituationCodeType.confirm_treasure:
				return "confirm_treasure";
			case ProductSituationCodeType.character_select:
				return "character_select";
			case ProductSituationCodeType.warehouse_normal:
				return "warehouse_normal";
			case ProductSituationCodeType.warehouse_premium:
				return "warehouse_premium";
			case ProductSituationCodeType.model_room:
				return "skill";
			case ProductSituationCodeType.second_job_change:
				return "second_job_change";
			case ProductSituationCodeType.hair_salon:
				return "hair_salon";
			case ProductSituationCodeType.quest_open:
				return "quest_open";
			case ProductSituationCodeType.dp_repair:
				return "dp_repair";
			case ProductSituationCodeType.inventory_expand:
				return "inventory_expand";
			case ProductSituationCodeType.furniture_create:
				return "furniture_create";
			case ProductSituationCodeType.farm:
				return "farm";
			default:
				return string.Empty;
		}
	}
}
