/*
 * Holds one technical battle record as public fields filled by the data reader, plus derived flags
 * that classify it by course byte, type byte and locale permission. The classification properties
 * compare the raw bytes against enum values, and the combined flags require both a type match and
 * a course match.
 */
using System;


using Avabel;



// テクニカルバトル精査用のクッソ長いの

[System.Diagnostics.DebuggerDisplayAttribute("Id = {id}, Name = {name}")]

public class TechnicalBattleElement

{

	public int			id;						// ID

	public string		name;					// 名前



	/// <summary>
	/// Stored as a raw byte, and compared with Course values by casting them to byte.
	/// </summary>
	public byte			course;						// Singleか、Multi, Guild か

	public byte			type;						// Rush / BossRush / FreeWay / Quick

	public short		cost_dp;						// 詳細画面からだけのDP消費量

	public int			disp_dungeon_id;				// 登場する敵ダンジョンの表示 ID

	public int			limit_time;					// 制限時間

	public int			map_no;						// マップNO

	public int			reward_judge;					// 報酬判定基準値

	public int			exp;							// プレイヤー獲得経験値

	public int			job_exp;						// ジョブ獲得経験値

	public int			money;						// 獲得するクエ金額

	public int			lv_limit;						// このダンジョンに入場できるプレイヤーの制限レベル

	public int			death_penalty;				// 死亡ペナルティ時間

	public DateTime		start_date;					// 表示期間開始日

	public DateTime		end_date;					// 表示期間終了日

	public int			limit_reincarnation_count_min;		// 必要になる最小転生回数

	public string		permitLangCSV;					// 利用可能言語一覧

	public int			key_Item;

	public ConsumeType	consumeType;					// 消費タイミング

	public string		supposition_inspection;			// 想定検査難易度

	public int			shop_no;						// 購入ダンジョンじゃないのでここに出現しない?

	public byte			participationNum;				//ダンジョンに入れるかどうかの最低人数

	public string		description;					//ダンジョンの説明文

	public int			campaignId;						//キャンペーンID　0だと適用なし

	public int			limit_inspection;				//検査人数上限



	// クラス初期化

	public TechnicalBattleElement()

	{

		// name starts empty so it is non-null before loading, while the other string fields start
		// as null.
		name				= string.Empty;

		limit_reincarnation_count_min	= 0;

	}



	/// <summary>
	/// Values come from a single byte cast without checking, so bytes outside these values become
	/// unnamed members.
	/// </summary>
	public enum ConsumeType : byte

	{

		CREATOR		= 0x00,

		ALL			= 0x01,
		Item = 2,
		None = 3,

	}



	/// <summary>
	/// Several names share a value: C1 equals Single and C3 equals Guild. They are interchangeable
	/// wherever a course byte is compared.
	/// </summary>
	public enum Course : byte

	{

		NONE		= 0x00,

		Single		= 0x01,

		Multi		= 0x02,

		Guild		= 0x03,

		ELE_MAX		= 0x04,
		C1 = 1,
		C3 = 3,
		C2 = 2,
		TC_CHALLENGE = 8,
		ASIA = 9,
		ARENA = 10,
		ARENA_RECON = 11,
		UNLIMITED = 12,
		NOVICE = 13,

	}



	/// <summary>
	/// MaxTechScore and BM share the value 1 with Rush, so isRushType is also true for records
	/// whose type byte carries either of those meanings.
	/// </summary>
	public enum Type : byte

	{

		NONE		= 0x00,

		Rush		= 0x01,

		BossRush	= 0x02,

		FreeWay		= 0x03,

		Quick		= 0x04,

		ELE_MAX		= 0x05,
		MaxTechScore = 1,
		MaxTrick = 2,
		BM = 1,
		MinTime = 3,
		MinFloor = 4,
		TIMEATTACK = 11,
		SCORE = 12,
		GB = 13,
		STANDING_SCREEN = 14,
		TIME_RACE = 15,
		RANDARASIA = 16,
		SSSPLAY_SCORE = 17,
		Maximum = 18,
		MaximumGuild = 19,
		HIGH_SCORE = 20,
		STARTING_SCREEN = 21,
		RANKING = 22,
		RANDARASIA_DOUBLESCORE = 23,
		RANDA = 24,

	}






	public bool isRushType
	{
		get
		{
			return (type == (byte)Type.Rush);
		}
	}

	public bool isBossRushType
	{
		get
		{
			return (type == (byte)Type.BossRush);
		}
	}

	public bool isFreeWayType
	{
		get
		{
			return (type == (byte)Type.FreeWay);
		}
	}

	public bool isQuickType
	{
		get
		{
			return (type == (byte)Type.Quick);
		}
	}






	public bool isSingleCourse
	{
		get
		{
			return (course == (byte)Course.Single);
		}
	}

	public bool isMultiCourse
	{
		get
		{
			return (course == (byte)Course.Multi);
		}
	}

	public bool isGuildCourse
	{
		get
		{
			return (course == (byte)Course.Guild);
		}
	}






	/// <summary>
	/// Both conditions must hold, so a Rush type in a Multi course makes this false and makes
	/// isMultiRush true.
	/// </summary>
	public bool isSingleRush
	{
		get
		{
			return (isRushType && isSingleCourse);
		}
	}

	public bool isMultiRush
	{
		get
		{
			return (isRushType && isMultiCourse);
		}
	}






	public bool isSingleBossRush
	{
		get
		{
			return (isBossRushType && isSingleCourse);
		}
	}

	public bool isMultiBossRush
	{
		get
		{
			return (isBossRushType && isMultiCourse);
		}
	}






	public bool isSingleQuick
	{
		get
		{
			return (isQuickType && isSingleCourse);
		}
	}

	public bool isMultiQuick
	{
		get
		{
			return (isQuickType && isMultiCourse);
		}
	}



	// 利用可能国言語のプロパティ

	public bool isPermitLocale
	{
		get {
			// Delegates to CommonUtilBase.CheckPermitLocale with permitLangCSV, and the data
			// class's query methods filter on this flag to decide which records are returned.
			return CommonUtilBase.CheckPermitLocale(permitLangCSV);
		}
	}






}
