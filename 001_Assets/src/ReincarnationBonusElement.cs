/*
 * Holds one reincarnation bonus row. The constructor defaults stand in for any column that an
 * older data version lacks, for example level_limit 100 before version 3 and
 * critical_incidence_upper_limit 1.0 before version 2.
 */
using UnityEngine;

/// <summary>
/// 転生ボーナスデータ要素項目.
/// </summary>
public class ReincarnationBonusElement
{
	public int reincarnation_count;			// 転生回数.
	public int status_add_point_max;		// ステータスボーナスの最大値.
	public int status_bonus_max;			// ステータスフルボーナスが発生するステータスの最大値.
	public int status_bonus_threshold;		// ステータスボーナスが発生する最小値.
	public float hp_sp_coefficient_bonus;	// HP、SPに係数ボーナス.
	public float move_speed_bonus;			// 移動速度ボーナス.
    public float rein_mob_atk_bonus;        // 転生Mob打撃力.
	public float rein_mob_def_bonus;	    // 転生Mob防御力.
    public float rein_hp_sp_bonus;          // 転生Mob耐久.
    public float critical_incidence_upper_limit;    // クリティカル発動率上限.
	public int level_limit;					// レベル制限.

    public ReincarnationBonusElement()
    {
        // ReincarnationBonusData.Create always overwrites the fields from reincarnation_count
        // through rein_mob_def_bonus. The other defaults here remain unless a version-gated read
        // replaces them.
        reincarnation_count = 0;
		status_add_point_max = 150;
		status_bonus_max = 200;
		status_bonus_threshold = 20;
        hp_sp_coefficient_bonus = 1.0f;     // HP、SPに係数ボーナス
        move_speed_bonus = 1.0f;            // 移動速度ボーナス
        rein_mob_atk_bonus = 1.0f;          // 転生Mob打撃力
		rein_mob_def_bonus = 0.0f;			// 転生Mob防御力
		rein_hp_sp_bonus = 1.0f;			// 転生Mob耐久
        critical_incidence_upper_limit = 1.0f;  // クリティカル発動率上限.
        level_limit = 100;                  // レベル制限.
    }

    /// <summary>
    /// Dumps every field over three lines so a loaded row can be inspected.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            "reincarnation_count:{0} status_add_point_max:{1} status_bonus_max:{2} status_bonus_threshold:{3}\n" +
            "hp_sp_coefficient_bonus:{4} move_speed_bonus:{5} rein_mob_atk_bonus:{6} rein_mob_def_bonus:{7} rein_hp_sp_bonus:{8} critical_incidence_upper_limit:{9}\n" +
            "level_limit:{10}",
            reincarnation_count, status_add_point_max, status_bonus_max, status_bonus_threshold,
            hp_sp_coefficient_bonus, move_speed_bonus, rein_mob_atk_bonus, rein_mob_def_bonus, rein_hp_sp_bonus, critical_incidence_upper_limit,
            level_limit
        );
    }
}
