/*
 * Loads reincarnation bonus rows from a versioned binary stream, then looks rows up by
 * reincarnation count. Requests above the largest loaded count are clamped to that count. Create
 * must run before find, since find reads what Create fills.
 */
using UnityEngine;

/// <summary>
/// 転生ボーナスデータクラス.
/// </summary>
public class ReincarnationBonusData : MasterData<ReincarnationBonusElement>
{
	/// <summary>
	/// Largest reincarnation_count read by Create.
	/// </summary>
	private int ReincarnationCountMax;

	public ReincarnationBonusData()
	{
		ReincarnationCountMax = 0;
	}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var elements = this.elements = new ReincarnationBonusElement[element_count];

		for(int i=0; i<element_count; i++)
		{
			dis.seekElementAt(i);

			var ele = elements[i] = new ReincarnationBonusElement();
			ele.reincarnation_count			= dis.readInt();	// 転生回数.
			// Read only to advance the stream; the value is discarded.
			dis.readInt();	// rein_hp_sp_add
			ele.status_add_point_max		= dis.readInt();	// ステータスボーナスの最大値.
			ele.status_bonus_max			= dis.readInt();	// ステータスフルボーナスが発生するステータスの最大値.
			ele.status_bonus_threshold		= dis.readInt();	// ステータスボーナスが発生する最小値.
			ele.hp_sp_coefficient_bonus		= dis.readFloat();	// HP、SPに係数ボーナス.
			ele.move_speed_bonus			= dis.readFloat();	// 移動速度ボーナス.
			ele.rein_mob_atk_bonus	        = dis.readFloat();	// 転生Mob打撃力.
			ele.rein_mob_def_bonus		    = dis.readFloat();	// 転生Mob防御力.
            // Later format versions append fields, which are read only when the version includes
            // them.
            if (version >= 1)
            {
                ele.rein_hp_sp_bonus        = dis.readFloat();  // ボーナス補正.
            }

            if (version >= 2)
            {
                ele.critical_incidence_upper_limit = dis.readFloat();
            }

			if (version >= 3)
			{
				ele.level_limit				= dis.readInt();	// レベル制限.
			}

            ReincarnationCountMax = Mathf.Max(ReincarnationCountMax, ele.reincarnation_count);
		}
	}

    /// <summary>
    /// 転生回数からデータ取得.
    /// </summary>
    public ReincarnationBonusElement find(int reincarnation_count)
    {
        var elements = this.elements;

        // 100回転生のデータを、100回以上の転生回数を持つキャラも使う.
        reincarnation_count = Mathf.Min(reincarnation_count, ReincarnationCountMax);

        // Returns the first exact match, so with a maximum of 100, a request for 120 gets the 100
        // row.
        for (int i = 0, num = elements.Length; i < num; ++i)
        {
            if (elements[i].reincarnation_count == reincarnation_count)
                return elements[i];
        }

        // Reached when no row has exactly that count, such as a gap between loaded counts.
        return null;
    }
}
