/*
 * Data structs for player, PvP, WvW, mission, quest, mail and item records, filled from response
 * packets or built in code. PlayerInfo copies packet fields through two SetInfo calls, and SeatNo
 * wraps an int with -1 as its empty value. The item structs convert between FullItemInfo and
 * InventoryListResponsePacket.Bag. Most other members are lookups, time checks against
 * DateTime.Now or ToString formatters. All types here are structs, so changes made to a copy do
 * not reach the stored value.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public struct PlayerInfo
{
	public int PlayerNo;
	public byte JobNo;
	public byte CountryNumber;
	public short Lv;
	
	public string CharaName;
	public int SexNo;
	public int Face;
	public int HairStyle;
	public int EquipTop;
	public int EquipBottom;
	public int HairColor;
	public int BodyColor;
	public int EquipWeapon1;
	public int EquipWeapon2;
	public int EquipCap;
	public int mapNo; // FieldNo
	
	public int avatarHead_no;
	public int avatarTops_no;
	public int avatarBottoms_no;
	public int avatarRightweapon_no;
	public int avatarLeftweapon_no;
	public int avatarAccessoryA_no;
	public int avatarAccessoryB_no;
	public int avatarAccessoryC_no;
	public int avatarAccessoryD_no;
	
	/// <summary>
	/// The two SetInfo overloads fill separate groups of fields, so both are needed for a complete
	/// record. Because this is a struct, call them on the stored variable; calling through a list
	/// indexer or property changes only a temporary copy.
	/// </summary>
	public void SetInfo(ChrListResponsePacket.LoginCharacterInfo loginCharaInfo)
	{
		PlayerNo = loginCharaInfo.inCharaNo;
		JobNo = loginCharaInfo.inJobNo;
		CountryNumber = loginCharaInfo.inCountryNo;
		Lv = loginCharaInfo.inLv;
		// A null field number is stored as 0.
		mapNo = loginCharaInfo.inFieldNo == null ? 0 : (int)loginCharaInfo.inFieldNo;
	}
	
	public void SetInfo(ChrAvatar2ResponsePacket charaAvatar2Info)
	{
		// Fills name, appearance, equipment and avatar fields; the basic fields set by the other
		// SetInfo are left untouched.
		CharaName = charaAvatar2Info.inName;
		SexNo = charaAvatar2Info.inSex_no;
		Face  = charaAvatar2Info.inFace_no;
		HairStyle = charaAvatar2Info.inHair_no;
		HairColor = charaAvatar2Info.inHair_color_no;
		BodyColor = charaAvatar2Info.inBody_color_no;
		EquipTop = charaAvatar2Info.inTops_no;
		EquipBottom = charaAvatar2Info.inBottoms_no;
		EquipWeapon1 = charaAvatar2Info.inRightweapon_no;
		EquipWeapon2 = charaAvatar2Info.inLeftweapon_no;
		EquipCap = charaAvatar2Info.inHead_no;
		avatarHead_no              = charaAvatar2Info.avatarHead_no;
		avatarTops_no              = charaAvatar2Info.avatarTops_no;
		avatarBottoms_no           = charaAvatar2Info.avatarBottoms_no;
		avatarRightweapon_no       = charaAvatar2Info.avatarRightweapon_no;
		avatarLeftweapon_no        = charaAvatar2Info.avatarLeftweapon_no;
		avatarAccessoryA_no        = charaAvatar2Info.avatarAccessoryA_no;
		avatarAccessoryB_no        = charaAvatar2Info.avatarAccessoryB_no;
		avatarAccessoryC_no        = charaAvatar2Info.avatarAccessoryC_no;
		avatarAccessoryD_no        = charaAvatar2Info.avatarAccessoryD_no;
	}

}
	
public struct SeatNo
{
	/// <summary>
	/// -1 marks None, while default(SeatNo) holds 0, not None.
	/// </summary>
	private int seatNo;

	// 座席なし
	public static readonly SeatNo None = new SeatNo(-1);

	private SeatNo(int no)
	{
		this.seatNo = no;
	}

	public static implicit operator int(SeatNo inst)
	{
		return inst.seatNo;
	}
	
	/// <summary>
	/// Conversions run both ways and accept any int, so SeatNo works in int comparisons and
	/// arithmetic, and -1 compares equal to None as an int.
	/// </summary>
	public static implicit operator SeatNo(int inst)
	{
		return new SeatNo(inst);
	}

	public static SeatNo operator ++(SeatNo inst)
	{
		// ++ and -- return new values, so None incremented becomes 0.
		return new SeatNo (inst.seatNo + 1);
	}

	public static SeatNo operator --(SeatNo inst)
	{
		return new SeatNo(inst.seatNo - 1);
	}

	public override string ToString()
	{
		return seatNo.ToString();
	}
}public struct WvWFieldInfo
{
	public int field_no;
	public int field_pc_num;
	public int[] force_no;
	public int[] force_pc_num;
	public int force_num;
	
	public int GetForcePcNum(int force_type)
	{
		// Finds the first position of force_type in force_no and returns the count at the same
		// index, treating only the first force_num entries as valid. Example: force_no {3,5,7},
		// force_num 2 and force_type 7 give index 2, which fails index < force_num, so 0 is
		// returned. A missing force also gives 0.
		int index = Array.FindIndex(force_no, no => {
			return no == force_type;
		});
		
		if(index >= 0 && index < force_num) {
			return force_pc_num[index];
		}
		
		return 0;
	}
	
}
public struct WvWFieldOBj
{
	public int id;
	public int damege;
	public int field_no;
	public int mhp;
	
	public override string ToString()
	{
		string temp = string.Format(	"id:{0} field_no:{1} damege:{2} mhp:{3}\n",
		                            	id,
		                            	field_no,
		                            	damege,
		                            	mhp);
		return temp;
	}
};
public struct WvWObjectMenuInfo
{
	public WvWForceInfo[] force_infoS;
	public DateTime occupy_start_time;
	public bool is_dead;
	public int mhp;
	public int hp;
	public int add_mhp;
	public int add_def;
	public int add_mdef;
	public int lv1_summon_crystal_stock;
	public int lv2_summon_crystal_stock;
	public int lv3_summon_crystal_stock;
	public DateTime charge_time;
	public int add_defmdef_lv;
	public int lv1_add_defmdef_stock;
	public int lv2_add_defmdef_stock;
	public int lv3_add_defmdef_stock;
	
	public override string ToString()
	{
		string temp = string.Empty;
		temp += "score(";
		// force_infoS must not be null; each force is written as
		// team<force_no>(<total_score>,<today_score>) inside score(...).
		for(int i = 0; i < force_infoS.Length; i++) {
			temp += string.Format("team{0}({1},{2}) ", force_infoS[i].force_no, force_infoS[i].total_score, force_infoS[i].today_score);
		}
		temp += ")\n";
		
		temp += string.Format("occupy_start_time:{0}\nis_dead:{1} mhp:{2} hp:{3} add_mhp:{4} add_def:{5} add_mdef:{6}\nlv1_stock:{7} lv2_stock:{8} lv3_stock:{9}\ncharge_time:{10}\nadd_defmdef_lv:{11} lv1_add_defmdef_stock:{12} lv2_add_defmdef_stock:{13} lv3_add_defmdef_stock:{14}\n",
							occupy_start_time,
							is_dead,
							mhp,
							hp,
							add_mhp,
							add_def,
							add_mdef,
							lv1_summon_crystal_stock,
							lv2_summon_crystal_stock,
							lv3_summon_crystal_stock,
							charge_time,
		                    add_defmdef_lv,
		                    lv1_add_defmdef_stock,
		                    lv2_add_defmdef_stock,
		                    lv3_add_defmdef_stock);
		return temp;
	}
};public struct PvpRoomDetailInfo
{
	public long					room_uid;
	public FieldVsRule			rule;
	public int					rule_option;
	public int					duration_sec;
	public int					display_no;
	public int					waitTime_sec;
	public int					maximum_join;
	public int					map_no;
	public string				comment;
	public string				password;
	public PvpRoomTeamInfo[]	teamInfoS;
	public PvpRoomPalyerInfo[]	playerInfoS;
	public bool					finished;
	public int					winTeamIndex;
	public bool 				isMission;
	public int					mission_no;
	public int					mission_time_score;
	public int					limit_lv_min;
	public int					limit_lv_max;
	
	public int					any_master_id;
	public bool					inspection_ok;// Anyが承認済みフラグ
	public PvpRoomMode			roomMode;
	public PvRuleElement.TeamType TeamType;//チーム人数設定(1, 2, 3, 4vs4)
	public long					team1_search_no;//検索番号(チーム1):Team_1VS1用判定値（値が一致したチーム同士検索にマッチングを行う）
	public long					team2_search_no;//検索番号(チーム2):Team_1VS1用判定値（値が一致したチーム同士検索にマッチングを行う）
	public long					search_no;//検索番号(計画)
	public int					floor_id;
	public int					raid_id;
	public int					provide_field_no;
	public int 					finished_time;
	public bool 				league_change_game;
	public bool					league_leaving_game_set;
	public int 					limit_reincarnation_count_min;
	public int 					limit_reincarnation_count_max;
	public string				roomName;

	public bool isMaxMember
	{
		get
		{
			// True once the player count reaches maximum_join, e.g. 4 players with maximum_join 4
			// gives true. playerInfoS must be set, since reading Length on a null array throws.
			return (playerInfoS.Length >= maximum_join);
		}
	}
}

public struct MissionTotalRankingSingle
{
	public int character_no;
	public int job_no;
	public int level;
	public string name;
	public int clear_time_ms;

	public int time_score
	{
		get{ return clear_time_ms ; }
	}
}

public struct MissionTotalRankingGuild
{
	public int guild_no;
	public string name;
	public int clear_time_ms;

	public int time_score
	{
		get{ return clear_time_ms ; }
	}
}

public struct MissionTotalRankingParty
{
	public Info[] memberS;
	public int clear_time_ms;
	
	public int time_score_sec
	{
		// Returns the millisecond value as stored, with no unit conversion; the
		// best_time_score_sec properties below do the same.
		get{ return clear_time_ms ; }
	}

	public struct Info{
		public int character_no;
		public int job_no;
		public int level;
		public string name;
	}
}

public struct MissionClearInfo
{
	public int mission_no;
	public int best_clear_time_ms;

	public int best_time_score_sec
	{
		get{ return best_clear_time_ms ; }
	}
}
public struct DungeonClearInfo
{
	public int mission_no;
	public int best_clear_time_ms;

	public int best_time_score_sec
	{
		get{ return best_clear_time_ms ; }
	}
}
public struct MissionBestRankingInfo
{
	public int mission_no;
	public int best_clear_time_ms;

	public int best_time_score_sec
	{
		get{ return best_clear_time_ms ; }
	}
}

public struct GuildStyleEnableInfo
{
	public int style_no;
	public DateTime rest_time;
	public bool isCancel;

	public int RestDay
	{
		get{
			// TimeSpan.Days truncates toward zero, so any positive remainder under one day is
			// raised to 1. Examples: 30 hours left gives 1, 3 hours left gives 0 then 1, 3 hours
			// past gives 0, and 50 hours past gives -2.
			int day = 0;
			TimeSpan diffSpan = rest_time - DateTime.Now;
			day = diffSpan.Days;
			if(day <= 0 && diffSpan.Ticks > 0) {
				day = 1;
			}
			return day;
		}
	}

}

public struct QuestAcceptInfo
{
	public int				quest_id;
	public int 				mob1_defeat;
	public int 				mob2_defeat;
	public int 				mob3_defeat;
	public DateTime			enable_time;
	public bool 			clear_reserve;
	public int			world_item1_total_col;
	public int			world_item2_total_col;
	public int			world_item3_total_col;
	public bool 			world_clear;
	public bool			    accept_reserve;		// 依頼を受けられるか(予約フラグ)(true:受けられる)
	public QuestWorldAcceptInfo		world_accept_info;
	public QuestWorldServerStatusInfo	world_server_info;
	public int				graid_quest_progress;
	public bool isEnableQuest{
		get{
			// A default enable_time (0 ticks) means enabled; otherwise the quest counts as enabled
			// only while enable_time is still later than local DateTime.Now. Example: enable_time
			// one hour ahead gives true, one hour ago gives false.
			bool isEnable = true;
			if(enable_time.Ticks > 0) {
				isEnable = (DateTime.Compare(enable_time, DateTime.Now) > 0);
			}
			return isEnable;
		}

	}
	public bool IsEnableQuest(DateTime compareTime)
	{
		// Same rule as isEnableQuest, measured against compareTime instead of the current clock.
		if( enable_time.Ticks <= 0 ) 
			return true;

		return (DateTime.Compare(enable_time, compareTime) > 0);
	}
};

public struct MailInfo
{
	public MailGroup	group;
	public long 		mail_no;
	public string 		title;
	public string 		player_name;
	public int 			player_no;
	public string 		messsage;
	public bool 		protected_flg;
	public int			appended_item_no;
	public int 			appended_item_count;
	public bool 		is_already_read;
	public DateTime 	create_time;
	public int 			src_append_item_no;
	public bool 		multi_post_flg;
	public bool 		is_conserve;
	public bool 		is_failed;
	public bool			isConverseAttachmentMail;	// コンバーセーション送付機能専用出し分けで使用するフラグ
	
	//----------------------------------------------------
	// メール用
	// 1ページ用のメール一覧にできるのはこのコンストラクタでのみ
	//----------------------------------------------------
	public MailInfo (MailGroup group, long mailNo, string title, string playerName, int playerNo, string message, bool protectedFlg, int appendedItemNo, int appendedItemCount, bool already, DateTime createTime, int srcAppendItemNo, bool multiPostFlg, bool isConserve, bool isFailed, bool isConserveSendMulti = false)
	{
		// Every field comes from the matching argument, and isConserveSendMulti is false when
		// omitted.
		this.group				= group;
		this.mail_no			= mailNo;
		this.title				= title;
		this.player_name		= playerName;
		this.player_no			= playerNo;
		this.messsage			= message;
		this.protected_flg		= protectedFlg;
		this.appended_item_no	= appendedItemNo;
		this.appended_item_count= appendedItemCount;
		this.is_already_read	= already;
		this.create_time		= createTime;
		this.src_append_item_no	= srcAppendItemNo;
		this.multi_post_flg		= multiPostFlg;
		this.is_conserve		= isConserve;
		this.is_failed			= isFailed;
		this.isConverseAttachmentMail	= isConserveSendMulti;	// この値をtrueにすると、Conversationで開ける設定となる
	}
}

/// JSONで使用するアイテム情報
public struct MinimumItemInfo
{
	public long item_uid;
	public int item_no;
	public int item_amount;
	
	public MinimumItemInfo(int item_no, int item_amount)
	{
		// item_uid is fixed at 0 here; only number and amount come from the arguments.
		this.item_uid = 0;
		this.item_no = item_no;
		this.item_amount = item_amount;
	}
};

/// アイテム数のみしか必要ない場合のアイテム情報
public struct AmountItemInfo
{
	public int item_no;
	public int item_amount;
	
	public AmountItemInfo(int item_no, int item_amount)
	{
		this.item_no = item_no;
		this.item_amount = item_amount;
	}
};

/// スタック済みスタックアイテム情報
public struct AmountStackInfo
{
	public long item_uid;
	public int item_amount;
	
	public AmountStackInfo(long item_uid, int item_amount)
	{
		this.item_uid = item_uid;
		this.item_amount = item_amount;
	}
};

/// すべて情報が揃ったアイテム情報
///   追加ステータスが必要な場合は、未ロードであれば別途取得する必要があります
public struct FullItemInfo
{
	public long			item_uid;
	public int 			item_no;
	public int 			item_amount;
	public int 			build_lv;
	public int 			build_exp;
	public bool 		locked;
	public int			uneven_reduce;
	public int			released_character_no;
	public int 			slot_amount;
	public int 			slot_capcity;
	public int[]		extend_item_noS;
	public int			element_item_no;
	public byte?		arousal_count;
	public int			monster_type;				// 個体モンスター化 v2.7.1
	public int			type_release_character_no;	// 種族モンスター化 v2.7.1
	public InventoryListResponsePacket.AdditionalStatus_New[]	additional_status_array;	// v3.8晩御飯 アイテム追加効果
	public int 			tradeState;
	
	
	public FullItemInfo( InventoryListResponsePacket.Bag bag )
	{
		this.item_uid		= bag.itemUniqueNo;
		this.item_no		= bag.itemNo;
		this.item_amount	= bag.itemCount;
		this.locked			= bag.locked;
		this.released_character_no = bag.released_character_no;
		this.uneven_reduce	= bag.uneven_reduce;
		
		// Build, slot, extension and element values start at 0 or null, and arousal_count is set
		// to null whatever the bag holds.
		this.build_lv		= 0;
		this.build_exp		= 0;
		this.slot_amount	= 0;
		this.slot_capcity	= 0;
		this.extend_item_noS = null;
		this.element_item_no = 0;
		this.arousal_count	= null;
		this.monster_type	= bag.monster_type;
		this.type_release_character_no = bag.type_release_character_no;
		this.additional_status_array = bag.additional_status_array;
		this.tradeState		= bag.tradeState;
	}
	
	public InventoryListResponsePacket.Bag ToBagItem()
	{
		// build_lv, build_exp, slot, extend and element values are not set by this initializer.
		// arousal_count goes back as currently held, which is null after the Bag constructor
		// unless it was changed in between.
		InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag()
		{
			itemUniqueNo	= item_uid,
			itemNo			= item_no,
			itemCount		= item_amount,
			locked			= locked,
			released_character_no = released_character_no,
			uneven_reduce	= uneven_reduce,
			monster_type	= this.monster_type,
			type_release_character_no = this.type_release_character_no,
			arousal_count	= this.arousal_count,
			additional_status_array = this.additional_status_array,
			tradeState		= this.tradeState,
		};
		return bag;
	}
};

/// 帳簿の一アイテム情報
public struct CatalogItemInfo
{
	public int item_no;
	public int item_amount;
	public int build_lv;
	public int uneven_reduce;
	public int slot_amount;
	public int slot_capcity;
	public byte? arousal_count;
	
	public FullItemInfo ToFullItem()
	{
		// Identity fields get fixed empty values (uid 0, unlocked, no released character), while
		// monster_type, type_release_character_no, additional_status_array and tradeState stay at
		// their defaults.
		return new FullItemInfo()
		{
			item_uid = 0,
			item_no = item_no,
			item_amount = item_amount,
			build_lv = build_lv,
			build_exp = 0,
			locked = false,
			uneven_reduce = uneven_reduce,
			released_character_no = 0,
			slot_amount = slot_amount,
			slot_capcity = slot_capcity,
			extend_item_noS = null,
			element_item_no = 0,
			arousal_count = arousal_count
		};
	}
};

public struct PvpCountResultScore
{
	public int total_play;
	public int day_play;
	public int win;
	public int lose;
	public int draw;
	public int kill;
	public int death;
	
	public override string ToString()
	{
		// Lays the counts out on three lines: play counts, results, then kills and deaths.
		return string.Format("total_play:{0} day_play:{1}\n win:{2} lose:{3} draw:{4}\nkill:{5} death:{6}",
		                     total_play,
		                     day_play,
		                     win,
		                     lose,
		                     draw,
		                     kill,
		                     death);
	}
}
