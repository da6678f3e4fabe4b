/*
 * Holds one record's settings as public fields, with neutral defaults set in the constructor. The
 * level cap falls back to a reincarnation-based maximum when none is stored.
 * AddUniqueBgmNamesToList gathers this record's own music names so that a caller can build a list
 * with no duplicates. ToString writes every field on one line.
 */
using System.Collections.Generic;

[System.Diagnostics.DebuggerDisplayAttribute("Id = {id}, Name = {name}")]
public class DefenseElement{
	
	public int	id;					//IDD
	public string	name;				//IDDɽ
	public string	description;		//IDD̿
	/// <summary>
	/// Stored as a raw byte rather than as Category; ToString casts it for display, so a value
	/// outside the enum prints as a number.
	/// </summary>
	public byte		category;			//IDDإΥꥹŶ
	public int		join_num;			//IDDɸ
	public int		limit_time_sec;		//
	public int		field_no;			//إƥΰϡŶ
	public int		shop_no;			//å
	public int		limit_lv_min;		//ƥ
	public int		limit_lv_max;		//ƥ
	public int		limit_reincarnation_min;		//ƥ
	public int		limit_reincarnation_max;		//ƥ
	public int		key_item;			//KEYƥо
	public ConsumeType	consume_type;		//KEYƥоݾ
	public System.DateTime	start_date;		//IDD
	public System.DateTime	end_date;		//IDD
	public string	permitLangCSV;		//¾ǤʸϤй
	/// <summary>̾BGM̾.exeparam_sound.csv</summary>
	public string preBgmName; 
	/// <summary>̾BGM̾.exeparam_sound.csv</summary>
	public string fightBgmName; 
	/// <summary>̾BGM̾.exeparam_sound.csv</summary>
	public string winBgmName; 
	/// <summary>̾BGM̾.exeparam_sound.csv</summary>
	public string loseBgmName; 
	public int 	supInspection;	//DefenseSetSupController.csޥ
	public int 	limitInspection;	//DefenseSetSupController.csޥ

	public enum ConsumeType : byte {
		CREATOR,
		ALL,
		Free,
	}

	/// <summary>
	/// Several names share one value (Default, HellFire and SCALE_SMALL are all the same), so
	/// turning a value back into a name can give any of those aliases.
	/// </summary>
	public enum Category : byte {
		INVALID,
		//ʿ̾ΥեǥάƤʤ(եˤХåǥ󥰤ǽťǡͤʤ)
		SCALE_SMALL,
		SCALE_MIDDLE,
		SCALE_LARGE,
		Default = SCALE_SMALL,
		Very = SCALE_LARGE,
		HellFire = SCALE_SMALL,
		BlackFire = SCALE_MIDDLE,
		FieryFire = SCALE_LARGE,
	};
	
	public DefenseElement(){
		id = 0;
		name = string.Empty;
		description = string.Empty;
		category = 0;
		join_num = 0;
		limit_time_sec = 0;
		field_no = 0;
		shop_no = 0;
		limit_lv_min = 0;
		limit_lv_max = 0;
		limit_reincarnation_min = 0;
		limit_reincarnation_max = 0;
		key_item = 0;
		consume_type = ConsumeType.CREATOR;
		// The defaults run from the earliest DateTime to a far-future bound, so a record that sets
		// no dates is not limited by date range.
		start_date = new System.DateTime(1, 1, 1, 0, 0, 0);
		end_date = new System.DateTime(9999, 1, 1, 0, 0, 0);
		permitLangCSV = string.Empty;
		// Null here means no music for that stage, and AddUniqueBgmNamesToList skips it.
		preBgmName = null;
		fightBgmName = null;
		winBgmName = null;
		loseBgmName = null;
		supInspection = 0;
		limitInspection = 0;
	}

	// ԤǤ뤫
	public bool isPermitLocale 
	{
		get { return CommonUtilBase.CheckPermitLocale(permitLangCSV); }
	}

	// ƥּ㤤ƥ
	public int LimitLevelMin {
		get {
			return limit_lv_min;
		}
	}
	
	// ƥּ⤤ƥ
	public int LimitLevelMax {
		get {
			// A zero or negative stored cap means no limit, so limit_lv_max = 0 returns the
			// maximum level from ReincarnationUtilBase instead.
			if (limit_lv_max <= 0) {
				return ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
			}
			else {
				return limit_lv_max;
			}
		}
	}

	// 󥹥ȤUNIQUEBGMΤɲ
	public void AddUniqueBgmNamesToList(List<string> list, FieldElement fieldElement)
	{
		// Each name is added in the order pre, fight, win, lose, and only if it is non-empty,
		// differs from the field's bgm_name and is not already in list. fieldElement is read only
		// when a name is set.
		if (!string.IsNullOrEmpty(preBgmName))
		{
			if (preBgmName != fieldElement.bgm_name)
			{
				if(!list.Contains(preBgmName))
				{
					list.Add(preBgmName);
				}
			}
		}
		if (!string.IsNullOrEmpty(fightBgmName))
		{
			if (fightBgmName != fieldElement.bgm_name)
			{
				if(!list.Contains(fightBgmName))
				{
					list.Add(fightBgmName);
				}
			}
		}
		if (!string.IsNullOrEmpty(winBgmName))
		{
			if (winBgmName != fieldElement.bgm_name)
			{
				if(!list.Contains(winBgmName))
				{
					list.Add(winBgmName);
				}
			}
		}
		if (!string.IsNullOrEmpty(loseBgmName))
		{
			if (loseBgmName != fieldElement.bgm_name)
			{
				if(!list.Contains(loseBgmName))
				{
					list.Add(loseBgmName);
				}
			}
		}
	}

	public override string ToString() {
		// The level and reincarnation ranges print the raw stored values, not the LimitLevelMax
		// fallback.
		return string.Format ("id:{0} name:{1} description:{2} category:{3} join_num:{4} limit_time_sec:{5} field_no:{6} shop_no:{7} lv:{8}-{9} reinCnt:{10}-{11} key_item:{12} consume_type:{13} date:{14}-{15} " +
			"lang:{16}" +
			"preBgmName:{17} fightBgmName:{18} winBgmName:{19} loseBgmName:{20}\n",
			id, name, description, (Category)category, join_num, limit_time_sec, field_no, shop_no, limit_lv_min, limit_lv_max, limit_reincarnation_min, limit_reincarnation_max, key_item, consume_type, start_date, end_date,
			 permitLangCSV, preBgmName, fightBgmName, winBgmName, loseBgmName);
	}
}
