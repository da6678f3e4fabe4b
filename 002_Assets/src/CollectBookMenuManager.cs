/*
 * Runs the collection-book screen as a single MonoBehaviour that is instantiated from a prefab by
 * one of three static entry points. On Init it loads the viewed character's registered items from
 * the server into m_AssortItemDic and m_RegistCompItemNoList. For the local player it then builds
 * m_MyBagRegistItemList, which is the bag minus any excluded items. Depending on those lists it
 * runs a first-time tutorial, shows a notice and closes, or builds four sub-menus, of which only
 * the one held in m_NowWindow is visible. Each registration passes through item selection,
 * confirmation, a valuable-item check, the analyze API and AnalysisResult, which reloads the
 * lists, shows unlock notices and claims bonus achievements. Close restores whatever UI was hidden
 * on entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectBookMenuManager : MonoBehaviour
{
	/// <summary>
	/// Compared with TotalCompItemNum, the count of items at 100% analysis, in AnalysisResult. The
	/// unlock notice appears once, guarded by a PlayerPrefs flag.
	/// </summary>
	private const int BOOKMARK_OPEN_NUM = 10;   //トータルがn体以上で図鑑メニュー開放
	private const int SEARCH_OPEN_NUM = 20;		//トータルn体以上で検索メニュー開放
	/// <summary>
	/// Colour markup placed before highlighted text; every use closes the span with [FFFFFF].
	/// </summary>
	private const string YELLOW_COLOR = "[FFFF00]";

	/// <summary>
	/// Overwritten in Awake by the newest instance and cleared in Close and OnDestroy.
	/// </summary>
	private static CollectBookMenuManager inst;

	//オープンキャラ番号
	private int m_OpenCharaNo;

	//登録可能アイテム
	private List<InventoryListResponsePacket.Bag> m_MyBagRegistItemList;
	/// <summary>
	/// Every bag item returned by the last CreateMyBagItemList call, before any exclusions; it is
	/// cleared and refilled on each call.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_BagItemList;

	//登録済み
	//大項目名・サブアイテムカテゴリ
	private CompactDictionary<string, CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>> m_AssortItemDic;
	//登録済アイテム総数
	private List<int> m_RegistCompItemNoList;

	/// <summary>
	/// All four menus are instantiated together in CreateWindow and stay alive until Close or
	/// OnDestroy; the Change* methods only toggle which one is active.
	/// </summary>
	private CollectBookMainMenu m_MainMenu;
	private CollectBookCatSelectMenu m_CatSelectMenu;
	private CollectBookSearchMenu m_SearchMenu;
	private CollectBookRegistItemMenu m_RegistItemMenu;

	/// <summary>
	/// Stays null until CreateWindow finishes. ChangeRegistListMenu, BackFromRegistList and both
	/// registration tasks dereference it without a check, so they need CreateWindow to have run
	/// first.
	/// </summary>
	private GameObject m_NowWindow;

	//戻った時に表示するUI
	private GameObject m_PreUI;

	//UsePaperモード用
	//アイテム情報
	private ItemElement m_WhitePaperItemInfo;
	//このメニューの形態
	private bool m_IsPaperUseMode;

	public bool IsOwn
	{
		// Decides whether the player's bag is read and whether an empty book leads to the
		// tutorial; any other character's book just opens the menus.
		get { return this.OpenCharaNo == PlayerController.inst.playerStatus.charaNo; }
	}

	public bool IsHaveRegistItem
	{
		// True once CreateMyBagItemList has left at least one item after its exclusions; always
		// false for another character's book, whose bag is never read.
		get { return 0 != this.m_MyBagRegistItemList.Count; }
	}

	public static CollectBookMenuManager Inst { get { return (inst); } }

	public int OpenCharaNo { get { return this.m_OpenCharaNo; } set { m_OpenCharaNo = value; } }
	public List<InventoryListResponsePacket.Bag> MyBagRegistItemList { get { return this.m_MyBagRegistItemList; } }
	public CompactDictionary<string, CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>> AssortItemDic { get { return this.m_AssortItemDic; } }
	public ItemElement WhitePaperItemInfo { get { return this.m_WhitePaperItemInfo; } }
	/// <summary>
	/// Counts only items whose analysis rate was 100 or more in the last CreateRegistItemList,
	/// including items that have no master-data entry and so are not filed in m_AssortItemDic.
	/// </summary>
	public int TotalCompItemNum { get { return this.m_RegistCompItemNoList.Count; } }

	/// <summary>
	/// Read by CreateRegistItemList when it files server results: in this mode only fully analysed
	/// items are added to m_AssortItemDic.
	/// </summary>
	public bool IsUsePaperMode { get { return this.m_IsPaperUseMode; } set { this.m_IsPaperUseMode = value; } }

	//通常時：図鑑起動
	public static CollectBookMenuManager Create(int charaNo, GameObject preUI)
	{
		// Init starts the loading coroutine. The previous UI is moved 3000 units left and
		// deactivated, and Close reverses both steps.
		CollectBookMenuManager c = ((GameObject)Instantiate(Resources.Load("ui/CollectBook/CollectBookMenuManager"))).GetComponent<CollectBookMenuManager>();
		c.Init(charaNo, preUI);
		if (preUI != null)
		{
			Vector3 pos = preUI.transform.localPosition;
			pos.x -= 3000.0f;
			preUI.transform.localPosition = pos;
			preUI.SetActive(false);
		}
		return (c);
	}

	//ホワイトペーパー使用時
	public static CollectBookMenuManager CreateUseWhitePaper(int charaNo, GameObject preUI)
	{
		// Same as Create, except the previous UI is only moved, not deactivated. Close still
		// reactivates it and moves it back.
		CollectBookMenuManager c = ((GameObject)Instantiate(Resources.Load("ui/CollectBook/CollectBookMenuManager"))).GetComponent<CollectBookMenuManager>();
		c.Init(charaNo, preUI);
		c.IsUsePaperMode = true;
		if (preUI != null)
		{
			Vector3 pos = preUI.transform.localPosition;
			pos.x -= 3000.0f;
			preUI.transform.localPosition = pos;
		}
		return (c);
	}

	/// <summary>
	/// Shows the result window without calling Init, so m_PreUI stays null and the lists start
	/// empty until AnalysisResult reloads them. preUI must not be null, and it is moved back here
	/// rather than by Close.
	/// </summary>
	public static IEnumerator UsePaperResultTask(int itemNo, GameObject preUI)
	{
		Vector3 pos = preUI.transform.localPosition;
		pos.x -= 3000.0f;
		preUI.transform.localPosition = pos;
		CollectBookMenuManager manager = ((GameObject)Instantiate(Resources.Load("ui/CollectBook/CollectBookMenuManager"))).GetComponent<CollectBookMenuManager>();
		manager.OpenCharaNo = PlayerController.inst.playerStatus.charaNo;
		// Only itemNo is filled in; the unique number keeps its default, which is enough for the
		// result window.
		InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag() { itemNo = itemNo };
		UIManager.MainUIVisible = false;
		// Runs on GameSystem's host rather than on this object. preAnalysis -1 selects the
		// single-value message, and afterAnalysis 100 selects the completed text.
		yield return GameSystem.inst.StartCoroutine(manager.AnalysisResult(item, -1, 100));
		manager.Close();
		// Close ran with a null m_PreUI and therefore set the main UI visible; this hides it
		// again.
		UIManager.MainUIVisible = false;
		pos = preUI.transform.localPosition;
		pos.x += 3000.0f;
		preUI.transform.localPosition = pos;

		yield break;
	}

	/// <summary>
	/// Creates every collection up front so the properties and counts never see null before
	/// InitTask fills them.
	/// </summary>
	private void Awake()
	{
		UIManager.MainUIVisible = false;
		CollectBookMenuManager.inst = this;
		this.m_MyBagRegistItemList = new List<InventoryListResponsePacket.Bag>();
		this.m_AssortItemDic = new CompactDictionary<string, CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>>();
		this.m_BagItemList = new List<InventoryListResponsePacket.Bag>();
		this.m_RegistCompItemNoList = new List<int>();
		this.m_IsPaperUseMode = false;

		// If the constant is missing, item number 0 is passed to the item lookup.
		int itemNo = 0;
		ConstElement data = GlobalResources.instance.constData.Find(GameConstants.COLLECT_BOOK_WHITE_PAPER_ITEM_ID);
		if (data != null)
		{
			// int.Parse throws if the constant's first value is not an integer.
			itemNo = int.Parse(data.value[0]);
		}
		this.m_WhitePaperItemInfo = GlobalResources.instance.itemData.find(itemNo);
	}

	public void Init(int openCharaNo, GameObject preUI)
	{
		this.OpenCharaNo = openCharaNo;
		this.m_PreUI = preUI;

		// The coroutine belongs to this object, so when Close destroys the object any step still
		// in progress stops.
		this.StartCoroutine(this.InitTask());
	}

	private IEnumerator InitTask()
	{
		// Must run before CreateMyBagItemList, which excludes item numbers already listed in
		// m_RegistCompItemNoList.
		yield return this.CreateRegistItemList();
		if (this.IsOwn)
		{
			yield return this.CreateMyBagItemList();
		}

		//自分のメニューの場合
		if (this.IsOwn)
		{
			//登録済みアイテムがない場合
			if (this.GetRegistItemNum(string.Empty, string.Empty) == 0)
			{
				//登録できるアイテムがある場合
				if (this.IsHaveRegistItem)
				{
					yield return this.Tutorial();
				}
				//登録できるアイテムがない場合
				else
				{
					OKWindow okw = null;
					okw = OKWindow.Create();
					okw.SetModal();
					okw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_CAPTION), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_NO_MORE_ITEM));
					okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE));
					// The window deactivates itself when its button is pressed; this loop waits
					// for that, then the window is destroyed here.
					while (okw.gameObject.activeSelf)
					{
						yield return null;
					}
					Destroy(okw.gameObject);
					// Close destroys this object, which also ends this coroutine.
					this.Close();
				}
			}
			else
			{
				yield return this.CreateWindow();
			}
		}
		//NPC、他人の場合
		else
		{
			yield return this.CreateWindow();
		}
	}

	//チュートリアル
	private IEnumerator Tutorial()
	{
		OKWindow okw = null;
		okw = OKWindow.Create();
		okw.SetModal();
		okw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_TUTO_START), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_TUTO_INFO));
		okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES));
		while (okw.gameObject.activeSelf)
		{
			yield return null;
		}
		Destroy(okw.gameObject);

		bool isLoop = true;
		while (isLoop)
		{
			ItemSelectWithPreviewWindow wnd = ItemSelectWithPreviewWindow.Create();
			bool result = false;
			InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
			wnd.Init((bool isOK, InventoryListResponsePacket.Bag selectItem) =>
			{
				result = isOK;
				item = selectItem;
				// DestroyImmediate makes the wnd reference compare as false at once, releasing the
				// wait loop below.
				DestroyImmediate(wnd.gameObject);
			}, this.m_MyBagRegistItemList, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_DECISION), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES));
			wnd.MsgText = string.Format("{0}{1}[FFFFFF]", CollectBookMenuManager.YELLOW_COLOR, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YOU_ARE_REGISTRABLE));

			// Unity's bool conversion on a destroyed object is false, so this waits until the
			// callback has destroyed the window.
			while (wnd)
			{
				yield return null;
			}

			if (result == false)
			{
				this.Close();

				isLoop = false;
				yield break;
			}

			YesNoWindowWithItemBar ynw = null;

			// Always 0 here because nothing has been registered yet.
			int preAnalysis = 0;
			// The callback only records the answer; the loop below waits for the window itself to
			// be destroyed.
			ynw = YesNoWindowWithItemBar.Create((bool arg1) =>
			{
				result = arg1;
			});
			ynw.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS), string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_NOW), preAnalysis),
														string.Format("{0}\n\n{1}{2}[FFFFFF]", StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_COMFIRMATION), CollectBookMenuManager.YELLOW_COLOR, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YOU_ARE_REGISTRABLE)));
			ynw.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CANCEL));
			ynw.SetItemInfoForCollectBook(item);

			while (ynw)
			{
				yield return null;
			}

			if (result == false)
			{
				this.Close();

				isLoop = false;
				yield break;
			}

			bool isValuableOK = true;
			yield return this.CheckValuableItem(item, (bool res) => 
			{
				isValuableOK = res;
				return;
			});
			if (!isValuableOK)
			{
				this.Close();
				isLoop = false;
				yield break;
			}

			CommonUtilBase.CreateConnectDialog();
			CollectBookAnalyzeResponse.Info info = new CollectBookAnalyzeResponse.Info();
			yield return CommonApi.CollectBookAnalyze((CollectBookAnalyzeResponse.Info arg1) => { info = arg1; }, item.itemUniqueNo);
			CommonUtilBase.DeleteConnectDialog();

			if (info.api_result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// Since the previous rate is 0, the server's analyze_rate is passed directly as
				// the new rate.
				yield return this.AnalysisResult(item, 0, info.analyze_rate);

				okw = OKWindow.Create();
				okw.SetModal();
				okw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_COMPLETE_ANALYSIS));
				okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE));
				while (okw.gameObject.activeSelf)
				{
					yield return null;
				}
				Destroy(okw.gameObject);

				isLoop = false;

				CommonUtilBase.CreateConnectDialog();
				// AnalysisResult has already reloaded the registered list, so rebuilding now drops
				// newly completed item numbers from the registrable list.
				yield return this.CreateMyBagItemList();
				CommonUtilBase.DeleteConnectDialog();

				yield return this.CreateWindow();
			}
			else
			{
				okw = OKWindow.Create();
				okw.SetModal();
				okw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_CAPTION_EQUIP_ERR), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_API_ERR));
				okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE));
				while (okw.gameObject.activeSelf)
				{
					yield return null;
				}
				Destroy(okw.gameObject);
				isLoop = false;
				this.Close();
			}

			yield break;
		}
		yield break;
	}

	/// <summary>
	/// メインメニューのウィンドウを生成する
	/// </summary>
	private IEnumerator CreateWindow()
	{
		// The three secondary menus are hidden straight after creation. m_NowWindow is set only
		// after the main menu's Init completes.
		this.m_MainMenu = CollectBookMainMenu.Create();
		this.m_CatSelectMenu = CollectBookCatSelectMenu.Create();
		this.m_CatSelectMenu.gameObject.SetActive(false);
		this.m_SearchMenu = CollectBookSearchMenu.Create();
		this.m_SearchMenu.gameObject.SetActive(false);
		this.m_RegistItemMenu = CollectBookRegistItemMenu.Create();
		this.m_RegistItemMenu.gameObject.SetActive(false);

		yield return this.m_MainMenu.Init();

		this.m_NowWindow = this.m_MainMenu.gameObject;
	}

	/// <summary>
	/// 所持アイテム情報を作成
	/// </summary>
	public IEnumerator CreateMyBagItemList()
	{
		// Excludes items by unique number: equipped items, avatar items, items with no
		// collection-book master entry, and items whose item number is already at 100%. An item
		// can be added to the exclusion list more than once without effect. Depends on
		// m_RegistCompItemNoList being current.
		this.m_MyBagRegistItemList.Clear();
		this.m_BagItemList.Clear();

		//装備中ブーストアイテム取得
		EquipListResponsePacket equipList = null;
		yield return CommonUtil.GetEquipList((EquipListResponsePacket res) =>
		{
			equipList = res;
		});

		//自分の所持アイテム検索
		List<InventoryListResponsePacket.Bag> itemList = null;
		List<long> removeItemList = new List<long>();
		// Only the first list is used; the second callback argument is ignored.
		yield return CommonUtil.GetBagAndGarageItemList((List<InventoryListResponsePacket.Bag> list1, List<InventoryListResponsePacket.Bag> list2) =>
		{
			itemList = list1;
			this.m_BagItemList.AddRange(list1);
		}, false);

		//所持アイテムから以下を除外
		//装備中のブースト・アバター
		foreach (var item in equipList.inEquipItemList)
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				if (item == itemList[i].itemUniqueNo)
				{
					removeItemList.Add(itemList[i].itemUniqueNo);
					// Setting i to Count ends the inner scan after the first match, acting as a
					// break.
					i = itemList.Count;				//ループ抜け
				}
			}
		}
		foreach (var item in equipList.avatarItemList)
		{
			for (int i = 0; i < itemList.Count; i++)
			{
				if (item == itemList[i].itemUniqueNo)
				{
					removeItemList.Add(itemList[i].itemUniqueNo);
					i = itemList.Count;             //ループ抜け
				}
			}
		}
		//図鑑登録不可なアイテム
		for (int i = 0; i < itemList.Count; i++)
		{
			// An item without a collection-book entry can never be registered.
			CollectBookItemElement data = GlobalResources.instance.collectBookItemData.find(itemList[i].itemNo);
			if (data == null)
			{
				removeItemList.Add(itemList[i].itemUniqueNo);
				continue;
			}
		}
		//登録済のアイテム
		for (int i = 0; i < itemList.Count; i++)
		{
			// Matching by item number excludes every copy of a completed item type, while types
			// that are only partly analysed stay selectable.
			if (this.m_RegistCompItemNoList.Contains(itemList[i].itemNo))
			{
				removeItemList.Add(itemList[i].itemUniqueNo);
				continue;
			}
		}

		//除外対象以外を登録可能リストに追加
		foreach (var item in itemList)
		{
			// Linear Contains on a List, so the cost grows with bag size times the number of
			// excluded items.
			if (!removeItemList.Contains(item.itemUniqueNo))
			{
				this.m_MyBagRegistItemList.Add(item);
			}
		}

		yield break;
	}

	/// <summary>
	/// 登録済アイテム一覧を作成
	/// </summary>
	/// <returns></returns>
	private IEnumerator CreateRegistItemList()
	{
		//リストをクリア
		this.m_AssortItemDic.Clear();
		this.m_RegistCompItemNoList.Clear();

		//main項目を先に作る
		CollectBookItemElement[] elements = GlobalResources.instance.collectBookItemData.elements;
		foreach (CollectBookItemElement item in elements)
		{
			if (!this.m_AssortItemDic.ContainsKey(item.cat1_name))
			{
				this.m_AssortItemDic.Add(item.cat1_name, new CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>>());
			}
			if (!this.m_AssortItemDic[item.cat1_name].ContainsKey(item.cat2_name))
			{
				this.m_AssortItemDic[item.cat1_name].Add(item.cat2_name, new List<CollectBookUI.CollectBookItemInfo>());
			}
		}

		//登録済みアイテムをリストに格納
		CommonUtilBase.CreateConnectDialog();
		List<CollectBookDisplayListShortResponse.CollectBookItemInfo> infoList = new List<CollectBookDisplayListShortResponse.CollectBookItemInfo>();
		yield return CommonApi.CollectBookGetDisplayListShort((CollectBookDisplayListShortResponse.CollectBookItemInfo[] arg1) =>
		{
			infoList.AddRange(arg1);
		}, this.OpenCharaNo, 0, 0);
		CommonUtilBase.DeleteConnectDialog();

		foreach (CollectBookDisplayListShortResponse.CollectBookItemInfo item in infoList)
		{
			CollectBookUI.CollectBookItemInfo info = new CollectBookUI.CollectBookItemInfo();
			info.itemNo = (int)item.item_no;
			info.analysisVal = item.analyze_rate;

			// A rate of exactly 100, or any value above it, counts as complete; 99 does not.
			if (100 <= info.analysisVal)
			{
				this.m_RegistCompItemNoList.Add(info.itemNo);
			}

			CollectBookItemElement data = GlobalResources.instance.collectBookItemData.find((int)item.item_no);
			if (data != null)
			{
				//ホワイトペーパー使用時
				if (this.m_IsPaperUseMode == true)
				{
					// In paper mode an item at, for example, 60% is skipped, so it is missing both
					// from the menus and from GetCollectBookItemFromAssortItemDic.
					if (100 <= info.analysisVal && this.m_AssortItemDic.ContainsKey(data.cat1_name))
					{
						CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>> list = this.m_AssortItemDic[data.cat1_name];
						if (list.ContainsKey(data.cat2_name))
						{
							this.m_AssortItemDic[data.cat1_name][data.cat2_name].Add(info);
						}
					}
				}
				else
				{
					if (this.m_AssortItemDic.ContainsKey(data.cat1_name))
					{
						CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>> list = this.m_AssortItemDic[data.cat1_name];
						if (list.ContainsKey(data.cat2_name))
						{
							this.m_AssortItemDic[data.cat1_name][data.cat2_name].Add(info);
						}
					}
				}
			}
		}

		yield break;
	}

	/// <summary>
	/// The mode depends on which strings are empty. ("", "") sums every list. ("A", "") sums the
	/// subcategories of A. ("A", "B") returns the size of that one list. An empty main with a
	/// non-empty sub matches no branch and returns 0.
	/// </summary>
	public int GetRegistItemNum(string main, string sub)
	{
		int num = 0;

		if (main == string.Empty && sub == string.Empty)
		{
			foreach (var item1 in this.m_AssortItemDic.Values)
			{
				foreach (List<CollectBookUI.CollectBookItemInfo> item2 in item1.Values)
				{
					num += item2.Count;
				}
			}
		}
		else if (main != string.Empty && sub == string.Empty)
		{
			foreach (List<CollectBookUI.CollectBookItemInfo> item in this.m_AssortItemDic[main].Values)
			{
				num += item.Count;
			}
		}
		else if (main != string.Empty && sub != string.Empty)
		{
			num = this.m_AssortItemDic[main][sub].Count;
		}

		return num;
	}

	//メインメニューへ
	public IEnumerator ChangeMainMenu()
	{
		if (this.m_NowWindow != null)
		{
			this.m_NowWindow.gameObject.SetActive(false);
		}
		this.m_MainMenu.gameObject.SetActive(true);
		yield return this.m_MainMenu.Init();
		this.m_NowWindow = this.m_MainMenu.gameObject;
	}

	public void ChangeCatSelectMenu(string selectCat)
	{
		if (this.m_NowWindow != null)
		{
			this.m_NowWindow.gameObject.SetActive(false);
		}
		this.m_CatSelectMenu.gameObject.SetActive(true);
		this.m_CatSelectMenu.Init(selectCat);
		this.m_NowWindow = this.m_CatSelectMenu.gameObject;
	}

	/// <summary>
	/// Unlike the other menus, the search menu is not re-initialised, so it keeps whatever state it
	/// had.
	/// </summary>
	public void ChangeSearchMenu()
	{
		if (this.m_NowWindow != null)
		{
			this.m_NowWindow.gameObject.SetActive(false);
		}
		this.m_SearchMenu.gameObject.SetActive(true);
		this.m_NowWindow = this.m_SearchMenu.gameObject;
	}

	/// <summary>
	/// preMenu is handed to the list menu. BackFromRegistList takes the menu to reactivate as its
	/// argument.
	/// </summary>
	public void ChangeRegistListMenu(List<CollectBookUI.CollectBookItemInfo> list, GameObject preMenu, string leftTitle)
	{
		this.m_NowWindow.gameObject.SetActive(false);
		this.m_RegistItemMenu.gameObject.SetActive(true);
		this.m_RegistItemMenu.Init(preMenu, list, leftTitle);
		this.m_NowWindow = this.m_RegistItemMenu.gameObject;
	}

	//メニュー呼び出し位置のセーブ版
	public void ChangeRegistListMenu(List<CollectBookUI.CollectBookItemInfo> list, GameObject preMenu, string leftTitle, int page, int idx)
	{
		this.m_NowWindow.gameObject.SetActive(false);
		this.m_RegistItemMenu.gameObject.SetActive(true);
		this.m_RegistItemMenu.Init(preMenu, list, leftTitle, page, idx);
		this.m_NowWindow = this.m_RegistItemMenu.gameObject;
	}

	/// <summary>
	/// Reactivates the given menu and records it as current. The list menu is hidden, not
	/// destroyed.
	/// </summary>
	public void BackFromRegistList(GameObject menu)
	{
		this.m_NowWindow.gameObject.SetActive(false);
		menu.SetActive(true);
		this.m_NowWindow = menu;
	}

	//通常登録
	public IEnumerator ItemRegistTask(List<InventoryListResponsePacket.Bag> itemList)
	{
		this.m_NowWindow.gameObject.SetActive(false);

		bool isLoop = true;
		InventoryListResponsePacket.Bag registItem = new InventoryListResponsePacket.Bag();

		int preAnalysis = 0;
		while (isLoop)
		{
			ItemSelectWithPreviewWindow wnd = ItemSelectWithPreviewWindow.Create();
			bool result = false;
			wnd.Init((bool res, InventoryListResponsePacket.Bag selItem) =>
			{
				result = res;
				registItem = selItem;
				// Destroy is deferred to the end of the frame, so the local is nulled as well to
				// end the wait loop straight away.
				Destroy(wnd.gameObject);
				wnd = null;
			}, itemList, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_REGIST), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES));
			wnd.MsgText = string.Format("{0}{1}[FFFFFF]", CollectBookMenuManager.YELLOW_COLOR, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YOU_ARE_REGISTRABLE));

			while (wnd)
			{
				yield return null;
			}

			if (result == false)
			{
				this.m_NowWindow.gameObject.SetActive(true);

				isLoop = false;
				yield break;
			}

			//解析率取得
			CollectBookUI.CollectBookItemInfo? colItemInfo = this.GetCollectBookItemFromAssortItemDic(registItem.itemNo);
			if (colItemInfo.HasValue)
			{
				preAnalysis = this.GetCollectBookItemFromAssortItemDic(registItem.itemNo).Value.analysisVal;
			}
			else
			{
				preAnalysis = 0;
			}

			YesNoWindowWithItemBar ynWnd = YesNoWindowWithItemBar.Create((bool res) =>
			{
				result = res;
			});
			ynWnd.SetModal();
			
			ynWnd.SetItemInfoForCollectBook(registItem);

			ynWnd.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS), string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_NOW), preAnalysis),
											string.Format("{0}\n\n{1}{2}[FFFFFF]", StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_COMFIRMATION), CollectBookMenuManager.YELLOW_COLOR, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YOU_ARE_REGISTRABLE)));
			ynWnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CANCEL));

			while (ynWnd)
			{
				yield return null;
			}

			if (result == true)
			{
				bool isValuableOK = true;
				yield return this.CheckValuableItem(registItem, (bool res) =>
				{
					isValuableOK = res;
					return;
				});
				if (isValuableOK == false)
				{
					continue;
				}

				isLoop = false;
			}
		}

		CommonUtilBase.CreateConnectDialog();
		CollectBookAnalyzeResponse.Info info = new CollectBookAnalyzeResponse.Info();
		yield return CommonApi.CollectBookAnalyze((CollectBookAnalyzeResponse.Info arg1) => { info = arg1; }, registItem.itemUniqueNo);
		CommonUtilBase.DeleteConnectDialog();

		// The server value is added to the previous rate and capped at 100. For example, 70 plus
		// 45 gives 115, which becomes 100.
		int afterAnalysis = preAnalysis + info.analyze_rate;

		if (100 <= afterAnalysis)
		{
			afterAnalysis = 100;
		}
		

		if (info.api_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return this.AnalysisResult(registItem, preAnalysis, afterAnalysis);

			CommonUtilBase.CreateConnectDialog();
			yield return this.CreateMyBagItemList();
			CommonUtilBase.DeleteConnectDialog();

			//メインメニューのアップデートを行う
			m_MainMenu.TotalRegistValLabelText = this.TotalCompItemNum.ToString();
			m_MainMenu.UpdateBar();
		}
		else
		{
			OKWindow okw = null;
			okw = OKWindow.Create();
			okw.SetModal();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_CAPTION_EQUIP_ERR), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_API_ERR));
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE));
			while (okw.gameObject.activeSelf)
			{
				yield return null;
			}
			Destroy(okw.gameObject);
			isLoop = false;
		}

		//メインメニューへ戻る
		StartCoroutine(this.ChangeMainMenu());
		yield break;
	}

	/// <summary>
	/// 連続登録
	/// </summary>
	public IEnumerator ItemRegistTaskLoop()
	{
		this.m_NowWindow.gameObject.SetActive(false);

		bool isLoop = true;
		InventoryListResponsePacket.Bag registItem = new InventoryListResponsePacket.Bag();

		int preAnalysis = 0;

		//前回選択時の保存データ
		int prevPage = 1;
		int prevSelectBar = 0;
		float prevScrollValue = 0.0f;

		while (isLoop)
		{
			ItemSelectWithPreviewWindow wnd = ItemSelectWithPreviewWindow.Create();
			bool result = false;
			wnd.Init((bool res, InventoryListResponsePacket.Bag selItem) =>
			{
				result = res;
				registItem = selItem;

				//次に開いたときのために選択位置を保持
				prevPage = wnd.CurrentPage;
				prevSelectBar = wnd.SelectBarCnt;
				prevScrollValue = wnd.PrevScrollValue;

				Destroy(wnd.gameObject);
				wnd = null;
			}, this.MyBagRegistItemList, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_REGIST), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES));
			wnd.MsgText = string.Format("{0}{1}[FFFFFF]", CollectBookMenuManager.YELLOW_COLOR, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YOU_ARE_REGISTRABLE));

			yield return null;	//(ItemSelectWithPreviewWindow内部で１フレーム待っているため)
			// Restores the position saved by the selection callback on the previous pass.
			wnd.SelectPrevBar(prevPage, prevSelectBar, prevScrollValue);

			while (wnd)
			{
				yield return null;
			}

			if (result == false)
			{
				this.m_NowWindow.gameObject.SetActive(true);

				isLoop = false;
				yield break;
			}

			//解析率取得
			CollectBookUI.CollectBookItemInfo? colItemInfo = this.GetCollectBookItemFromAssortItemDic(registItem.itemNo);
			if (colItemInfo.HasValue)
			{
				preAnalysis = this.GetCollectBookItemFromAssortItemDic(registItem.itemNo).Value.analysisVal;
			}
			else
			{
				preAnalysis = 0;
			}

			YesNoWindowWithItemBar ynWnd = YesNoWindowWithItemBar.Create((bool res) =>
			{
				result = res;
			});
			ynWnd.SetModal();

			ynWnd.SetItemInfoForCollectBook(registItem);

			ynWnd.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS), string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_NOW), preAnalysis),
											string.Format("{0}\n\n{1}{2}[FFFFFF]", StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_COMFIRMATION), CollectBookMenuManager.YELLOW_COLOR, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YOU_ARE_REGISTRABLE)));
			ynWnd.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_YES), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CANCEL));

			while (ynWnd)
			{
				yield return null;
			}

			if (result == true)
			{
				bool isValuableOK = true;
				yield return this.CheckValuableItem(registItem, (bool res) =>
				{
					isValuableOK = res;
					return;
				});
				if (isValuableOK == false)
				{
					continue;
				}

				// On success, Analysis rebuilds MyBagRegistItemList, so the emptiness test below
				// sees the updated list. On failure the list is unchanged.
				yield return this.Analysis(registItem, preAnalysis);

				//登録できる武器が最後だったらループを抜ける
				isLoop = (0 < this.MyBagRegistItemList.Count);

				//メインメニューのアップデートを行う
				m_MainMenu.TotalRegistValLabelText = this.TotalCompItemNum.ToString();
				m_MainMenu.UpdateBar();
			}
		}

		//メインメニューへ戻る
		StartCoroutine(this.ChangeMainMenu());
		yield break;
	}

	/// <summary>
	/// The shared analyze step: it calls the API and caps the sum at 100 in the same way as
	/// ItemRegistTask. On failure it shows an error and leaves the bag list as it was.
	/// </summary>
	private IEnumerator Analysis(InventoryListResponsePacket.Bag registItem, int preAnalysis)
	{
		CommonUtilBase.CreateConnectDialog();
		CollectBookAnalyzeResponse.Info info = new CollectBookAnalyzeResponse.Info();
		yield return CommonApi.CollectBookAnalyze((CollectBookAnalyzeResponse.Info arg1) => { info = arg1; }, registItem.itemUniqueNo);
		CommonUtilBase.DeleteConnectDialog();

		int afterAnalysis = preAnalysis + info.analyze_rate;

		if (100 <= afterAnalysis)
		{
			afterAnalysis = 100;
		}


		if (info.api_result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return this.AnalysisResult(registItem, preAnalysis, afterAnalysis);

			CommonUtilBase.CreateConnectDialog();
			yield return this.CreateMyBagItemList();
			CommonUtilBase.DeleteConnectDialog();
		}
		else
		{
			OKWindow okw = null;
			okw = OKWindow.Create();
			okw.SetModal();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_CAPTION_EQUIP_ERR), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_API_ERR));
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE));
			while (okw.gameObject.activeSelf)
			{
				yield return null;
			}
			Destroy(okw.gameObject);
		}
	}

	//解析結果ウィンドウ
	public IEnumerator AnalysisResult(InventoryListResponsePacket.Bag item, int preAnalysis, int afterAnalysis)
	{
		OKWindowWithItemBar okw = OKWindowWithItemBar.Create();
		okw.SetModal();
		okw.SetItemInfoForCollectBook(item);

		okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE));

		//APIで失敗しないよう事前に作成しておく
		CommonApiBase.AddDeleteUIObject(okw.gameObject);

		string msg1 = string.Empty;
		if (preAnalysis != -1)
		{
			// The previous rate fills the {0} slot and the arrow and new rate are appended. For
			// example, 40 then 65 shows the 40% text followed by →65%.
			msg1 = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_NOW) + "→" + afterAnalysis.ToString() + "%", preAnalysis);
		}
		else
		{
			msg1 = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_NOW), afterAnalysis);
		}

		string msg2 = string.Empty;
		// Checked first, so a jump from 40 to 100 shows the completed message rather than the
		// increase message. If the new rate is below the old one, msg2 stays empty.
		if (100 <= afterAnalysis)
		{
			msg2 = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_ANALYSIS_COMPLETED) + "[FFFFFF]";
		}
		else if (preAnalysis < afterAnalysis)
		{
			msg2 = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_ANALYSIS_UP) + "[FFFFFF]";
		}
		else if (preAnalysis == afterAnalysis)
		{
			msg2 = CollectBookMenuManager.YELLOW_COLOR + StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_ANALYSIS_NOT_INCREASE) + "[FFFFFF]";
		}

		okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ANALYSIS_RESULT), msg1, msg2);

		while (okw)
		{
			yield return null;
		}

		CommonUtilBase.CreateConnectDialog();
		yield return this.CreateRegistItemList();
		CommonUtilBase.DeleteConnectDialog();

		int totalNum = this.TotalCompItemNum;
		OKWindowWithFrame okwf = null;
		//図鑑メニューが解禁
		if (PlayerPrefs.GetInt("CollectBookFlagBookMark", 0) == 0 && CollectBookMenuManager.BOOKMARK_OPEN_NUM <= totalNum)
		{
			PlayerPrefs.SetInt("CollectBookFlagBookMark", 1);

			okwf = OKWindowWithFrame.Create(false);
			okwf.SetModal();
			msg1 = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_OPMEN_NEW_MENU_GENERIC), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2032), CollectBookMenuManager.BOOKMARK_OPEN_NUM);
			okwf.SetMsg(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2064),
				msg1, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2065) + "\n" + StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2067));

			CommonApiBase.AddDeleteUIObject(okwf.gameObject);

			while (okwf)
			{
				yield return null;
			}
		}

		//検索メニューが解禁
		if (PlayerPrefs.GetInt("CollectBookFlagSearchMark", 0) == 0 && CollectBookMenuManager.SEARCH_OPEN_NUM <= totalNum)
		{
			PlayerPrefs.SetInt("CollectBookFlagSearchMark", 1);

			okwf = OKWindowWithFrame.Create(false);
			okwf.SetModal();
			msg1 = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_MSG_COLLECT_BOOK_OPMEN_NEW_MENU_GENERIC), StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2032), CollectBookMenuManager.SEARCH_OPEN_NUM);
			okwf.SetMsg(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2064), 
				msg1, StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2066) + "\n" + StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2068));
			CommonApiBase.AddDeleteUIObject(okwf.gameObject);
			while (okwf)
			{
				yield return null;
			}
		}

		//ボーナスアイテムをチェック
		List<AchievementElement> ahEleList = new List<AchievementElement>();
		// Each achievement is first claimed with false and, if that fails, with true. The first
		// call's success is reported as bag and the second's as garage. If both fail, a failure
		// notice is shown.
		yield return CommonUtil.GetCollectBookBonusItems((List<AchievementElement> list) => { ahEleList = list; });

		foreach(AchievementElement ele in ahEleList)
		{
			ServerApiResult res = ServerApiResult.ERROR;
			yield return CommonApi.AchieveGainStart((AchieveGainResponsePacket arg1) => { res = arg1.result; }, ele.achive_no, false);
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return this.BonusDisp(ele, BONUS_GAIN_BAG.BAG);
				continue;
			}

			yield return CommonApi.AchieveGainStart((AchieveGainResponsePacket arg1) => { res = arg1.result; }, ele.achive_no, true);
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return this.BonusDisp(ele, BONUS_GAIN_BAG.GARAGE);
				continue;
			}
			
			//失敗情報表示
			yield return this.BonusFailInfoDisp(res);			
		}

		yield break;
	}

	//ボーナスアイテム表示
	private enum BONUS_GAIN_BAG
	{
		BAG,
		GARAGE
	}

	/// <summary>
	/// Opens one window per reward entry whose item number and amount are both non-zero, waiting
	/// for each to close before showing the next.
	/// </summary>
	private IEnumerator BonusDisp(AchievementElement ele, BONUS_GAIN_BAG kind)
	{
		OKWindowWithFrame okwF = null;

		foreach (AchievementElement.RewardItemInfo item in ele.rewardItems)
		{
			if (item.item_no != 0 && item.item_num != 0)
			{
				okwF = OKWindowWithFrame.Create(false);
				okwF.SetModal();
				okwF.OKButtonLael.text = StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE);
				ItemElement itemEle = GlobalResources.instance.itemData.find(item.item_no);
				string title = StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2064);
				//獲得タイトル
				string msg1 = ele.name;
				//獲得アイテム
				string msg2 = string.Format(StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ITEM_BONUS_GET), itemEle.jpName + "x" + item.item_num) + "\n";
				if (kind == BONUS_GAIN_BAG.BAG)
				{
					msg2 += "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ITEM_BONUS_BAG) + "[FFFFFF]";
				}
				else
				{
					msg2 += "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_COLLECT_BOOK_ITEM_BONUS_GARAGE) + "[FFFFFF]";
				}

				okwF.SetMsg(title, msg1, msg2);
				while (okwF)
				{
					yield return null;
				}
			}
		}

		yield break;
	}

	//失敗、繰り越し情報表示
	private IEnumerator BonusFailInfoDisp(ServerApiResult res)
	{
		OKWindow okw = OKWindow.Create();
		okw.SetModal();
		string title = string.Empty;
		string text = string.Empty;

		title = StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_2064);
		text = StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UIPARTS_1798);

		okw.SetText(title, text);
		while (okw.gameObject.activeSelf)
		{
			yield return null;
		}
		Destroy(okw.gameObject);

		yield break;
	}

	//リストから該当アイテム情報に近い情報を取得する
	public CollectBookUI.CollectBookItemInfo? GetCollectBookItemFromAssortItemDic(int item_id)
	{
		foreach (CompactDictionary<string, List<CollectBookUI.CollectBookItemInfo>> item1 in this.m_AssortItemDic.Values)
		{
			//登録済みアイテム情報
			foreach (List<CollectBookUI.CollectBookItemInfo> item2 in item1.Values)
			{
				foreach (CollectBookUI.CollectBookItemInfo info in item2)
				{
					if (info.itemNo == item_id)
					{
						return (info);
					}
				}
			}
		}
		
		//見つからなかった場合null	…登録前は解析率が0%の為、新規登録時は存在しない
		return (null);
	}

	/// <summary>
	/// Destroys the menus, then restores the previous UI by reactivating it and moving it 3000
	/// units right, or shows the main UI when there is none. DestroyImmediate removes this object
	/// at once, which stops its running coroutines.
	/// </summary>
	public void Close()
	{
		if (this.m_MainMenu != null) { Destroy(this.m_MainMenu.gameObject); }
		if (this.m_CatSelectMenu != null) { Destroy(this.m_CatSelectMenu.gameObject); }
		if (this.m_SearchMenu != null) { Destroy(this.m_SearchMenu.gameObject); }
		if (this.m_RegistItemMenu != null) { Destroy(this.m_RegistItemMenu.gameObject); }

		if (this.m_PreUI != null)
		{
			this.m_PreUI.gameObject.SetActive(true);

			Vector3 pos = this.m_PreUI.transform.localPosition;
			pos.x += 3000.0f;
			this.m_PreUI.transform.localPosition = pos;
		}
		else
		{
			UIManager.MainUIVisible = true;
		}

		DestroyImmediate(this.gameObject);
		CollectBookMenuManager.inst = null;
	}

	/// <summary>
	/// Runs whenever this object is destroyed, including through paths other than Close, so the
	/// separately instantiated menus are removed with it.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_MainMenu != null) { Destroy(this.m_MainMenu.gameObject); }
		if (this.m_CatSelectMenu != null) { Destroy(this.m_CatSelectMenu.gameObject); }
		if (this.m_SearchMenu != null) { Destroy(this.m_SearchMenu.gameObject); }
		if (this.m_RegistItemMenu != null) { Destroy(this.m_RegistItemMenu.gameObject); }
		CollectBookMenuManager.inst = null;
	}

	/// <summary>
	/// アイテム番号が解析完了済みか判定
	/// </summary>
	/// <param name="checkNo"></param>
	/// <returns></returns>
	public bool IsRegistItem(int checkNo)
	{
		foreach (var item in this.m_RegistCompItemNoList)
		{
			if (item == checkNo)
			{
				return (true);
			}
		}

		return (false);
	}

	/// <summary>
	///   私蔵品チェック
	/// </summary>
	/// <param name="checkItem"> チェック対象アイテム </param>
	/// <param name="dst"> チェックを通ったかどうかを次のタスクに返す </param>
	private IEnumerator CheckValuableItem(InventoryListResponsePacket.Bag checkItem, System.Action<bool> dst)
	{
		if (dst == null)
		{
			dst = (bool res) => { return; };
		}

		CommonUtilBase.CreateConnectDialog();

		long[] unique_ids = { checkItem.itemUniqueNo };
		FullItemInfo[] items = { };
		yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(
			unique_ids,
			InventoryType.BAG,
			(FullItemInfo[] result) =>
			{
				// The amount is set to 1 so the finder judges one unit of the item.
				result[0].item_amount = 1;
				var director = new ItemFinderDirector();
				var finder = director.Create(new ValuableItemFinderBuilder());
				items = finder.FindItems(result);
			}
		);

		CommonUtilBase.DeleteConnectDialog();

		// items starts empty, so if the conversion callback never fills it the item is treated as
		// passing.
		if (items.Length <= 0)
		{
			dst(true);
			yield break;
		}

		bool isOK = false;
		yield return this.ValuableItemConfirmationExec(
			(bool res) =>
			{
				isOK = res;
				return;
			},
			items
		);

		dst(isOK);
	}

	/// <summary>
	///   注意画面の出力
	/// </summary>
	/// <param name="dst"> タスクの結果の代入先 </param>
	private IEnumerator ValuableItemConfirmationExec(System.Action<bool> dst, FullItemInfo[] items)
	{
		bool isExec = true;

		CommonUtil.CreateValuableItemConfirmationWindow(
			(ValuableItemConfirmationResult confirmation_result) =>
			{
				dst(confirmation_result == ValuableItemConfirmationResult.kConfirmationOK);
				isExec = false;
				return;
			},
			StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_VALUABLE_ITEM_CAPTION),
			StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_VALUABLE_ITEM_TEXT),
			StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_VALUABLE_ITEM_TEXT_USE_ITEM),
			StringTable.GetStringTable(StringTable.TableData.TABLE_DATA_UI_CLOSE),
			items,
			this.gameObject,
			false
		);

		while (isExec)
		{
			yield return null;
		}
	}
}
