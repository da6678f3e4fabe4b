/*
 * Shows the player's own street-stall listings as a scrolling list of bars and routes clicks on
 * them. Init is a coroutine that fetches the listings, the guild style state and the course info,
 * works out how many bars the course unlocks, rebuilds the bars, then has GetNowAuctionList fill
 * them by index. Bar N shows listing N. The bar at index m_BarNum becomes a prompt to unlock more
 * slots, and later bars are hidden. Clicking a sold-out listing runs AlreadySell, which withdraws
 * the proceeds, shows StStallSellCompleteWindow, waits for it to close and then reruns Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallSellCheckWindow : UiPanelControl
{
	private const string FILL_SLOT_ICON = "Jewel_yellow";
	private const string EMPTY_SLOT_ICON = "Jewel_space";
	/// <summary>
	/// Number of bars every player gets before any course additions.
	/// </summary>
	private const int BAR_NUM = 3;
	/// <summary>
	/// Bars the current course unlocks. Set in Init and read by GetNowAuctionList and ClickItemBar.
	/// Bars below it with no listing stay as empty sell slots.
	/// </summary>
	private int m_BarNum;

	/// <summary>
	/// Keeps the course info request to the first Init of this instance; later reruns skip it.
	/// </summary>
	private bool m_IsGetCourseInfo;

    [SerializeField]
    private GameObject m_BackButton = null;

	/// <summary>
	/// Icon frame sprite names. The blue frame marks avatar weapons and armour.
	/// </summary>
	private readonly string WAKU_WHITE = "waku";
	private readonly string WAKU_BLUE = "waku_blue";

	/// <summary>
	/// Replaced wholesale by the scroll panel callback in Init. Each bar's BarID equals its
	/// position here and in m_MyAuctionItemAry.
	/// </summary>
	private List<StStallBuyItemBar> m_BarList;
	private List<AuctionDisplayInfo> m_MyAuctionItemAry;

    [SerializeField]
    private UILabel m_TitleLabel = null;
    [SerializeField]
    private UILabel m_BackButtonLabel = null;

    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel = null;



	/// <summary>
	/// Read from const data in Awake and multiplied by 60 before it is compared with
	/// created_time_span, so 5 gives 300. If the const is missing it stays 0, and the comparison
	/// passes for any non-negative span.
	/// </summary>
	private int m_AuctionDisplayInterval;

	/// <summary>
	/// Created in Awake while m_BarList is still empty, so at first only the back button is
	/// focusable. GetNowAuctionList resets its parts once the bars exist.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<StStallBuyItemBar>();
		m_MyAuctionItemAry = new List<AuctionDisplayInfo>();
		ConstElement constEle;
		constEle = GlobalResources.instance.constData.Find(GameConstants.AUCTION_DISPLAY_INTERVAL);
		if( constEle != null)
		{
			// int.Parse throws if the first value is not numeric.
			m_AuctionDisplayInterval = int.Parse( constEle.value[0] );
		}

		SetFocus();
	}

    private void SetText()
    {
        var mana = StreetStallManager.inst;


        m_TitleLabel.text = mana.m_TextDict[7];

        if (StreetStallManager.inst.IsLevelLimit == true)
        {
            m_BackButtonLabel.text = StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1795);
        }
        else
        {
            m_BackButtonLabel.text = mana.m_TextDict[133];
        }
    }

	private void Start()
	{
        SetText();

        CommonApiBase.AddDeleteUIObject(this.gameObject);
    }

	public IEnumerator Init()
	{
        CommonUtilBase.CreateConnectDialog();

		//自分のオークションアイテム取得
		m_MyAuctionItemAry.Clear();
		// The list is cleared first so that rerunning Init after AlreadySell does not append
		// duplicates.
		yield return CommonApi.AuctionDisplayListByOwnStart(
			(arg1) =>
			{
				for(int i=0; i<arg1.Length; ++i)
				{
					m_MyAuctionItemAry.Add(arg1[i]);
				}
			}
		);

        //ギルドスタイル使用チェック
        yield return CommonApi.GuildStyleUseCheckStart(
            (arg1, arg2, arg3, arg4) =>
            {
                // Guild merchant style counts as in use only when the first result equals 16. The
                // fourth value is later used by StStallSellCompleteWindow to reduce the
                // commission.
                StreetStallManager.inst.IsUsingGuildStyleMerchant = 16 == arg1;
                StreetStallManager.inst.UseGuildStyleEffect1 = arg3;
                StreetStallManager.inst.UseGuildStyleEffect2 = arg4;
            },
            2
        );


		if(m_IsGetCourseInfo == false)
		{
			//コース情報の取得
			yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo((o) =>
			{
			}, GameSystem.inst));
			m_IsGetCourseInfo = true;
		}


		//表示数の初期化
		m_BarNum = BAR_NUM;
		// barNumMax adds every configured extra, so bars exist for all courses, while m_BarNum
		// adds only the extra matching the player's course. For example, with a 300 extra of 2, a
		// 500 extra of 3 and a 500-type course, barNumMax is 8 and m_BarNum is 6. Bars 0-5 are
		// usable, bar 6 is the prompt and bar 7 is hidden.
		int barNumMax = BAR_NUM;

		//追加表示数の初期化
		int courseType = 0;
        yield return MyPageCourseInfo.GetEnableCourseType_1Day( ret => courseType = ret, AccountInfo.inst.user_course_types );

		
		ConstElement add_num_300 = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_300);
		ConstElement add_num_500 = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_500);
		ConstElement add_num_700 = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_700);
		ConstElement add_num_all = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_ALL);

		//追加表示数制御
		if (add_num_300 != null)
		{
			barNumMax += int.Parse (add_num_300.value [0]);
			if (MyPageCourseInfo.IsCourseType_Normal300_( courseType ) || MyPageCourseInfo.IsCourseType_Normal350_( courseType ))
			{
				m_BarNum += int.Parse (add_num_300.value [0]);
			}
		}
		if (add_num_500 != null)
		{
			barNumMax += int.Parse (add_num_500.value [0]);
			if (MyPageCourseInfo.IsCourseType_Normal500_( courseType ))
			{
				m_BarNum += int.Parse (add_num_500.value [0]);
			}
		}
		if (add_num_700 != null)
		{
			barNumMax += int.Parse (add_num_700.value [0]);
			if (MyPageCourseInfo.IsCourseType_Normal700_( courseType ))
			{
				m_BarNum += int.Parse (add_num_700.value [0]);
			}
		}
		if (add_num_all != null)
		{
			barNumMax += int.Parse (add_num_all.value [0]);
			if (MyPageCourseInfo.IsCouseType_All_( courseType ))
			{
				m_BarNum += int.Parse (add_num_all.value [0]);

			}
		}

		// Old bars are destroyed before new ones are created, and m_BarList is swapped in by the
		// completion callback.
		m_ScrollBarPanel.AllBarDestroy();
		m_BarList.Clear();
		// Every bar starts as an empty sell slot. The name "StallBar" is what OnChildClick matches
		// on.
		m_ScrollBarPanel.CreateAndSetBar<StStallBuyItemBar>((bar, idx) =>
		{
			bar.name = "StallBar";
			int[] stItemParam = new int[2];


            if (StreetStallManager.inst.IsLevelLimit == true)
            {
                bar.NameLabel.text = StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1809);
            }
            else
            {
                bar.NameLabel.text = StreetStallManager.inst.m_TextDict[8];
            }
			
			bar.ParamLabel.text = string.Empty;
			bar.IconSprite.atlas = AtlasResources.inst.item_atlas1;
			bar.IconWaku.atlas = AtlasResources.inst.item_atlas1;
			bar.IconSprite.spriteName = "skill";
			bar.IconWaku.spriteName = WAKU_WHITE;
			bar.ItemCountLabel.text = string.Empty;
			bar.PriceLabelText = string.Empty;
			bar.KeySprite.enabled = false;
			bar.CommonParts.Reset();
			bar.ElementIcon.enabled = false;

			bar.BarID = idx;
		}, (list) =>
		{
			m_BarList = list;
		},barNumMax, "ui/StreetStall/StStallBuyItemBar", this);

        yield return StreetStallManager.inst.LoadPremiumTicketCount();
        yield return GetNowAuctionList();

        //ダイアログを表示オフ
        CommonUtilBase.DeleteConnectDialog();
	}

	//販売中アイテムの一覧を表示する
	public IEnumerator GetNowAuctionList()
	{
		// Walks the bars with a parallel index into m_MyAuctionItemAry. A bar whose listing has
		// item_no 0 keeps its empty-slot look.
		var mane = StreetStallManager.inst;

		int idx = 0;
		foreach (var bar in m_BarList)
		{
			if (idx < m_MyAuctionItemAry.Count)
			{
				var info = m_MyAuctionItemAry[idx];
				if (info.item_no != 0)
				{
					ItemElement itemEle = GlobalResources.instance.itemData.find(info.item_no);
					bar.CommonParts.SetInfo(itemEle, false);
					bar.NameLabel.text = itemEle.jpName;

					// 武器
					if (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
					{
						// Listings with a nonzero build_count fetch their unique info, which
						// overrides the plain name with the built name, slot icons and element
						// icon.
						if (info.build_count != 0)
						{
							InventoryListResponsePacket.Bag bag;
							bag = default(InventoryListResponsePacket.Bag);
							bag.itemNo = info.item_no;
							bag.itemUniqueNo = info.item_uid;
							bag.uneven_reduce = info.uneven_type;
							yield return CommonUtil.GetWeaponUniqueInfoInAuction(bag, (long)info.display_no, (arg1) =>
							{
								bar.NameLabel.text = arg1.name;
								bar.CommonParts.SetSlotIcon(arg1);
								if (arg1.elementType != ElementType.Unattributed1)
								{
									bar.ElementIcon.enabled = true;
									bar.ElementIcon.spriteName = arg1.ElementIconPath;
								}
								else
								{
									bar.ElementIcon.enabled = false;
								}
							});
						}
					}
					// 服
					else if (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && itemEle.itemsubKind != 4 && itemEle.itemsubKind != 42)
					{
						if (info.build_count != 0)
						{
							InventoryListResponsePacket.Bag bag;
							bag = default(InventoryListResponsePacket.Bag);
							bag.itemNo = info.item_no;
							bag.itemUniqueNo = info.item_uid;
							yield return CommonUtil.GetClothUniqueInfoInAuction(bag, (long)info.display_no, (arg1) =>
							{
								bar.NameLabel.text = arg1.name;
								bar.CommonParts.SetSlotIcon(arg1);
								if (arg1.elementType != ElementType.Unattributed1)
								{
									bar.ElementIcon.enabled = true;
									bar.ElementIcon.spriteName = arg1.ElementIconPath;
								}
								else
								{
									bar.ElementIcon.enabled = false;
								}
							});
						}
					}
					else
					{
						bar.NameLabel.text = itemEle.jpName;
					}

					// Shows the count originally listed, not the count still unsold.
					bar.ItemCountLabel.text = info.first_item_count.ToString();

					// The price column shows a status instead of a price. Red text 10 means sold
					// out, text 9 means the display interval has passed, and the blue text means
					// it has not. The bracketed hex values are NGUI colour tags.
					if (info.current_item_count == 0)
					{
						bar.PriceLabelText = "[FF0000]" + mane.m_TextDict[10] + "[FFFFFF]";
					}
					//一定時間経ったら
					else if (m_AuctionDisplayInterval * 60 <= info.created_time_span)
					{
						bar.PriceLabelText = mane.m_TextDict[9];
					}
					else
					{
						bar.PriceLabelText = "[4CCCFF]" + StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1813) + "[FFFFFF]";
					}

					AtlasResources.inst.SetItemSpriteAtlas(bar.IconSprite, itemEle.iconPath);

					//アトラスはspriteのものに合わせる
					bar.IconWaku.atlas = bar.IconSprite.atlas;
					if (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || itemEle.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
					{
						bar.IconWaku.spriteName = WAKU_BLUE;
					}
					else
					{
						bar.IconWaku.spriteName = WAKU_WHITE;
					}

					if (info.has_password)
					{
						bar.KeySprite.enabled = true;
					}
					else
					{
						bar.KeySprite.enabled = false;
					}
				}
			}
			else if (m_BarNum == idx)
			{
				// 空き欄に表示するボタン
				if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
				{
					bar.gameObject.SetActive(false);
				}
				else
				{
					bar.NameLabel.text = "[FFFF00]" + StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1812);
					bar.KeySprite.enabled = true;
				}
			}
			else if (m_BarNum < idx)
			{
				bar.gameObject.SetActive(false);
			}
			idx++;
		}

		//Focus再セット
		m_FocusCom.SetParts(GetFocusObjList(), true);

        yield break;
    }	
	

	public override void OnChildClick(GameObject component)
	{
		switch(component.name)
		{
		case "StallBar":
			ClickItemBar(component);
			break;
		case "BackButton":
			ClickBackButton();
			break;
		}
	}

	/// <summary>
	/// The back key is ignored while a connecting dialog is shown.
	/// </summary>
	public override void OnBackKey()
	{
		if( ConnectingDialogBase.IsExist == false )
		{
			ClickBackButton();
		}
	}

	/// <summary>
	/// アイテムバーを押されたとき
	/// </summary>
	private void ClickItemBar(GameObject component)
	{
		var item = component.GetComponent<StStallBuyItemBar>();
		int idx = item.BarID;
		// A listing whose current count is 0 has sold out and needs collection; any other listing
		// goes to price change or cancel.
		if (idx < m_MyAuctionItemAry.Count) {
			//すでに取引成立済みの場合は受け取り画面を表示
			if (m_MyAuctionItemAry [idx].current_item_count == 0) {
				CommonUtilBase.StartCoroutine (AlreadySell (m_MyAuctionItemAry [idx], idx));
			} else {
				//売値変更・取りやめ選択画面
				StreetStallManager.inst.ChangeSellCancel(m_MyAuctionItemAry[idx]);
			}
		}
		else{
			//カテゴリ選択画面へ
            if (StreetStallManager.inst.IsLevelLimit == false)
            {
                if (m_BarNum <= idx)
                {
                    if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                    {
                        // 課金販売ページでは Root 下に BG が追加されるので「BG 付き Root (2D)」の座標をずらすために Root の座標を一時変更
                        var save_pos = this.transform.position;
                        // The position is restored in the completion callback. A successful
                        // purchase then leaves this screen through ClickBackButton.
                        this.transform.position = new Vector3(save_pos.x + 5000, save_pos.y, save_pos.z);

                        CommonUtilBase.StartCoroutine(PaidShop.PaidShopUtil.OpenCoursePageWithBilling((res) =>
                        {
                            // Root の座標を一時変更した分を元に戻して
                            this.transform.position = save_pos;

                            if (res)
                            {
                                ClickBackButton();
                            }
                        }));
                    }
                    
                }
                else
                {
                    if( GameConstants.CheckAccountTradeBlockLang( StringTable.languageType ) )
                    {
                        // The window is hidden while the block message shows and is reactivated
                        // when it closes.
                        gameObject.SetActive( false );

                        OkWindowExec.Create( (result) =>
                        {
                            gameObject.SetActive( true );
                            return;
                        }, StringTable.Get( STRING_CATEGORY.ACCOUNT_BLOCK, 005), StringTable.Get( STRING_CATEGORY.ACCOUNT_BLOCK, 007) );
                    }
                    else
                    {
                        StreetStallManager.inst.ChangeSellTypeSelect();
                    }
                }
            }
		}
	}

	/// <summary>
	/// すでに売れていた場合の処理
	/// </summary>
	/// <param name="idx">Index.</param>
	private IEnumerator AlreadySell(AuctionDisplayInfo in_AuctionItem, int idx)
	{
        // Withdraws the sale first. On ERROR it closes the dialog and stops without showing
        // anything. OVER_FLOW_MONEY is remembered so an extra notice can follow the completion
        // window.
        CommonUtilBase.CreateConnectDialog();

		var mane = StreetStallManager.inst;

        //セル中であった場合は下記によって引き取りが必要
        ServerApiResult result = ServerApiResult.ERROR;
        yield return CommonApi.AuctionWithdrawalStart(
            (arg1, arg2) =>
                {
                    result = arg1;
                },
            in_AuctionItem.display_no,
            false
        );

        if (result == ServerApiResult.ERROR)
        {
            CommonUtilBase.DeleteConnectDialog();
            yield break;
        }

        bool isOverMoney = false;
        if (result == ServerApiResult.OVER_FLOW_MONEY)
        {
            isOverMoney = true;
        }
        result = ServerApiResult.ERROR;


        //売れたユーザの名前を取得するため
        int playerNo = 0;
		yield return CommonApi.AuctionBidListByDisplayNo(
			(arg1) =>
			{
				if(arg1.HasValue)
				{
					playerNo = arg1.Value.buyer_no;
				}
			},
		in_AuctionItem.display_no
		);

		GetCharacterProfileRespons.CharacterProfileInfo charaInfo = default(GetCharacterProfileRespons.CharacterProfileInfo);
		yield return CommonApi.GetCharacterProfileStart(
			(obj) =>
			{
				charaInfo = obj;
			},
		playerNo
		);

        //ダイアログを表示オフ
        CommonUtilBase.DeleteConnectDialog();

		ItemElement itemEle = GlobalResources.instance.itemData.find(in_AuctionItem.item_no);

		//カテゴリ選択画面を作成
		var createUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellCompleteItem");
		gameObject.SetActive(false);
		var complete = createUi.GetComponent<StStallSellCompleteWindow>();
		// The name comes from the bar label, so it carries any unique name set by
		// GetNowAuctionList.
		complete.SetText (mane.m_TextDict [11], charaInfo.character_name, in_AuctionItem.unitprice, m_BarList[idx].NameLabel.text,
			in_AuctionItem.first_item_count, itemEle.iconPath, itemEle, 0, in_AuctionItem.premium_buyer_flg);

		//OKが押されるまで待機

		while(createUi.activeSelf)
		{
			yield return null;
		}

        if (isOverMoney == true)
        {
            GameObject okWindow = null;
            okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            var okWindowCompo = okWindow.AddComponent<OKWindow>();
            okWindowCompo.SetText(StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1814), StringTable.Get(STRING_CATEGORY.MAIN_MENU, 1815));
            while (okWindow != null && okWindow.activeSelf)
            {
                yield return null;
            }

            if ( okWindow != null )
            {
                DestroyImmediate( okWindow );
            }
        }

		DestroyImmediate(createUi);

		gameObject.SetActive(true);

		// Init is rerun to rebuild the list now that the sold listing has been withdrawn.
		StartCoroutine(Init());

		yield break;
	}

	/// <summary>
	/// 戻るボタンが押された時の処理
	/// </summary>
	private void ClickBackButton()
	{
        if (StreetStallManager.inst.IsLevelLimit == true)
        {
            StreetStallManager.inst.AllClose();        
        }
        else
        {
            // Under the level limit, back closes the whole stall UI instead of returning to the
            // first menu.
            StreetStallManager.inst.ChangeFirstSelect();
        }
	}

	/// <summary>
	/// ボタンにフォーカスを設定
	/// </summary>
	private void SetFocus()
	{
		this.m_FocusCom = 
			UIFocusableComponent.CreateAndSetFocus (GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	/// <summary>
	/// フォーカスアイテムを格納したリストを返す
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		// The bars come first in index order, followed by the back button.
		var retList = new List<GameObject> ();
		foreach (var item in m_BarList) {
			retList.Add (item.gameObject);
		}
		retList.Add (m_BackButton);

		return retList;
	}
}
