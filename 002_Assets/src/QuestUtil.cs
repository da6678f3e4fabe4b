/*
 * Static quest helpers for the client UI. They keep a per-player set of newly accepted quest IDs,
 * open the quest order window, and turn quest definitions plus server progress into display
 * strings and progress percentages. They also pick bag items to hand in and run coroutines that
 * create and enter quest instance maps. The text builders build on each other:
 * ConvertQuestDetailString calls ConvertClearInfoString, which hands off to the per-kind
 * Get...String helpers, and ConvertQuestSimpleString takes its percentage from GetQuestProgress.
 * Every bag scan in the class goes through isFinishItemEnable, so locked or equipped items never
 * count toward collection. Shared state is m_NewAcceptQuestDic (keyed by the main player's
 * number), a few PlayerPrefs flags and the QuestOrderCategoryMenu.instance singleton; a target or
 * reward whose ID is missing from the GlobalResources tables is left out of totals and text.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

/// <summary>
/// Every method in this class is static, so all of it is reached through the class name, and the
/// only instance-like state is the static dictionary at the bottom.
/// </summary>
public sealed class QuestUtil : QuestUtilBase
{
	/// <summary>
	/// ■ 新受注クエストIDを追加する
	/// </summary>
	/// <param name="quest_ID"></param>
	public static void AddNewAcceptQuest(int quest_ID)
	{
		// Creates the player's list on first use, so the Contains and Add below can index the
		// dictionary directly. The key is always the current main player's number, so IDs added
		// under one player are not seen after switching to another.
		if (!m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo)) { m_NewAcceptQuestDic.Add(NetManager.inst.mainPlayer.playerNo, new List<int>()); }
		// A duplicate ID is ignored, so the list behaves as a set and NewAcceptQuestNum counts
		// each quest once.
		if (m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Contains(quest_ID)) { return; }
		m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Add(quest_ID);
	}

    /// <summary>
    /// ■ 新受注クエストIDを削除する
    /// </summary>
    /// <param name="quest_ID"></param>
    public static void DeleteNewAcceptQuest(int quest_ID)
    {
        // Returns quietly when the ID is not registered. ContainsNewAcceptQuest also returns false
        // when the player has no list yet, so the indexer below is only reached for a key that
        // exists.
        if (m_NewAcceptQuestDic == null) { return; }
        if (!ContainsNewAcceptQuest(quest_ID)) { return; }
        m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Remove(quest_ID);
    }

    /// <summary>
    /// ■ 新受注クエストIDを有しているか確認する
    /// </summary>
    /// <param name="quest_ID"></param>
    /// <returns></returns>
    public static bool ContainsNewAcceptQuest(int quest_ID)
    {
        // False either when the current player has no list yet or when the list lacks the ID; true
        // only when both checks pass.
        if(!m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo) || !m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Contains(quest_ID)) { return false; }
        return true;
    }

    /// <summary>
    /// ■ 新受注登録中クエスト件数を取得する
    /// </summary>
    public static int NewAcceptQuestNum()
	{
        // Zero when the player has no list yet; otherwise the number of distinct IDs kept by
        // AddNewAcceptQuest.
        if (!m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo)) { return 0; }
        return m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo) ? m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Count : 0;
    }

    /// <summary>
    /// ■ 新受注クエストリストをリセットする
    /// </summary>
    public static void ResetNewAcceptQuestList()
    {
		// Only a player who already has a list is reset. The list is emptied in place rather than
		// removed, so later adds reuse the same object.
		if (m_NewAcceptQuestDic == null || !m_NewAcceptQuestDic.ContainsKey(NetManager.inst.mainPlayer.playerNo)) { return; }
		m_NewAcceptQuestDic[NetManager.inst.mainPlayer.playerNo].Clear();

        // SuspendQuest(-1) runs only after the list was actually cleared; the early return above
        // skips it when the player has no list.
        SceneManager.questProgressManager.SuspendQuest(-1);
    }

    #region クエスト画面関係
    /// <summary>
    /// ■ クエスト画面を生成する（NPC専用）
    /// </summary>
    /// <param name="_shop_no">NPCが許可するショップ番号（未入力の場合は全てのクエストを表示する）</param>
    /// <returns>クエスト画面</returns>
    public static GameObject CreateNPCQuestMenu(params int[] _shop_no)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the first NPC-driven open stores the
        // flag as 1. Later calls leave any non-zero value untouched.
        var flag = PlayerPrefs.GetInt("INFO_PANEL_DISP");
        if (flag == 0) {
            PlayerPrefs.SetInt("INFO_PANEL_DISP", 1);
        }
        // The params array is forwarded unchanged; an NPC call with no shop numbers passes an
        // empty array, which the summary describes as showing every quest.
        return QuestUtil.CreateQuestMenu(QuestOrderCategoryMenu.MenuType.NPC,false, _shop_no);
    }

    /// <summary>
    /// ■ クエスト画面を生成する（NPC専用） プロトタイプデバッグ
    /// </summary>
    /// <param name="_shop_no">NPCが許可するショップ番号（未入力の場合は全てのクエストを表示する）</param> 
    /// <returns>クエスト画面</returns>
    public static GameObject CreateNPCQuestMenu_ProtoDebug(params int[] _shop_no)
	{
		// Same window as CreateNPCQuestMenu, but with ProtoDebug turned on and without touching
		// the INFO_PANEL_DISP flag.
		return QuestUtil.CreateQuestMenu(QuestOrderCategoryMenu.MenuType.NPC, true, _shop_no);
	}


	/// <summary>
    /// ■ クエスト画面を生成する（PC専用）
    /// </summary>
    /// <returns>クエスト画面</returns>
    public static GameObject CreatePCQuestMenu()
    {
        // The PC menu passes a single shop number 0 through the params array.
        return QuestUtil.CreateQuestMenu(QuestOrderCategoryMenu.MenuType.PC, false, 0);
    }

    /// <summary>
    /// ■ クエスト画面を生成する
    /// </summary>
    /// <param name="_menu_type">起動メニュータイプ</param>
    /// <param name="_debug">デバッグフラグ</param>
    /// <param name="_shop_no">ショップ番号（NPCの場合は必須）</param>
    public static GameObject CreateQuestMenu(QuestOrderCategoryMenu.MenuType _menu_type, bool _debug, params int[] _shop_no)
    {
        // 二重起動防止
        if (QuestOrderCategoryMenu.instance == null)
        {
            // Only reached when no menu instance exists, so at most one order window is created
            // through this path.
            var wnd_order_category = 
				CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestOrderCategoryWindow");

            // 画面初期化
            var menu = wnd_order_category.GetComponent<QuestOrderCategoryMenu>();
            // Set before InitStart so the debug flag is already in place when initialization runs.
            menu.ProtoDebug = _debug;   // プロトタイプ用デバッグ出力
            // InitStart receives the menu type and shop numbers; the window's content is decided
            // there, not here.
            menu.InitStart(_menu_type, _shop_no);

            return wnd_order_category;
        }
        else
        {
            // Reopening returns the live window without reinitializing it, so the menu type, debug
            // flag and shop numbers of this call are ignored.
            return QuestOrderCategoryMenu.instance.gameObject;
        }
    }

	/// <summary>
	/// ■ 強制的にクエスト画面を全て削除します。
	/// <para>戦闘画面へ遷移するなどのケースで使用します。</para>
	/// </summary>
	public static void ForceAllDeleteQuestMenu()
	{
        // すべて削除する
        QuestOrderCategoryMenu.instance.WindowClose();
    }
    #endregion

    #region クエスト・注文書　テキスト生成
    /// <summary>
    /// ■ 注文書カテゴリ名を取得する
    /// </summary>
    /// <param name="category">注文書カテゴリ</param>
    public static string GetOrderCategoryName(QuestUtilInfo.OrderCategory category)
    {
        // The NPC and PC variants of accept and of report each share one label. Any category not
        // listed falls through to the empty string below.
        switch(category)
        {
            case QuestUtilInfo.OrderCategory.NO_ORDER: { return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_CATEGORY_PLACARD); }
            case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:
            case QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER: { return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_CATEGORY_ORDER); }
            case QuestUtilInfo.OrderCategory.CLEAR_ORDER: { return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_CATEGORY_WORKISOVER); }
            case QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN: { return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_CATEGORY_RECRUITMENTNOTICE); }
            case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:
            case QuestUtilInfo.OrderCategory.PC_REPORT_OREDR: { return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_CATEGORY_REPORT); }
        }
        return string.Empty;
    }
    /// <summary>
    /// ■ クエスト情報を文字列に変換する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    /// <param name="_category">注文書カテゴリ</param>
    /// <param name="_acceptQuestInfo">受注済みクエスト情報</param>
    /// <param name="_bag">バッグアイテム情報（受注済みのみ）</param>
    /// <param name="_eqinfo">装備情報（受注済みのみ）</param>
    /// <param name="_roominfo">マップクエストの部屋情報</param>
    public static string ConvertQuestSimpleString(QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, PvpRoomInfo? _roominfo, int[]achieveList)
    {
        // Stays null for NO_ORDER, MAP_QUEST_JOIN and a null element, so the formatting overload
        // gets no percentage in those cases.
        int? progress = null;

        if (_questElement != null)
        {
			if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER ||
				_category == QuestUtilInfo.OrderCategory.CLEAR_ORDER || _category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER ||
				_category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
            {
                // Cleared and NPC-report entries are fixed at 100 without computing. Accept
                // entries and PC_REPORT_OREDR compute progress from the accept info, bag,
                // equipment and achievement list.
                if (_category == QuestUtilInfo.OrderCategory.CLEAR_ORDER || _category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
                {
                    // 「クリア済み」と「報告可能」は「達成率１００％」固定
                    progress = 100;
                }
                else
                {
                    // 受注時以外の達成度情報を付加する
                    progress = GetQuestProgress(_questElement, _acceptQuestInfo, _bag, _eqinfo, achieveList);
                }
            }
        }

        // Delegates to the overload that only formats; this overload's job is deciding the
        // progress number.
        return ConvertQuestSimpleString(_questElement, _category, _acceptQuestInfo, progress, _roominfo);
    }

    /// <summary>
    /// ■ クエスト情報を文字列に変換する
    /// </summary>
    /// <param name="questElement">クエスト情報要素</param>
    /// <param name="category">注文書カテゴリ</param>
    /// <param name="questAcceptInfo">受注済みクエスト情報</param>
    /// <param name="progress">進捗情報（CLEAR_ORDER以外）</param>
    /// <param name="roomInfo">マップクエストの部屋情報</param>
    public static string ConvertQuestSimpleString(QuestElement questElement, QuestUtilInfo.OrderCategory category, QuestAcceptInfo? questAcceptInfo, int? progress, PvpRoomInfo? roomInfo)
    {
        string result = string.Empty;

        if (questElement != null)
        {
            // Each category picks its own layout; categories not listed reach default and return
            // an empty string.
            switch (category)
            {
                // 未受領
                case QuestUtilInfo.OrderCategory.NO_ORDER:
                    {
                        result += questElement.quest_name;
                    } break;

                case QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN:
                    {
                        // roomInfo.Value throws InvalidOperationException when roomInfo has no
                        // value, so MAP_QUEST_JOIN callers must pass room info.
                        result = string.Format("{0}\n [{1} {2}]", questElement.quest_name, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_JOINMAPQUEST_INFO), roomInfo.Value.comment);
                    } break;

                case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:
                case QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER:
                case QuestUtilInfo.OrderCategory.CLEAR_ORDER:
                case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:
                case QuestUtilInfo.OrderCategory.PC_REPORT_OREDR:                
                        {
                            // Formats name, progress label and the percentage in parentheses. For
                            // example, progress 40 gives "Name <label>(40%)". A null progress
                            // formats as nothing, which leaves "(%)".
                            result = string.Format("{0} {1}({2}%)", questElement.quest_name, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_POGRESS_RATE), progress);

                            // ギルドクエ ステータス表示追加
                            if (category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
                            {
                                    // The guild raid suffix is added only for the two accept
                                    // categories and only when the raid has a positive capacity;
                                    // that capacity is the format's only argument.
                                    if(questElement.isGuerrillaRaidQuest && questElement.graid_capacity > 0)
                                    {
                                        result += string.Format(StringTable.GetStringTable(StringTable.TableData.QUSETULIL_GUILD_RAID_INFO), questElement.graid_capacity);
                                    }
                            }
                        } break;

				default:{}break;
			}
		}

		return result;
	}
	
	
    /// <summary>
    /// ■ クエスト情報を詳細表示用文字列に変換する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    /// <param name="_category">注文書カテゴリ</param>
    /// <param name="_acceptQuestInfo">受注済みクエスト情報</param>
    /// <param name="_bag">バッグアイテム情報（受注済みのみ）</param>
    /// <param name="_eqinfo">装備情報（受注済みのみ）</param>
    /// <param name="_roominfo">マップクエストの部屋情報</param>
    /// <param name="_campaignElement">ルーチンキャンペーン情報</param>
    public static string ConvertQuestDetailString(QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, PvpRoomInfo? _roominfo, RoutineCampaignElement _campaignElement)
    {
        // A null element returns an empty string before any section is built.
        if (_questElement == null)
        {
            return string.Empty;
        }

        string result = string.Empty;

        // クエスト目標情報
        {
            // Sections are appended in a fixed order: designated NPC, clear conditions,
            // achievement bonus, rewards, joined map room, raid accept count, requester's voice,
            // and the used item.
            result += "\n";
			if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
            {
				// The designated accept NPC is shown only for accept categories, and only when
				// both the NPC and its field are found. Otherwise the line is skipped with no
				// placeholder.
				if (_questElement.accept_npc != 0) {
                    // 指定NPC名
                    var str = StringTable.GetStringTable(StringTable.TableData.QUSETULIL_DESIGNATION_NPC);
                    NPCElement npc = GlobalResources.instance.npcData.find(_questElement.accept_npc);
                    if (npc != null) {
                        FieldElement field = GlobalResources.instance.fieldData.find(npc.fieldNo);
                        if(field != null) {
                            // The template takes field name first and NPC name second, followed by
                            // a blank line.
                            result += string.Format(str, field.field_jname, npc.name) + "\n\n";
                        }
                    }
				}
			}
            // ConvertClearInfoString supplies the heading, the quest kind and the per-target
            // progress that suit the category.
            var targetInfo = ConvertClearInfoString(_questElement, _category, _acceptQuestInfo, _bag, _eqinfo) + "\n";
            result += targetInfo;
		}

		// 達成ボーナス情報
		if (_questElement.isFeatureCheck)
		{
			// Job names are collected once and reused under each bonus heading, so a quest with
			// both flags lists the jobs twice. Features missing from featuresData are skipped.
			string launchJobsStr = string.Empty;
			foreach (var job in _questElement.feature_nos)
			{
				FeaturesElement jobData = GlobalResources.instance.featuresData.FindByJobID (job);
				if (jobData != null) {
					launchJobsStr += " ・" + jobData.name + "\n";
				}
			}

			string bonusStr = string.Empty;
			if (_questElement.is_job_master) { bonusStr += " " + StringTable.GetStringTable(StringTable.TableData.QUSETULIL_ACHIEVED_BONUS_JOB_CHANGE_ACCEPT) + "\n" + launchJobsStr + "\n"; }
			if (_questElement.is_rein_job)   { bonusStr += " " + StringTable.GetStringTable(StringTable.TableData.QUSETULIL_ACHIEVED_BONUS_PHOENIX_MODE_ACCEPT) + "\n" + launchJobsStr; }
			// The bonus header is written only when at least one of the two flags added text; a
			// feature-check quest with neither flag adds nothing.
			if (bonusStr.Length != 0) {
				result += StringTable.GetStringTable(StringTable.TableData.QUSETULIL_ACHIEVED_BONUS) + "\n\n";
				result += bonusStr;
			}
		}

		// クエスト報酬情報
        result +="\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.QUSETULIL_QUEST_REWARD_INFO), ConvertQuestRewardString(_questElement, _campaignElement));

        // 参加しているマップクエスト情報
        if (_category == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN && _roominfo.HasValue)
        {
            // Room details are added only for a joined map quest whose room info has a value.
            result += StringTable.GetStringTable(StringTable.TableData.QUSETULIL_JOINMAPQUEST_INFO) + "\n\n";
            result += " " + string.Format(StringTable.GetStringTable(StringTable.TableData.QUSETULIL_JOINMAPQUEST_ENTRY), _roominfo.Value.comment) + "\n\n";
        }

        // 受注可能回数
        if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER) {
            // The accept count appears only for accept categories on raid quests with a positive
            // capacity.
            if (_questElement.isGuerrillaRaidQuest && _questElement.graid_capacity > 0) {
                // Without accept info the joined count shows as 0.
                int raidCount = 0;
                if (_acceptQuestInfo.HasValue) {
                    raidCount = _acceptQuestInfo.Value.world_server_info.graid_join_num;
                    // Clamped to the range 0 to capacity, so the display never exceeds the limit;
                    // 7 joins with capacity 5 shows as 5/5.
                    raidCount = Mathf.Clamp(raidCount, 0, _questElement.graid_capacity);
                }
                // The template takes the clamped count first and the capacity second.
                result += " " + string.Format(StringTable.GetStringTable(StringTable.TableData.QUSETULIL_GUILD_RAID_ACCEPT_NUM), raidCount, _questElement.graid_capacity) + "\n\n";
            }
        }

        // 依頼人の声
        result += StringTable.GetStringTable(StringTable.TableData.QUSETULIL_REQUEST_VOICE) + "\n\n";
        // The requester's voice section is always present, even when quest_description is empty.
        result += " " + _questElement.quest_description + "\n\n";

        // 利用アイテム名
        if (_questElement.isItemUseQuest)
        {
            // The used item's name, with its count when above 1, is inserted into the item-use
            // template.
            result += " " + string.Format(StringTable.GetStringTable(StringTable.TableData.QUSETULIL_ITEM_USE_INFO), ConvertQuestTrigItemString(_questElement)) + "\n\n";
        }

        return result;
    }

    /// <summary>
    /// クエスト情報をクリア条件情報テキストに変換する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    /// <param name="_category">注文書カテゴリ</param>
    /// <param name="_acceptQuestInfo">受注済みクエスト情報</param>
    /// <param name="_bag">バッグアイテム情報（受注済みのみ）</param>
    /// <param name="_eqinfo">装備情報（受注済みのみ）</param>
    private static string ConvertClearInfoString(QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo)
    {
        string result = string.Empty;

        // 基本情報
        {
            // Every category starts with the clear-info heading and the quest kind label, even
            // when no condition text follows.
            result += StringTable.GetStringTable(StringTable.TableData.QUSETULIL_QUEST_CLEAR_INFO);
            // quest_kind is cast to QUEST_KIND; kinds without a label add only the leading space.
            result += " " + GetQuestKindString((QuestElement.QUEST_KIND)_questElement.quest_kind) + "\n\n";
        }
                     
        // クリア条件
        if (_questElement.isSpecialDefeatKind)
        {
            // 特殊討伐系
            result += " " + StringTable.GetStringTable(StringTable.TableData.QUSETULIL_CLEAR_CONDITION_DESTROY_BASE);
        }
        else if(_questElement.isWorldQuest || _questElement.isWorldBossQuest || _questElement.isGuerrillaRaidQuest)
        {
            // ワールド系（ギルドレイド含む）
            if(_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER
				|| _category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
            {
                // まだ受注可能回数が残っている場合
                bool canAccept = !_acceptQuestInfo.HasValue || _acceptQuestInfo.Value.world_accept_info.accept_cnt < _questElement.world_start_num;
                // canAccept is true without accept info, or while accept_cnt is below
                // world_start_num. Guild raids never take this branch: they always show progress
                // and their end date, even while accepts remain.
                if (canAccept && !_questElement.isGuerrillaRaidQuest)
                {
					// ギルドレイド以外
					int acceptCnt = _acceptQuestInfo.HasValue ? ( _acceptQuestInfo.Value.world_accept_info.accept_cnt ) : 0;
					// Remaining accepts are world_start_num minus accept_cnt. With start 3 and
					// accept_cnt 1, the line shows 2.
					int worldQstCnt = _questElement.world_start_num;            
					result += " " + string.Format(StringTable.GetStringTable(StringTable.TableData.QUSETULIL_NO_ACCEPT_MAX_NUM), ( worldQstCnt - acceptCnt )) + "\n\n";                    
                }
                else
                {
                    // Once accepts are used up, world quests show cumulative item totals, and
                    // world boss and raid quests show defeat counts.
                    if(_questElement.isWorldQuest)
                    {
                        // アイテム
                        result += GetCollectWorldItemString(_questElement, _acceptQuestInfo);
                    }
                    else
                    {
                        // モンスター討伐
                        result += GetDefeatMobString(_questElement, _acceptQuestInfo) + "\n";
                    }

                    // The raid deadline prints endDateTime in a fixed year/month/day hour:minute
                    // pattern.
                    if (_questElement.isGuerrillaRaidQuest)
                    {
                        // ギルドレイドはクエスト期限を表示
                        result += string.Format("{0}\n\n {1}", StringTable.GetStringTable(StringTable.TableData.QUSETULIL_GUILD_RAID_ACCEPT_LIMIT), _questElement.endDateTime.ToString("yyyy/MM/dd HH:mm")) + "\n";
                    }
                }
            }
            else if(_category == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
            {
                // クリア済み情報
                result += GetQuestCompleteString(_questElement);
            }
        }
        else
        {
            // Unaccepted quests pass null accept info and a null bag, so every count shows 0.
            // Accepted and reportable quests use the real defeat counts and bag contents.
            // MAP_QUEST_JOIN matches no branch and gets only the heading.
            if (_category == QuestUtilInfo.OrderCategory.NO_ORDER)
            {
                // 未受領
                if (_questElement.isEventColQuest)
                {
                    // 討伐数表示アイテムクエスト
                    result += GetCollectWorldItemString(_questElement, null);
                }
                else if(_questElement.isAchieveKind)
                {
                    // 達成
                    result += GetAchievementString(_questElement);
                }
                else
                {
                    // その他クエスト
                    result += GetDefeatMobString(_questElement, null);
                    // With a null bag, GetCollectItemCnt returns 0, so each known item reads
                    // [0/target].
                    result += GetCollectItemString(_questElement, null, null);
                }
            }
            else if (_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER
				|| _category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER || _category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
            {
                // 受注済み
                if (_questElement.isEventColQuest)
                {
                    // 討伐数表示アイテムクエスト
                    result += GetCollectWorldItemString(_questElement, _acceptQuestInfo);
                }
                else if(_questElement.isAchieveKind)
                {
                    // 達成
                    result += GetAchievementString(_questElement);
                }
                else
                {
                    // その他クエスト
                    result += GetDefeatMobString(_questElement, _acceptQuestInfo);
                    // Bag counts exclude locked and equipped items through isFinishItemEnable.
                    result += GetCollectItemString(_questElement, _bag, _eqinfo);
                }
            }
            else if (_category == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
            {
                // クリア済み情報
                result += GetQuestCompleteString(_questElement);
            }
        }
        return result;
    }

    /// <summary>
    /// クエスト情報をカテゴリ名テキストに変換する
    /// </summary>
    /// <param name="kind"></param>
    /// <returns></returns>
    private static string GetQuestKindString(QuestElement.QUEST_KIND kind)
    {
        // Only five kinds have labels; any other value, including an int outside the enum, returns
        // empty.
        switch(kind)
        {
            case QuestElement.QUEST_KIND.SUB_QUEST:
                return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_SUB_QUEST);

            case QuestElement.QUEST_KIND.GUIDE_QUEST:
                return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_GUIDE_QUEST);

            case QuestElement.QUEST_KIND.FIRST_JOB_ACCEPT_QUEST:
                return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_FIRST_JOB_ACCEPT_QUEST);

            case QuestElement.QUEST_KIND.SECOND_JOB_ACCEPT_QUEST:
                return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_SECOND_JOB_ACCEPT_QUEST);

            case QuestElement.QUEST_KIND.JOB_MASTER_QUEST:
                return StringTable.GetStringTable(StringTable.TableData.QUSETULIL_JOB_MASTER_QUEST);
        }
        return string.Empty;
    }
    
    /// <summary>
    /// ■ クエスト報酬情報を文字列に変換する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    public static string ConvertQuestRewardString(QuestElement _questElement, QuestRewardInfo _rewardInfo)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            // The result starts with two newlines only when the element exists; a null element
            // returns an empty string.
            result = "\n\n";
            
            // 経験値
            if (_rewardInfo.add_exp > 0) {
                // RoutineCampaignUtil combines the base amount with the campaign bonus. Each of
                // EXP, JEXP and money produces a line only when its base amount is positive.
                result += RoutineCampaignUtil.GetEXPValue(_rewardInfo.add_exp, _rewardInfo.addCampaignReward.exp) + "EXP\n";
            }

            // ジョブ経験値
            if (_rewardInfo.add_jexp > 0) {
                result += RoutineCampaignUtil.GetJEXPValue(_rewardInfo.add_jexp, _rewardInfo.addCampaignReward.jexp) + "JEXP\n";
            }
            
            // 金額
            if (_rewardInfo.add_money > 0) {
                result += RoutineCampaignUtil.GetMoneyValue(_rewardInfo.add_money, _rewardInfo.addCampaignReward.money, false) + "G\n";
            }

			// Each entry pairs one reward slot's item with whether it was obtained and whether it
			// reached the bag.
			RewardItemGetInfo[] item_get_info = new RewardItemGetInfo[]{
				new RewardItemGetInfo(_questElement.rewardItem1, _rewardInfo.item1_get, _rewardInfo.item1_send_bag),
				new RewardItemGetInfo(_questElement.rewardItem2, _rewardInfo.item2_get, _rewardInfo.item2_send_bag),
				new RewardItemGetInfo(_questElement.rewardItem3, _rewardInfo.item3_get, _rewardInfo.item3_send_bag)};

            // For world, world boss and raid quests, slot 1 shows the ranking reward's item and
            // count instead of rewardItem1. Its get and send flags still come from item1.
            if (_questElement.isWorldQuest || _questElement.isWorldBossQuest || _questElement.isGuerrillaRaidQuest)
            {
                // ワールド系クエストは別情報で報酬を取得
                item_get_info[0].reward.id  = _questElement.rankingReward.itemID;
                item_get_info[0].reward.num = _questElement.rankingReward.num;
            }

			// miss_item gathers rewards that were obtained but not placed in the bag.
			// is_first_item puts a newline before every entry after the first.
			string miss_item = string.Empty;
			bool is_first_item = true;
			foreach (RewardItemGetInfo it in item_get_info) {
				// Slots not obtained, or whose item is unknown, are skipped in both the reward
				// list and the missed list.
				if (it.get) {
					ItemElement itemEle = GlobalResources.instance.itemData.find(it.reward.id);
					if (itemEle != null) {
						result += string.Format("{0}x{1}\n", itemEle.jpName, it.reward.num);
						if (it.send_bag == false) {
							miss_item += (is_first_item ? string.Empty: "\n") + string.Format(" {0}x{1}", itemEle.jpName, it.reward.num);
							is_first_item = false;
						}
					}
				}
			}
			// Shop coin and gacha ticket come from the quest definition, not from _rewardInfo, and
			// show whenever they are positive.
			if (_questElement.rewardShopCoin > 0) {
				result += string.Format("{0}x{1}\n", StringTable.GetStringTable(StringTable.TableData.QUEST_REWARD_SHOP_COIN), _questElement.rewardShopCoin);
			}
			if (_questElement.rewardGachaTicket > 0) {
				result += string.Format("{0}x{1}\n", StringTable.GetStringTable(StringTable.TableData.QUEST_REWARD_GACHA_TICKET), _questElement.rewardGachaTicket);
			}
			// ワンタイムスタンプクエストのスタンプは報酬欄へは表示しない
			if (_questElement.rewardOthers.type != (int)StampManager.StampType.ONE_TIME
					&& _questElement.rewardOthers.type > 0) {
				// Only permanent stamps are listed; the condition above already drops one-time
				// stamps and types of 0 or less.
				if (_questElement.rewardOthers.type == (int)StampManager.StampType.PERMANENT) {
					StampElement stampEle = GlobalResources.instance.stampData.Find(_questElement.rewardOthers.id);
					result += string.Format("{0}({1})\n", StringTable.GetStringTable(StringTable.TableData.QUEST_REWARD_STAMP), stampEle.stampName);
				}
			}

			// The missed-item list goes last, under its own header, only when at least one
			// obtained reward failed to reach the bag.
			if (miss_item != string.Empty) {
				result += "\n" + StringTable.GetStringTable(StringTable.TableData.QUSETULIL_ITEM_GET_MISS) + "\n" + miss_item;
			}
		}

        return result;
    }

    #region デバッグ用
	/// <summary>
    /// ■ クエスト報酬情報を確率表記付きの文字列に変換する ※デバッグ用
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    public static string ConvertQuestRewardStringForDebug(QuestElement _questElement, RoutineCampaignElement _campaignElement)
    {
        StringBuilder builder = new StringBuilder();

        // World-type quests list the raw total EXP/JEXP/money for each slot plus the ranking
        // reward, instead of the rate-based lines.
        if (_questElement.isWorldQuest || _questElement.isWorldBossQuest || _questElement.isGuerrillaRaidQuest)
        {
            // ワールドクエスト
            builder.AppendLine("割合報酬(経験値/ジョブ経験値/金額)\n");

            builder.AppendLine(" 報酬１");
            builder.AppendLine(GetWorldRewardNumString(_questElement.totalRewardItem1));

            builder.AppendLine(" 報酬２");
            builder.AppendLine(GetWorldRewardNumString(_questElement.totalRewardItem2));

            builder.AppendLine(" 報酬３");
            builder.AppendLine(GetWorldRewardNumString(_questElement.totalRewardItem3));

            builder.AppendLine("\nランキング報酬");
            builder.AppendLine(GetWorldRankingRewardString(_questElement.rankingReward));
        }
        else
        {
            // その他クエスト
            string strReward = string.Empty;

            // 報酬アイテムの更新
            builder.AppendLine(StringTable.GetStringTable(StringTable.TableData.QSETULIL_QUEST_REWARD));
            // A blank line separates the heading from the reward lines.
            builder.AppendLine();

            // 経験値
            if (_questElement.isShowRewardExp)
            {
                // These sections match ConvertQuestRewardString(QuestElement,
                // RoutineCampaignElement), with three differences: currency and ticket use the
                // debug variants that can prepend a warning, there is no campaign text, and the
                // heading is written even when nothing follows.
                strReward = GetRewardEXPString(_questElement.reward_min_exp, _questElement.reward_max_exp, _campaignElement);
                if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
            }
            // ジョブ経験値
            if (_questElement.isShowRewardJexp)
            {
                strReward = GetRewardJEXPString(_questElement.reward_min_jexp, _questElement.reward_max_jexp, _campaignElement);
                if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
            }
            // 金額
            if (_questElement.isShowRewardMoney)
            {
                strReward = GetRewardMoneyString(_questElement.reward_min_money, _questElement.reward_max_money, _campaignElement);
                if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
            }

            // 通貨
            if (_questElement.isShowRewardCurrency)
            {
                // The debug currency helper may add a warning line before the normal shop coin
                // line.
                strReward = GetRewardCurrencyForDebug(_questElement);
                if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
            }

            // チケット
            if (_questElement.isShowRewardTicket)
            {
                strReward = GetRewardGachaTicketForDebug(_questElement);
                if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
            }

            // アイテム群
            if (_questElement.isShowRewardItem)
            {
                strReward = GetRewardItemString(_questElement);
                if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
            }

            // Only permanent stamps are rendered; other positive types add nothing.
            if (_questElement.isShowRewardOthers)
            {
                // その他（ワンタイムスタンプは表示しない）
                if (_questElement.rewardOthers.type > 0)
                {
                    if (_questElement.rewardOthers.type == (int)StampManager.StampType.PERMANENT) {
                        strReward = GetRewardStampString(_questElement);
                        if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
                    }
                }
            }
        }

        return builder.ToString();
    }

    public static string ConvertQuestRewardString(QuestElement _questElement, RoutineCampaignElement _campaignElement)
    {
        StringBuilder builder = new StringBuilder();

        string strReward = string.Empty;

        // 経験値
        if (_questElement.isShowRewardExp)
        {
            // Each section is added only when its show flag is set and its helper returns text; a
            // helper that returns empty, such as a 0 to 0 range, adds no line.
            strReward = GetRewardEXPString(_questElement.reward_min_exp, _questElement.reward_max_exp, _campaignElement);
            if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
        }
        // ジョブ経験値
        if (_questElement.isShowRewardJexp)
        {
            strReward = GetRewardJEXPString(_questElement.reward_min_jexp, _questElement.reward_max_jexp, _campaignElement);
            if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
        }
        // 金額
        if (_questElement.isShowRewardMoney)
        {
            strReward = GetRewardMoneyString(_questElement.reward_min_money, _questElement.reward_max_money, _campaignElement);
            if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
        }

        // 通貨
        if (_questElement.isShowRewardCurrency)
        {
            // Only shop coin is printed here; the gacha ticket has its own section below.
            strReward = GetRewardCurrency(_questElement);
            if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
        }

        // チケット
        if (_questElement.isShowRewardTicket)
        {
            strReward = GetRewardGachaTicket(_questElement);
            if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
        }

        // アイテム群
        if (_questElement.isShowRewardItem)
        {
            strReward = GetRewardItemString(_questElement);
            if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
        }

        // その他
        if (_questElement.isShowRewardOthers)
        {
            if (_questElement.rewardOthers.type > 0)
            {
                if (_questElement.rewardOthers.type == (int)StampManager.StampType.PERMANENT) {
                    strReward = GetRewardStampString(_questElement);
                    if (!string.IsNullOrEmpty(strReward)) builder.AppendLine(strReward);
                }
            }
        }

        // The body is built first so the heading appears only when some reward exists; a quest
        // with nothing to show returns an empty string.
        string result = builder.ToString();
        if (!string.IsNullOrEmpty(result))
        {
            // The builder is emptied and reused to write the heading, optional campaign text, a
            // blank line, then the body.
            builder.Length = 0;

            builder.Append(StringTable.GetStringTable(StringTable.TableData.QSETULIL_QUEST_REWARD));

            // The campaign text appears whenever a campaign element is passed, whether or not it
            // changed any value.
            if (_campaignElement != null)
            {
                builder.Append(RoutineCampaignUtil.routineCampaignText);
            }
            builder.AppendLine();
            builder.AppendLine();
            builder.AppendLine(result);
        }

        return builder.ToString();
    }

    /// <summary>
    /// ■ クエスト利用アイテム情報を文字列に変換する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    public static string ConvertQuestTrigItemString(QuestElement _questElement)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            if (_questElement.isItemUseQuest)
            {
                {
                    ItemElement item = GlobalResources.instance.itemData.find(_questElement.trig_item_id);
                    if (item != null)
                    {
                        // The count is shown only above 1: num 3 gives "Name x3", and num 1 gives
                        // just "Name".
                        if (_questElement.trig_item_num > 1)
                        {
                            result += string.Format("{0}x{1}", item.jpName, _questElement.trig_item_num);
                        }
                        else
                        {
                            result += string.Format("{0}", item.jpName);
                        }
                    }
                }
            }
        }

        return result;
    }

    #endregion

    // 目標進捗把握
    /// <summary>
    /// ■ クエスト進捗度を取得する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    /// <param name="_acceptQuestInfo">受注済みクエスト情報</param>
    /// <param name="_bag">バッグアイテム情報（受注済みのみ）</param>
    /// <param name="_eqinfo">装備情報（受注済みのみ）</param>
    public static int GetQuestProgress(QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag = null, EquipListResponsePacket _eqinfo = null, int[] achieveList = null)
    {
        int result = 0;
        if (_questElement != null)
        {
            // 特殊討伐系 + ワールドボス系 + ギルドレイド系
            if (_questElement.isSpecialDefeatKind || _questElement.isWorldBossQuest || _questElement.isGuerrillaRaidQuest)
            {
                // Special defeat, world boss and raid progress is taken from the server: 100 when
                // clear_reserve is set, otherwise graid_quest_progress. Without accept info it
                // stays 0.
                if (_acceptQuestInfo.HasValue)
                {
                    result = (_acceptQuestInfo.Value.clear_reserve == true) ? 100 : _acceptQuestInfo.Value.graid_quest_progress;
                }
            }
            else if(_questElement.isWorldQuest || _questElement.isEventColQuest)
            {
                // （アイテム固定数）の入力 ※ワールドクエスト時
                {
					// ワールドクエストは累計の収集数を採用
					int total = 0;
					int cnt   = 0;
					// World and event collection quests use the server's cumulative totals, not
					// the bag, so handing items in elsewhere still counts.
					ProgressInfo[] prog_itm = new ProgressInfo[]{
						new ProgressInfo(_questElement.targetItem1, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item1_total_col : 0),
						new ProgressInfo(_questElement.targetItem2, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item2_total_col : 0),
						new ProgressInfo(_questElement.targetItem3, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item3_total_col : 0)};
					foreach (ProgressInfo it in prog_itm) {
						ItemElement item = GlobalResources.instance.itemData.find(it.target.id);
						if (item != null) {
							// Each slot contributes at most its own target, so extra items of one
							// kind cannot make up for another. Targets 10 and 5 with totals 12 and
							// 2 give cnt 12, total 15, and 80%.
							total += it.target.num;  
							cnt += Mathf.Clamp(it.cnt, 0, it.target.num);
						}
					}

					if (total > 0) {
						// FloorToInt rounds down, so 2 of 3 gives 66, not 67.
						result = Mathf.FloorToInt(cnt / (float)total * 100f);
					}
                }
            }
            else
            {
                // 「その他」は討伐数と収集数を統合した数
                int total = 0;
                int cnt = 0;

				// Defeat counts and bag-collection counts are added into the same cnt and total
				// through ref, so mixed quests get one combined percentage.
				GetSubdueProgress(_questElement, _acceptQuestInfo, ref cnt, ref total); //討伐固定数
				GetCollectProgress(_questElement, ref _bag, _eqinfo, ref cnt, ref total); //アイテム固定数

                //達成
                if (_questElement.isAchieveKind)
                {
                    // GetAchieveProgress assigns total instead of adding to it, so for achievement
                    // quests its target count replaces the total from the two calls above, while
                    // cnt keeps adding.
                    GetAchieveProgress(_questElement, ref achieveList, ref cnt, ref total); 
                }

				// A total of 0, meaning no known targets, leaves result at 0 and avoids dividing
				// by zero.
				if (total > 0) {
					result = Mathf.FloorToInt (cnt / (float)total * 100f);
				}
            }
        }

        // The final clamp keeps every path in the range 0 to 100, including server-supplied
        // graid_quest_progress and achievement counts above the target.
        return Mathf.Clamp(result, 0, 100);
    }

	/// <summary>
	/// モンスター討伐数（固定数で比較）に関しての進捗を算出する
	/// </summary>
	/// <param name="targetQuestInto">対象のクエスト情報</param>
	/// <param name="targetQuestAcceptInfo">対象のクエストの受注情報(未受注の場合はnull)</param>
	/// <param name="subdueCnt">結果：達成した結果</param>
	/// <param name="maxCnt">結果：達成すべき結果</param>
	private static void GetSubdueProgress(QuestElement targetQuestInto, QuestAcceptInfo? targetQuestAcceptInfo, ref int subdueCnt, ref int maxCnt) {
		// Missing accept info means 0 defeats for all three slots.
		ProgressInfo[] prog_mob = new ProgressInfo[]{
			new ProgressInfo(targetQuestInto.targetMob1, targetQuestAcceptInfo.HasValue ? targetQuestAcceptInfo.Value.mob1_defeat   : 0),
			new ProgressInfo(targetQuestInto.targetMob2, targetQuestAcceptInfo.HasValue ? targetQuestAcceptInfo.Value.mob2_defeat   : 0),
			new ProgressInfo(targetQuestInto.targetMob3, targetQuestAcceptInfo.HasValue ? targetQuestAcceptInfo.Value.mob3_defeat : 0)};
		foreach (ProgressInfo it in prog_mob) {
			Monster targetMob = GlobalResources.instance.monsterData.find(it.target.id);
			// A slot whose monster ID is not in monsterData adds to neither the target nor the
			// count.
			if (targetMob != null) {
				maxCnt += it.target.num;
				// Defeats are clamped per slot: 15 defeats against a target of 10 add only 10.
				subdueCnt += Mathf.Clamp(it.cnt, 0, it.target.num);
			}
		}
	}

	/// <summary>
	/// アイテム収集数（固定数で比較）に関しての進捗を算出する
	/// </summary>
	/// <param name="targetQuestInto">対象のクエスト情報</param>
	/// <param name="bag">ユーザのアイテムボックス情報</param>
	/// <param name="equipPacket">ユーザの装備情報</param>
	/// <param name="collectCnt">結果：達成した結果</param>
	/// <param name="maxCnt">結果：達成すべき結果</param>
	private static void GetCollectProgress(QuestElement targetQuestInto, ref InventoryListResponsePacket.Bag[] bag, EquipListResponsePacket equipPacket, ref int collectCnt, ref int maxCnt) {
		// Counts come from the bag through GetCollectItemCnt, so locked and equipped items are
		// excluded. The bag is passed by ref but never reassigned here.
		ProgressInfo[] prog_itm = new ProgressInfo[]{
			new ProgressInfo(targetQuestInto.targetItem1, GetCollectItemCnt(targetQuestInto.targetItem1, bag, equipPacket)),
			new ProgressInfo(targetQuestInto.targetItem2, GetCollectItemCnt(targetQuestInto.targetItem2, bag, equipPacket)),
			new ProgressInfo(targetQuestInto.targetItem3, GetCollectItemCnt(targetQuestInto.targetItem3, bag, equipPacket))};
		foreach (ProgressInfo it in prog_itm) {
			ItemElement item = GlobalResources.instance.itemData.find(it.target.id);
			// A slot whose item ID is unknown adds nothing, matching the monster rule in
			// GetSubdueProgress.
			if (item != null) {
				maxCnt += it.target.num;
				collectCnt += Mathf.Clamp(it.cnt, 0, it.target.num);
			}
		}
	}

    //　実績固定数リストによる達成状況取得　（進捗0-100%表示用）
    public static int GetAchieveQuestProgress(QuestElement targetQuest, ref int[] achieveList)
    {
        // Three achievement targets with two present in achieveList give 2/3*100 floored to 66; no
        // targets gives 0. Unlike GetQuestProgress, the value is not clamped to 100.
        int collectCnt = 0;
        int maxCnt = 0;

        //	ユーザーの実績進捗度を更新
        GetAchieveProgress(targetQuest, ref achieveList, ref collectCnt, ref maxCnt );

        //	実績進捗度をパーセンテージ変換して渡す　（異常値回避処理でmaxが0以下はゼロ返し）
        return (0 < maxCnt)
            ? Mathf.FloorToInt(collectCnt / (float)maxCnt * 100f)
            : 0;
    }


    //maxCountによる比較を順次
    private static void GetAchieveProgress(QuestElement targetQuest, ref int[] achieveList, ref int cnt, ref int maxCnt )
    {
        // Collects the non-zero IDs from the three mob target slots. For achievement quests these
        // slots hold achievement IDs, which is also how GetAchievementString reads them.
        List<int> templist = new List<int>();
        if (targetQuest.targetMob1.id != 0)
        {
            templist.Add(targetQuest.targetMob1.id);
        }
        if (targetQuest.targetMob2.id != 0)
        {
            templist.Add(targetQuest.targetMob2.id);
        }
        if (targetQuest.targetMob3.id != 0)
        {
            templist.Add(targetQuest.targetMob3.id);
        }

        // maxCnt is assigned, not incremented, so it equals the number of non-zero slots, between
        // 0 and 3.
        maxCnt = templist.Count;

        // Every match counts, so an ID that appears twice in achieveList adds 2 to cnt.
        // achieveList must not be null, since its Length is read.
        for(int i = 0; i < templist.Count; i++)
        {
            for (int j = 0; j < achieveList.Length; j++)
            {
                if(achieveList[j] == templist[i])
                {
                    cnt += 1;
                }
            }
        }
    }

    /// <summary>
    /// ■ クエストがコレクト系かどうか判定する
    /// </summary>
    public static bool IsCollectQuest(QuestElement _questElement)
    {
        // True for collect or defeat-and-collect kinds; a null element is never a collect quest.
        if (_questElement != null)
        {
            return (_questElement.isCollectKind || _questElement.isDefColKind);
        }
        return false;
    }

    #endregion

    #region 収集クエスト治療専用メソッド


    /// <summary>
    /// ■ 検品クエスト専用メソッド
    /// バッグ情報と装備情報から指定クエストに必要なアイテムを検品してユニークIDの配列を生成する。
    /// </summary>
    /// <remarks>
    /// 1要素を「指定クエストアイテムＩＤ番目のユニークＩＤ」として一次配列に変換して返却する。
    /// </remarks>
    /// <param name="_questElement">クエスト情報</param>
    /// <param name="_bag">バッグ情報</param>
    /// <param name="_eqinfo">装備情報</param>
    /// <returns></returns>
    public static long[] CreateFinishItemUniqueID(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo)
    {
        // One result slot per target item. A slot stays 0 when its item is unknown or no usable
        // bag entry matches.
        long[] result = new long[3];
        QuestTargetInfo[] target_itm = new QuestTargetInfo[]{_questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3};
        int count = 0;
		foreach (QuestTargetInfo it in target_itm) {
			ItemElement item = GlobalResources.instance.itemData.find(it.id);
			if (item != null)
			{
				// バッグ状態のチェック
				foreach(var bag in _bag)
				{
					// Takes the first matching bag entry that is neither locked nor equipped. The
					// bag array must not be null, because it is enumerated directly.
					if (bag.itemNo == it.id && isFinishItemEnable(bag, _eqinfo))
					{
						result[count] = bag.itemUniqueNo;
						break;
					}
				}
			}
			// count advances for every slot, skipped ones included, so result index i always
			// matches targetItem i+1.
			count++;
		}
		return result;
	}
    /// <summary>
    /// ■ バッグにマルチスロット可能な収集クエストアイテムが存在するかチェックする
    /// </summary>
    /// <param name="_questElement">クエスト情報</param>
    /// <param name="_bag">バッグ情報</param>
    /// <param name="_eqinfo">装備情報</param>
    /// <returns></returns>
    public static bool isFinishItemMultiSlot(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo)
    {
        bool result = false;
        QuestTargetInfo[] target_itm = new QuestTargetInfo[] { _questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3 };
        foreach (QuestTargetInfo it in target_itm)
        {
            ItemElement item = GlobalResources.instance.itemData.find(it.id);
            // check_cnt counts matching usable bag entries, not the quantities inside them.
            int check_cnt = 0;
            if (item != null)
            {
                // バッグ状態のチェック
                foreach (var bag in _bag)
                {
                    if (bag.itemNo == it.id)
                    {
                        bool enable_item = isFinishItemEnable(bag, _eqinfo);
                        if (enable_item)
                        {
                            check_cnt++;
                        }
                    }
                }

                // More usable entries than required means the player has a choice. Required 2 with
                // 3 usable entries leaves 1, so the result is true; the loop stops at the first
                // such target.
                check_cnt -= it.num;
                if (check_cnt > 0)
                {
                    result = true;
                    break;
                }

            }
        }

        return result;
    }
    /// <summary>
    /// ■ 指定した収集クエストアイテムが１つ以上存在した時に、現状のバックと装備状態を考慮した情報を返す
    /// </summary>
    public static QuestUtilInfo.FinishItemMultiSlotInfo GetFinishItemMultiSlot(QuestTargetInfo _quest_item, InventoryListResponsePacket.Bag[] _bag, InventoryListResponsePacket.Bag[] _garage, EquipListResponsePacket _eqinfo)
    {
        // Stays null when the item ID is unknown, so callers must handle a null result.
        QuestUtilInfo.FinishItemMultiSlotInfo result = null;

        ItemElement itemEle = GlobalResources.instance.itemData.find(_quest_item.id);
        if (itemEle != null)
        {
            // バッグの情報を取得する
            List<InventoryListResponsePacket.Bag> bag_list = new List<InventoryListResponsePacket.Bag>();
            foreach (var bag in _bag)
            {
                if (bag.itemNo == _quest_item.id && isFinishItemEnable(bag, _eqinfo))
                {
                    bag_list.Add(bag);
                }
            }

            // ガレージの情報を取得する
            List<InventoryListResponsePacket.Bag> garage_list = new List<InventoryListResponsePacket.Bag>();
            // The garage is optional and a null garage gives an empty list, but _bag must not be
            // null.
            if (_garage != null)
            {
                foreach (var bag in _garage)
                {
                    if (bag.itemNo == _quest_item.id && isFinishItemEnable(bag, _eqinfo))
                    {
                        garage_list.Add(bag);
                    }
                }
            }

            // 収集クエストアイテムの情報を作成する
            result = new QuestUtilInfo.FinishItemMultiSlotInfo(_quest_item, itemEle, bag_list, garage_list);
        }

        return result;
    }

    /// <summary>
    /// ■ 収集クエストアイテムのアイテム名テキストに変換する
    /// </summary>
    public static string ConvertTargetItemName(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
    {
        string result = string.Empty;
        string unlock = CommonUtil.GetUnlockEquipLvItemCharaName(_uniqueInfo.BagItem);

        // Items tied to an unlock character, or enhanced items, are prefixed with the NGUI color
        // tag [00FF00].
        if (unlock != string.Empty || CommonUtil.GetItemTypeEnhanced(_uniqueInfo.BagItem))
        {
            result += "[00FF00]";
        }

        if (_itemElement.isWeapon)
        {
            string strWepTye = string.Empty;
            // 武器ならば武器種別を出す
            if (_uniqueInfo.BagItem.uneven_reduce != 1)
            {
                // A weapon type is looked up only when uneven_reduce is not 1; that field is used
                // as the weapon type ID.
                WeaponTypeElement wepTye = GlobalResources.instance.wepTypeData.find(_uniqueInfo.BagItem.uneven_reduce);
                strWepTye = wepTye.name;
            }
            // Shows the name, the weapon type when found, then "Lv" with the weapon's upgrade
            // count.
            result += string.Format("{0}{1} Lv{2}", _itemElement.jpName, (strWepTye == string.Empty) ? string.Empty : string.Empty + strWepTye, _uniqueInfo.BagItemInfo.weoinResPacket.inUpgradeCount);
        }
        else if (_itemElement.isArmor)
        {
            // Accessories and jewels show only their name; other armor adds its upgrade level from
            // the cloth packet.
            if (!_itemElement.isAccessory && !_itemElement.isJewel)
            {
                result += _itemElement.jpName + " Lv" + _uniqueInfo.BagItemInfo.clothResPacket.inUpgradeCount;
            }
            else
            {
                result += _itemElement.jpName;
            }
        }
        else
        {
            // それ以外はアイテム名とそのまま
            result += _itemElement.jpName;
        }

        // The [FFFFFF] tag is appended only when unlock text exists.
        if (unlock != string.Empty)
        {
            result += "[FFFFFF]";
        }

        return result;
    }

    /// <summary>
    /// ■ 収集クエストアイテムの効果テキストに変換する
    /// </summary>
    /// <param name="_itemElement"></param>
    /// <param name="_uniqueInfo"></param>
    /// <param name="_targetItem"></param>
    /// <returns></returns>
    public static string ConvertTargetItemEffect(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, QuestTargetInfo _targetItem)
    {
        string result = string.Empty;

        // Weapons and armor show their stat effect text. Other items show the quest's required
        // count, or nothing when the target is null.
        if (_itemElement.isWeapon || _itemElement.isArmor)
        {
            result = ItemBagUIManager.ItemEffectGet(_uniqueInfo.BagItemInfo);
        }
        else
        {
            if (_targetItem != null)
            {
                result = "\n×" + _targetItem.num;
            }
        }

        return result;
    }

	/// <summary>
	/// ■ ワールドクエストの収集クエストアイテムの効果テキストに変換する
	/// </summary>
	/// <param name="_uniqueInfo"></param>
	/// <param name="_selectCount"></param>
	/// <returns></returns>
	public static string ConvertWorldTargetItemEffect(QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, int _selectCount)
	{
		// _uniqueInfo is not read; the text is just "×" followed by the selected count.
		string result = string.Empty;

		// ワールドクエストの指定数表示
		result = "×" + _selectCount;

		return result;
	}

    /// <summary>
    /// ■ 収集クエストアイテムリストの効果テキストに変換する
    /// </summary>
    /// <param name="_itemElement"></param>
    /// <param name="_uniqueInfo"></param>
    public static string ConvertTargetItemListEffect(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
    {
        string result = string.Empty;

        if (_itemElement.isWeapon || _itemElement.isArmor)
        {
            result = ItemBagUIManager.ItemEffectGet(_uniqueInfo.BagItemInfo);
        }
        else
        {
            // Other items show this bag entry's own ItemCount, unlike ConvertTargetItemEffect,
            // which shows the quest's required number.
            result = "\n×" + _uniqueInfo.ItemCount;
        }

        return result;
    }

    /// <summary>
    /// ■ ワールドクエストの収集クエストアイテムリストの効果テキストに変換する
    /// </summary>
    /// <param name="_itemElement"></param>
    /// <param name="_uniqueInfo"></param>
    public static string ConvertWorldTargetItemListEffect(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, QuestElement _questElement,QuestAcceptInfo? _acceptQuestInfo)
    {
        string result = string.Empty;

            // The remaining count can be negative when the cumulative total exceeds the target.
            int remain_num = GetWorldTargetItemRemainNum(_itemElement, _questElement, _acceptQuestInfo);
            // {0,3} right-aligns the bag count in three characters, followed by the remaining
            // label and number.
            result += string.Format("\n×{0,3}  {1} {2}", _uniqueInfo.ItemCount, StringTable.GetStringTable(StringTable.TableData.QUEST_COLLECTION_REMAINING), remain_num);

        return result;
    }


    /// <summary>
    /// ■ 収集クエストアイテムのアイテム詳細テキストに変換する
    /// </summary>
    public static string ConvertTargetItemDetail(QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo)
    {
        // The description is wrapped in newlines so it sits on its own line in the detail text.
        return "\n" + _uniqueInfo.descInfo.desc + "\n";
    }

	/// <summary>
	/// ■ バーのスプライトを元に戻す
	/// </summary>
	/// <param name="_b"></param>
	/// <param name="_sprite"></param>
	public static void ChangeBarSpriteColor(bool _b, UISlicedSprite _sprite)
	{
		// true picks the white frame with a partly transparent tint (alpha 80 of 255); false picks
		// the black frame with an opaque white tint.
		if (_b)
		{
			_sprite.spriteName = "windowFrameWhite";
			_sprite.color = new Color32(0x54, 0xFF, 0x00, 80);
		}
		else
		{
			_sprite.spriteName = "windowFrameBlack";
			_sprite.color = new Color32(0xFF, 0xFF, 0xFF, 255);
		}
	}

	/// <summary>
	/// ワールドクエストでデータの入っている数からクエストに必要な数を引いた残り数
	/// </summary>
	/// <returns></returns>
	public static int GetWorldTargetItemRemainNum(ItemElement _itemElement, QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
	{
		// Returns 0 when the item is none of the three targets.
		int res = 0;
		QuestTargetInfo[] target_itm = new QuestTargetInfo[]{_questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3};
		int[] item_total_col = new int[]{
			_acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item1_total_col : 0,
			_acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item2_total_col : 0,
			_acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item3_total_col : 0};

		//クエストに必要な数
		int count = 0;
		foreach (QuestTargetInfo it in target_itm) {
			if(_itemElement.itemNo == it.id)
			{
				// Target 50 with a cumulative 20 gives 30. Without accept info the total is 0, so
				// the full target is returned.
				res = it.num - item_total_col[count];
				break;
			}
			// count stays aligned with the slot index so the matching server total is read.
			count++;
		}
		return res;
	}

    #endregion

    #region クエストネットワーク治療用
    /// <summary>
    /// ■ 特殊討伐クエスト用インスタンスマップ（ダンジョン）生成処理
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    public static IEnumerator MakeInstanceMap(Action<ServerApiResult> dst, QuestElement _questElement)
	{
		// コネクト中
		CommonUtilBase.CreateConnectDialog();
		// The start wait time is the first value of the const entry, in seconds, falling back to
		// 1800 when the entry is missing. int.Parse throws on a non-numeric value.
		ConstElement waitTimeConstEle = GlobalResources.instance.constData.Find(GameConstants.SP_DEFEAT_START_WAIT_TIME);
		int startWaitTime = waitTimeConstEle != null ? int.Parse(waitTimeConstEle.value[0]) : 1800;	// 秒単位 待機時間

        // クエストルーム作成
		ServerApiResult _result = ServerApiResult.SERVER_ERROR_UNKNOWN;
		MapApiResult _result_as_mapapi = MapApiResult.PACKET_RES_NG;
		// The coroutine waits for the room request to finish. Its callback stores both the server
		// result and the map API result, which choose the error message below.
		yield return CommonApi.SpecialDefeatQuestMakeRoomStart(
            (ServerApiResult arg1, MapApiResult arg2 ) =>
            {
                _result = arg1;
				_result_as_mapapi = arg2;
            },
            _questElement.special_defeat_field_no,  // マップ
            6,              // プレイヤー数
			3600,           // 制限時間
            startWaitTime,				// 待ち時間
            NetManager.inst.mainPlayer.playerName,  // 募集者名
            string.Empty,   // 募集コメント
            FieldVsRule.PvM,					// 対戦属性 フィールドモンスター対戦
            1,          // 難易度
			_questElement.quest_id,
			_questElement.trig_lv > 0 ? _questElement.trig_lv : 1,	//トリガ無しでプレイヤーレベル最小で入室
			_questElement.level_upper_limit

        );


        // コネクト中消去
        CommonUtilBase.DeleteConnectDialog();
        // dst receives only the server result, and it is called before the success or failure
        // handling runs.
        dst.Invoke(_result);

        if ( _result == ServerApiResult.GAMEAPIRESULT_OK )
        {
            // パーティーチャットを飛ばす
            CommonApi.ChatSay(ChatType.PARTY, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_MAP_START_COMMENT), 0);

            // パーティーチャットが見えるよう少し待つ
            yield return new WaitForSeconds(1.0f);

			// クエスト受注者は受注時指定フィールド時にダイアログ表示をしない
			QuestMapController.isAuthorFirstEnter = true;
			// Room UID 0 makes EnterInstanceMap look the room up again before entering.
			// isAuthorFirstEnter is set first so the creator skips the dialog on arrival, and the
			// quest menu is closed only after entering.
			yield return CommonUtilBase.StartCoroutine(EnterInstanceMap(0));

            // クエストメニュー削除
            ForceAllDeleteQuestMenu();
        }
        else
        {
            // Message priority is room full, then quest mismatch (compared as int because
            // PvpApiResult is another enum), then player level over, and otherwise the generic
            // failure text.
            string message = StringTable.GetStringTable(StringTable.TableData.QSETULIL_MAP_FAILURE);
            if (_result_as_mapapi == MapApiResult.ROOM_FULL)
            {
                message = StringTable.GetStringTable(StringTable.TableData.QSETULIL_MAP_JOINERROR_FULL);
            }else if((int)_result_as_mapapi ==  (int)PvpApiResult.ROOM_QUEST_UNMATCHED) {
                message = StringTable.GetStringTable(StringTable.TableData.QSETULIL_MAP_JOINERROR_CORECTNESS);
            }else if(_result ==  ServerApiResult.PLAYER_LEVEL_OVER) {
                message = StringTable.GetStringTable(StringTable.TableData.QSETULIL_MAP_JOINERROR_LEVELRANGE);
            }


            // The OK callback does nothing; the dialog only informs.
            OkWindowExec _okw = OkWindowExec.Create(
                (bool res) =>
                {
                    return;
                },
                StringTable.GetStringTable(StringTable.TableData.QSETULIL_MAP_START),
                message
            );

            // Yields each frame until _okw tests false, so a caller waiting on this coroutine
            // resumes only after the dialog is gone.
            while (_okw)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// ■ 特殊討伐クエスト用インスタンスマップ（ダンジョン）入室処理
    /// </summary>
    /// <param name="_room_uid">部屋UID</param>
    public static IEnumerator EnterInstanceMap(long _room_uid)
    {
        // A zero UID is replaced by the first value the room list callback reports; the room array
        // itself is ignored.
        if (_room_uid == 0)
        {
            // The connect dialog covers only the lookup; entry itself is requested without it.
            CommonUtilBase.CreateConnectDialog();

            // 部屋UIDロスト時は取得
            yield return CommonApi.SpecialDefeatQuestListRoomStart(
                (long arg1, PvpRoomInfo[] arg2) =>
                {
                    _room_uid = arg1;
                }
                , 0
                );

            CommonUtilBase.DeleteConnectDialog();
        }
        
        // マップ入室処理
        CommonApi.PvpEnterMap(_room_uid);
    }

    /// <summary>
    /// ■ ワールドボス用インスタンスマップ（ダンジョン）生成処理
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    public static IEnumerator MakeInstanceWorldBossMap(Action<ServerApiResult, MapApiResult> dst, QuestElement _questElement)
    {
        // クエストルーム作成
		ServerApiResult _result = ServerApiResult.SERVER_ERROR_UNKNOWN;
		MapApiResult _result_as_mapapi = MapApiResult.PACKET_RES_NG;
		// World boss rooms use fixed settings: 200 players, a 31536000-second limit (365 days), a
		// 30-second wait, no host name or comment, and entry levels 1 to 999.
		yield return CommonApi.WorldBossQuestMakeRoomStart(
            (ServerApiResult arg1, MapApiResult arg2 ) =>
            {
                _result = arg1;
				_result_as_mapapi = arg2;
            },
            _questElement.special_defeat_field_no,  // マップ
            200,				// プレイヤー数
			31536000,			// 制限時間
			30,					// 待ち時間
            string.Empty,       // 募集者名
            string.Empty,       // 募集コメント
            FieldVsRule.PvM,                 // 対戦属性 フィールドモンスター対戦
            1,                  // 難易度
			_questElement.quest_id,
			1,										// 最低入室レベル
			999										// 最大入室レベル
        );

        // コネクト中消去
        CommonUtilBase.DeleteConnectDialog();
		// dst receives both results so callers can tell map-side conditions apart from server
		// errors.
		dst.Invoke(_result, _result_as_mapapi);

		// 成功時
		if (_result == ServerApiResult.GAMEAPIRESULT_OK) {
			// On success the coroutine only waits one second; entering the map is left to the
			// caller, as GraidNextQuestPortalExec does.
			yield return new WaitForSeconds(1.0f);
		} else if(_questElement.isGuerrillaRaidLimitQuest && _result_as_mapapi == MapApiResult.COND_CLEAR_TIME){
			// クリア時間条件で挑めなかった場合は何も表示しない
			yield break;
		} else {
			string message = StringTable.GetStringTable(StringTable.TableData.QSETULIL_MAP_FAILURE);
			OkWindowExec _okw = OkWindowExec.Create(
				(bool res) =>
				{
					return;
				},
			StringTable.GetStringTable(StringTable.TableData.QSETULIL_MAP_START),
			message
			);
			// Holds the coroutine until the failure dialog is gone.
			while (_okw)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// ■ ワールドボス用インスタンスマップ（ダンジョン）入室処理
	/// </summary>
	/// <param name="_room_uid">部屋UID</param>
	public static IEnumerator EnterInstanceWorldBossMap(long _room_uid)
	{
		// Same lookup as EnterInstanceMap, but through the world boss room list.
		if (_room_uid == 0)
		{
			CommonUtilBase.CreateConnectDialog();

			// 部屋UIDロスト時は取得
			yield return CommonApi.WorldBossQuestListRoomStart(
				(long arg1, PvpRoomInfo[] arg2) =>
				{
					_room_uid = arg1;
				}
				, 0
				);

			CommonUtilBase.DeleteConnectDialog();
		}

		// マップ入室処理
		CommonApi.PvpEnterMap(_room_uid);
	}

	#endregion

	#region クエストの汎用取得メソッド
	/// <summary>
	/// ■ クエスト情報をクエスト番号から取得する
	/// <para>※引数が候補リストでnullの場合、APIは使用しない</para>
	/// </summary>
	/// <param name="_questAcceptInfo">クエスト情報リスト（NULL取得可能性あり）</param>
	/// <param name="_quest_id">クエストID</param>
	public static QuestAcceptInfo? GetAcceptQuestInfo(List<QuestAcceptInfo> _questAcceptInfo, int _quest_id)
    {
        // A linear search returns the first entry with the ID. QuestAcceptInfo is a value type, so
        // the caller gets a copy; a null list or no match gives null.
        if(_questAcceptInfo != null)
        {
            foreach (var info in _questAcceptInfo)
            {
                if (_quest_id == info.quest_id)
                {
                    return info;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same first-match search as GetAcceptQuestInfo, over world server status entries.
    /// </summary>
    public static QuestWorldServerStatusInfo? GetWorldQuestServerInfo(List<QuestWorldServerStatusInfo> _questSvrStatusInfo, int _quest_id)
    {
        if (_questSvrStatusInfo != null)
        {
            foreach (var info in _questSvrStatusInfo)
            {
                if (_quest_id == info.quest_id)
                {
                    return info;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// ■ ダンジョン残量を回復するアイテムを保持しているかチェックする
    /// </summary>
    public static bool isHaveDPRecoverItem(InventoryListResponsePacket.Bag[] _inventory)
    {
        // 回復アイテムＩＤの取得
        List<int> item_list = new List<int>();
        // Recovery item IDs are read from every const entry under DUNGEON_POINT_REPAIR_ITEM by
        // parsing its first value. Entries whose first value is null are skipped.
        List<ConstElement> const_list = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        if (const_list != null)
        {
            for (int i = 0; i < const_list.Count; i++)
            {
                if (const_list[i].value[0] != null)
                {
                    item_list.Add(int.Parse(const_list[i].value[0]));
                }
            }
        }

		// True as soon as any bag entry matches any recovery ID; locked or equipped state is not
		// considered here. _inventory must not be null.
		foreach (InventoryListResponsePacket.Bag _bag in _inventory) {
			foreach(int _item in item_list) {
				if(_item == _bag.itemNo) {
					return true;
				}
			}
		}
        return false;
    }

	/// <summary>
	/// バッグアイテム情報を再取得する
	/// </summary>
	public static IEnumerator UpdateBagItem()
	{
		// Does nothing when no quest window is open; otherwise the window's Bag is replaced when
		// the inventory response arrives.
		if(QuestOrderCategoryMenu.instance != null) {
			yield return CommonApi.GetInventoryItemListStart( (InventoryListResponsePacket _obj) =>
			{
				QuestOrderCategoryMenu.instance.Bag = _obj.inBag;
			});
		}
	}

	/// <summary>
	/// ギルドクエ次クエストにいく場合の入口ポータルを作成する（受注済みであれば作成しない）
	/// </summary>
	/// <param name="quest_id">Quest_id.</param>
	public static IEnumerator GraidNextQuestPortalExec(Action<bool> _dst, int quest_id)
	{
		bool _ret = false;
		QuestElement _quest = GlobalResources.instance.questData.find(quest_id);
		// Only raid quests without the limit flag get a portal; any other quest, or an unknown ID,
		// reports false.
		if(_quest != null && _quest.isGuerrillaRaidQuest && !_quest.isGuerrillaRaidLimitQuest) {
			yield return CommonApi.QuestAcceptStart((int _res)=> {
				ServerApiResult _server_res = (ServerApiResult)_res;
				// The accept request is sent with the hidden flag. LIMT_OVER counts as success, so
				// an already accepted quest still gets its portal.
				_ret = (_server_res == ServerApiResult.GAMEAPIRESULT_OK || _server_res == ServerApiResult.LIMT_OVER);	// 成功もしくは受注済にしておく
			},quest_id, true);	// 非表示

			if(_ret) {
				bool _success = false;
				// Only the server result decides success here; the map API result is ignored.
				yield return CommonUtilBase.StartCoroutine(MakeInstanceWorldBossMap((ServerApiResult _res, MapApiResult _result_as_mapapi)=>{
					_success = (_res == ServerApiResult.GAMEAPIRESULT_OK);
				}, _quest));
				if(_success) {
					// On success dst is called with true before entering the map, and the
					// coroutine ends there. Every other path reaches the final call, so dst runs
					// exactly once.
					_dst.Invoke(_ret);
					yield return CommonUtilBase.StartCoroutine(EnterInstanceWorldBossMap(0));
					yield break;
				} else {
					// A failed room creation turns an accepted quest back into a false report.
					_ret = false;
				}
			}
		}
		_dst.Invoke(_ret);
	}

	/// <summary>
	/// Returns open_item_id when it equals the first value of any QUEST_OPEN_ITEM const entry,
	/// otherwise 0. Every match sets the same value, so the order of entries does not matter.
	/// </summary>
	public static int GetQuestOpenItemID(QuestElement _questElement){
		int item_id = 0;
		List<ConstElement> _Elements = GlobalResources.instance.constData.FindList(GameConstants.QUEST_OPEN_ITEM);
		foreach(var _element in _Elements){
			if(_questElement.open_item_id == int.Parse(_element.value[0])){
				item_id = int.Parse(_element.value[0]);
			}
		}

		return item_id;
	}
    #endregion

    #region メソッドの専用化（他クラス向けメソッドの移植樣）
    /// <summary>
    /// ■ チェック対象アイテムが検品可能かチェックする
    /// </summary>
    private static bool isFinishItemEnable( InventoryListResponsePacket.Bag _bagItem, EquipListResponsePacket _eqinfo)
    {
        // 装備中または検品ロック中は検品出来ない
        return (_bagItem.locked == false && isEquipItem(_bagItem.itemUniqueNo, _eqinfo) == false);
    }

    /// <summary>
    /// ■ 検品情報からユニークＩＤがどこかに装備されているかをチェックする
    /// </summary>
    private static bool isEquipItem(long _unique_id, EquipListResponsePacket _eqinfo)
    {
        bool result = false;
        // A unique ID of 0 or less, or a null equipment packet, is never treated as equipped.
        if (_unique_id > 0)
        {
            if (_eqinfo != null)
            {
                // 武器をチェック
                foreach (var eq_unique_id in _eqinfo.inEquipItemList)
                {
                    // The weapon and costume lists are both scanned in full; a match in either
                    // marks the item as equipped.
                    if (_unique_id == eq_unique_id)
                    {
                        result = true;
                    }
                }
                // 衣装をチェック
                foreach (var eq_unique_id in _eqinfo.avatarItemList)
                {
                    if (_unique_id == eq_unique_id)
                    {
                        result = true;
                    }

                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// ■ アイテムボックスからターゲットクエストアイテム情報の個数を求める
    /// </summary>
    public static int GetCollectItemCnt(QuestTargetInfo _target, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo)
    {
        int result = 0;
        // A target ID of 0 or less, or a null bag, gives 0.
        if (_target.id > 0 && _bag != null)
        {
            foreach (var item in _bag)
            {
                if (_target.id == item.itemNo && isFinishItemEnable(item, _eqinfo))
                {
                    // Quantities are summed across every matching usable stack: stacks of 3 and 4
                    // give 7.
                    result += item.itemCount;
                }
            }
        }
        return result;
    }    
    #endregion

    #region 各種情報テキスト変換用メソッド
    private static string GetDefeatMobString(QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
    {
        string result = string.Empty;

        if(_questElement != null)
        {
            // Defeat counts come from the accept info, or 0 without it.
            ProgressInfo[] prog_mob = new ProgressInfo[]{
                new ProgressInfo(_questElement.targetMob1, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.mob1_defeat : 0),
                new ProgressInfo(_questElement.targetMob2, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.mob2_defeat : 0),
                new ProgressInfo(_questElement.targetMob3, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.mob3_defeat : 0)};

            foreach (ProgressInfo it in prog_mob) {
                Monster item = GlobalResources.instance.monsterData.find(it.target.id);
                if (item != null) {
                    // Shown as "name label[defeated/target]", with the defeat count as received
                    // rather than clamped to the target.
                    result += string.Format(" {0} {1}[{2}/{3}]\n", item.monster_jname, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_DEFEAT_LIST),it.cnt, it.target.num);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 収集クエストの文字列を取得する
    /// </summary>
    /// <returns>文字列</returns>
    /// <param name="_questElement">クエスト要素</param>
    /// <param name="_bag">所持品</param>
	/// <param name="_eqinfo">装備品</param>
	public static string GetCollectItemText(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo) {
		// A public entry point for the private collection text, with the same null handling.
		return GetCollectItemString(_questElement, _bag, _eqinfo);
	}

	private static string GetCollectItemString(QuestElement _questElement, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            ProgressInfo[] prog_itm = new ProgressInfo[]{
                new ProgressInfo(_questElement.targetItem1, GetCollectItemCnt(_questElement.targetItem1, _bag, _eqinfo)),
                new ProgressInfo(_questElement.targetItem2, GetCollectItemCnt(_questElement.targetItem2, _bag, _eqinfo)),
                new ProgressInfo(_questElement.targetItem3, GetCollectItemCnt(_questElement.targetItem3, _bag, _eqinfo))};

            foreach (ProgressInfo it in prog_itm) {
                ItemElement item = GlobalResources.instance.itemData.find(it.target.id);
                if (item != null) {
                    // The count comes from usable bag stacks only, so it can exceed the target
                    // when the player holds more.
                    result += string.Format(" {0} {1}[{2}/{3}]\n", item.jpName, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_COLLECTION_LIST), it.cnt, it.target.num);
                }
            }
        }

        return result;
    }

    private static string GetAchievementString(QuestElement _questElement)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            // Counts are fixed at 0 because only achievement names are printed; for this kind the
            // mob target slots hold achievement IDs.
            QuestUtil.ProgressInfo[] prog_ach = new QuestUtil.ProgressInfo[]{
                new QuestUtil.ProgressInfo(_questElement.targetMob1, 0),
                new QuestUtil.ProgressInfo(_questElement.targetMob2, 0),
                new QuestUtil.ProgressInfo(_questElement.targetMob3, 0)};

            foreach (ProgressInfo it in prog_ach)
            {
                AchievementElement item = GlobalResources.instance.achievementData.find(it.target.id);
                if (item != null)
                {
                    result += string.Format(" {0} {1}\n", item.name, StringTable.GetStringTable(StringTable.TableData.ACHIEVE_INFO));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// ワールドクエストで足りない収集クエストの文字列を返す
    /// </summary>
    /// <returns></returns>
    /// <param name="_questElement">Quest element.</param>
    private static string GetCollectWorldItemString(QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
			ProgressInfo[] prog_itm = new ProgressInfo[]{
				new ProgressInfo(_questElement.targetItem1, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item1_total_col : 0),
				new ProgressInfo(_questElement.targetItem2, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item2_total_col : 0),
				new ProgressInfo(_questElement.targetItem3, _acceptQuestInfo.HasValue ? _acceptQuestInfo.Value.world_item3_total_col : 0)};

			foreach (ProgressInfo it in prog_itm)
			{
				ItemElement item = GlobalResources.instance.itemData.find(it.target.id);
				if (item != null) {
                    // Cumulative totals are clamped to the range 0 to target for display: 120
                    // collected of 100 shows [100/100].
                    result += string.Format(" {0} {1}[{2}/{3}]\n", item.jpName, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_COLLECTION_LIST), Mathf.Clamp(it.cnt, 0, it.target.num), it.target.num);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// クエストの達成情報を文字列に変換する
	/// </summary>
	/// <param name="_questElement">クエスト情報要素</param>
	/// <returns>文字列</returns>
	private static string GetQuestCompleteString(QuestElement _questElement)
	{
		string result = string.Empty;
		if (_questElement != null)
		{
			QuestTargetInfo[] target_mob = new QuestTargetInfo[]{_questElement.targetMob1, _questElement.targetMob2, _questElement.targetMob3};
			QuestTargetInfo[] target_itm = new QuestTargetInfo[]{_questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3};

			// Achievement quests list names only. Other quests print each known target as
			// target/target, since the quest is cleared.
			if (_questElement.isAchieveKind) {
				foreach (QuestTargetInfo it in target_mob) {
					AchievementElement item = GlobalResources.instance.achievementData.find(it.id);
					if (item != null) {
                        result += string.Format(" {0} {1}\n", item.name, StringTable.GetStringTable(StringTable.TableData.ACHIEVE_INFO));
					}
				}
			} else {
				foreach (QuestTargetInfo it in target_mob) {
					Monster monster = GlobalResources.instance.monsterData.find(it.id);
					if (monster != null) {
                        result += string.Format(" {0} {1}[{2}/{3}]\n", monster.monster_jname, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_DEFEAT_LIST), it.num, it.num);
					}
				}

				foreach (QuestTargetInfo it in target_itm) {
					ItemElement item = GlobalResources.instance.itemData.find(it.id);
					if (item != null) {
                        result += string.Format(" {0} {1}[{2}/{3}]\n", item.jpName, StringTable.GetStringTable(StringTable.TableData.QUSETULIL_COLLECTION_LIST), it.num, it.num);
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 報酬経験値情報を文字列に変換する
	/// </summary>
	/// <param name="_min">最小値</param>
	/// <param name="_max">最大値</param>
    private static string GetRewardEXPString(int _min, int _max, RoutineCampaignElement element)
    {
        string result = string.Empty;

        // Both bounds at 0 or less means no EXP line. Equal bounds show one value, and differing
        // bounds show a range through the two-value overload; min 100 and max 100 give one value.
        if (_min <= 0 && _max <= 0) { return result; }
        if (_min == _max)
        {
            result = " " + RoutineCampaignUtil.GetEXPValue(_min, element) + "EXP";
        }
        else
        {
            result = " " + RoutineCampaignUtil.GetEXPValue(_min, _max, element) + "EXP";
        }
        return result;
    }

    /// <summary>
    /// 報酬ジョブ経験値情報を文字列に変換する
    /// </summary>
    /// <param name="_min">最小値</param>
    /// <param name="_max">最大値</param>
    private static string GetRewardJEXPString(int _min, int _max, RoutineCampaignElement element)
    {
        string result = string.Empty;

        // The same rules as the EXP line, through the JEXP helpers.
        if (_min <= 0 && _max <= 0) { return result; }
        if (_min == _max)
        {
            result = " " + RoutineCampaignUtil.GetJEXPValue(_min, element) + "JEXP";
        }
        else
        {
            result = " " + RoutineCampaignUtil.GetJEXPValue(_min, _max, element) + "JEXP";
        }
        return result;
    }

    private static string GetRewardMoneyString(int _min, int _max, RoutineCampaignElement element)
    {
        string result = string.Empty;

        // The single-value money call passes false as its third argument, as the reward-info
        // overload of ConvertQuestRewardString does.
        if (_min <= 0 && _max <= 0) { return result; }
        
        if (_min == _max)
        {
            result = " " + RoutineCampaignUtil.GetMoneyValue(_min, element, false) + "G";
        }
        else
        {
            result = " " + RoutineCampaignUtil.GetMoneyValue(_min, _max, element) + "G";
        }

        return result;
    }

    private static string GetRewardItemString(QuestElement _questElement)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            QuestRewardItemInfo[] reward_itm = new QuestRewardItemInfo[]{_questElement.rewardItem1, _questElement.rewardItem2, _questElement.rewardItem3};

            foreach (QuestRewardItemInfo it in reward_itm) {
                ItemElement item = GlobalResources.instance.itemData.find(it.id);
                if (item != null) {
                    // Rates of 100 or more print only name and count; lower rates append the
                    // percentage, so rate 25 with count 2 gives "Name x2(25%)".
                    result += ( it.rate >= 100.0f ) ? string.Format(" {0}x{1}\n", item.jpName, it.num) : string.Format(" {0}x{1}({2}%)\n", item.jpName, it.num, it.rate);
                }
            }
		}

		return result;
	}

	/// <summary>
	/// クエストのスタンプ報酬を文字列に変換する
	/// ※現状は永続タイプのスタンプのみが対象
	/// </summary>
	/// <param name="_questElement">クエスト情報要素</param>
	/// <returns>文字列</returns>
	private static string GetRewardStampString(QuestElement _questElement)
	{
		string result = string.Empty;
		if (_questElement != null)
		{
			// Empty when the stamp ID is not found; the reward type is checked by the callers, not
			// here.
			StampElement stampEle = GlobalResources.instance.stampData.Find(_questElement.rewardOthers.id);
			if (stampEle != null)
			{
				result += string.Format("{0}({1})\n", StringTable.GetStringTable(StringTable.TableData.QUEST_REWARD_STAMP), stampEle.stampName);
			}
		}
		return result;
	}

	/// <summary>
	/// クエストの特殊通貨情報を文字列に変換する ※デバッグ用
	/// </summary>
	/// <param name="_questElement">クエスト情報要素</param>
	/// <returns>文字列</returns>
	private static string GetRewardCurrencyForDebug(QuestElement _questElement)
    {
        string result = string.Empty; 
        if (_questElement != null)
        {
            // The NGUI-colored warning is added when the quest has shop coin or gacha ticket and
            // is not an account quest. Both debug helpers test the same pair of fields.
            if(_questElement.rewardShopCoin > 0 || _questElement.rewardGachaTicket > 0) {
                if (!_questElement.isAccountQuest)
                {
                    result += string.Format("[ffff00]　このクエストはアカウントクエストではありません。\n　魔石をを設定している場合、複数受け取りが可能になる恐れがあります。[-]\n");
                }
            }

            // The normal currency line follows the warning, so the warning can appear with no coin
            // line when only a ticket is set.
            result += GetRewardCurrency(_questElement);
        }
        return result;
    }

    /// <summary>
    /// クエストの特殊通貨情報を文字列に変換する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    /// <returns>文字列</returns>
    private static string GetRewardCurrency(QuestElement _questElement)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            // Only a positive shop coin amount produces a line.
            if (_questElement.rewardShopCoin > 0)
            {
                result += string.Format(" {0}x{1}\n", StringTable.GetStringTable(StringTable.TableData.QUEST_REWARD_SHOP_COIN), _questElement.rewardShopCoin);
            }
        }
        return result;
    }

    /// <summary>
    /// クエストのガチャチケット情報を文字列に変換する ※デバッグ用
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    /// <returns>文字列</returns>
    private static string GetRewardGachaTicketForDebug(QuestElement _questElement)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            if (_questElement.rewardShopCoin > 0 || _questElement.rewardGachaTicket > 0) {
                if (!_questElement.isAccountQuest)
                {
                    result += string.Format("[ffff00]　このクエストはアカウントクエストではありません。\n　ガチャチケットを設定している場合、複数受け取りが可能になる恐れがあります。[-]\n");
                }
            }

			// The normal ticket line follows any warning, and is empty when the ticket count is 0.
			result += GetRewardGachaTicket(_questElement);
        }

        return result;
    }

    /// <summary>
    /// クエストのガチャチケット情報を文字列に変換する
    /// </summary>
    /// <param name="_questElement">クエスト情報要素</param>
    /// <returns>文字列</returns>
    private static string GetRewardGachaTicket(QuestElement _questElement)
    {
        string result = string.Empty;

        if (_questElement != null)
        {
            if (_questElement.rewardGachaTicket > 0)
            {
                result += string.Format(" {0}x{1}\n", StringTable.GetStringTable(StringTable.TableData.QUEST_REWARD_GACHA_TICKET), _questElement.rewardGachaTicket);
            }
        }
        return result;
    }
	
    private static string GetWorldRewardNumString(WorldQuestTotalRewardInfo _reward)
    {
        string result = string.Empty;
        // Each value is right-aligned in six characters, with the current culture's group
        // separator and no decimals.
        result += string.Format("   {0,6:n0}/{1,6:n0}/{2,6:n0}\n", _reward.exp, _reward.jexp, _reward.money);
        return result;
    }

    private static string GetWorldRankingRewardString(WorldQuestRankingRewardInfo _reward)
    {
        string result = string.Empty;

		// Nothing is printed when the ranking item is unknown.
		ItemElement item = GlobalResources.instance.itemData.find(_reward.itemID);
		if (item != null)
		{
		    result += string.Format(" {0}位以上\n  {1}x{2}\n", _reward.rank, item.jpName, _reward.num);
		}

		return result;
    }
    #endregion

    /// <summary>
    /// クエスト報告先NPCの正面へマップチェンジする
    /// </summary>
    /// <param name="acceptNPCInfo"></param>
    public static void QuestReportMapChange(NPCElement acceptNPCInfo)
    {
        // The facing angle is the NPC's yaw plus 180 degrees, wrapped by a single subtraction: 270
        // becomes 90, so the player faces back toward the NPC.
        float targetDirRad = acceptNPCInfo.directionY + 180;
        if(targetDirRad >= 360) 
        {
            targetDirRad -= 360;
        }
        Vector3 offset = Vector3.forward * 2.0f;
        // Rotating a 2-unit forward vector by the NPC's yaw places the arrival point two units in
        // front of the NPC.
        Vector3 angleOffset = Quaternion.Euler(0, acceptNPCInfo.directionY, 0) * offset;
        // The map change command takes the NPC's field, the offset position, and the reversed
        // facing angle.
        GameCommandApi.RequestCommand("mapchange", acceptNPCInfo.fieldNo, acceptNPCInfo.position.x + angleOffset.x, acceptNPCInfo.position.y + angleOffset.y, acceptNPCInfo.position.z + angleOffset.z, targetDirRad);
    }

    /// <summary>
    /// クエスト報告時にマップチェンジできるか
    /// </summary>
    public static NPCElement CheckEnableReportmapChange(int reportNpcNo)
    {
        // Returns the NPC only when the number is positive and both the NPC and its field exist;
        // null means no map change is offered.
        if (reportNpcNo <= 0) { return null;}

        NPCElement npcInfo = GlobalResources.instance.npcData.find(reportNpcNo);
        if (npcInfo == null) { return null; }
        FieldElement fieldInfo = GlobalResources.instance.fieldData.find(npcInfo.fieldNo);
        if (fieldInfo == null) { return null; }

        return npcInfo;
    }


    /// <summary>
	/// ■ クエスト達成状況のポップアップチェックを行う。
	/// ※オブジェクトに依存したポップアップ判定
	/// </summary>
	/// <param name="targetQuest"></param>
	public static void CheckQuestAchievementPopUp(QuestElement targetQuest)
	{
		// キーで既に表示済みならそもそも何もしない
		int flag = PlayerPrefs.GetInt(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, targetQuest.quest_id), 0);
		// The PlayerPrefs key combines player number and quest ID, so each player sees this popup
		// once per quest. The key is written only at the end, after the message is queued.
		if (flag != 0) {
			return;
		}

		// メッセージを作る
		string quest_name = NGUITools.StripSymbols(targetQuest.quest_name, string.Empty);
		// Symbols are stripped from the quest name before it is inserted into the completion
		// template.
		string message = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_MENU_COMPLETE_TWEEN), quest_name);

		// クエストＮＰＣ情報を取り出す
		if (targetQuest.accept_npc > 0) {
			var acceptNPCInfo = GlobalResources.instance.npcData.find(targetQuest.accept_npc);
			// The extra line is added only when the accept NPC exists in npcData.
			if (acceptNPCInfo != null) {
				message += "\n" + StringTable.GetStringTable(StringTable.TableData.QUEST_MENU_COMPLETE_TWEEN_SUB);
			}
		}

		//ポップアップ表示情報
		TweenMessageManager.Instance.AddQuestReportQueue(new QuestReportableMessage.Info(message, targetQuest.quest_id));

        //チュートリアル
        if (TutorialFlowManager.instance)
        {
            // A tutorial step runs only when the tutorial manager exists and returns a number for
            // this quest.
            int? tutoNo = TutorialFlowManager.instance.CheckQuestAchievementPopUp(targetQuest.quest_id);
            if (tutoNo != null)
            {
                TutorialFlowManager.instance.Call(null, tutoNo.Value);
            }
        }

		// キー登録
		PlayerPrefs.SetInt(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, targetQuest.quest_id), 1);
	}

	/// <summary>
	/// クエスト受諾時のポップアップをだす
	/// </summary>
	/// <param name="targetQuest"></param>
	public static void CheckQuestAcceptPopUp(QuestElement targetQuest)
	{
		// メッセージを作る
		string quest_name = NGUITools.StripSymbols(targetQuest.quest_name, string.Empty);
		// Unlike the completion popup, there is no shown-once guard here: every call queues
		// another message.
		string message = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_MENU_ACCEPT_TWEEN), quest_name);
	
		TweenMessageManager.Instance.AddQuestReportQueue(new QuestReportableMessage.Info(message, targetQuest.quest_id));
	}	
	
	//------ 内部利用専用 ------ 

	//// 進捗情報計算用構造体定義
	private class ProgressInfo 
    {
		/// <summary>
		/// Pairs a quest target slot (ID and required num) with the current count for that slot;
		/// used by both the progress and the text helpers.
		/// </summary>
		public QuestTargetInfo target;
		public int cnt;

		public ProgressInfo(QuestTargetInfo _target, int _cnt) {
			target = _target;
			cnt = _cnt;
		}
	}

	//アイテム受け取り情報構造体定義
	private class RewardItemGetInfo 
    {
		/// <summary>
		/// The reward item and count for one slot; get means it was obtained, and send_bag whether
		/// it reached the bag.
		/// </summary>
		public QuestRewardItemInfo reward;
		public bool get;
		public bool send_bag;
		public RewardItemGetInfo(QuestRewardItemInfo _reward, bool _get, bool _send_bag) {
			reward = _reward;
			get = _get;
			send_bag = _send_bag;
		}
	}

    /// <summary>
    /// Static, so new-accept IDs last for the app session and are shared by every caller. Keys are
    /// player numbers, and each list is kept free of duplicates by AddNewAcceptQuest.
    /// </summary>
    private static CompactDictionary<int, List<int>> m_NewAcceptQuestDic = new CompactDictionary<int, List<int>>();
}
