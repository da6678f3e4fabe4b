/*
 * Reads challenge dungeon records from a versioned master data stream and finds them by dungeon
 * id. Create first reads the base fields that every version has. It then reads one block per
 * format version from 1 to 18, each adding fields in file order. Finally, when the language is not
 * Japanese, it replaces name and description text from StringTable.XlsDataDictionary.
 * ChallengeDungeonElement holds each record, and its constructor and field initializers supply the
 * values that older versions never read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 挑戦者のダンジョン
/// </summary>
public class ChallengeDungeonData : MasterData<ChallengeDungeonElement>
{
	/// <summary>
	/// Exposes the base class array through a getter, while Create assigns base.elements directly.
	/// </summary>
	public ChallengeDungeonElement[] elements
	{
		get
		{
			return base.elements;
		}
	}

	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		var items = base.elements = new ChallengeDungeonElement[element_count];

		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			// A new element is created per index, so key_dungeon_id starts as the empty list from
			// the constructor before the three ids are added.
			var item = items[i] = new ChallengeDungeonElement();
			item.dungeon_id = dis.readInt();	// id
			item.hide = dis.readByte();	// 表示なし
			item.start_floor_no = dis.readInt();	// 初期床No（StageDataへのIDは masterdata/DungeonFloorData.ELEMENT_VERSION を参照）
			item.dungeon_name = dis.readUtf8Len1();	// ダンジョン名
			item.limit_time = dis.readInt();	// 制限時間（ダンジョンに入場した順に始まります）
			item.person_num = dis.readByte();	// 班人数
			// Values read into nothing are still consumed so that the fields after them stay
			// aligned; removing such a read shifts every later field.
			dis.readShort();	// カンスト表示DP
			dis.readShort();	// カンスト表示人数
			item.key_item_no = dis.readInt();	// 入場に必要なアイテム
			// The byte is cast without a range check, so a value outside 0 to 8 becomes an unnamed
			// Week value.
			item.week = (ChallengeDungeonElement.Week)dis.readByte();	// 週
			item.start_time = dis.readUtf8Len1();	// 開始時間
			item.end_time = dis.readUtf8Len1();	// 終了時間
			item.use_dp = dis.readShort();	// 使用DP
			// Exactly three key dungeon ids are stored per record, whatever their values.
			for (int j = 0; j < 3; j++)
			{
				item.key_dungeon_id.Add(dis.readInt());	// 鍵ダンジョンID
			}
			item.open_fee = dis.readInt();	// オープン費用（undef相当ならオープン無し）
			item.open_fee_scale = dis.readFloat();	// オープン送信倍率(送信者の得る倍率)

			// Each block reads only when the stream version is at least its number, so a version 7
			// file reads through show and stops there. New fields must go in a new block after the
			// last one.
			if (1 <= version)
			{
				item.portal_pop_pos.x = dis.readFloat();
				item.portal_pop_pos.y = dis.readFloat();
				item.portal_pop_pos.z = dis.readFloat();
			}
			if (2 <= version)
			{
				dis.readUtf8Len1();						// コメント用
			}
			if (3 <= version)
			{
				item.pet_box_check = dis.readBool();	// ペット種別のチェックフラグ
			}
			if (4 <= version)
			{
				item.start_time_hm = dis.readUtf8Len1();	// 開始時間
				item.end_time_hm = dis.readUtf8Len1();	// 終了時間
			}
			if (5 <= version)
			{
				item.portal_effect_not_release = dis.readUtf8Len1();	// 解放されていないポータルエフェクトID
				item.portal_effect_release = dis.readUtf8Len1();		// 解放されたポータルエフェクトID
			}
			if (6 <= version)
			{
				item.category = (ChallengeDungeonElement.Category)dis.readByte();
			}
			if (7 <= version)
			{
				item.show = dis.readBool();
			}
			else
			{
				// Versions before 7 carry no show flag, so every such dungeon is treated as shown.
				item.show = true;
			}
			if (8 <= version)
			{
				dis.readBool();   // 通常ボス決戦周回フラグ廃止
			}
			if (9 <= version)
			{
				item.limit_reincarnation_count_min = dis.readInt();		// 最低転生回数
			}
			if (10 <= version)
			{
				item.permitLangCSV = dis.readUtf8Len1();	// 許可言語CSV
			}
			if (11 <= version)
			{
				item.dispMessage = dis.readUtf8Len2();	// 説明文
			}
			if (12 <= version)
			{
				item.consumeType = (ChallengeDungeonElement.ConsumeType)dis.readByte();
			}
			if (13 <= version)
			{
				item.shop_no = dis.readInt();	// 商品No
			}
			// Only a byte of exactly 1 sets isGuildOnly; any other value leaves it false.
			if (14 <= version)
			{
				//ギルドマスター専用フラグを追加
				item.isGuildOnly = dis.readByte() == 1;
			}
			if (15 <= version)
			{
				//キャンペーンIDを追加
				item.campaignId = dis.readInt();
			}
			if(16<=version)
			{
				//王国会議書の推奨脅威度
				item.supposition_inspection = dis.readUtf8Len1();
			}

			if(17<=version)
			{
				item.lv_limit = dis.readInt();
			}
			if (18 <= version)
			{
				item.limit_inspection = dis.readInt();
			}

			// 表示用文言をカスタムＸＬＳファイルから読み取る
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string str;
				// For dungeon_id 5 the keys are "ChallengeDungeon5_1" for the name and
				// "ChallengeDungeon5_2" for the description; missing keys leave the stream values
				// in place.
				string key = "ChallengeDungeon" + item.dungeon_id + "_1";
				if (StringTable.XlsDataDictionary.TryGetValue(key, out str))
				{
					item.dungeon_name = str;
				}

				key = "ChallengeDungeon" + item.dungeon_id + "_2";
				if (StringTable.XlsDataDictionary.TryGetValue(key, out str))
				{
					item.dispMessage = str;
				}
			}
		}
	}

	/// <summary>
	/// クエストをダンジョンIDより検索
	/// </summary>
	public ChallengeDungeonElement Find(int id)
	{
		// Returns the first element whose dungeon_id matches, scanning in array order; a null
		// array or no match gives null.
		var items = base.elements;
		
		if (items == null)
		{
			return null;
		}

		foreach (ChallengeDungeonElement item in items)
		{
			if (item.dungeon_id == id)
			{
				return item;
			}
		}
		return null;
	}
}

/// <summary>挑戦者のダンジョンのデータ</summary>
[System.Diagnostics.DebuggerDisplay("Id = {dungeon_id}, Name = {dungeon_name}")]
public class ChallengeDungeonElement
{
	public enum Category
	{
		/// <summary>
		/// None is 0, the default, so files older than version 6 leave category at None.
		/// </summary>
		None,
		NORMAL,		// 通常
		SPECIAL,	// 特別
		WEEK,		// 曜日限定
		EVENT,		// イベント限定
		ADVENT,		// 転生装備ダンジョン
		FURNITURE,	// 家具ダンジョン(欠片)
		ALL,		// 全員用
		Store,
		RoutineCampaign,
		Pet,
	}

	/// <summary>週の列挙型</summary>
	public enum Week
	{
		None = 0,
		/// <summary>
		/// Sunday is 1 here, one higher than System.DayOfWeek.Sunday, which is 0.
		/// </summary>
		Sunday = 1,
		Monday = 2,
		Tuesday = 3,
		Wednesday = 4,
		Thursday = 5,
		Friday = 6,
		Saturday = 7,
		NotUse = 8,
	}

	/// <summary>誰が消費するか</summary>
	public enum ConsumeType : byte
	{
		/// <summary>
		/// CREATOR is 0, so a record from a version below 12, which never reads consumeType, ends
		/// up as CREATOR, not None.
		/// </summary>
		CREATOR,    // 作成者
		ALL,        // ダンジョンに入ったプレイヤー全員
		ITEM,
		None,
	}

	public int dungeon_id;
	public byte hide;                                       // 表示なし                               
	public int start_floor_no;                              // 初期床No（StageDataへのIDは masterdata/DungeonFloorData.ELEMENT_VERSION を参照）
	public string dungeon_name;                             // ダンジョン名                             
	public int limit_time;                                  // 制限時間（ダンジョンに入場した順に始まります）  
	public int person_num;                                  // 班人数                                 
	public int key_item_no;                                 // 入場に必要なアイテム                         
	public ChallengeDungeonElement.Week week;               // 週                                    
	public string start_time;                               // 開始時間                                 
	public string end_time;                                 // 終了時間
	public short use_dp;                                    // 使用DP
	public List<int> key_dungeon_id;						// 鍵ダンジョンID
	public int open_fee;                                    // オープン費用（undef相当ならオープン無し）
	public float open_fee_scale;                            // オープン送信倍率(送信者の得る倍率)
	public Vector3 portal_pop_pos = new Vector3();			// ポータル発生位置
	public bool pet_box_check = false;						// ペット種別のチェックフラグ
	public string start_time_hm;                            // 開始時間(時分)
	public string end_time_hm;                              // 終了時間(時分)
	public string portal_effect_not_release;				// 解放前ポータルエフェクトID
	public string portal_effect_release;					// 解放後ポータルエフェクトID
	public ChallengeDungeonElement.Category category;		// 分類
	public int limit_reincarnation_count_min;               // 最低転生回数
	public bool show = true;                                // 表示フラグ
	public string permitLangCSV;                            // 表示許可言語CSV
	public string dispMessage;                              // 説明文
	public ChallengeDungeonElement.ConsumeType consumeType; // プレイヤーの消費タイプ
	public int shop_no;                                     // 商品No
	public bool isGuildOnly;                                // ギルドマスター限定判定
	public int campaignId;									// キャンペーンID
	public string supposition_inspection;					// 王国会議書用推奨脅威度
	public int lv_limit;									// 挑戦Lvリミット
	public int limit_inspection = 0;						// 入場可能な脅威度
	
	/// <summary>
	/// Only some fields get explicit defaults; start_time_hm, end_time_hm, the portal effect ids,
	/// dispMessage and supposition_inspection stay null when an older version does not read them.
	/// </summary>
	public ChallengeDungeonElement()
	{
		dungeon_name = string.Empty;
		start_time = string.Empty;
		end_time = string.Empty;
		key_dungeon_id = new List<int>();
		limit_reincarnation_count_min = 0;
		permitLangCSV = string.Empty;
		lv_limit = 0;
	}

	public bool isPermitLocale
	{
		get
		{
			return CommonUtilBase.CheckPermitLocale(permitLangCSV);
		}
	}
}
