/// <summary>
/// スキルモーションテーブル要素クラス
/// </summary>
public class SkillMotionElement
{
	//	 12	 EQ_DAGGER = 1;    // 片手短剣
	public const byte WEAPON_CATEGORY_DAGGER = 1;
	//	 13	 EQ_ONE_HANDED_SWORD = 2;	// 片手剣
	public const byte WEAPON_CATEGORY_ONE_HANDED_SWORD = 2;
	//	 14	 EQ_TWO_HANDED_SWORD = 3;	// 両手剣
	public const byte WEAPON_CATEGORY_TWO_HANDED_SWORD = 3;
	//	 15	 EQ_BLUNT = 4;		// 片手鈍
	public const byte WEAPON_CATEGORY_BLUNT = 4;
	//	 16	 EQ_AXE = 5;			// 斧
	public const byte WEAPON_CATEGORY_AXE = 5;
	//	 17	 EQ_ONE_HANDED_GUN = 6;	// 片手銃
	public const byte WEAPON_CATEGORY_ONE_HANDED_GUN = 6;
	//	 18	 EQ_TWO_HANDED_BOW = 7;	// 両手弓
	public const byte WEAPON_CATEGORY_TWO_HANDED_BOW = 7;
	//	 19	 EQ_WAND = 8;		// 魔法装置
	public const byte WEAPON_CATEGORY_WAND = 8;
	//	 20	 EQ_ONE_HANDED_BOW = 9;	// 片手弓
	public const byte WEAPON_CATEGORY_ONE_HANDED_BOW = 9;
	//	 21	 EQ_TWO_HANDED_GUN = 10; // 両手銃
	public const byte WEAPON_CATEGORY_TWO_HANDED_GUN = 10;
	//	 22	 EQ_TWO_BLUNT = 11; // 両手鈍
	public const byte WEAPON_CATEGORY_TWO_HANDED_BLUNT = 11;
	//	 23	 EQ_TWO_AXE = 12; // 大斧
	public const byte WEAPON_CATEGORY_TWO_HANDED_AXE = 12;
	//	 24	 EQ_TWO_SPEAR = 13; // 両手槍
	public const byte WEAPON_CATEGORY_TWO_HANDED_SPEAR = 13;
	//	 25	 EQ_ONE_SPEAR = 14; // 片手槍
	public const byte WEAPON_CATEGORY_ONE_HANDED_SPEAR = 14;
	//	 26	 EQ_ONE_KATANA = 15; // 片手刀
	public const byte WEAPON_CATEGORY_ONE_HANDED_KATANA = 15;
	//	 27	 EQ_KATANA = 16; // 刀
	public const byte WEAPON_CATEGORY_TWO_HANDED_KATANA = 16;
	public const byte WEAPON_CATEGORY_MAGIC_ITEM = 17;
	public const byte WEAPON_CATEGORY_KNUCKLE = 18;
	public const byte WEAPON_CATEGORY_ONE_HANDED_CANE = 19;
	/// <summary>
	/// get_skill_motion_by_weapon accepts a motion with this category for any equipped weapon.
	/// </summary>
	public const byte WEAPON_CATEGORY_ALL = 255;//どの武器でも該当させる場合の指定

	/// <summary>
	/// For example, dual_type 2 makes get_skill_motion_by_weapon look for weapon_category 152.
	/// </summary>
	public const byte DUAL_TYPE_OFFSET = 150;//装備武器が二刀流なら+150したものが指定値になる。

	public int			skill_motion_no;					// 19	 7	スキルモーション番号
	/// <summary>
	/// Compared with the equipped category, with dual_type plus DUAL_TYPE_OFFSET, or with
	/// WEAPON_CATEGORY_ALL.
	/// </summary>
	public byte 		weapon_category;					// 19	 8	武器種類
	/// <summary>
	/// Set by SkillMotionData from a motion name at load time; null when the name is empty or not
	/// found.
	/// </summary>
	public MotionElement	adjustment_motion;					// 19	 9	補正モーション番号
	public string		adjustment_effect_id;				// 19	10	補正時エフェクトＩＤ
	public float		adjustment_effect_start_time;		// 19	11	補正時エフェクト表示開始時間
	public float		adjustment_effect_display_time;		// 19	12	補正時エフェクト表示時間
	public string		adjustment_sound_id;				// 19	13	補正時サウンドＩＤ
	public float		adjustment_sound_start_time;		// 19	14	補正時サウンド表示開始時間
	public MotionElement spellcasting_motion;				// 19	15	発動時モーション
	public string		spellcasting_effect_id;				// 19	16	発動時エフェクトＩＤ
	public float		spellcasting_effect_start_time;		// 19	17	発動時エフェクト表示開始時間
	public float		spellcasting_effect_display_time;	// 19	18	発動時エフェクト表示時間
	public string		spellcasting_sound_id;				// 19	19	発動時サウンドＩＤ
	public float		spellcasting_sound_start_time;		// 19	20	発動時サウンド表示開始時間
	public MotionElement invoke_motion;						// 19	21	技モーション（１）番号
	public string		invoke_effect_id;					// 19	22	技時エフェクトＩＤ
	public float		invoke_effect_start_time;			// 19	23	技時エフェクト表示開始時間
	public float		invoke_effect_display_time;			// 19	24	技時エフェクト表示時間
	public string		invoke_sound_id;					// 19	25	技時サウンドＩＤ
	public float		invoke_sound_start_time;			// 19	26	技時サウンド表示開始時間
	/// <summary>
	/// Separate from SkillElement.cool_time; each is read from its own table.
	/// </summary>
	public float		cool_time;							// 19	27	クールタイム
	

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SkillMotionElement()
	{
		this.skill_motion_no	= 0;
		// 0 matches none of the category constants above, so an unfilled element is picked only
		// when the equipped category passed in is also 0.
		this.weapon_category	= 0;
		this.adjustment_motion	= null;
		// Empty rather than null, so the IsNullOrEmpty checks in SkillElement.GetEffectsBySkills
		// skip effect IDs that were never set.
		this.adjustment_effect_id	= string.Empty;
		this.adjustment_effect_start_time	= 0.0f;
		this.adjustment_effect_display_time	= 0.0f;
		this.adjustment_sound_id	= string.Empty;
		this.adjustment_sound_start_time	= 0.0f;
		this.spellcasting_motion	= null;
		this.spellcasting_effect_id	= string.Empty;
		this.spellcasting_effect_start_time	= 0.0f;
		this.spellcasting_effect_display_time	= 0.0f;
		this.spellcasting_sound_id	= string.Empty;
		this.spellcasting_sound_start_time	= 0.0f;
		// Motions start null and get their values only from SkillMotionData.ReadElement.
		this.invoke_motion	= null;
		this.invoke_effect_id	= string.Empty;
		this.invoke_effect_start_time	= 0.0f;
		this.invoke_effect_display_time	= 0.0f;
		this.invoke_sound_id	= string.Empty;
		this.invoke_sound_start_time	= 0.0f;
		this.cool_time	= 0.0f;
	}
}
