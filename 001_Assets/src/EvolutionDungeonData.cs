/*
 * Loads the evolution dungeon master table from binary data and looks entries up by dungeon id.
 * Create passes the base class three delegates: one reads each key, one reads a whole record in
 * fixed field order, and one takes the key back from a record. When the language is not Japanese,
 * each record's name may be replaced from the localized string table. EvolutionDungeonElement
 * holds one record, plus helpers for locale permission and the offline flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 進化ダンジョンマスタデータ
/// </summary>
public class EvolutionDungeonData : Avabel.DataDicAbstract<int,EvolutionDungeonElement>
{
	public EvolutionDungeonData()
	{
	}
	
	/// <summary>
	/// データ生成
	/// </summary>
	/// <param name='bytes'>バイト型データ</param>
	public override bool Create(byte[] bytes)
	{
		// 親のCreate呼び出し(Func型にて引数型を決める。戻り値型は自動取得)
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	
	/// <summary>
	/// Gives the lookup key from a record's dungeon_id, the first field ReadElement reads.
	/// </summary>
	private int KeyGet(EvolutionDungeonElement element){
		return element.dungeon_id;
	}
	
	private int ReadKey(Avabel.BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}
	
	private EvolutionDungeonElement ReadElement(Avabel.BinaryStreamReader reader)
	{
		// Fields are read in the exact order of the binary layout; moving or removing any read
		// shifts every later field.
		EvolutionDungeonElement tmp = new EvolutionDungeonElement();
		tmp.dungeon_id = reader.ReadInt();
		tmp.hide = reader.ReadByte();
		tmp.field_no = reader.ReadInt();
		tmp.dungeon_name = reader.ReadShortString();
		tmp.limit_time = reader.ReadInt();
		tmp.person_num = reader.ReadByte();
		// Two shorts in the record are read and discarded only to advance the stream.
		reader.ReadShort();
		reader.ReadShort();
		tmp.key_item_no = reader.ReadInt();
		tmp.week = (EvolutionDungeonElement.Week)reader.ReadByte();
		tmp.pop_npc_no = reader.ReadInt();
		tmp.npc_pop_pos = new Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
		tmp.npc_directionY = reader.ReadFloat();
		tmp.portal_pop_pos = new Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
		tmp.start_time = reader.ReadShortString();
		tmp.end_time = reader.ReadShortString();
		tmp.use_dp = reader.ReadShort();
		// Exactly three condition ids are read, so a freshly read element always holds three
		// entries.
		for(int i = 0; i < 3; ++i){
			tmp.key_dungeon_id.Add(reader.ReadInt());
		}
		tmp.offline_only = reader.ReadByte();
		tmp.pet_box_check = reader.ReadBool();
		tmp.start_time_hm = reader.ReadShortString();
		tmp.end_time_hm = reader.ReadShortString();
		tmp.tag = (EvolutionDungeonElement.Tag)reader.ReadByte();
		tmp.limit_reincarnation_count_min = reader.ReadInt();

		// 許可ロケール
		tmp.permitLangCSV = reader.ReadShortString();

		//消費タイプ
		tmp.consumeType = (EvolutionDungeonElement.ConsumeType)reader.ReadByte();
		//購入ショップデータNo
		tmp.shop_no = reader.ReadInt();

		//カラなら読み飛ばさない(アリになった時点で読むように)
		if (!reader.endOfStream){
			// Read only while the reader is not at its end, so data without this trailing field
			// loads with the field left null.
			tmp.supposition_inspection = reader.ReadShortString();
		}
		
		//多言語対応
		if (StringTable.languageType != LanguageType.Japanese)
		{
			string str;
			// The key is "EvolutionDungeon" + id + "_1"; for example, id 12 looks up
			// EvolutionDungeon12_1. A missing key keeps the name from the binary.
			if (StringTable.XlsDataDictionary.TryGetValue ("EvolutionDungeon" + tmp.dungeon_id + "_1" , out str))
			{
				tmp.dungeon_name = str;
			}
		}
		return tmp;
	}

	/// <summary>
	/// IDに紐付く進化ダンジョンの情報を取得
	/// </summary>
	public EvolutionDungeonElement find(int in_dungeon_id)
	{
		return FindInternal(in_dungeon_id);
	}

	/// <summary>
	/// 条件に合致する進化ダンジョンの情報を取得
	/// </summary>
	public List<EvolutionDungeonElement> findList(Predicate<EvolutionDungeonElement> predicate)
	{
		// Wraps the Predicate in a lambda so it fits the delegate type FindAllInternal takes.
		return FindAllInternal(check => predicate(check));
	}
}

/// <summary>
/// 進化ダンジョンマスタのデータ1件
/// </summary>
public class EvolutionDungeonElement
{
	public int dungeon_id;					// ダンジョンID
	public byte hide;						// ダンジョン一覧表示フラグ
	public int field_no;					// ダンジョンのフィールドID
	public string dungeon_name;				// ダンジョン名
	public int limit_time;					// ダンジョン制限時間(分)
	public int person_num;					// 進化ダンジョンの人数(1:1人 2:2人 4:4人)
	public int key_item_no;					// キーアイテム指定ID
	public Week week;						// プレイ可能な曜日
	public int pop_npc_no;					// ダンジョンクリア後に表示するNPCのID
	public Vector3 npc_pop_pos;				// ダンジョンクリア後に表示するNPCの位置
	public float npc_directionY;			// ダンジョンクリア後に表示するNPCの向き
	public Vector3 portal_pop_pos;			// ダンジョンクリア後のポータルの発生位置
	public string start_time;				// ダンジョン開始時間
	public string end_time;					// ダンジョン終了時間
	public short use_dp;					// ダンジョン開始に要求するダメージポイント
	public List<int> key_dungeon_id;		// 条件ダンジョンIDリスト(3つ固定)
	public byte offline_only;				// オフラインプレイ専用
	public bool pet_box_check;				// ペットボックスチェックを行うか
	public string start_time_hm;			// ダンジョン開始時間(時刻表記)
	public string end_time_hm;				// ダンジョン終了時間(時刻表記)
	public Tag tag;							// 進化ダンジョンタグ({1:通常、2:特別、3:週間})
	public int limit_reincarnation_count_min;// 最低転生回数
	public string permitLangCSV;			// 許可ロケール(カンマ区切り)
	public ConsumeType consumeType;         //消費者のタイプ
	public int shop_no;						//ダンジョンマスタとリンクするショップマスタのNo
	public string supposition_inspection;	//突合調査：アリになったときにサーバから仕様書にない情報が送信されるようになった

	public EvolutionDungeonElement ()
	{
		// The list must exist before ReadElement adds to it. The empty CSV means every locale is
		// permitted unless data says otherwise.
		key_dungeon_id = new List<int>();
		permitLangCSV = string.Empty;
	}

	/// <summary>
	/// 現ロケールが許可されているかどうか
	/// </summary>
	public bool isPermitLocale{ get {
		// Evaluated on each access, so it follows the StringTable language at that moment.
		return CommonUtilBase.CheckPermitLocale( permitLangCSV );
	}
	}

	public enum Week
	{
		/// <summary>
		/// Sunday to Saturday map to 1 to 7 through auto-increment, which is System.DayOfWeek plus
		/// one; None is 0.
		/// </summary>
		None	= 0,
		Sunday	= 1,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday,
	}

	public enum Tag
	{
		None	= 0,
		Normal	= 1, //通常
		Special	= 2, //特別
		Week	= 3, //週間
	}

	public enum ConsumeType : byte
	{
		CREATOR	= 0,  //コアクリエーター
		ALL		= 1,  //全てのプレイヤー
		UserChallenge = 2,
	}

	/// <summary>
	/// オフラインプレイ専用判定
	/// </summary>
	public bool OfflineOnly{
		get{
			// Only the exact value 1 counts; any other non-zero byte gives false.
			return ( offline_only == 1 )? true: false;
		}
	}

}
