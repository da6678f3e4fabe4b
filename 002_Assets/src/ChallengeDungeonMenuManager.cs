/*
 * Singleton menu controller for challenge dungeons, reached by rows and windows through the static
 * inst. Awake reads the DP maximum and the per-point repair minutes from constant data. Start then
 * loads the DP state, the cleared dungeon list and the pet box amounts behind a connect dialog
 * before it opens the main window, and whatever that window returns, this object is destroyed.
 * Callers must run GetNowTime before IsTryDungeon and GetBagItem before the key item and repair
 * item checks, because those read m_NowTime and BagItemList. TimeUpdate runs a local DP countdown
 * and restarts GetNowTryState to resync it with the server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ChallengeDungeonMenuManager : MonoBehaviour
{
	/// <summary>
	/// Room names picked by GetRoomName; the five entries are read from the string table when the
	/// instance is built.
	/// </summary>
	public readonly string[] PopupStrings =
	{
		StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_ROOM_NAME_1),
		StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_ROOM_NAME_2),
		StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_ROOM_NAME_3),
		StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_ROOM_NAME_4),
		StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_ROOM_NAME_5)
	};

	/// <summary>
	/// Seconds between forced resyncs of the DP countdown.
	/// </summary>
	readonly float SYNC_TIME = 30f;

	/// <summary>
	/// Unscaled time of the last completed DP sync; TimeUpdate counts elapsed seconds from here.
	/// </summary>
	float						m_PrevSyncTime;
	/// <summary>
	/// Time until DP is fully recovered, as computed at the last sync.
	/// </summary>
	TimeSpan					m_RepairTime;
	int							m_TryNum;
	int							m_MaxDP;
	int							m_DPRepairTime;
	DateTime					m_NowTime;
	/// <summary>
	/// True while a DP status request is in flight, which stops TimeUpdate from starting another.
	/// </summary>
	bool						m_UpdateInfoNow;
	List<InventoryListResponsePacket.Bag> m_BagItemList;
	DungeonClearInfo[]			m_ClearDungeonInfoArray;
	ChallengeDungeonTryFailMenu	DPRepairMenu = null;
	EvolutionDungeonItemSelectMenu DPRepairItemSelectMenu = null;
	
	public virtual NPCElement npcElement { get; set; }
	public int TryNum { get { return m_TryNum; } }
	public List<InventoryListResponsePacket.Bag> BagItemList { get { return m_BagItemList; } }
	/// <summary>
	/// True whenever at least one pet slot is free, not only when the box holds nothing.
	/// </summary>
	public bool isPetBoxEmpty { get { return m_pet_cur_amount < m_pet_max_amount; } }
	public static ChallengeDungeonMenuManager inst;
	public DateTime NowTime { get { return m_NowTime; } }
	int m_pet_cur_amount, m_pet_max_amount;

	public string GetRoomName(string index_string)
	{
		// The room comment must be a numeric string from 0 to 4; int.Parse throws on other text,
		// and the array index throws outside that range.
		int index = int.Parse(index_string);
		return PopupStrings[index];
	}

	void Awake()
	{
		inst = this;
		m_BagItemList = new List<InventoryListResponsePacket.Bag>();
		m_ClearDungeonInfoArray = new DungeonClearInfo[0];

		m_PrevSyncTime = 0;
		// Both constants are taken from the first value of their entries and parsed as integers.
		m_MaxDP =int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_MAX).value[0]);
		m_DPRepairTime = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
	}

	System.Collections.IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();

		// Each request is awaited in turn, so the clear list and the pet amounts are in place
		// before the main window opens.
		yield return GetNowTryState();
		
		yield return CommonApi.ChallengeDungeonGetClearListStart((arg1) =>
		{
			m_ClearDungeonInfoArray = arg1;
		});

		yield return CommonApi.PetGetBoxAmountStart((now, max) =>
		{
			m_pet_cur_amount = now;
			m_pet_max_amount = max;
		});
		
		CommonUtilBase.DeleteConnectDialog();

		bool isEvoDunBlockLang = GameConstants.CheckEvolutionDungeonBlockLang(StringTable.languageType);
		
		// 一通りの情報を読み込んだ後メインウィンドウを作る
		ChallengeDungeonMainMenuWindow.Create(res =>
		{
			// When the language blocks evolution dungeons, that result falls through to the close
			// branch.
			if (!isEvoDunBlockLang && res == GameConstants.WindowResult.EVOLUTION_DUNGEON)
			{
				var dungeonSelectMenuGameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RundomDungeon/DungeonSelectMenu");
				var dungeonSelectMenu = dungeonSelectMenuGameObject.GetComponent<DungeonSelectMenu>();
				dungeonSelectMenu.npcElement = this.npcElement;
				GameObject.Destroy(gameObject);
			}
			else
			{
				// Only this branch clears inst and restores the main UI and normal game play.
				inst = null;
				SceneManager.invalidGamePlay = false;
				UIManager.MainUIVisible = true;
				GameObject.Destroy(gameObject);
			}
		});

		yield return null;
	}

	/// <summary>
	/// Sets m_UpdateInfoNow for the request's duration; the callback stores the current DP and the
	/// total time to full recovery.
	/// </summary>
	public System.Collections.IEnumerator GetNowTryState()
	{
		m_UpdateInfoNow = true;
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			(obj) =>
		{
			m_TryNum = obj.inAdventurePoint;
			// Points still to recover after the one already counting down, times the minutes per
			// point; with max 5, current 2 and 30 minutes this is (5-1-2)*30 = 60, added to the
			// server's time for the next point. At max-1 or more it clamps to 0.
			int repairNum = (m_MaxDP - 1 - m_TryNum) * m_DPRepairTime;
			if (repairNum < 0)
			{
				repairNum = 0;
			}
			m_RepairTime = obj.inAdventureHealTime + TimeSpan.FromMinutes((double)repairNum);
			m_UpdateInfoNow = false;
			m_PrevSyncTime = Time.unscaledTime;
		},
			new ChrStatRequestPacket() );
	}

	/// <summary>
	/// Writes the DP count and the remaining repair time into the two strings passed by reference;
	/// the countdown only runs while DP is below max.
	/// </summary>
	public void TimeUpdate(ref string cnt, ref string time)
	{
		TimeSpan barTime = m_RepairTime;
		float nowTime = Time.unscaledTime - m_PrevSyncTime;

		if (m_TryNum < m_MaxDP)
		{
			if (barTime.TotalSeconds - nowTime < 0)
			{
				barTime = new TimeSpan();
			}
			else
			{
				// Whole elapsed seconds are subtracted, so 1 hour minus 100.7 seconds shows
				// 0:58:20.
				barTime = barTime.Subtract(new TimeSpan(0,0,0, (int)nowTime));
			}
		}

		cnt = string.Format(StringTable.GetStringTable(StringTable.TableData.DUNGEON_POINT_COUNT), m_TryNum);	
		// The hour value is prefixed with a red color code and a white code follows the whole
		// string, so the time part is drawn in red.
		time = string.Format(StringTable.GetStringTable(StringTable.TableData.DUNGEON_POINT_REPAIR_TIME) + "[FFFFFF]", "[FF0000]" + barTime.Hours, barTime.Minutes, barTime.Seconds);
		// A resync starts when the remaining seconds are an exact multiple of SYNC_TIME or have
		// reached zero; the 0.5-second guard keeps a sync that has just finished from being
		// started again at once.
		if (m_TryNum < m_MaxDP && !m_UpdateInfoNow && nowTime >= 0.5f)
		{
			if (barTime.TotalSeconds % SYNC_TIME == 0 || 
				barTime.TotalSeconds <= 0)
			{
				StartCoroutine(GetNowTryState());
			}
		}
	}

	/// <summary>
	/// Both inventory and garage requests are started before either is awaited, and each appends
	/// its items into the one cleared list.
	/// </summary>
	public System.Collections.IEnumerator GetBagItem()
	{
		m_BagItemList.Clear();

		List<Coroutine> coroList = new List<Coroutine>();
		coroList.Add(CommonApi.GetInventoryItemListStart((arg1) =>
		{
			m_BagItemList.AddRange(arg1.inBag);
		}));
		coroList.Add(CommonApi.ListupGarageStart((arg1,arg2) =>
		{
			m_BagItemList.AddRange(arg1);
		}));
		
		for (int coroIdx = 0, coroCnt = coroList.Count; coroIdx < coroCnt; coroIdx++)
		{
			yield return coroList[coroIdx];
		}
	}

	/// <summary>
	/// Applies display rules in order and returns false at the first one that fails: visibility,
	/// full maintenance, level, reincarnation count, NPC shop, locale, required cleared dungeons,
	/// weekday, then the start and end window.
	/// </summary>
	public bool IsTryDungeon(ChallengeDungeonElement ele)
	{
		//非表示のダンジョンだったら表示できない
		if (!ele.show)
		{
			return false;
		}

		//完全メンテナンスのダンジョンだったら表示できない
		if (ele.hide == 1)
		{
			return false;
		}

		var playerstatus = PlayerController.inst.playerStatus;

		if (ele.lv_limit > 0 && playerstatus.level < ele.lv_limit)
		{
			return false;
		}

		if (playerstatus.reincarnationCount < ele.limit_reincarnation_count_min)
		{
			return false;
		}

		//存在してるNPCと一致するショップNOを表示する
		if (npcElement != null && npcElement.shopNo != 0 && ele.shop_no != 0 && !npcElement.ContainShopNo(ele.shop_no))
		{
			return false;
		}

		//表示可能なロケールでなかったら表示できない
		if (!ele.isPermitLocale)
		{
			return false;
		}


		//必要なダンジョンの踏破状態をチェック
		foreach (var end_dung in ele.key_dungeon_id)
		{
			// A zero entry in key_dungeon_id means no requirement; each non-zero entry must appear
			// in the cleared list.
			if (end_dung == 0)
			{
				continue;
			}

			bool flag = false;
			foreach (var m in m_ClearDungeonInfoArray)
			{
				if (m.mission_no == end_dung)
				{
					flag = true;
				}
			}

			if (!flag)
			{
				return false;
			}
		}

		if (ele.week != ChallengeDungeonElement.Week.NotUse)
		{
			// DayOfWeek runs from Sunday as 0, so adding 1 compares on a scale of 1 (Sunday) to 7
			// (Saturday).
			var nowWeek = (ChallengeDungeonElement.Week)((int)m_NowTime.DayOfWeek + 1);

			if (ele.week != nowWeek)
			{
				return false;
			}
		}


		DateTime startDate = new DateTime();
		DateTime endDate = new DateTime();

		bool isStart = true;
		bool isEnd = true;

		// A date with an optional time sets a fixed start, a time alone means that time today, and
		// having neither means there is no start limit; the end is handled the same way.
		if (!string.IsNullOrEmpty(ele.start_time))
		{
			string start_time_hm;
			if (string.IsNullOrEmpty(ele.start_time_hm))
			{
				start_time_hm = "0:00";
			}
			else
			{
				start_time_hm = ele.start_time_hm;
			}

			startDate = DateTime.ParseExact(ele.start_time + " " + start_time_hm, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);
		}
		else if (!string.IsNullOrEmpty(ele.start_time_hm))
		{
			string startTime = String.Format("{0:0000}/{1}/{2} {3}", m_NowTime.Year, m_NowTime.Month, m_NowTime.Day, ele.start_time_hm);
			startDate = DateTime.ParseExact(startTime, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
		}
		else
		{
			isStart = false;
		}

		if (!string.IsNullOrEmpty(ele.end_time))
		{
			string end_time_hm;
			if (string.IsNullOrEmpty(ele.end_time_hm))
			{
				end_time_hm = "0:00";
			}
			else
			{
				end_time_hm = ele.end_time_hm;
			}

			endDate = DateTime.ParseExact(ele.end_time + " " + end_time_hm, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);

		}
		else if (!string.IsNullOrEmpty(ele.end_time_hm))
		{
			string endTime = String.Format("{0:0000}/{1}/{2} {3}", m_NowTime.Year, m_NowTime.Month, m_NowTime.Day, ele.end_time_hm);;
			endDate = DateTime.ParseExact(endTime, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
		}
		else
		{
			isEnd = false;
		}

		// The start is inclusive and the end exclusive, so the dungeon is shown while start <= now
		// < end.
		if (isStart && startDate > m_NowTime)
		{
			return false;
		}

		if ( isEnd && endDate <= m_NowTime )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Stores the server time in m_NowTime, which IsTryDungeon and NowTime read.
	/// </summary>
	public System.Collections.IEnumerator GetNowTime()
	{
		yield return CommonApi.GetServerTime(arg1 =>
		{
			DateTime time = OfficialPvMenuManager.GetServerTime(arg1);
			m_NowTime = time;
		});
	}

	/// <summary>
	/// Reports through res: true at once when no key is needed, or for recruit mode when the
	/// dungeon consumes nothing; false with a notice when the key is not in BagItemList; otherwise
	/// the player's yes or no.
	/// </summary>
	public System.Collections.IEnumerator CheckHaveKeyItem(Action<bool> res,ChallengeDungeonElement dungeonInfo , bool isRecruit )
	{
		// 鍵がいらなかったら OR 主達メニューならなら(主達は課金ポイントと同じ扱い)
		if (dungeonInfo.key_item_no == 0 ||  
				( ( dungeonInfo.consumeType == ChallengeDungeonElement.ConsumeType.None ) && isRecruit ) )
		{
			//鍵が必要ないので、入場「true」で返して終了
			res(true);
			yield break;
		}

		var itemData = GlobalResources.instance.itemData;
		var keyItem = itemData.find(dungeonInfo.key_item_no);
		bool haveKeyItem = false;

		var itemList = ChallengeDungeonMenuManager.inst.BagItemList;
		for (int i = 0; i < itemList.Count; i++)
		{
			if(itemList[i].itemNo == dungeonInfo.key_item_no)
			{
				haveKeyItem = true;
				break;
			}
		}

		if (!haveKeyItem)
		{
			var okw = OkWindowExec.Create((arg1) =>
			{
				//入場出来ない
			}
			, StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NO_KEY_ITEM_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_NO_KEY_ITEM_MESSAGE), keyItem.jpName));
			while (okw != null)
			{
				yield return null;
			}

			res(false);
			yield break;
		}

		// アイテムを持っていたら使用するか選択メニューを表示
		bool isUseIt = false;
		YesNoExec ynw = YesNoExec.Create((arg1) =>
		{
			isUseIt = arg1;
		}, StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_USE_KEY_ITEM_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_USE_KEY_ITEM_MESSAGE), keyItem.jpName));
		// Unity's object truth test turns false once the dialog has been destroyed, which ends the
		// wait.
		while (ynw)
		{
			yield return null;
		}

		res(isUseIt);
		yield break;
	}

	//修復ウィンドウ作成
	public System.Collections.IEnumerator CreateRepairWindow(GameObject preWindow, bool isFailInDP)
	{
		preWindow.SetActive(false);
		//修復アイテム持ってたらそれで直して、なかったらアイテムごかしウィンドウ作る
		if (inst.IsHaveRepairItem())
		{
			inst.CreateDPRepairWindow(preWindow, isFailInDP);
		}
		else
		{
			var okw = OkWindowExec.Create((flag) =>
			 {
				 if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
				 {
					 AcShopItemBuyMenu.Create((_res, _bag) =>
					{
						if (_res)
						{
							inst.CreateDPRepairWindow_UseItem(preWindow, _bag);
						}
						else
						{
							preWindow.SetActive(true);
						}

					}, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable(StringTable.TableData.DUNGEON_POINT_REPAIR_TITLE));
				 }
				 else
				 {
					 preWindow.SetActive(true);
				 }
			 }, StringTable.GetStringTable(StringTable.TableData.DUNGEON_POINT_REPAIR_TITLE), StringTable.GetStringTable(StringTable.TableData.DUNGEON_POINT_REPAIR_MESSAGE));
			yield return okw;
		}
	}

	bool IsHaveRepairItem()
	{
		List<int> ItemList = new List<int>();
		// Repair item numbers come from the first value of each constant entry, and any match in
		// BagItemList is enough.
		List<ConstElement> constList = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
		if (constList != null)
		{
			for (int i = 0; i < constList.Count; i++)
			{
				string[] s = constList[i].value;
				if(s[0] != null)
				{
					ItemList.Add(int.Parse(s[0]));
				}
			}
		}
		
		foreach (var haveItem in BagItemList)
		{
			foreach (var repairItem in ItemList)
			{
				if (repairItem == haveItem.itemNo)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Builds the repair menu and the item-select menu together, keeping the selector hidden; the
	/// menu starts with an empty bag entry, meaning no item is chosen yet.
	/// </summary>
	void CreateDPRepairWindow(GameObject obj, bool isFailInDP)
	{
		obj.SetActive(false);
		DPRepairMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonTryFailMenu").GetComponent<ChallengeDungeonTryFailMenu>();
		DPRepairItemSelectMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemSelectMenu").GetComponent<EvolutionDungeonItemSelectMenu>();
		DPRepairItemSelectMenu.gameObject.SetActive(false);
		DPRepairMenu.transform.SetLocalPosZ(0);
		DPRepairItemSelectMenu.transform.SetLocalPosZ(0);
		DPRepairMenu.Init(default(InventoryListResponsePacket.Bag), isFailInDP);
		// Remembered so that DeleteDPRepairWindow can show the calling window again.
		DPRepairMenu.PreWindow = obj;
	}

	/// <summary>
	/// Same setup as CreateDPRepairWindow, but it starts from the bag just bought in the shop.
	/// </summary>
	public void CreateDPRepairWindow_UseItem(GameObject obj, InventoryListResponsePacket.Bag bag)
	{
		obj.SetActive(false);
		DPRepairMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonTryFailMenu").GetComponent<ChallengeDungeonTryFailMenu>();
		DPRepairItemSelectMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemSelectMenu").GetComponent<EvolutionDungeonItemSelectMenu>();
		DPRepairItemSelectMenu.gameObject.SetActive(false);
		DPRepairMenu.transform.SetLocalPosZ(0);
		DPRepairItemSelectMenu.transform.SetLocalPosZ(0);
		DPRepairMenu.Init_UseItem(bag);
		DPRepairMenu.PreWindow = obj;
	}

	/// <summary>
	/// Needs a prior create call; it shows the calling window again and destroys both repair menus.
	/// </summary>
	public void DeleteDPRepairWindow()
	{
		DPRepairMenu.PreWindow.SetActive(true);
		GameObject.Destroy(DPRepairMenu.gameObject);
		GameObject.Destroy(DPRepairItemSelectMenu.gameObject);
		DPRepairMenu = null;
		DPRepairItemSelectMenu = null;
	}

	/// <summary>
	/// Returns from the item selector to the repair menu with the chosen item.
	/// </summary>
	public void ChangeDPReparMenu(InventoryListResponsePacket.Bag item, bool isFailInDP)
	{
		DPRepairItemSelectMenu.gameObject.SetActive(false);
		DPRepairMenu.gameObject.SetActive(true);
		DPRepairMenu.Init(item, isFailInDP);
	}

	public void ChangeDPItemSelectWindow(bool isFailInDp)
	{
		DPRepairMenu.gameObject.SetActive(false);
		DPRepairItemSelectMenu.gameObject.SetActive(true);
		DPRepairItemSelectMenu.Init(isFailInDp);
	}

	/// <summary>
	/// Categories with no entry here get an empty string.
	/// </summary>
	public string GetCategoryDispMessage(ChallengeDungeonElement.Category category)
	{
		switch (category)
		{
		case ChallengeDungeonElement.Category.NORMAL:
			return StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_NORMAL);
		case ChallengeDungeonElement.Category.SPECIAL:
			return StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_SPECIAL);
		case ChallengeDungeonElement.Category.WEEK:
			return StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_WEEK);
		case ChallengeDungeonElement.Category.EVENT:
			return StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_EVENT);
		case ChallengeDungeonElement.Category.ADVENT:
			return StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_ADVENT);
		case ChallengeDungeonElement.Category.Store:
			return StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_STORE);
		case ChallengeDungeonElement.Category.Pet:
			return StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_PET);

		default:
			return string.Empty;
		}
	}
}
