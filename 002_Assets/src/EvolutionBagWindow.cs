/*
 * Shows the player's bag as a paged list filtered by category, next to an EvolutionRewardWindow
 * that is created and destroyed with it. Init fetches the equipment and inventory packets, drops
 * equipped and locked items, sorts the rest into per-category lists and totals their weight.
 * CreateExec then builds at most ten rows for the current page of the selected category. Category,
 * page-button and page-input actions only rebuild rows from these cached lists; they do not
 * refetch. Picking a row opens a Destroy-type item-count window, and a YES result reruns Init.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EvolutionBagWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_TitleLabel = null;
	[SerializeField]
	UILabel m_CategoryButtonLabel = null;
	[SerializeField]
	UILabel m_CloseButtonLabel = null;
	[SerializeField]
	UILabel m_WeightLabel = null;		// 所持重量
	[SerializeField]
	UILabel m_WeightTextLabel = null;
	[SerializeField]
	UILabel m_FrameLabel = null;		// 所持数
	[SerializeField]
	UILabel m_FrameTextLabel = null;
	[SerializeField]
	UILabel m_CategoryTextLabel = null;
	[SerializeField]
	UILabel m_PageLabel = null;
	[SerializeField]
	GameObject m_helpBookButton;

	#region ページ切り替え
    [SerializeField]
    InputCheck m_PageInput = null;
	#endregion

 	[SerializeField]
 	UIGrid	m_BarGrid = null;
 	[SerializeField]
 	UIDraggablePanel	m_DraggablePanel = null;
	List<ItemInfoBar> m_BarList = null;
	GameObject m_BarPrefab = null;
	/// <summary>
	/// One list per category, indexed by the category number: 0 all visible items, 1 USE, 2 WEAPON,
	/// 3 ARMOR, 4 AVATAR_WEAPON, 5 AVATAR_ARMOR, 6 COLLECTION. This matches the order of
	/// m_CategoryNames.
	/// </summary>
	List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList = null;

 	[SerializeField]
	UIGrid m_CategoryGrid = null;
    [SerializeField]
    TweenScale m_TweenScale = null;
    [SerializeField]
    BoxCollider m_FullCollider = null;
    /// <summary>
    /// Cast to int to index m_ItemInfoList. Its value comes from CategoryBar.CategoryNo, which is
    /// the bar's array index (0..6).
    /// </summary>
    ItemBagUIManager.ItemCategory m_CategoryIndex = ItemBagUIManager.ItemCategory.All;
    CategoryBar[] m_CategoryBarArray = null;

    readonly string SELECT_METHOD_NAME = "SelectExec";
	readonly string EVENT_METHOD_NAME = "CategorySort";
    readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 0, -1);
    readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 400);
    /// <summary>
    /// Rows per page. For example, 23 items give pages of 10, 10 and 3.
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// Kept at least 1 by CreateExec. m_NumPage is 1-based.
	/// </summary>
	int m_PageMax = 1;
    int m_NumPage = 1;
	SpringPosition	m_SpringPos = null;
    
	/// <summary>
	/// The position of each name is its category number. It sets the size of m_ItemInfoList and
	/// m_CategoryBarArray.
	/// </summary>
	string[] m_CategoryNames = new string[] 
	{
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_ALL),			// すべて
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_ITEM),		// 道具
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_WEAPON),		// 武器
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_ARMOR),		// 防具
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_AVATAR_HEAD),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_AVATAR_BODY),
        StringTable.GetStringTable(StringTable.TableData.CATEGORY_MATERIAL),
    };
	/// <summary>
	/// Keyed by item unique number and filled in Init for weapons and armor. CreateExec reads these
	/// by itemUniqueNo when it builds weapon and armor rows.
	/// </summary>
	CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList = null;
	CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList = null;
	EquipListResponsePacket m_EQListPacket = null;
	/// <summary>
	/// Called with CANCEL when the window is closed or back is pressed, and with DONE from
	/// DestroyObj. Each of these paths then destroys both windows.
	/// </summary>
	Action<GameConstants.WindowResult> m_Result = null;
    EvolutionRewardWindow m_EvolutionReward = null;
    HelpBookElement m_helpBookElement;

    // 操作用フォーカスコンポーネント
    public UIFocusableComponent m_FocusCom = null;
    // カテゴリー操作用フォーカスコンポーネント
    UIFocusableComponent m_CatFocusCom = null;

    public static EvolutionBagWindow Create(Action<GameConstants.WindowResult> res)
	{
		var obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonController/EvolutionBagWindow");
		var window = obj.GetComponent<EvolutionBagWindow>();
		window.m_Result = res;
		return window;
	}

    protected override void Awake()
    {
        base.Awake();

        UIManager.MainUIVisible = false;

        // バリューオブジェクト(Item情報)リスト
        m_BarList = new List<ItemInfoBar>();
        // One prefab serves both item rows and the empty-list placeholder row.
        m_BarPrefab = (GameObject)Resources.Load("ui/EvolutionDungeonController/EvolutionRewardItemBar");
        m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
        for (int i = 0; i < m_CategoryNames.Length; ++i)
        {
            m_ItemInfoList.Add(new List<InventoryListResponsePacket.Bag>());
        }

        m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
        m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
        m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

		// コライダーを画面いっぱいにする
		m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
		m_FullCollider.enabled = false;
		//文字設定
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BAG_TITLE); // 鞄
		m_CategoryButtonLabel.text = m_CategoryNames[0];				// 初期値
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);	// 戻る
		m_WeightTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WEIGHT);
		m_FrameTextLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_COUNT);
		m_CategoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CATEGORY);

		m_FullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
		m_FullCollider.enabled = false;

        // Created before SetFocus runs, because SetFocus and Init add this window's focus objects
        // to the bag's focus list.
        m_EvolutionReward = EvolutionRewardWindow.Create(this);
        var _wp = transform.localPosition;                  // ワールドポジションをセンターにした位置からspawnする。
        // Places the window relative to the UI root's left edge. With a root width of 960, x =
        // -480 + 265 = -215.
        transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 265, _wp.y, _wp.z);

        SetHelpBookElement();

        // フォーカス設定
        SetFocus();
    }

    /// <summary>
    /// The help button stays visible only if an invite entry exists for this window, that entry is
    /// enabled, and its help book id resolves to an element.
    /// </summary>
    void SetHelpBookElement()
    {
        // helpIDからhelpbook情報を取り、helpbookウィンドウを生成する
        System.Nullable<ContentInviteElement> content = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.EvolutionBagWindow);
        if (content != null)
        {
            if (content.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.instance.helpBookData.find(content.Value.help_book_id);
            }
        }

        if (m_helpBookElement == null)
        {
            // 有効な情報でなければボタンを非アクティブ
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// Start runs after Awake, so m_CatFocusCom already exists when CategoryBarCreate hands the new
    /// bars to it. The tween is reset to closed before the first load, and the menu object is
    /// deactivated once Init completes.
    /// </summary>
    IEnumerator Start()
    {
        // カテゴリープレハブ作成
        CategoryBarCreate();
        // カテゴリータグ オープン状態なら、クローズする
        m_TweenScale.enabled = false;
		m_TweenScale.Reset(false);
        m_FullCollider.enabled = false;

		// ここからInit()相当
        yield return Init();

		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, false);
    }

	/// <summary>
	/// リスト初期化
	/// </summary>
	void AllListClear()
	{
		for (int i = 0; i < m_CategoryNames.Length; ++i)
		{
			m_ItemInfoList[i].Clear();
		}
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	/// <summary>
	/// Every list and dictionary is cleared first, so a rerun after a YES result does not stack
	/// duplicate entries.
	/// </summary>
	public IEnumerator Init()
    {
		// Weight is added before any item is filtered out, so equipped and locked items still
		// count toward it. For example, weight 3 with itemCount 5 adds 15.
		int weight;
		weight = 0;
		AllListClear();

		DraggablePanelReset();                                  // バッグの表示位置をトップにリセット
		CommonUtilBase.CreateConnectDialog();

		// 装備情報取得
		yield return NetManager.inst.ExchangePacket((EquipListResponsePacket obj) =>
		{
			m_EQListPacket = obj;
		}, new EquipListRequestPacket());

		// ----------------------------------
		// 一覧情報取得
		yield return CommonApi.GetInventoryItemListStart((obj) =>
		{
			// The raw bag list goes into index 0, and the loop below filters that list in place.
			m_ItemInfoList[0].AddRange(obj.inBag);
			m_FrameLabel.text = obj.inBagItemCount + "/" + obj.inBagFrameCount;
		});

		// When an item is removed, i is decremented so the element that shifted into slot i gets
		// checked next. The FindIndex lambdas read i synchronously inside the same iteration.
		for (int i = 0;i < m_ItemInfoList[0].Count;i++)
		{
			ItemElement element = GlobalResources.instance.itemData.find(m_ItemInfoList[0][i].itemNo);
			weight += element.weight * m_ItemInfoList[0][i].itemCount;
			//装備中の物は所持品には表示しないようにする
			if (element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
			{
				// Weapons and armor are matched against inEquipItemList. Avatar items below are
				// matched against avatarItemList instead.
				if (Array.FindIndex<Int64>(m_EQListPacket.inEquipItemList, (id) => { return m_ItemInfoList[0][i].itemUniqueNo == id; }) >= 0)
				{
					m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
					i--;
					continue;
				}
			}
			else if (element.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON || element.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR)
			{
				if (Array.FindIndex<Int64>(m_EQListPacket.avatarItemList, (id) => { return m_ItemInfoList[0][i].itemUniqueNo == id; }) >= 0)
				{
					m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
					i--;
					continue;
				}
			}

			//ロック中の物は表示しないようにする
			if (m_ItemInfoList[0][i].locked == true)
			{
				m_ItemInfoList[0].Remove(m_ItemInfoList[0][i]);
				i--;
				continue;
			}

			//種別毎に仕分け
			switch (element.itemKind)
			{
				case (int)ItemElementBase.NewItemKind.WEAPON: //武器
					m_ItemInfoList[2].Add(m_ItemInfoList[0][i]);

                    //エンチャント情報取得
					CommonUtil.GetWeaponUniqueInfoNotSever(m_ItemInfoList[0][i], (weapon)=>
					{
						m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
					}, true);
					break;
				case (int)ItemElementBase.NewItemKind.ARMOR:  //防具
					m_ItemInfoList[3].Add(m_ItemInfoList[0][i]);
					CommonUtil.GetClothUniqueInfoNotSever(m_ItemInfoList[0][i], (cloth) =>
					{
						m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
					}, true);

					break;
				case (int)ItemElementBase.NewItemKind.USE: //道具
					m_ItemInfoList[1].Add(m_ItemInfoList[0][i]);
					break;
				case (int)ItemElementBase.NewItemKind.COLLECTION: //素材
					m_ItemInfoList[6].Add(m_ItemInfoList[0][i]);
					break;
				case (int)ItemElementBase.NewItemKind.AVATAR_WEAPON: //頭
					m_ItemInfoList[4].Add(m_ItemInfoList[0][i]);
					break;
				case (int)ItemElementBase.NewItemKind.AVATAR_ARMOR: //服
					m_ItemInfoList[5].Add(m_ItemInfoList[0][i]);
					break;

				default:
					break;
			}
		}

		//重量
		m_WeightLabel.GetComponent<UILabel>().text = weight + "/" + PlayerController.inst.playerStatus.maxWeight;

		// Shows the current category and keeps the current page. CreateExec pulls the page back if
		// the list has shrunk.
		CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);

		CommonUtilBase.DeleteConnectDialog();

		// 操作対象オブジェクト再設定
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.AddRange(GetFocusObjList());
		focusObjList.AddRange(m_EvolutionReward.GetFocusObjList());
		m_FocusCom.SetParts(focusObjList, true);
	}

	/// <summary>
	/// Discards the existing rows and rebuilds the rows for page m_NumPage of the given list, then
	/// refreshes the focus list.
	/// </summary>
	void CreateExec(List<InventoryListResponsePacket.Bag> items)
	{
        DeleteBar();                                            // 生成済みのバーを全て破棄
            
		//ページ数算出
		m_PageMax = items.Count / MAX_BAR_COUNT;
		if (items.Count % MAX_BAR_COUNT > 0)
			m_PageMax++;
		if (m_PageMax <= 0)
			m_PageMax++;

        // 現在のページが最大ページを超えていたら最終ページへ
        if (m_NumPage > m_PageMax)
        {
            m_NumPage = m_PageMax;
        }

		PageLabelUpdate();

		// An empty list shows one placeholder row in off mode. This path returns before the focus
		// refresh at the end.
		if (items.Count == 0)
		{
			// 表示するアイテムがない場合
			GameObject bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
			ItemInfoBar rowBar = bar.GetComponent<ItemInfoBar>();
			rowBar.SetOffMode();
			m_BarList.Add(rowBar);
			m_BarGrid.Reposition();
			return;
		}

		Int32 categoryItemCount = items.Count;

        // For example, page 3 of 23 items gives start 20 and read_count 3, so indices 20 to 22 are
        // shown.
        Int32 start_num = (m_NumPage - 1) * MAX_BAR_COUNT;
		Int32 read_count = categoryItemCount - start_num;
		if (read_count > MAX_BAR_COUNT)
        {
			read_count = MAX_BAR_COUNT;
        }

		//持ち物を作る
		for (int i = start_num; i < start_num + read_count; ++i)
		{
			GameObject bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_BarGrid.transform);
			if (bar != null)
			{
				// Attaching drag contents lets a drag that starts on a row scroll
				// m_DraggablePanel.
				UIDragPanelContents contents = bar.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = m_DraggablePanel;
				ItemInfoBar rowBar = bar.GetComponent<ItemInfoBar>();
				ItemElement element = GlobalResources.instance.itemData.find(items[i].itemNo);

                // ウィンドウ(bag)の横幅の半分をセットする
                rowBar.WindowHalfSize = 200;

				rowBar.SetBag(items[i]);
				// Registers SelectExec, by its method name, as the row's event target.
				rowBar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);

				//装備中だったらタグをつける
                //ショートカットだったらタグをつける
                switch (element.itemKind)
				{
					case (int)ItemElementBase.NewItemKind.WEAPON:
					case (int)ItemElementBase.NewItemKind.ARMOR:
						// 武器/防具
						rowBar.SetLabel(element.jpName, string.Empty);
                        // An "E" mark is shown in red when the item's unique number is in the
                        // equip list.
                        bool isEquipmentWA = Array.FindIndex<Int64>(m_EQListPacket.inEquipItemList, (id) => { return items[i].itemUniqueNo == id; }) >= 0 ? true : false;

						// 装備中フラグ
						rowBar.SetEquipMark(isEquipmentWA
                                                ,"E"
                                                ,Color.red
                                                ,Color.black);

						if (element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
						{
							// 武器詳細セット
							rowBar.SetWeaponInfo(m_WeaponUniqueInfoList[items[i].itemUniqueNo]);
						}
						else
						{
							// 胴装備詳細セット
							rowBar.SetArmorInfo(m_ClothUniqueInfoList[items[i].itemUniqueNo]);
						}
						break;
					case (int)ItemElementBase.NewItemKind.AVATAR_WEAPON:
					case (int)ItemElementBase.NewItemKind.AVATAR_ARMOR:
						// アバター衣装/アバターヘア
						rowBar.SetLabel(element.jpName, string.Empty);
                        bool isEquipmentAvatar = Array.FindIndex<Int64>(m_EQListPacket.avatarItemList, (id) => { return items[i].itemUniqueNo == id; }) >= 0 ? true : false;

                        // 装備中フラグ
                        rowBar.SetEquipMark(isEquipmentAvatar
                                                ,"E"
                                                ,Color.red
                                                ,Color.black);
                        break;
					case (int)ItemElementBase.NewItemKind.USE:
                        
                        // ショートカット対象か
                        if (element.isShortCut > 0)
                        {
                            Boolean isShotCut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut(items[i].itemUniqueNo);
                            rowBar.SetLabel(element.jpName, string.Empty);
                            // ショートカット登録中フラグ
                            rowBar.SetEquipMark(isShotCut
                                                    ,"S"
                                                    ,new Color32(0, 200, 255, 255)
                                                    ,Color.blue);
                        }
                        else
                        {
                            rowBar.SetLabel(element.jpName, string.Empty);
                            rowBar.SetEquipMark(false, string.Empty, Color.white, Color.white);
                        }
						break;
					default:
						rowBar.SetLabel(element.jpName, string.Empty);
						rowBar.SetEquipMark(false, string.Empty, Color.white, Color.white);
						break;
				}

				m_BarList.Add(rowBar);
			}
		}
		m_BarGrid.Reposition();

		// 操作対象オブジェクト再設定
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.AddRange(GetFocusObjList());
		focusObjList.AddRange(m_EvolutionReward.GetFocusObjList());
		m_FocusCom.SetParts(focusObjList, false);
	}

	/// <summary>
	/// バー削除
	/// </summary>
	void DeleteBar()
    {
        if (m_BarList != null)
        {
            for (int i = 0; i < m_BarList.Count; ++i)
            {
                // DestroyImmediate removes the old rows at once rather than at the end of the
                // frame. This keeps them from being counted by the grid Reposition that runs in
                // the same call.
                DestroyImmediate(m_BarList[i].gameObject);
            }
            m_BarList.Clear();
        }
    }

	// 選択肢を押した時
	void SelectExec(InventoryListResponsePacket.Bag bag)
	{
		// 自ウインドウ非表示
		CommonUtilBase.SetActiveRecursively(m_EvolutionReward.gameObject, false);
		CommonUtilBase.SetActiveRecursively(gameObject, false);

		// アイテム数データ作成
		EvolutionItemCountWindow.Create((res)=>
        {
			// 非表示を戻す
			CommonUtilBase.SetActiveRecursively(m_EvolutionReward.gameObject, true);
			CommonUtilBase.SetActiveRecursively(gameObject, true);

			// ヘルプボタン設定
			if (m_helpBookElement == null)
			{
				// 有効な情報でなければボタンを非アクティブ
				m_helpBookButton.SetActive(false);
			}


			// 結果によって、アイテム一覧を更新しなおす
			switch (res)
			{
				case GameConstants.WindowResult.YES:
					// StartCoroutine runs Init only up to its first yield. infoUpdate is therefore
					// called before the refetch has finished.
					StartCoroutine(Init());
					m_EvolutionReward.infoUpdate();
					break;
			}
		},
		bag,
		EvolutionItemCountWindow.Type.Destroy);


	}

	/// <summary>
	/// ページ切り替え
	/// </summary>
	void PageUpdate(int in_page)
	{
        // ページ数が少ない場合は実行しない
        if (m_PageMax <= 1) { return; }

        // バネポジションオブジェクトがnullならば取得する
        if (m_SpringPos == null)
        {
            m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
        }

        // バネポジションOFF
        if (m_SpringPos != null)
        {
            // Turning off the spring keeps a running spring from pulling the panel away from the
            // reset position set below.
            m_SpringPos.enabled = false;
        }

        int num = in_page;      // オーバー判定用に別に保存しておく
        if (num < 1) { num = m_PageMax; }
        else if (num > m_PageMax) { num = 1; }
        m_NumPage = num;

        DraggablePanelReset();
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);               // 作成
	}
    
	/// <summary>
	/// ページ切り替えラベルの更新
	/// </summary>
	void PageLabelUpdate()
	{
		// The PAGE text is followed by current/max, and the input field is kept in sync with the
		// current page.
		m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.PAGE) + m_NumPage + "/" + m_PageMax;
		m_PageInput.text = m_NumPage.ToString();
	}

    /// <summary>
    /// ドラッグパネルが1ページ目になるように座標を移動させる
    /// </summary>
    public void DraggablePanelReset()
    {
        m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;            // 表示位置修正
        m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;              // 表示領域修正
    }

    /// <summary>
    /// カテゴリーボタン作成
    /// </summary>
    public void CategoryBarCreate()
    {
        GameObject preCategoryBar = (GameObject)Resources.Load("ui/ItemBag/CategoryBar");
        for (int i = 0; i < m_CategoryBarArray.Length; ++i)
        {
            m_CategoryBarArray[i] = CommonApiBase.CreatePreUI(preCategoryBar, m_CategoryGrid.transform).GetComponent<CategoryBar>();
            m_CategoryBarArray[i].CategoryNo = i;
            m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
            m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
            m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
            m_CategoryBarArray[i].transform.localScale = Vector3.one;
            m_CategoryBarArray[i].eventReceiver = gameObject;
            m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
        }
        m_CategoryGrid.Reposition();
		m_CatFocusCom.SetParts(GetCatFocusObjList(), true);
    }

    /// <summary>
    /// カテゴリーボタン選択時に呼ばれるメソッド
    /// </summary>
    void CategorySort(CategoryBar bar)
    {
        m_CategoryButtonLabel.text = bar.CategoryName;
		m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;

		CategoryOpen();

        // バネポジションオブジェクトがnullならば取得する
        if (m_SpringPos == null)
        {
            m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
        }

        // バネポジションOFF
        if (m_SpringPos != null)
        {
            m_SpringPos.enabled = false;
        }
        //　UIドラッグパネルを初期化する
        DraggablePanelReset();
        m_NumPage = 1;
        CreateExec(m_ItemInfoList[(int)m_CategoryIndex]);               // 作成
    }

    /// <summary>
    /// カテゴリータグの表示切り替え
    /// </summary>
    public void CategoryOpen()
    {
        CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject, true);
        m_TweenScale.Toggle();

        // ColliderをTweenEnd後に切り替えたかったが、おかしな挙動になったため、以下でColliderで代替する
        if (!m_FullCollider.enabled)
        {
            m_FullCollider.enabled = true;
        }
        else
        {
            m_FullCollider.enabled = false;
        }

		// focus対象の切り替え
		m_CatFocusCom.enabled = m_FullCollider.enabled;
    }

    /// <summary>
    /// カテゴリータグ TweenEnd時
    /// </summary>
    public void CategotyTweenEnd()
    {
        // ColliderをTweenEnd後に切り替えたかったが、おかしな挙動になったため、以下でColliderで代替する
        if (!m_FullCollider.enabled)
        {
            foreach (var category in m_CategoryBarArray)
            {
                CommonUtilBase.SetActiveRecursively(category.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Routes clicks by the child object's name. Names that are not listed are ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            // 戻るボタン
            case "CloseButton":
                // The result callback fires before both windows are destroyed.
                m_Result(GameConstants.WindowResult.CANCEL);
                Destroy(m_EvolutionReward.gameObject);
                Destroy(gameObject);
                break;

            // カテゴリータグボタン
            case "CategoryButton":
                CategoryOpen();
                break;

            // ページ切り替えボタン
            case "LeftPageButton":
                PageUpdate(m_NumPage - 1);
                break;
            case "RightPageButton":
                PageUpdate(m_NumPage + 1);
                break;

            // フルコライダー
            case "Collider":
                CategoryOpen();
                break;

            // ヘルプ(？)表示ボタン
            case "HelpBookButton":
                OnClickHelpBook();
                break;

            default:
                break;
        }
    }

    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "PageInput")
        {
            // The typed text is converted to a page clamped to 1..m_PageMax. PageUpdate then
            // rebuilds, but only when there is more than one page.
            m_NumPage = CommonUtilBase.StringToInt(1, m_PageMax, m_PageInput.text);
            m_PageInput.text = m_NumPage.ToString();
            PageUpdate(m_NumPage);
        }
    }

    public override void OnBackKey()
    {
        m_Result(GameConstants.WindowResult.CANCEL);
        Destroy(m_EvolutionReward.gameObject);
        Destroy(gameObject);
    }

	/// <summary>
	/// Like closing, but reports DONE instead of CANCEL.
	/// </summary>
	public void DestroyObj()
	{
		m_Result(GameConstants.WindowResult.DONE);
		Destroy(m_EvolutionReward.gameObject);
		Destroy(gameObject);
	}

    // ヘルプ表示
    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null) { return; }
        // 自分自身を非表示にしておく
        m_EvolutionReward.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // ヘルプ表示
        HelpContentExec hce = HelpContentExec.Create((res) =>
        {
            // 自分自身を表示する
            m_EvolutionReward.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    /// <summary>
    /// 操作対象フォーカスを設定
    /// </summary>
    void SetFocus()
    {
        List<GameObject> allFocusObjList = new List<GameObject>();
        allFocusObjList.AddRange(GetFocusObjList());
        allFocusObjList.AddRange(m_EvolutionReward.GetFocusObjList());

        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(allFocusObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        m_FocusCom.onSubmitKeyAction = (obj) =>
        {
            if (obj != null && obj.name == "CategoryButton")
            {
				m_CatFocusCom.enabled = true;
            }
        };

		// At Awake time the category bars do not exist yet, so this list is empty.
		// CategoryBarCreate supplies the bars later.
		m_CatFocusCom = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_CatFocusCom.onSubmitKeyAction = (obj) =>
		{
			if (obj != null)
			{
				m_CatFocusCom.enabled = false;
			}
		};
		m_CatFocusCom.enabled = false;
	}

	/// <summary>
	/// Order: category button, page rows, left page button, page input, right page button, then the
	/// close button (the parent of its label). Children are looked up by name, so those names must
	/// exist under this transform.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();

		list.Add(transform.Find("CategoryButton").gameObject);

		foreach (var bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}

		list.Add(transform.Find("LeftPageButton").gameObject);
		list.Add(m_PageInput.gameObject);
		list.Add(transform.Find("RightPageButton").gameObject);

		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return list;
	}

	List<GameObject> GetCatFocusObjList()
	{
		var list = new List<GameObject>();

		foreach (var bar in m_CategoryBarArray)
		{
			// Entries stay null until CategoryBarCreate fills the array, so nulls are skipped.
			if(bar != null)
				list.Add(bar.gameObject);
		}

		return list;
	}
}
