/*
 * Skill motion table keyed by skill_motion_no, loaded through DataDicAbstract.Create. ReadElement
 * turns each of its three motion names into a MotionElement via the global MotionData at load
 * time, so motion data must be loaded before this table. An empty name leaves the motion null, and
 * so does a name MotionData does not find. SkillElement.skill_motion_by_weapon resolves its slots
 * through find.
 */
using Avabel;

/// <summary>
///  スキルモーションテーブル
///  skill_data は skill_motion_no 
/// </summary>
public class SkillMotionData : DataDicAbstract<int, SkillMotionElement>
{
	private MotionData motionData
	{
		// Read from the global instance on every access rather than stored.
		get { return GlobalResources.instance.motionData; }
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(SkillMotionElement element)
	{
		return element.skill_motion_no;
	}
	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}
	private SkillMotionElement ReadElement(BinaryStreamReader reader)
	{
		SkillMotionElement element = new SkillMotionElement();
		element.skill_motion_no		= reader.ReadInt();
		element.weapon_category		= reader.ReadByte();
		// Each motion name is resolved right away, so only the MotionElement is kept and the name
		// itself is lost.
		element.adjustment_motion	= motionData.find(reader.ReadShortString());
		element.adjustment_effect_id= reader.ReadShortString();
		element.adjustment_effect_start_time	= reader.ReadFloat();
		element.adjustment_effect_display_time	= reader.ReadFloat();
		element.adjustment_sound_id				= reader.ReadShortString();
		element.adjustment_sound_start_time		= reader.ReadFloat();
		element.spellcasting_motion				= motionData.find(reader.ReadShortString());
		element.spellcasting_effect_id			= reader.ReadShortString();
		element.spellcasting_effect_start_time	= reader.ReadFloat();
		element.spellcasting_effect_display_time= reader.ReadFloat();
		element.spellcasting_sound_id			= reader.ReadShortString();
		element.spellcasting_sound_start_time	= reader.ReadFloat();
		element.invoke_motion					= motionData.find(reader.ReadShortString());
		element.invoke_effect_id				= reader.ReadShortString();
		element.invoke_effect_start_time		= reader.ReadFloat();
		element.invoke_effect_display_time		= reader.ReadFloat();
		element.invoke_sound_id					= reader.ReadShortString();
		element.invoke_sound_start_time			= reader.ReadFloat();
		// The record ends with its cool time, and the field order above must match the binary
		// layout.
		element.cool_time						= reader.ReadFloat();

		return element;
	}
	public SkillMotionElement find(int skill_motion_no)
	{
		// SkillElement leaves a motion slot null when this returns null for its number.
		return FindInternal(skill_motion_no);
	}
}
