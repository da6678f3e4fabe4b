/*
 * Runs the street stall's top menu of buy, sell, trade, help and close, with a processing flag
 * that drops clicks while a buy or sell step runs. Buy first checks a language block. Sell fetches
 * the player's own listings, withdraws each non-empty one whose rest_hour is zero or less through
 * ItemReturn, and then switches to the sell screen. Trade, help and the language message hide this
 * window and reactivate it from the child's callback. Start sets labels and refreshes money before
 * registering for deletion, and every enable refreshes money.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class StStallSelectWindow : UiPanelControl
{
	[SerializeField] private GameObject m_SellButton;
	[SerializeField] private GameObject m_BuyButton;
	[SerializeField] private GameObject m_TradeButton;
	[SerializeField] private GameObject m_CloseButton;
	[SerializeField] private GameObject m_helpBookButton;

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_BuyLabel;
	[SerializeField] private UILabel m_SellLabel;
	[SerializeField] private UILabel m_TradeLabel;
	[SerializeField] private UILabel m_CloseLabel;

	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// Set for the whole ClickSell coroutine, including every ItemReturn dialog wait, but only
	/// around the one synchronous call in ClickBuy.
	/// </summary>
	private bool m_isProcessing = false;
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_isProcessing = false;
		SetHelpBookElement();
		SetFocus();
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	void SetText ()
	{
		StreetStallManager manager = StreetStallManager.inst;
		// Labels come from numeric m_TextDict keys, except the trade label, which uses the string
		// table.
		m_TitleLabel.text	= manager.m_TextDict[0];
		m_BuyLabel.text		= manager.m_TextDict[2];
		m_SellLabel.text	= manager.m_TextDict[1];
		m_CloseLabel.text	= manager.m_TextDict[134];
		m_TradeLabel.text	= StringTable.GetStringTable(StringTable.TableData.MSG_ITEM_TRADE); //ｱｲﾃﾑﾄﾚｰﾄﾞ
	}

	private void SetHelpBookElement()
	{
		var cie = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.StStallSelectWindow);
		// The help button is hidden when the entry is missing, is disabled, or its help_book_id
		// finds no help book.
		if (cie != null && cie.Value.isEnable)
		{
			m_helpBookElement = GlobalResources.instance.helpBookData.find(cie.Value.help_book_id);
		}

		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}
	/// <summary>
	/// 初期起動(遅延処理)
	/// </summary>
	/// <returns>初期起動処理</returns>
	private IEnumerator	Start()
	{
		SetText();
		// AddDeleteUIObject runs only after UpdateHaveMoney finishes; on first activation OnEnable
		// has already started its own refresh before this one.
		yield return StreetStallManager.inst.UpdateHaveMoney();
		CommonApiBase.AddDeleteUIObject(this.gameObject);
	}

	// 起動時呼ばれる
	private void	OnEnable()
	{
		StartCoroutine(StreetStallManager.inst.UpdateHaveMoney());
	}

	/// <summary>
	/// 子ボタンのクリック処理
	/// </summary>
	/// <param name="component">呼び出し先Component</param>
	public override void OnChildClick (GameObject component)
	{
		// While a step is in progress, every click, including close and help, is ignored.
		if( m_isProcessing ) return;

		switch (component.name)
		{
		//購入ボタン
		case "BuyButton":
			if (GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
			{
				 // 「全言語が対応するまで、違う言語同士の取引はできません。」
				gameObject.SetActive(false);
				// The menu stays hidden while the message is shown and is reactivated from the
				// callback whatever res is.
				OkWindowExec.Create(
					(res)=>{
						gameObject.SetActive(true);
					}, StringTable.GetStringTable(StringTable.TableData.MSG_TRADE_ERR_LANG_NG), StringTable.GetStringTable(StringTable.TableData.MSG_OK));
			}
			else
			{
				ClickBuy();
			}
			break;
		//売却ボタン
		case "SellButton":
			// Runs as a coroutine on this component; Unity stops it if this object is deactivated
			// or destroyed.
			StartCoroutine(ClickSell());
			break;
		//閉じるボタン
		case "CloseButton":
			ClickClose();
			break;
		//交換ボタン
		case "TradeButton":
			gameObject.SetActive( false );
			TradeMenuWindow.Create( (res)=>{ 
				gameObject.SetActive( true ); 
			} );
			break;

		// ヘルプブックボタン
		case "HelpBookButton":
			ClickHelpBook();
			break;
		}
	}

	/// <summary>
	/// BackKey制御
	/// </summary>
	public override void OnBackKey()
	{
		// The back key closes the whole stall just like the close button, and m_isProcessing does
		// not block it.
		ClickClose();
	}


	/// <summary>
	/// 購入ボタンクリック
	/// </summary>
	private void ClickBuy()
	{
		// The flag is only set during ChangeBuySearchSelect itself, because that call is
		// synchronous.
		m_isProcessing = true;
		//購入検索画面に遷移
		StreetStallManager.inst.ChangeBuySearchSelect();
		m_isProcessing = false;
	}

	/// <summary>
	/// 売却ボタンクリック
	/// </summary>
	private IEnumerator ClickSell()
	{
		m_isProcessing = true;
		List<AuctionDisplayInfo> myItemAry = null;
		// 接続中ウィンドウ呼び出し
		CommonUtilBase.CreateConnectDialog();
		//自分の出品物一覧取得
		yield return CommonApi.AuctionDisplayListByOwnStart(new System.Action<AuctionDisplayInfo[]>((obj)=>
		{
			// The callback copies the returned array into a new list, and the loop below reads
			// that list once the call has finished.
			myItemAry = new List<AuctionDisplayInfo>();
			for (int i = 0; i < obj.Length; ++i)
			{
				myItemAry.Add(obj [i]);
			}
		}));
		// 接続中ウィンドウ終了
		CommonUtilBase.DeleteConnectDialog();
		//出品終了したアイテムを回収
		for (int i = 0; i < myItemAry.Count; i++)
		{
			//アイテムが空なら処理スキップ
			if (myItemAry[i].current_item_count == 0)
			{
				// Listings with nothing left are skipped even if they have expired.
				continue;
			}
			//残り時間が０以下なら、回収処理
			if ((myItemAry[i].rest_hour <= 0))
			{
				// Listings are withdrawn one at a time, and each yield waits until that listing's
				// dialog is closed. With rest_hour 5, 0, -1 and counts 3, 2, 0, only the second
				// listing is withdrawn.
				yield return ItemReturn(myItemAry[i]);
			}
		}
		m_isProcessing = false;
		// The switch to the sell screen happens only after every return dialog is closed.
		StreetStallManager.inst.ChangeSellCheckItem();
	}

	/// <summary>
	/// ヘルプブックボタンクリック
	/// </summary>
	private void ClickHelpBook()
	{
		if (m_helpBookElement == null) return;

		gameObject.SetActive(false);
		var wind = HelpContentExec.Create((res) =>
		{
			gameObject.SetActive(true);
		}, m_helpBookElement);
	}

	/// <summary>
	/// アイテム回収ボタンクリック
	/// </summary>
	/// <param name="in_Item">表示物情報</param>
	private IEnumerator ItemReturn(AuctionDisplayInfo in_Item)
	{
		StreetStallManager mane = StreetStallManager.inst;
		ItemElement	item = GlobalResources.instance.itemData.find( in_Item.item_no );
		string name = string.Empty;

		//返却処理(物欲しいね付きインベントリ可能)
		var _result = ServerApiResult.HTTP_ERROR;
		//出品物解消み
		yield return CommonApi.AuctionWithdrawalStart(( result,trade_id)=>
		{ 
			// _result starts as HTTP_ERROR, so if the callback never sets it, the empty HTTP error
			// branch is taken and no dialog is shown.
			_result = result;
		}, in_Item.display_no, false);
		// The first attempt passes false; any result other than OK or HTTP_ERROR leads to a second
		// attempt with true.
		if (_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			//通常受取
			GameObject itemWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallReturnItem"); 
			name = item.jpName;

			//ブキ、ボウグ、トクシュブキの武器レベル反映
			if( item.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON
				|| ( item.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR
					&& item.itemsubKind != 4 ) )
			{
				// For weapons, and armor whose itemsubKind is not 4, a non-zero build_count is
				// appended: build_count 3 turns the name into name + " Lv3".
				if( in_Item.build_count != 0 )
				{
					name = name + " Lv" + in_Item.build_count;
				}
			}

			itemWindow.GetComponent<StStallReturnItemWindow>().SetText(mane.m_TextDict[3], mane.m_TextDict[4], name, in_Item.first_item_count, item.iconPath, item, 0);
			// プレミアムチケットの出力
			itemWindow.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);
			// Polls every frame until the window's OK button deactivates it, then destroys the
			// window at once.
			while(itemWindow.activeSelf)
			{
				yield return null;
			}
			DestroyImmediate(itemWindow);

			//ツールの場合は、ショートカット更新処理を行う
			if(item.itemKind == (byte)ItemElementBase.NewItemKind.USE)
			{
				// The shortcut refresh for USE items runs only on this first-attempt path, after
				// its dialog is gone.
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(item.itemNo);
			}
		}
		else if(_result == ServerApiResult.HTTP_ERROR)
		{
			//Httpエラー
		}
		else
		{
			//ものほし付き受取
			yield return CommonApi.AuctionWithdrawalStart(( result_p,trade_id_p)=>
			{ 
				_result = result_p;
			}, in_Item.display_no, true);
			if (_result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				name = item.jpName;

				//ブキ、ボウグ、トクシュブキの武器レベル反映
				if( item.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON
					|| ( item.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR
						&& item.itemsubKind != 4 ) )
				{
					if( in_Item.build_count != 0 )
					{
						name = name + " Lv" + in_Item.build_count;
					}
				}

				//ものほし付き受取
				GameObject itemWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallReturnGarageItem");
				// Same data as the first path, but shown with the garage prefab and with
				// m_TextDict[5] appended between NGUI color tags.
				itemWindow.GetComponent<StStallReturnItemWindow>().SetText(mane.m_TextDict[3], mane.m_TextDict[4] + "[FF0000]" + mane.m_TextDict[5] + "[FFFFFF]", name, in_Item.first_item_count, item.iconPath, item, 0);
				// プレミアムチケットの出力
				itemWindow.GetComponent<StStallReturnItemWindow>().SetPremiumTicketText(in_Item.premium_flg);
				while(itemWindow.activeSelf)
				{
					yield return null;
				}
				DestroyImmediate(itemWindow);
			}
			else
			{
				//所持重量超過
				GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
				var okw = okWindow.AddComponent<OKWindow>();
				okw.SetText(mane.m_TextDict[3], mane.m_TextDict[6]);
				while(okWindow.activeSelf)
				{
					yield return null;
				}
				DestroyImmediate(okWindow);
			}
		}
	}

	/// <summary>
	/// 閉じるボタンクリック
	/// </summary>
	private void ClickClose()
	{
		// The menu closes through the manager rather than by deactivating this object.
		StreetStallManager.inst.AllClose();
	}

	private void SetFocus()
	{
		//カーソル表示
		UIFocusableComponent.CreateAndSetFocus (GetFocusObjList ().ToArray (),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);
	}


	/// <summary>
	/// Focus covers sell, buy, trade and close; the help book button is not in the list.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List <GameObject> focusObjList = new List <GameObject> ();
		focusObjList.Add (m_SellButton);
		focusObjList.Add (m_BuyButton);
		focusObjList.Add (m_TradeButton);
		focusObjList.Add (m_CloseButton);

		return focusObjList;
	}
}
