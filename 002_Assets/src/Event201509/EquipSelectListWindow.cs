using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class EquipSelectListWindow : UiPanelControl
{
	/// <summary>
	/// Controller that supplies the item lists (EquipItemDic), the per-item upgrade data (Mane) and
	/// the tutorial state. It must be assigned before Initialize, CreateItemList, Sort or any bar
	/// refresh runs, because they all dereference it.
	/// </summary>
	private EquipSetPartsController ctrl;
	public EquipSetPartsController Ctrl { set { ctrl = value; } }

	[SerializeField]
	UILabel labelTitle;


	[SerializeField]
	PullDownListButton pullDownButton;

	[SerializeField]
	ScrollBarPanelInfo scrollBarPanel;

	[SerializeField]
	UnityEngine.GameObject _recommendButton;
	public UnityEngine.GameObject recommendButton
	{
		get { return _recommendButton; }
	}
	[SerializeField]
	UILabel _recommendButtonLabel;
	UILabel recommendButtonLabel
	{
		get { return _recommendButtonLabel; }
	}

	/// <summary>
	/// Defaults to an empty lambda so the click handler can invoke it without a null check.
	/// </summary>
	public System.Action OnRecommendClick = () => {};

	/// <summary>
	/// Pool of visible bars that are reused while scrolling. The bar at position i in list shows
	/// dispItemList[topIndex + i], not a fixed item.
	/// </summary>
	ScrollBarList<ItemBarBase> equipBarList;
	/// <summary>
	/// Private copy of the slot's items in the current sort order. Bars index into this list, so
	/// sorting it reorders the display without touching the controller's dictionary.
	/// </summary>
	List<InventoryListResponsePacket.Bag> dispItemList;
	public UnityEngine.GameObject TopObject
	{
		get
		{
			// Returns null when no bars exist, so callers must check before using the result.
			if(equipBarList.listCount <= 0){return null;}
			return equipBarList.list[0].gameObject;
		}
	}

	public System.Action<ItemBarBase, EquipListResponsePacket.EquipParts> OnEquipBar = (bar, parts) => {};

	public ScrollBarList<ItemBarBase> barlist
	{
		get
		{
			return equipBarList;
		}
	}
	
	/// <summary>
	/// Stays at the long default 0 until the first real bar is clicked.
	/// </summary>
	long selectUid;
	public long selectUniqueID
	{
		get
		{
			return selectUid;
		}
	}

	/// <summary>
	/// Equipment slot being shown. It is the key into ctrl.EquipItemDic and, cast to int, the index
	/// into inEquipItemList for the equipped mark.
	/// </summary>
	EquipListResponsePacket.EquipParts currentDispKind;

	/// <summary>
	/// Pull-down entries pairing display text with a sort constant; the order of the Add calls in
	/// Awake is the order the menu shows.
	/// </summary>
	List<Category> categoryList;
	/// <summary>
	/// Values are the cases of the switch in Sort. A value with no case leaves the order unchanged,
	/// but Sort still refreshes the bars.
	/// </summary>
	const int UPDATE_SORT = 0; // 最近入手順.
	const int KIND_SORT = 1; // 種類別
	const int RARE_DESC_SORT = 2; // レア昇順.
	const int RARE_ASC_SORT = 3; // レア降順.
	const int LV_DESC_SORT = 4; // レベル昇順
	const int LV_ASC_SORT = 5; // レベル降順

	//ソート分類用の構造体
	private struct Category
	{
		public Category(string str, int kind)
		{
			this.str = str;
			this.kind = kind;
		}
		public string str;
		public int kind;
	};

	/// <summary>
	/// Starts at UPDATE_SORT. Because Sort stores every choice here, reloading through
	/// SetDispEquipKind or CreateItemList keeps the user's last sort.
	/// </summary>
	int currentCategory=0;

	protected override void Awake()
	{
		base.Awake();
		equipBarList = new ScrollBarList<ItemBarBase>();
		categoryList = new List<Category>();

		equipBarList.Initialize(scrollBarPanel);
		scrollBarPanel.BarScrollFunc = UpdateScroll;
		equipBarList.BarClickFunc = ClickEquipBar;
		labelTitle.text = StringTable.GetStringTable(1359);
		recommendButtonLabel.text = StringTable.GetStringTable(5896);
		categoryList.Add(new Category(StringTable.GetStringTable(4690), UPDATE_SORT));
		categoryList.Add(new Category(StringTable.GetStringTable(4691), KIND_SORT));
		categoryList.Add(new Category(StringTable.GetStringTable(4694), RARE_DESC_SORT));
		categoryList.Add(new Category(StringTable.GetStringTable(4695), RARE_ASC_SORT));
		categoryList.Add(new Category(StringTable.GetStringTable(4696), LV_DESC_SORT));
		categoryList.Add(new Category(StringTable.GetStringTable(4697), LV_ASC_SORT));

		//「おすすめ」機能を封印していたら無効化
		ConstElement ele = GlobalResources.instance.constData.Find("RecommendEquipSetStop");
		// Only an existing entry whose first value is exactly "1" hides the button. A missing
		// entry leaves the button active and wires its click.
		bool result = (ele != null) ? ele.value[0] == "1" : false;
		if(result)
		{
			recommendButton.gameObject.SetActive(false);
		}
		else
		{
			// The lambda reads the OnRecommendClick field at click time, so a handler assigned
			// after Awake still takes effect.
			recommendButton.AddComponent<UiDelegateComponent>().OnClickEvent += () =>
			{
				OnRecommendClick();
			};
		}
	}

	/// <summary>
	/// CreateItemList finishes in one step (yield break), so the list is built before the pull-down
	/// is set up. The guide finger is considered only when Awake did not hide the recommend button.
	/// </summary>
	public IEnumerator Initialize()
	{
		yield return CreateItemList();
		InitializeCategory();

		if(recommendButton.gameObject.activeSelf)
		{
			CreateTutorialGuideFinger(ctrl.tutorialState);
		}
	}

	private void InitializeCategory()
	{
		List<string> strList = new List<string>();
		foreach(var element in categoryList)
		{
			strList.Add(element.str);
		}

		pullDownButton.Init(strList, (str) =>
		{
			// The chosen text is matched back to its entry by exact string comparison, and the
			// first match wins. The text must come from categoryList, because FindIndex returns -1
			// for any other string.
			Sort(categoryList[categoryList.FindIndex(it => it.str.CompareTo(str) == 0)].kind);
		});
	}

	public void SetDispEquipKind(EquipListResponsePacket.EquipParts kind, List<InventoryListResponsePacket.Bag> list)
	{
		currentDispKind = kind;
		// Copied so that sorting never reorders the caller's list. With UPDATE_SORT, however, Sort
		// below replaces this copy with ctrl.EquipItemDic[kind].
		dispItemList = new List<InventoryListResponsePacket.Bag>(list);
		if(dispItemList.Count <= 0)
		{
			// With no items, every bar is removed and a single placeholder bar carries the
			// message. UpdateScroll returns early on an empty list, so the placeholder is not
			// overwritten.
			equipBarList.AllBarDestroy();
			var bar = equipBarList.CreateAddBar(ItemBarBase.ResPath);
			bar.NotExistItem(StringTable.GetStringTable(362));
		}
		else
		{
			// Bar initialisation is a no-op; the content is filled afterwards by Sort and
			// UpdateScroll.
			equipBarList.CreateAndSetBar(
				(bar, i) => { /* 初期化は何もない */ },
				dispItemList.Count,
				ItemBarBase.ResPath // リソースパスを基準に分類した bar リストを用意しています。
									// 複数の種類のリソースを持った bar リストが必要な場合、
									// 引数をさらに並べてください。
			);
			Sort(currentCategory);
		}
		// Scrolls back to the top, then fills the bars from the panel's top index.
		equipBarList.ScrollReset();
		UpdateScroll(scrollBarPanel.BarRoot.topIndex);
	}

	public IEnumerator CreateItemList()
	{
		// Zero on the first call, so the bar space is always sized when the first list is
		// non-empty.
		int prevItemCount = (dispItemList != null) ? dispItemList.Count : 0;
		
		dispItemList = new List<InventoryListResponsePacket.Bag>(ctrl.EquipItemDic[currentDispKind]);

		if(prevItemCount != dispItemList.Count)
		{
			// Bar space is resized only when the item count changed since the last load.
			equipBarList.SetBarSpaceSize(ItemBarBase.ResPath, dispItemList.Count);
		}

		// Applied before the bars are rebuilt so the new bars show items in the kept sort order.
		Sort(currentCategory);

		equipBarList.CreateAndSetBar(
			(bar, i) => { /* 初期化は何もない */ },
			dispItemList.Count,
			ItemBarBase.ResPath // リソースパスを基準に分類した bar リストを用意しています。
								// 複数の種類のリソースを持った bar リストが必要な場合、
								// 引数をさらに並べてください。
		);

		UpdateScroll(scrollBarPanel.BarRoot.topIndex);

		yield break;
	}

	public void UpdateBagItemInfo(InventoryListResponsePacket.Bag bagItem)
	{
		// Matched by unique number, not by index, because the sort may have moved the item.
		int updateIndex = dispItemList.FindIndex(_bag => _bag.itemUniqueNo == bagItem.itemUniqueNo);
		if(updateIndex < 0){return;}
		dispItemList[updateIndex] = bagItem;
		ItemBarBase bar = equipBarList.Find(_bar => _bar.ItemInfo.itemUniqueNo == bagItem.itemUniqueNo);
		// A null bar means the item is scrolled out of view. The data is still updated and appears
		// on the next scroll refresh.
		if(bar == null){return;}
		BarUpdate(bar, updateIndex);
	}

	void Sort(int category)
	{
		// Stored first so that later reloads reapply the same category.
		currentCategory = category;
		CompactDictionary<long, ItemInfoWeaponResponsePacket> weaponInfo = ctrl.Mane.WeaponUniqueInfoDic;
		CompactDictionary<long, ItemInfoClothingResponsePacket> clothInfo = ctrl.Mane.ClothUniqueInfoDic;

		switch (category)
		{
			case UPDATE_SORT: // 最近入手順
				// Restores acquisition order by copying the dictionary's list again instead of
				// sorting.
				dispItemList = new List<InventoryListResponsePacket.Bag>(ctrl.EquipItemDic[currentDispKind]);
				break;
			case KIND_SORT: // 種類別
				// Orders by itemsubKind ascending, then by jpName. Example: sub-kind 1 "Z" comes
				// before sub-kind 2 "A"; two items of sub-kind 1 are then ordered by name.
				dispItemList.Sort((a,b) =>
					{
	                    int isSort = a.itemElement.itemsubKind.CompareTo(b.itemElement.itemsubKind);
	                    if (isSort == 0)
	                        isSort = a.itemElement.jpName.CompareTo(b.itemElement.jpName);

	                    return isSort;
					}
				);
				break;
			case RARE_DESC_SORT: // レア昇順
				// Orders by itemLv from low to high, with jpName breaking ties.
				dispItemList.Sort((a,b) =>
				    {
	                    int isSort = a.itemElement.itemLv.CompareTo(b.itemElement.itemLv);
	                    if (isSort == 0)
	                        isSort = a.itemElement.jpName.CompareTo(b.itemElement.jpName);

	                    return isSort;
				    }
				);
				break;

			case RARE_ASC_SORT: // レア降順
				dispItemList.Sort((a,b) =>
				    {
	                    // b is compared to a, so itemLv runs from high to low while the jpName
	                    // tie-break stays ascending.
	                    int isSort = b.itemElement.itemLv.CompareTo(a.itemElement.itemLv);
	                    if (isSort == 0)
	                        isSort = a.itemElement.jpName.CompareTo(b.itemElement.jpName);

	                    return isSort;
				    }
				);
				break;

			case LV_DESC_SORT: // レベル昇順
				// Orders by upgrade count from low to high. The count is looked up in ctrl.Mane on
				// every comparison.
				dispItemList.Sort((a,b) =>
				    {
	                    int isSort = 0;
						int aLv = GetUpgradeCount(a.itemElement, a.itemUniqueNo);
						int bLv = GetUpgradeCount(b.itemElement, b.itemUniqueNo);
	                    isSort = aLv.CompareTo(bLv);
	                    if (isSort == 0)
	                        isSort = a.itemElement.jpName.CompareTo(b.itemElement.jpName);

	                    return isSort;
				    }
				);
				break;

			case LV_ASC_SORT: // レベル降順
				dispItemList.Sort((a,b) =>
				    {
	                    int isSort = 0;
						int aLv = GetUpgradeCount(a.itemElement, a.itemUniqueNo);
						int bLv = GetUpgradeCount(b.itemElement, b.itemUniqueNo);
	                    // Reversed comparison gives upgrade count from high to low, with names
	                    // still ascending on ties.
	                    isSort = bLv.CompareTo(aLv);
	                    if (isSort == 0)
	                        isSort = a.itemElement.jpName.CompareTo(b.itemElement.jpName);

	                    return isSort;
				    }
				);
				break;
		}

		// Re-fills the visible bars so they show the new order at the current scroll position.
		UpdateScroll(equipBarList.topIndex);
	}

	/// <summary>
	/// Weapons read WeaponUniqueInfoDic and every other item reads ClothUniqueInfoDic, so the uid
	/// must be present in the matching dictionary.
	/// </summary>
	int GetUpgradeCount(ItemElement itemEle, long itemUid)
	{
		if(itemEle.isWeapon)
		{
			return ctrl.Mane.WeaponUniqueInfoDic[itemUid].inUpgradeCount;
		}
		else
		{
			return ctrl.Mane.ClothUniqueInfoDic[itemUid].inUpgradeCount;
		}
	}

	/// <summary>
	/// Bar i receives dispItemList[startIndex + i]. Example: topIndex 5 with 4 bars fills items 5
	/// to 8. An empty list returns at once, which keeps the placeholder bar intact.
	/// </summary>
	void UpdateScroll(int startIndex)
	{
		if(dispItemList.Count <= 0)
		{
			return;
		}
		for(int i = 0; i < equipBarList.list.Count; ++i)
		{
			BarUpdate(equipBarList.list[i], startIndex);
			++startIndex;
		}
	}

	void BarUpdate(ItemBarBase bar, int dispItemIndex)
	{
		// Puts the reused bar back into normal mode before new data is written into it.
		bar.NormalMode();
		var bagItem = dispItemList[dispItemIndex];
		bar.SetItem(bagItem);

		// The element is looked up from global item data by itemNo to decide which extra info the
		// bar gets.
		ItemElement itemEle = GlobalResources.instance.itemData.find(bagItem.itemNo);
		
		if(itemEle.isWeapon)
		{
			bar.SetWeaponUniqueInfo(bagItem, ctrl.Mane.WeaponUniqueInfoDic[bagItem.itemUniqueNo]);
		}
		else if(itemEle.isArmor && !itemEle.isAccessory && !itemEle.isJewel)
		{
			// Only armor that is neither an accessory nor a jewel gets cloth info; other
			// non-weapons show just the base item.
			bar.SetClothUniqueInfo(bagItem, ctrl.Mane.ClothUniqueInfoDic[bagItem.itemUniqueNo]);
		}
		else
		{
			// 処置をしない
		}

		// The mark is on only when this item's uid equals the uid equipped in the current slot, so
		// at most one listed bar matches per slot value.
		bar.Emark.enabled = (ctrl.Mane.EquipListRes.inEquipItemList[(int)currentDispKind] == bagItem.itemUniqueNo);
	}

	void ClickEquipBar(UnityEngine.GameObject component)
	{
		var bar = component.GetComponent<ItemBarBase>();
		// The "no item" placeholder bar ignores clicks.
		if(bar.IsNoneBar)
		{
			return;
		}
		// Recorded before the callback so the handler can read selectUniqueID.
		selectUid = bar.ItemInfo.itemUniqueNo;
		OnEquipBar(bar, currentDispKind);
	}
	
	public List<UnityEngine.GameObject> GetFocusObjList()
	{
		// Focus order is the pull-down objects first, then the bars; the list returned by the
		// pull-down is extended in place.
		var list = pullDownButton.GetFocusObjList();
		list.AddRange(equipBarList.GetFocusList());
		return list;
	}

	private void CreateTutorialGuideFinger(EquipSetPartsController.TUTORIAL_STATE state)
	{
		// The finger shows only in the RECOMMEND state. It is created once, then re-shown or
		// hidden on later calls.
		if(state == EquipSetPartsController.TUTORIAL_STATE.RECOMMEND)
		{
			if(guideFingerObj)
			{
				guideFingerObj.SetActive(true);
			}
			else
			{
				guideFingerObj = TutorialGuideCreate.CreateTapGuide(new Vector3(120F, -48F, -100F), 1f, 0.8f, 0, null, recommendButton);
				// Parented to this window so the finger moves and is destroyed with it.
				guideFingerObj.transform.parent = this.transform;
			}
		}
		else
		{
			if(guideFingerObj)
			{
				guideFingerObj.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Null until the first RECOMMEND state creates it.
	/// </summary>
	private UnityEngine.GameObject guideFingerObj;
}



//Event201509 用

public class RestTime
{
    /// <summary>
    /// Absolute deadline on the local clock. Before any SetRestTime call it holds DateTime's
    /// default, which lies in the past, so rest_time reads zero.
    /// </summary>
    private System.DateTime m_finish_time;
    
    public RestTime()
    {
    }
    
    public System.TimeSpan rest_time
    {
        get
        {
            // Example: with a deadline 10 s ahead and 3 s elapsed, this yields 7 s. After 12 s the
            // value is negative and is clamped to zero below.
            System.TimeSpan remaining_time = m_finish_time - System.DateTime.Now;
            if (remaining_time.TotalSeconds < 0.0) {
                remaining_time = new System.TimeSpan(0, 0, 0);
            }
            return remaining_time;
        }
    }
    
    /// <summary>
    /// 終了までの時間を設定する
    /// </summary>
    /// <param name="rest_time">終了までの時間</param>
    public void SetRestTime(System.TimeSpan rest_time)
    {
        // Converts the relative duration into a local deadline measured from this moment.
        m_finish_time = System.DateTime.Now + rest_time;
    }
    
    /// <summary>
    /// 終了するまでの時間を設定する
    /// </summary>
    /// <param name="finish_time">終了日時</param>
    /// <param name="now_time">現在日時</param>
    public void SetRestTime(System.DateTime finish_time, System.DateTime now_time)
    {
        // タイマーの精度を確保するため、現在のクライアント時刻で計算する
        m_finish_time = System.DateTime.Now + (finish_time - now_time);
    }
}
namespace Event201509 {
    
    
    /// <summary>
    /// 大会用イベントシーンのコントローラ
    /// </summary>
    public class EventController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Created in Awake and destroyed in OnDestroy. Async callbacks test it because they can
        /// arrive after destruction.
        /// </summary>
        private TimerUI m_timer;
        
        // Photon であるとき、Start はクエストシーンがロードされた後、あるいはマッチング完了後
        // なので、マッチング完了を待つ間に表示されるべきイベントタイマーは時刻を持たない
        private RestTime m_update_rest_time = new RestTime();
        
        /// <summary>
        /// Local deadline for the game start, computed from server time in Start.
        /// </summary>
        private RestTime m_timer_not_enabled_time = new RestTime();
        
        /// <summary>
        /// Interval between score polls made in Update.
        /// </summary>
        private System.TimeSpan m_interval = new System.TimeSpan(0, 0, 10);
        
        public EventController()
        {
        }
        
        public static EventController Create()
        {
            UnityEngine.GameObject obj = new UnityEngine.GameObject("Event201509Controller");
            // AddComponent runs Awake at once, so the TimerUI exists as soon as Create returns.
            return obj.AddComponent<EventController>();
        }
    
        void Awake()
        {
            // Registers as the global event controller, shows the PvP panel and creates the timer
            // UI.
            GameSystem.inst.battleRoyaleEventController = this;
            UIManager.pvpPanelActive = true;
            m_timer = TimerUI.Create();
        }
    
        IEnumerator Start()
        {
            if (m_timer)
            {
                // The timer button hides the main UI and shows a connecting dialog while results
                // are fetched. It removes the dialog and opens the result window when the response
                // arrives.
                m_timer.button_command.AddListener(new UnityEngine.Events.UnityAction(
                    () =>
                    {
                        UIManager.MainUIVisible = false;
                        CommonUtilBase.CreateConnectDialog();
                        CommonApi.Event201509GetResultStart(
                            (Event201509GetResultResponse response) =>
                            {
                                CommonUtilBase.DeleteConnectDialog();
                                new ResultWindowDirector().CreateWindow(new ResultWindowBuilderInEvent201509GetResultResponse(response));
                            });
                    }));
            }
            
            // TimerUI に開催期間を設定する
            yield return CommonApi.GetServerTime(
                (System.DateTime now_time) =>
                {
                    const string date_format = "yyyy/MM/dd HH:mm:ss";
                    ConstElement c = GlobalResources.instance.constData.Find("Event201512.GameStartTime");
                    if (c != null)
                    {
                        System.DateTime game_start_date;
                        // The constant's first value must match the format exactly under the
                        // invariant culture.
                        if (!System.DateTime.TryParseExact(c.value[0], date_format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out game_start_date))
                        {
                        }
                        // The server-relative gap is applied to the local clock by RestTime, so
                        // any difference between the device clock and the server clock is
                        // cancelled out.
                        m_timer_not_enabled_time.SetRestTime(game_start_date, now_time);
                    }
                }
            );
                    
            // TimerUI に時間情報を設定する
            CommonApi.Event201509GetScoreStart(
                (Event201509GetScoreResponse score) =>
                {
                    // シーン遷移中に呼ばれてしまう猫パンチ
                    if (!m_timer)
                    {
                        return;
                    }
                    
                    m_timer.SetRanking(score.info.kill_cnt, score.info.rank);
                    m_timer.SetRemainingAmount(score.info.rest_player_num);
                    
                    // スタート前ならスタート時刻に合わせる、スタート後なら次フェーズの開始時刻に合わせる
                    if (score.StartRestTime.TotalSeconds > 0.0)
                    {
                        m_timer.SetRestTime(score.StartRestTime);
                    }
                    else
                    {
                        m_timer.SetRestTime(score.NextPhaseRestTime);
                    }
                    
                    m_timer.SetLoseString(score.info.now_phase);
                });
        }
        
        void Update()
        {
            // m_update_rest_time is never set before the first frame, so the first Update polls
            // right away in addition to Start's request. After that it polls every 10 s.
            if (m_update_rest_time.rest_time.TotalSeconds <= 0.0)
            {
                // TimerUI シーン遷移中に大会ページの OK を押すと走る猫パンチ
                // Start と同じ
                CommonApi.Event201509GetScoreStart(
                    (Event201509GetScoreResponse score) =>
                    {
                        if (!m_timer)
                        {
                            return;
                        }
                        m_timer.SetRanking(score.info.kill_cnt, score.info.rank);
                        m_timer.SetRemainingAmount(score.info.rest_player_num);
                        
                        // スタート前ならスタート時刻に合わせる、スタート後なら次フェーズの開始時刻に合わせる
                        if (score.StartRestTime.TotalSeconds > 0.0)
                        {
                            m_timer.SetRestTime(score.StartRestTime);
                        }
                        else
                        {
                            m_timer.SetRestTime(score.NextPhaseRestTime);
                        }
                        m_timer.SetLoseString(score.info.now_phase);
                    });
                // The deadline is reset when the request is sent, not when it returns, so polls
                // stay 10 s apart even if a response is slow.
                m_update_rest_time.SetRestTime(m_interval);
            }
        }
        
        void OnDestroy()
        {
            if (m_timer)
            {
                // The TimerUI is destroyed with the controller; the check skips this when it is
                // already gone.
                Destroy(m_timer.gameObject);
            }
        }
        
        /// <summary>
        /// スタート時のアニメーションを表示する
        /// </summary>
        public void CreateStartEffect()
        {
            // 1 秒で 0 から 1 まで増加する
            UnityEngine.GameObject countdown = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_start", UGUI.CanvasManager.Layer.Notify);
            // The effect object is destroyed after one second.
            Destroy(countdown, 1.0f);
        }
        
        /// <summary>
        /// フィナーレ時のアニメーションを表示する
        /// </summary>
        public void CreateFinishEffect()
        {
            // 1 秒で 0 から 1 まで増加する
            UnityEngine.GameObject countdown = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_finish", UGUI.CanvasManager.Layer.Notify);
            // Destroyed after one second, like the start effect.
            Destroy(countdown, 1.0f);
        }
    }
}
