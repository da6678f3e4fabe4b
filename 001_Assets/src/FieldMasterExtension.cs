/*
 * Groups FieldVsRule values into categories (GvG, battle royale, subjugation, ranking) and defines
 * the field record filled by FieldData. GvGRanking belongs to both the GvG and the ranking groups,
 * so callers can get true from more than one check. FieldElement also derives two flags.
 * is_non_rule_map is looked up in the NonRuleMap constant list, and is_international_special_map
 * combines that flag with two fixed field numbers and the siege fort data.
 */
using Avabel;
using System;
using System.Diagnostics;
using UnityEngine;

public static class FieldVsRuleExtensions
{
	//GvGかどうか
	public static bool IsGvG( this FieldVsRule _rule )
	{
		return ( _rule == FieldVsRule.GvG ||
				 _rule == FieldVsRule.YukiGassenGuild ||
				 _rule == FieldVsRule.GvGRanking );
	}

	//バトルロイヤルかどうか
	public static bool IsBattleRoyale( this FieldVsRule _rule )
	{
		return ( _rule == FieldVsRule.BattleRoyal ||
				 _rule == FieldVsRule.DamagePointFree ||
				 _rule == FieldVsRule.YukiGassenFree );
	}

	//討伐かどうか
	public static bool IsSubjugation( this FieldVsRule _rule )
	{
		return ( _rule == FieldVsRule.Subjugation ||
				 _rule == FieldVsRule.Hunt ||
				 _rule == FieldVsRule.YukiGassenSubjugation );
	}

	//ランキングルール
	public static bool IsRankingRule( this FieldVsRule _rule )
	{
		return ( _rule == FieldVsRule.DeathmatchRanking ||
				 _rule == FieldVsRule.GvGRanking );
	}
}

/// <summary>
/// Makes the debugger show each element by its number and display name.
/// </summary>
[DebuggerDisplay("Id = {field_no}, Name = {field_jname}")]
// Helperエレメントクラスを作成
public class FieldElement
{
	public const int FIELDNO_EMPTY = 0;						// フィールド番号の空番号
	public const int CRYSTAL_COUNT = 3;								// 砦陥落に必要な敵クリスタル数
	public const Byte FIELD_TYPE_EMPTY = 0;							// 未定義
	public const Byte FIELD_TYPE_LOBBY = 1;							// 都市
	public const Byte FIELD_TYPE_MOBFIELD = 2;						// フィールド

	public int field_no;
	public string field_jname;
	public string landscape;
	public string bgm_name;
	public FieldVsRule field_rule;
	public Int32 capacity;
	public FieldType field_type;
	public string hightMap;
	public string add_attr;
	public bool is_dual_floor;
	public bool is_hide_minimap;
	public bool userraid_start;
	public bool heal_item_use;
	public bool disp_bar_info;
	public int fixedShortcutNo;
	public bool is_death_Penalty;							// true:デスペナルティあり,false:デスペナなし
	public bool is_revive;									// true:レイドでの死亡後復活可能,false:不可能
	public bool is_boss_stage;								// true:ボスエリア, false:ボスエリア以外
	public bool auto_hunt_available;						// 討伐を許可 / 参加可能
	public bool camera_anim_use;							// カメラの演出を行うか

	/// <summary>
	/// Both values are compared with field_no, not with an entrance number, in
	/// is_international_special_map.
	/// </summary>
	private const int PVP_ENTRANCE_NO = 10004;
	private const int SIEGE_ENTRANCE_NO = 10005;

	// コンストラクタ
	public FieldElement()
	{
		// Only add_attr starts as an empty string; the other strings stay null until FieldData
		// reads them.
		add_attr = string.Empty;
	}

	/// <summary>
	/// True for exactly two field types, Random and Labyrinth.
	/// </summary>
	public bool is_random_dungeon { get { return ( field_type == FieldType.Random || field_type == FieldType.Labyrinth ); } }
	public bool is_non_rule_map
	{
		get
		{
			// The list is fetched again on every access. Only the first value of each entry is
			// parsed, and entries that do not parse as int are skipped, so an entry "10010"
			// matches field 10010.
			var nonRuleMapList = GlobalResources.instance.constData.FindList( "NonRuleMap" );
			for( int i = 0 ; i < nonRuleMapList.Count ; ++i )
			{
				int id;
				if( int.TryParse( nonRuleMapList[ i ].value[ 0 ], out id ) )
				{
					if( this.field_no == id )
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	public bool is_international_special_map
	{
		get
		{
			// The two fixed numbers are checked first, then fort fields, and the NonRuleMap scan
			// runs only if all of these fail.
			if( this.field_no == PVP_ENTRANCE_NO || this.field_no == SIEGE_ENTRANCE_NO || GlobalResources.instance.siegeFortsData.IsFortField( this.field_no ) )
			{
				return true;
			}
			if( this.is_non_rule_map )	// NonRuleMap.xlsで定義してるマップかどうか
			{
				return true;
			}
			return false;
		}
	}
}
