/*
 * Holds quest master records and the tables that load and search them. WorldQuestRankingRewardInfo
 * and QuestElement are plain records. QuestElement stores its category, type, kind and day trigger
 * as raw bytes and turns them into boolean checks by comparing against its nested enums, and it
 * builds a display description on each read. QuestGroupData and QuestTransportRequestEquipData
 * fill their element arrays from a FileDataInputStream, one record per index with fields read in a
 * fixed order. They then answer lookups with linear Array.Find/FindAll scans;
 * findSameGroupListFromQuestID chains a quest lookup into a group lookup.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// World Questランキング報酬情報
/// </summary>
public class WorldQuestRankingRewardInfo
{
	public int rank;
	public int itemID;
	public int num;
	
	public WorldQuestRankingRewardInfo()
	{
		rank   = 0;
		itemID = 0;
		num    = 0;
	}

	public override string ToString()
	{
		return string.Format("{0}:{1}:{2}", rank,itemID,num);
	}
}

/// <summary>
/// One quest record; the debugger shows its id and name instead of the full ToString dump.
/// </summary>
[DebuggerDisplay("Id = {quest_id}, Name = {quest_name}")]
public class QuestElement
{
	/// <summary>
	/// Values for the byte field category; the isXxxQuest properties cast these to byte before
	/// comparing, so the numbers here must match the stored data.
	/// </summary>
	public enum QUEST_CATEGORY_TYPE : byte
	{
		INVALID      = 0,						// 無効
		NORMAL       = 1,						// 通常
		DAILY        = 2,						// デイリー
		EVENT        = 3,						// イベント
		WORLD        = 4,						// World
		WORLD_BOSS   = 5,						// WorldBoss
		GUERRILLA_RAID  = 6,                    // ゲリラ襲撃
		ACCOUNT         = 7,					// アカウント
		ACCOUNT_DAILY   = 8,					// アカウントデイリー
		CHALLENGE_DUNGEON = 9,
		CHALLENGE = 10,
		CLEAR_DUNGEON = 11,
	}
	public enum QUEST_TYPE : byte
	{
		INVALID   = 0,							// 無効
		NORMAL    = 1,							// 通常
		REPEAT    = 2,							// 繰り返し
		DAILY     = 3,							// 1日1回
		WEEKLY    = 4,							// 週1回
	}

	/// <summary>
	/// Weekday values are offset by one from a zero-based day index: inDayOfWeek subtracts 1, so
	/// SUNDAY (1) matches a dayOfWeek of 0 and NONE (0) matches every day.
	/// </summary>
	public enum QUEST_SPL_TRIGGER : byte
	{
		NONE      = 0,	// 指定なし
		SUNDAY    = 1,
		MONDAY    = 2,
		TUESDAY   = 3,
		WEDNESDAY = 4,
		THURSDAY  = 5,
		FRIDAY    = 6,
		SATURDAY  = 7,
	}

	public enum QUEST_KIND : byte
	{
		INVALID   = 0,							// 無効
		DEFEAT    = 1,							// 討伐系
		COLLECT   = 2,							// 収集系
		DEF_COL   = 3,							// 討伐&収集系
		SPL_DEF   = 4,                          // スペシャルモンスター討伐系
		ACHIEVE   = 5,							// 達成項目を満たす
		Story = 6,
		Special = 7,
		ITEMPROP = 8,
		COLLECT_NPC = 9,
		DEFEAT_TALK = 10,
		COLLETE_TALK = 11,
		GuidMsg = 12,
		SUB_QUEST = 13,
		GUIDE_QUEST = 14,
		FIRST_JOB_ACCEPT_QUEST = 15,
		SECOND_JOB_ACCEPT_QUEST = 16,
		JOB_MASTER_QUEST = 17,
		TUTORIAL = 18,
	}

	/// <summary>
	/// All is 99 rather than the next sequential value; the isShowReward flags below test for All
	/// explicitly, so it enables every reward group.
	/// </summary>
	public enum ShowRewardType : byte
	{
		None,
		ExpAndJexp,
		Item,
		All = 99,
	}

	public ShowRewardType showRewardType { get; set; }
	/// <summary>
	/// ExpAndJexp turns on only the exp and jexp flags, Item turns on money, currency, ticket, item
	/// and others, All turns on all seven, and None turns on none.
	/// </summary>
	public bool isShowRewardExp { get { return showRewardType == ShowRewardType.All || showRewardType == ShowRewardType.ExpAndJexp; } }
	public bool isShowRewardJexp { get { return showRewardType == ShowRewardType.All || showRewardType == ShowRewardType.ExpAndJexp; } }
	public bool isShowRewardMoney { get { return showRewardType == ShowRewardType.All || showRewardType == ShowRewardType.Item; } }
	public bool isShowRewardCurrency { get { return showRewardType == ShowRewardType.All || showRewardType == ShowRewardType.Item; } }
	public bool isShowRewardTicket { get { return showRewardType == ShowRewardType.All || showRewardType == ShowRewardType.Item; } }
	public bool isShowRewardItem { get { return showRewardType == ShowRewardType.All || showRewardType == ShowRewardType.Item; } }
	public bool isShowRewardOthers { get { return showRewardType == ShowRewardType.All || showRewardType == ShowRewardType.Item; } }


	public int quest_id;					// クエストID
	public byte category;					// クエストカテゴリ
	public string genre;					// クエストのジャンル名
	public string quest_name;				// 名前
	string _quest_description;				// 説明
	public string quest_description
	{
		get
		{
			// The description is rebuilt on every read from the stored text, so the appended
			// account notice and level range never accumulate in _quest_description.
			var sb = new StringBuilder(_quest_description);

			// アカウントクエストか？
			if (isAccountQuest)
			{
				sb.Append(StringTable.GetStringTable(StringTable.TableData.QuestDataUI1));
			}

			// Upper cap for the displayed level range; max_lv is clamped to it and a max_lv above
			// it is not enough on its own to show the range.
			int limitLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();

			// 条件=>解放レベル表示
			// ゲリラ襲撃ならレベルを変更する
			int min_lv = 0;
			int max_lv = 0;
			// Guerrilla raid quests show their recommended level band; every other category uses
			// the trigger level and the acceptance upper limit.
			if (isGuerrillaRaidQuest)
			{
				min_lv = graid_min_lv;
				max_lv = graid_max_lv;
			}
			else
			{
				min_lv = trig_lv;
				max_lv = level_upper_limit;
			}

			// 情報記載
			if (min_lv > 0 || (max_lv > 0 && max_lv <= limitLv))
			{
				sb.AppendFormat(
								StringTable.GetStringTable(StringTable.TableData.QuestDataUI2),
								Mathf.Max(min_lv, 1),
								Mathf.Clamp(max_lv, 1, limitLv));
			}

			return sb.ToString();
		}

		// Only the raw text is stored; the getter adds the extra lines.
		set { _quest_description = value; }
	}
	public bool isInvalidQuest			{ get { return (category == (byte)QUEST_CATEGORY_TYPE.INVALID); } }
	public bool isNormalQuest			{ get { return (category == (byte)QUEST_CATEGORY_TYPE.NORMAL); } }
	public bool isDailyQuest			{ get { return (category == (byte)QUEST_CATEGORY_TYPE.DAILY); } }
	public bool isEventQuest			{ get { return (category == (byte)QUEST_CATEGORY_TYPE.EVENT); } }
	public bool isWorldQuest			{ get { return (category == (byte)QUEST_CATEGORY_TYPE.WORLD); } }
	public bool isWorldBossQuest		{ get { return (category == (byte)QUEST_CATEGORY_TYPE.WORLD_BOSS); } }
	/// <summary>
	/// Account daily quests also count as account quests, so they get the account notice in
	/// quest_description as well.
	/// </summary>
	public bool isAccountQuest			{ get { return (category == (byte)QUEST_CATEGORY_TYPE.ACCOUNT || isAccountDailyQuest); } }
	public bool isAccountDailyQuest		{ get { return (category == (byte)QUEST_CATEGORY_TYPE.ACCOUNT_DAILY); } }
	public bool isGuerrillaRaidQuest	{ get { return CheckGuerrillaRaidQuest(category); } }

	/// <summary>
	/// Static so a bare category byte can be tested without a QuestElement; isGuerrillaRaidQuest
	/// delegates here.
	/// </summary>
	public static bool CheckGuerrillaRaidQuest(byte category)
	{
		return (category == (byte)QUEST_CATEGORY_TYPE.GUERRILLA_RAID);
	}

	/// <summary>
	/// Printed next to genre in ToString.
	/// </summary>
	public int __genreNo;							// ジャンル登録順
	public bool inDayOfWeek(byte dayOfWeek)
	{
		// special_trigger is a byte, so the <= 0 test only catches 0, meaning no weekday
		// restriction; otherwise the trigger minus one must equal dayOfWeek.
		return ( special_trigger <= 0 || (special_trigger - 1 == dayOfWeek) );
	}
	
	/// <summary>
	/// A guerrilla raid counts as capacity-limited only when graid_capacity is positive.
	/// </summary>
	public bool isGuerrillaRaidLimitQuest	{ get { return (isGuerrillaRaidQuest && graid_capacity > 0); } }

	/// <summary>
	/// True when genre contains a '[' anywhere in the string.
	/// </summary>
	public bool HasColoredGenreName			{ get { return genre.IndexOf('[') >= 0; } }

	public bool isInvalidType			{ get { return (quest_type == (byte)QUEST_TYPE.INVALID); } }
	public bool isNormalType			{ get { return (quest_type == (byte)QUEST_TYPE.NORMAL); } }
	public bool isRepeatType			{ get { return (quest_type == (byte)QUEST_TYPE.REPEAT); } }
	public bool isDailyType				{ get { return (quest_type == (byte)QUEST_TYPE.DAILY); } }
	public bool isWeeklyType			{ get { return (quest_type == (byte)QUEST_TYPE.WEEKLY); } }
	public bool isInvalidKind			{ get { return (quest_kind == (byte)QUEST_KIND.INVALID); } }
	public bool isDefeatKind			{ get { return (quest_kind == (byte)QUEST_KIND.DEFEAT); } }
	public bool isCollectKind			{ get { return (quest_kind == (byte)QUEST_KIND.COLLECT); } }
	public bool isDefColKind			{ get { return (quest_kind == (byte)QUEST_KIND.DEF_COL); } }
	public bool isSpecialDefeatKind		{ get { return (quest_kind == (byte)QUEST_KIND.SPL_DEF); } }
	public bool isAchieveKind			{ get { return (quest_kind == (byte)QUEST_KIND.ACHIEVE); } }

	public bool isEventColQuest			{ get { return isEventQuest && isCollectKind; } }
	public bool isEventSplDefQuest		{ get { return isEventQuest && isSpecialDefeatKind; } }	
	public bool isEventWeeklyType		{ get { return isEventQuest && isWeeklyType; } }

	public int shop_no;                     // ショップを強制的にオープンするときのショップ番号 0だったら処理スルー
	public int accept_npc;         // 受けたNPC
	public int trig_quest_id1;				// トリガークエストID１
	public int trig_quest_id2;				// トリガークエストID２
	public int trig_quest_id3;				// トリガークエストID３
	public int trig_lv;						// トリガークエストレベル
	/// <summary>
	/// Default is 999 from the constructor; quest_description clamps this to the reincarnation
	/// level cap when displaying it.
	/// </summary>
	public int level_upper_limit;			// レベル上限。トリガーレベル以上なら受けられるが、受ける時にレベル調整
	public int trig_item_id;				// 獲得したらクエストを発生するアイテム
	public int trig_item_num;				// クエスト発生するアイテム獲得数
	public byte quest_type;                     // クエスト種類
	public DateTime eventStartDate;			// その日に受けたら進行できるイベントの日付
	public DateTime guerrillaStartTime;		// その時間帯に受けたら進行できるゲリラ襲撃の時間
	public int enable_day;					// クエストの受注可能日数
	public byte special_trigger;			// 特殊トリガー
	/// <summary>
	/// A value of 0 means no transfer method is set; the same convention applies to returnMap.
	/// </summary>
	public bool HasTransferMap	{ get { return !(transferMap == 0); } }
	public bool HasReturnMap	{ get { return !(returnMap == 0); } }
	public int defeat_field_no;             // 討伐対象のフィールド
	public byte quest_kind;                     // クエスト種類
	public QuestTargetInfo targetMob1;
	public QuestTargetInfo targetMob2;
	public QuestTargetInfo targetMob3;
	public QuestTargetInfo targetItem1;
	public QuestTargetInfo targetItem2;
	public QuestTargetInfo targetItem3;
	public bool isItemUseQuest
	{
		// Both the item id and the required count must be positive; CanSuspendManually excludes
		// such quests.
		get { return (trig_item_id > 0 && trig_item_num > 0); }
	}
	public bool isEnableOpenQuest
	{
		// Only NORMAL category quests can be opened by an item, even if open_item_id is set on
		// another category.
		get { return (isNormalQuest && open_item_id > 0); }
	}
	public int reward_min_exp;
	public int reward_max_exp;
	public int reward_min_jexp;
	public int reward_max_jexp;
	public int reward_min_money;
	public int reward_max_money;
	public QuestRewardItemInfo rewardItem1;
	public QuestRewardItemInfo rewardItem2;
	public QuestRewardItemInfo rewardItem3;
	public int rewardGachaTicket;
	public int rewardShopCoin;
	public int special_defeat_field_no;		// スペシャルモンスター討伐系の場合フィールド名が別にあります

	// ワールドクエスト
	public Vector3 portalPos;				// ポータルの位置
	public WorldQuestTotalRewardInfo totalRewardItem1;
	public WorldQuestTotalRewardInfo totalRewardItem2;
	public WorldQuestTotalRewardInfo totalRewardItem3;
	public WorldQuestRankingRewardInfo rankingReward;
	public int world_start_num;
	public int costDP;						// ワールドクエストのスタートアイテム消費DP

	// ゲリラ襲撃
	public int graid_btl_time;              // ゲリラ襲撃の偵察時間
	public bool etc_is_vip_event;           // VIP専用かどうか
	public int graid_min_lv;                // 推奨レベル低側
	public int graid_max_lv;                // 推奨レベル高側
	public int graid_capacity;              // ゲリラ襲撃の同時進行上限枠
	public int graid_next_quest;            // ゲリラ襲撃に移行するクエスト
	public int open_item_id;
	public Vector3 graid_next_portalPos;	// ポータルの位置

	public int total_reward_limit_exp;		// 受注可能上限XP
	public int total_reward_limit_jexp;		// 受注可能上限JXP
	public int total_reward_limit_money;	// 受注可能上限BBL
	public int transferMap;					// クエスト目的地までの移動方法（各フィールドのMAP_TYPE_xxと同じ）
	public int returnMap;					// クエスト目的地から帰還する移動方法（各フィールドのMAP_TYPE_xxと同じ）
	public bool disp_flg;					// NPCダイアログやクエストのリストに表示しない場合は、フラグを落す

	public DateTime dispStartDate;			// NPCダイアログやクエストのリストに表示する開始日時
	public DateTime dispEndDate;			// NPCダイアログやクエストのリストに表示する終了日時
	public int limit_reincarnation_count_min;	// 転生回数による受注制限クエスト
	public int AutoAcceptQuestID;           // 自動受注の場合の次クエスト
	public byte[] feature_nos;                  // 条件ジョブのフィーチャー番号
	public bool is_job_master;				// 条件ジョブがマスターかどうか
	public bool is_rein_job;				// 条件ジョブが転生職かどうか

	/// <summary>
	/// The constructor leaves both at default DateTime (zero ticks); isTimeLimitSet treats the
	/// period as set only when both are non-zero.
	/// </summary>
	public DateTime startDateTime;          // 期間限定クエスト開始日時(デフォルト値があります)
	public DateTime endDateTime;            // 期間限定クエスト終了日時(デフォルト値があります)
	public string permitLangCSV;            // 表示を許可する言語(csv)
	public string recommend_Level;          // 推奨レベルをStringTableから表示する際の引数に使用
	public int campaignId;					// このクエストが該当するキャンペーンID

	public QuestRewardOthersInfo rewardOthers; // 割り当てられるトロフィーのID

	public bool isAutoQuest; // クエストを受けたら自動で自分で挑戦を行うか(NotionID55525)

	/// <summary>
	/// Constructor
	/// </summary>
	public QuestElement()
	{
		// Every nested info object is created here, and ToString calls ToString on each of them.
		// feature_nos is not assigned, so it stays null until it is loaded.
		quest_id				= 0;
		category				= (byte)QUEST_CATEGORY_TYPE.INVALID;
		genre					= string.Empty;
		quest_name				= string.Empty;
		_quest_description		= string.Empty;
		shop_no                 = 0;
		trig_quest_id1			= 0;
		trig_quest_id2			= 0;
		trig_quest_id3			= 0;
		trig_lv					= 0;
		// The 999 default sits above the display cap in quest_description unless that cap reaches
		// 999, so an untouched limit adds no maximum to the text.
		level_upper_limit		= 999;
		trig_item_id			= 0;
		trig_item_num			= 0;
		quest_type              = (byte)QUEST_TYPE.INVALID;
		eventStartDate			= new DateTime();
		guerrillaStartTime		= new DateTime();
		enable_day				= 0;
		special_trigger			= 0;
		defeat_field_no         = 0;
		quest_kind              = (byte)QUEST_KIND.INVALID;
		targetMob1				= new QuestTargetInfo();
		targetMob2				= new QuestTargetInfo();
		targetMob3				= new QuestTargetInfo();
		targetItem1				= new QuestTargetInfo();
		targetItem2				= new QuestTargetInfo();
		targetItem3				= new QuestTargetInfo();
		reward_min_exp			= 0;
		reward_max_exp			= 0;
		reward_min_jexp			= 0;
		reward_max_jexp			= 0;
		reward_min_money		= 0;
		reward_max_money		= 0;
		rewardItem1				= new QuestRewardItemInfo();
		rewardItem2				= new QuestRewardItemInfo();
		rewardItem3				= new QuestRewardItemInfo();
		special_defeat_field_no = 0;
		portalPos				= new Vector3(0, 0, 0);
		totalRewardItem1		= new WorldQuestTotalRewardInfo();
		totalRewardItem2		= new WorldQuestTotalRewardInfo();
		totalRewardItem3		= new WorldQuestTotalRewardInfo();
		rankingReward			= new WorldQuestRankingRewardInfo();
		world_start_num			= 0;
		costDP					= 0;
		graid_btl_time          = 0;
		etc_is_vip_event        = false;
		graid_min_lv            = 0;
		graid_max_lv            = 0;
		graid_capacity          = 0;
		graid_next_quest        = 0;
		graid_next_portalPos	= new Vector3(0, 0, 0);
		open_item_id			= 0;
		total_reward_limit_exp	= 0;
		total_reward_limit_jexp	= 0;
		total_reward_limit_money= 0;
		transferMap				= 0;
		returnMap				= 0;

		disp_flg                = true;
		__genreNo				= 0;
		startDateTime			= new DateTime();
		endDateTime				= new DateTime();
		// Display window defaults to the widest DateTime span, from year 1 up to the last second
		// of year 9999, so a quest with no loaded dates is always inside it.
		dispStartDate			= new DateTime(1, 1, 1, 0, 0, 0);
		dispEndDate				= new DateTime(9999, 12, 31, 23, 59, 59);
		limit_reincarnation_count_min = 0;
		permitLangCSV           = string.Empty;
		recommend_Level			= string.Empty;

		rewardOthers            = new QuestRewardOthersInfo();
	}

	public override string ToString()
	{
		// Format indices are not in order: {50}:{51} (trig_item_id and trig_item_num) print inside
		// the 前提 bracket after the trigger quests. desc comes from the quest_description getter,
		// so it includes the appended account and level text. Adding a field means appending an
		// argument and using the next free index, 62.
		return string.Format(
			"id:{0} cate:{1} genre:{2}({3}) name:{4} desc:{5}" +
			"\nshop_no:{6} 前提[{7}, {8}, {9}, {10}, {50}:{51}] type:{11}" +
			"\neventDate[{12}] guerrillaTime[{13}] enblDay:{14} splTrg:{15} field:{16} kind:{17}" +
			"\ntgtMob[{18}, {19}, {20}] tgtItem[{21}, {22}, {23}]" +
			"\nexp[{24}-{25}] jexp[{26}-{27}] money[{28}-{29}] item[{30}, {31}, {32}]" +
			"\nsplField:{33} portal:{34} wldRwd[{35}, {36}, {37}]" +
			"\nwldRrwd[{38}] wldStart:{39} costDP:{40} startDateTime[{41}] endDateTime[{42}]" +
			"\ngraid_btl_time[{43}] etc_is_vip_event[{44}] graid_limit_lv[{45}-{46}] graid_cap[{47}]" +
			"\ngraid_next_quest[{48}] graid_next_portal:{49}" + 
			"\nopen_item_id:{52} limit:[exp:{53},jexp:{54},money:{55}]" + 
			"\ndisp_flg:{56}" + 
			"\ndispDate:[{57} - {58}]" +
			"\nlimit_reincarnation_count_min:{59}" + 
			"\nlevel_upper_limit:{60}" + 
			"\nrecommend_level:{61}\n", quest_id, (QUEST_CATEGORY_TYPE)category, genre, __genreNo, quest_name, quest_description,
			shop_no, trig_quest_id1, trig_quest_id2, trig_quest_id3, trig_lv, (QUEST_TYPE)quest_type,
			eventStartDate.ToString("yyyy/MM/dd"), guerrillaStartTime.ToString("HH:mm"), enable_day, (QUEST_SPL_TRIGGER)special_trigger, defeat_field_no, (QUEST_KIND)quest_kind,
			targetMob1.ToString(), targetMob2.ToString(), targetMob3.ToString(), targetItem1.ToString(), targetItem2.ToString(), targetItem3.ToString(),
			reward_min_exp, reward_max_exp, reward_min_jexp, reward_max_jexp, reward_min_money, reward_max_money, rewardItem1.ToString(), rewardItem2.ToString(), rewardItem3.ToString(),
			special_defeat_field_no, portalPos,totalRewardItem1.ToString(), totalRewardItem2.ToString(), totalRewardItem3.ToString(), rankingReward.ToString(), world_start_num, costDP,
			startDateTime.ToString("yyyy/MM/dd HH:mm"), endDateTime.ToString("yyyy/MM/dd HH:mm"),
			graid_btl_time, etc_is_vip_event, graid_min_lv, graid_max_lv, graid_capacity, graid_next_quest, graid_next_portalPos, trig_item_id, trig_item_num, open_item_id, total_reward_limit_exp, total_reward_limit_jexp, total_reward_limit_money, disp_flg, dispStartDate.ToString("yyyy/MM/dd HH:mm:ss"), dispEndDate.ToString("yyyy/MM/dd HH:mm:ss"),
			limit_reincarnation_count_min, level_upper_limit,  recommend_Level);
	}

	/// <summary>
	/// フィーチャーのチェック
	/// </summary>
	/// <param name="characterFeatureNo">プレイヤーキャラクターが持つフィーチャー番号</param>
	public bool checkFeature(byte characterFeatureNo)
	{
		// キャラクターのフィーチャーNo を、jobMasterDB from FeatureNo_var から読み込んで
		FeaturesElement element = GlobalResources.instance.featuresData.FindByJobID(characterFeatureNo);

		// Unknown feature numbers fail the check outright.
		if (element == null) {
			return false;
		}

		// Stays false if every listed feature number is 0 or none matches.
		bool flag = false;

		// 指定してあるフィーチャー番号配列のNoと比較して、
		foreach (byte quest_feature_no in feature_nos) {
			// feature_nos holds bytes, so only 0 is skipped, meaning that slot has no requirement.
			if (quest_feature_no <= 0) {
				// フィーチャーNo チェックなしならスキップ
				continue;
			}
			// A character matches when its feature id or its former job id equals a listed number.
			if (quest_feature_no == element.id ||
				quest_feature_no == element.formerJobId) {
				flag = true;
			}
			// Stops at the first match; the result does not depend on later entries.
			if (flag) {
				break;
			}
		}

		return flag;
	}

	public bool isFeatureCheck
	{
		// Only the first slot is inspected, so an array whose first entry is 0 counts as no
		// feature check even if later entries are set, while checkFeature scans them all.
		get { return (feature_nos != null && feature_nos.Length > 0 && feature_nos[0] > 0); }
	}
	public bool isTimeLimitSet
	{
		// Both ends of the period must be non-default DateTime values; a single set end does not
		// count.
		get { return startDateTime.Ticks > 0 && endDateTime.Ticks > 0; }
	}

	public bool isPermitLocale
	{
		get { return CommonUtilBase.CheckPermitLocale(permitLangCSV); }
	}

	public bool CanSuspendManually
	{
		get
		{
			// World, world boss, guerrilla raid and item-triggered quests cannot be suspended
			// manually.
			return !isWorldQuest && !isWorldBossQuest && !isGuerrillaRaidQuest && !isItemUseQuest;
		}
	}
}

/// <summary>
/// Quest-to-group table; each record is a quest id followed by its group number.
/// </summary>
public class QuestGroupData : MasterData<QuestGroupElement>
{
	// 配列作成
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		QuestGroupElement[] work = new QuestGroupElement[element_count];
		// elements points at the array before it is filled, so it has element_count slots even
		// while records are being read.
		elements = work;

		for (int i = 0; i < element_count; ++i)
		{
			// dis.seekElementAt is called with i before each record's reads, and the two ints must
			// be read in this order.
			dis.seekElementAt(i);
			QuestGroupElement element = work[i] = new QuestGroupElement();

			element.questID = dis.readInt();
			element.groupNo = dis.readInt();
		}
	}
	
	//--------------------------------------------------
	// 検索
	//--------------------------------------------------
	public QuestGroupElement find(int questID)
	{
		// Returns the first record with a matching questID, or null when there is none.
		Predicate<QuestGroupElement> predicate = (QuestGroupElement item) =>
		{
			if (item.questID == questID) {
				return true;
			} else {
				return false;
			}
		};
		return Array.Find(elements, predicate);
	}
	
	/// <summary>
	/// Returns every record in the group, or an empty array when none match.
	/// </summary>
	public QuestGroupElement[] findSameGroupList(int groupNo)
	{
		Predicate<QuestGroupElement> predicate = (QuestGroupElement item) =>
		{
			if (item.groupNo == groupNo) {
				return true;
			} else {
				return false;
			}
		};
		return Array.FindAll(elements, predicate);
	}
	
	/// <summary>
	/// A quest missing from the table gives null, while a known quest gives an array that includes
	/// its own record.
	/// </summary>
	public QuestGroupElement[] findSameGroupListFromQuestID(int questID)
	{
		QuestGroupElement element = find(questID);
		if (element == null) {
			return null;
		} else {
			return findSameGroupList(element.groupNo);
		}
	}
}

public class QuestGroupElement
{
	public int questID;
	public int groupNo;

	//--------------------------------------------------
	// Constructor
	//--------------------------------------------------
	public QuestGroupElement()
	{
		questID = 0;
		groupNo = 0;
	}
	//--------------------------------------------------
	// Format
	//--------------------------------------------------
	public override string ToString()
	{
		string str = string.Format("questID:{0} groupNo:{1}"
									, questID
									, groupNo
								);
		return str;		
	}
}


/// <summary>
/// Required-equipment table per quest; each record is a quest id followed by a length-prefixed
/// UTF-8 string of comma-separated item numbers.
/// </summary>
public class QuestTransportRequestEquipData : MasterData<QuestTransportRequestEquipElement>
{
	// 配列作成
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		QuestTransportRequestEquipElement[] work = new QuestTransportRequestEquipElement[element_count];
		elements = work;

		for (int i = 0; i < element_count; ++i)
		{
			dis.seekElementAt(i);
			QuestTransportRequestEquipElement element = work[i] = new QuestTransportRequestEquipElement();

			element.quest_id = dis.readInt();

			// CSV形式での分散保持なので分解する
			string genreString = dis.readUtf8Len2();
			// An empty or null string leaves itemNoList empty. Otherwise each comma piece is
			// parsed, so "12,34" becomes [12, 34], and a piece int.Parse cannot read throws out of
			// Create.
			if (!string.IsNullOrEmpty(genreString))
			{
				var idStringArray = genreString.Split(',');
				element.itemNoList.AddRange(Array.ConvertAll(idStringArray, int.Parse));
				
			}
		}
	}

	/// <summary>
	/// 検索
	/// </summary>
	public QuestTransportRequestEquipElement[] find(int quest_id)
	{
		// Several records can share a quest_id, so every match is returned; the result is an empty
		// array when none match.
		Predicate<QuestTransportRequestEquipElement> predicate = (QuestTransportRequestEquipElement item) =>
		{
			if (item.quest_id == quest_id)
			{
				return true;
			}
			else
			{
				return false;
			}
		};
		return Array.FindAll(elements, predicate);
	}
}

public class QuestTransportRequestEquipElement
{
	public int quest_id;
	/// <summary>
	/// Filled only by QuestTransportRequestEquipData.Create, in the order the ids appear in the
	/// string.
	/// </summary>
	public List<int> itemNoList;

	/// <summary>
	/// Constructor
	/// </summary>
	public QuestTransportRequestEquipElement()
	{
		quest_id			= 0;
		itemNoList			= new List<int>();
	}

	/// <summary>
	/// string化
	/// </summary>
	public override string ToString()
	{
		// Prints the id on its own line, then the items in parentheses, e.g. id 5 with [12, 34]
		// gives "id:5\n(12,34)", and an empty list gives "()".
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("id:{0}\n", quest_id);
		sb.Append("(");
		sb.Append(string.Join(",", itemNoList.ConvertAll<string>(item => item.ToString()).ToArray()));
		sb.Append(")");
		return sb.ToString();
	}
}
