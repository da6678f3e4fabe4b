/*
 * Builds the display text for one skill entry: learning conditions, level-up cost, level-up
 * condition and the full description. The text is made from StringTable strings and from lookups
 * in the GlobalResources tables. Each text method adds one line at a time, each ending in "\n".
 * GetLeanConditionText uses GetPreconditionSkillName, and GetDescriptionText uses
 * GetUsedWeaponName. For the manual-passive line to appear, charged_time_minutes and
 * charged_enabled must be set before GetDescriptionText is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDescription
{
	//================================================================
	// public
	//================================================================
	// イニシャライザ.
	public SkillDescription( SkillItemElement skill_item_element )
	{
		// The element may be null; every text method except GetLevelUpText then returns an empty
		// string.
		m_skill_item_element = skill_item_element;
	}

	// 習得時間のセッター・ゲッター.
	public int charged_time_minutes
	{
		set { m_charged_time_minutes = value; }
		get { return m_charged_time_minutes; }
	}

	// 習得有効のセッター・ゲッター.
	public bool? charged_enabled
	{
		set { m_charged_enabled = value; }
		get { return m_charged_enabled; }
	}

	// 習得条件の取得.
	public string GetLeanConditionText()
	{
		if ( null == m_skill_item_element ) return string.Empty;

		string text = string.Empty;
		
		// コスト.
		text += StringTable.GetStringTable( StringTable.TableData.LV_COST ) + ":" + m_skill_item_element.costPoint + "\n";
		
		// レベル制限.
		if ( m_skill_item_element.limitLv > 0 )
		{
			text += StringTable.GetStringTable( StringTable.TableData.LV_LIMIT ) + ":" + m_skill_item_element.limitLv + "\n";
		}
		
		// 前提条件スキル名.
		if ( 0 != m_skill_item_element.precondition_skill_item_no[ 0 ] )
		{
			// Only the first slot is checked: a zero there means the skill has no prerequisites,
			// which matches the stop-at-first-zero rule in GetPreconditionSkillName.
			text += StringTable.GetStringTable( StringTable.TableData.PRE_CONDITION_SKILL ) + ":\n" +
					GetPreconditionSkillName();
		}
		
		return text;
	}

	// レベルアップの取得.
	public string GetLevelUpText()
	{
		// Asks the skill window manager for next-level candidates of this skill number; when there
		// are none, a non-unique skill gets the "no level up" line and a unique skill gets
		// nothing.
		List<SkillItemElement> list = SkillWindowManager.m_inst.FindNextLevelSkill( m_skill_item_element.skill_item_no );
		if ( null == list || list.Count <= 0 )
		{
			return ( false == m_skill_item_element.unique_flg ) ? StringTable.GetStringTable( StringTable.TableData.NON_LEVEL_UP_TEXT ) + "\n" : string.Empty;
		}

		// Shows the cheapest cost among the candidates, e.g. costs 5, 3 and 8 give 3; the list is
		// non-empty here, so int.MaxValue is always replaced.
		int min_cost = int.MaxValue;
		for ( var i = 0; i < list.Count; i++ )
		{
			if ( min_cost > list[ i ].costPoint )
			{
				min_cost = list[ i ].costPoint;
			}
		}

		return StringTable.GetStringTable( StringTable.TableData.LV_COST ) + ":" + min_cost + "\n";
	}
	
	// レベルアップ条件文字列取得.
	public string GetLevelUpCondition()
	{
		if ( null == m_skill_item_element ) return string.Empty;

		string text = string.Empty;
		
		// レベル制限.
		if ( m_skill_item_element.limitLv > 0 )
		{
			text += StringTable.GetStringTable( StringTable.TableData.LV_LIMIT ) + ":" + m_skill_item_element.limitLv + "\n";
		}
		
		return text;
	}

	// スキル説明文の取得.
	public string GetDescriptionText()
	{
		if ( null == m_skill_item_element ) return string.Empty;

		string text = string.Empty;
		
		// 武器条件.
		if ( m_skill_item_element.IsManualPassive )
		{
			// A manual passive skill gets no line until charged_enabled is set; true picks the
			// charged text and false the charging text, and both are formatted with the minutes
			// value.
			if ( m_charged_enabled.HasValue == true )
			{
				if ( m_charged_enabled.Value == true )
				{
					text += string.Format( StringTable.GetStringTable( StringTable.TableData.MANUAL_PASSIVE_CHARGED_TEXT ), m_charged_time_minutes) + "\n";
				}
				else
				{
					text += string.Format( StringTable.GetStringTable( StringTable.TableData.MANUAL_PASSIVE_CHARGING_TEXT ), m_charged_time_minutes) + "\n";
				}
			}
		}
		else
		{
			// GetUsedWeaponName ends with a newline, so the description heading starts on its own
			// line.
			text += StringTable.GetStringTable( StringTable.TableData.USABLE_WEAPON_COND_TEXT ) +
					":" + GetUsedWeaponName();
		}

		// スキルの効果説明.
		text += StringTable.GetStringTable( StringTable.TableData.DESCRIPTION ) + ":";
		
		// アクティブ型.
		if ( m_skill_item_element.IsActiveSkill )
		{
			text += StringTable.GetStringTable( StringTable.TableData.ACTIVE_TYPE_SKILL_EFFECT_TEXT ) + "\n\n";
		}
		// パッシブ型.
		else
		{
			text += StringTable.GetStringTable( StringTable.TableData.PASSIVE_TYPE_SKILL_EFFECT_TEXT ) + "\n\n";
		}

		// スキル説明文.
		text += m_skill_item_element.japanese_description + "\n\n";

		// 変化値効果.
		BuffExElementList buff_ex = GlobalResources.instance.buffExData.find( m_skill_item_element.skillboost_buff_id );
		// A missing boost buff entry or an empty list adds no heading; otherwise each entry adds
		// one effect line.
		if ( null != buff_ex && buff_ex.list.Count >= 1 )
		{
			text += StringTable.GetStringTable( StringTable.TableData.SKILL_ITEM ) + "\n";

			for ( int i = 0; i < buff_ex.list.Count; i++ )
			{
				text += buff_ex.list[ i ].GetStringEffect() + "\n";
			}
		}

		return text;
	}

	// 前提条件スキル名.
	public string GetPreconditionSkillName()
	{
		if ( null == m_skill_item_element ) return string.Empty;

		string text = string.Empty;
		// Slots are read in order up to the first zero, and numbers not found in the skill table
		// add nothing; each hit gives an indented line of name, "Lv" and level.
		for ( int j = 0; j < m_skill_item_element.precondition_skill_item_no.Length; j++ )
		{
			if ( 0 == m_skill_item_element.precondition_skill_item_no[ j ] )
			{
				break;
			}
			SkillItemElement element;
			element = GlobalResources.instance.skillItemData.find( m_skill_item_element.precondition_skill_item_no[ j ] );
			if ( null != element )
			{
				text += "  " + element.japanese_name + "Lv" + element.skill_level + "\n";
			}
		}
		return text;
	}
	
	// 使用可能武器名の取得.
	public string GetUsedWeaponName()
	{
		if ( null == m_skill_item_element ) return string.Empty;

		string text = string.Empty;

		// usedWeapons is indexed from zero but is looked up with id j + 1, e.g. a non-zero slot 0
		// looks up category 1.
		for ( int j = 0; j < m_skill_item_element.usedWeapons.Length; j++ )
		{
			if ( m_skill_item_element.usedWeapons[ j ] == 0 )
			{
				continue;
			}

			WeaponCategoryElement category;
			category = GlobalResources.instance.weaponCategoryData.find( j + 1 );
			if ( null != category )
			{
				text += category.weaponCategoryName + StringTable.GetStringTable( StringTable.TableData.WEAPON_CONJUNCTION_MARK );
			}
		}

		for (int j = 0; j < m_skill_item_element.usedDualType.Length; ++j)
		{
			if (m_skill_item_element.usedDualType[j] == 0)
				continue;

			WeaponCategoryElement element;
			// Dual-type slots use the two-argument lookup with j passed as both arguments and no
			// +1 offset.
			element = GlobalResources.instance.weaponCategoryData.find(j, j);
			if (null != element)
			{
				text += element.weaponCategoryName + StringTable.GetStringTable(StringTable.TableData.WEAPON_CONJUNCTION_MARK);
			}
		}

		// 最後の"と"を消去する.
		if ( text.Length >= 1 )
		{
			// Every name is followed by the conjunction mark; the last character is compared with
			// the whole mark string and one character is removed, so this trims a trailing mark
			// that is a single character.
			if (text[text.Length - 1].ToString() == StringTable.GetStringTable( StringTable.TableData.WEAPON_CONJUNCTION_MARK ) )
			{
				text = text.Remove( text.Length - 1 );
			}
		}
		// The newline is added even when no weapon matched, so the result is never empty once an
		// element is present.
		text += "\n";
		return text;
	}
	
	
	//================================================================
	// private
	//================================================================
	private SkillItemElement m_skill_item_element = null;		// スキルリストの単一要素.

	private int m_charged_time_minutes;							// 条件達成時間.
	/// <summary>
	/// Stays null until set; while null, GetDescriptionText writes no manual-passive line.
	/// </summary>
	private bool? m_charged_enabled;							// 条件達成可否.
}
