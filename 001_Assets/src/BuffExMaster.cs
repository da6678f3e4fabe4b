/*
 * Holds one extra-buff record (effect kind, amount, duration, absolute-time flag and script text)
 * and turns it into a display line. GetStringEffect chooses a label from StringTable using the
 * effect_type byte. Where the kind shows an amount, it appends a " +{0}" or " +{0}%" suffix and
 * fills in effect_value with string.Format. The nested enum lists the byte codes that the switch
 * compares against, so stored bytes and enum values must stay in step.
 */
using UnityEngine;
using Avabel;
public class BuffExElement
{
	public int id;
	/// <summary>
	/// Stored as a raw byte and compared against BuffExEffectType values cast to byte, so a code
	/// with no matching case falls through to the default branch.
	/// </summary>
	public byte effect_type;
	/// <summary>
	/// The number substituted into the display format; for Drop and the Skill_* kinds the format
	/// adds no placeholder, so this value only appears if the table text itself contains {0}.
	/// </summary>
	public int effect_value;
	public int effect_time;
	public bool effect_is_time_abs;
	public string effect_script;
	
	/// <summary>コードテーブルとあわせる。</summary>
	public enum BuffExEffectType : byte
	{
		/// <summary>
		/// Members are fixed byte codes, so renumbering any member changes which stored records map
		/// to it.
		/// </summary>
		None = 0,
		Str = 1,
		Vit = 2,
		Dex = 3,
		Int = 4,
		Men = 5,
		Mhp = 6,
		Msp = 7,
		AtkMin = 8,
		AtkMax = 9,
		Def = 10,
		Hit = 11,
		MAtkMin = 12,
		MAtkMax = 13,
		MDef = 14,
		Critical = 15,
		Exp = 16,
		JobExp = 17,
		Drop = 18,
		/// <summary>
		/// The *_Rate100 kinds reuse the same labels as the flat stats above, but the formatter
		/// appends a percent sign after the value.
		/// </summary>
		Str_Rate100 = 19,
		Vit_Rate100 = 20,
		Dex_Rate100 = 21,
		Int_Rate100 = 22,
		Men_Rate100 = 23,
		Mhp_Rate100 = 24,
		Msp_Rate100 = 25,
		Skill_PowerUp = 26,        														//スキルの効力が増加する
		Skill_CostSpCutDown = 27,													//スキル発動に必要なSPが軽減されるよ編
		Skill_CooltimeCutDown = 28,												//スキルのクールタイムが減少するよ編
		Skill_SpellSpeedUp = 29,													//スキルの詠唱速度が上昇するよ編
		Skill_AtkSpeedUp = 30,														//通常攻撃の動作速度が速くなるよ編
		Script = 31,	//特殊効果を長ったらしく書く場合はこっち。
		BagAdd = 32,
		/// <summary>
		/// BagAdd has a case in GetStringEffect, but the members from here down to AbsorbHP and
		/// AbsorbMP do not, so they yield an empty string.
		/// </summary>
		SkillAttackSpeedUp = 33,
		SkillCastingSpeedUp = 34,
		ACCOUNT_COURCE = 35,
		DECREASE_SKILL_RECAST_TIME = 36,
		DissNum = 37,
		AbsorbHP = 38,
		AbsorbMP = 39,
	}

	/// <summary>
	/// Returns the label line for this effect, or an empty string for None, Script and any code
	/// without a case. Example: effect_type 19 (Str_Rate100) with effect_value 15 gives the
	/// StatusMainUI12 text followed by " +15%".
	/// </summary>
	public string GetStringEffect()
	{
		string format;
		switch (effect_type)
		{
			case (byte)BuffExEffectType.Str:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI12) + " +{0}";
				break;
			case (byte)BuffExEffectType.Vit:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI14) + " +{0}";
				break;
			case (byte)BuffExEffectType.Dex:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI16) + " +{0}";
				break;
			case (byte)BuffExEffectType.Int:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI13) + " +{0}";
				break;
			case (byte)BuffExEffectType.Men:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI15) + " +{0}";
				break;
			case (byte)BuffExEffectType.Mhp:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI1) + " +{0}";
				break;
			case (byte)BuffExEffectType.Msp:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI2) + " +{0}";
				break;
			case (byte)BuffExEffectType.AtkMin:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI3) + " +{0}";
				break;
			case (byte)BuffExEffectType.AtkMax:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI4) + " +{0}";
				break;
			case (byte)BuffExEffectType.Def:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI19) + " +{0}";
				break;
			case (byte)BuffExEffectType.Hit:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI21) + " +{0}";
				break;
			case (byte)BuffExEffectType.MAtkMin:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI5) + " +{0}";
				break;
			case (byte)BuffExEffectType.MAtkMax:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI6) + " +{0}";
				break;
			case (byte)BuffExEffectType.MDef:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI20) + " +{0}";
				break;
			case (byte)BuffExEffectType.Critical:
				// Critical is the only case with a literal label rather than a StringTable lookup,
				// so its text stays the same in every language.
				format = "Critical +{0}";
				break;
			case (byte)BuffExEffectType.Exp:
				format = StringTable.GetStringTable(StringTable.TableData.MypageUI36) + " +{0}%";
				break;
			case (byte)BuffExEffectType.JobExp:
				format = StringTable.GetStringTable(StringTable.TableData.MypageUI37) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Drop:
				// No suffix is added here, so effect_value is only shown if the table text itself
				// contains a {0} placeholder.
				format = StringTable.GetStringTable(StringTable.TableData.MypageUI15);
				break;
			case (byte)BuffExEffectType.Str_Rate100:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI12) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Vit_Rate100:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI14) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Dex_Rate100:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI16) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Int_Rate100:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI13) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Men_Rate100:
				format = StringTable.GetStringTable(StringTable.TableData.StatusMainUI15) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Mhp_Rate100:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI1) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Msp_Rate100:
				format = StringTable.GetStringTable(StringTable.TableData.StatusStrUI2) + " +{0}%";
				break;
			case (byte)BuffExEffectType.Script:
				// Script effects produce no text here, because string.Format on an empty format
				// returns an empty string.
				format = string.Empty;
				break;
			case (byte)BuffExEffectType.BagAdd:
				format = StringTable.GetStringTable(StringTable.TableData.MypageUI33) + " +{0}";
				break;
			case (byte)BuffExEffectType.Skill_PowerUp:
				format = StringTable.GetStringTable(StringTable.TableData.SkillBoostUI11);
				break;
			case (byte)BuffExEffectType.Skill_CostSpCutDown:
				format = StringTable.GetStringTable(StringTable.TableData.SkillBoostUI12);
				break;
			case (byte)BuffExEffectType.Skill_CooltimeCutDown:
				format = StringTable.GetStringTable(StringTable.TableData.SkillBoostUI13);
				break;
			case (byte)BuffExEffectType.Skill_SpellSpeedUp:
				format = StringTable.GetStringTable(StringTable.TableData.SkillBoostUI14);
				break;
			case (byte)BuffExEffectType.Skill_AtkSpeedUp:
				format = StringTable.GetStringTable(StringTable.TableData.SkillBoostUI15);
				break;
			default:
			{
				// Returning directly avoids string.Format, since format is never assigned on this
				// path.
				return string.Empty;
			}
		}

		// Any '{' or '}' in a table string that does not form a valid placeholder makes
		// string.Format throw FormatException.
		return string.Format(format, effect_value);
	}
}
