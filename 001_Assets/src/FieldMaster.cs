/*
 * Parses field records from binary into a DataDicAbstract keyed on field_no, keeping one element
 * per field. Unused columns are skipped and later columns are read only when the data version is
 * high enough. When the language is not Japanese, the display name is then replaced by a localized
 * string. find and IsInternationalSpecialMap are lookups over the loaded dictionary.
 */
using Avabel;
using UnityEngine;

public class FieldData : DataDicAbstract< int, FieldElement >
{
	public FieldData() {}
	public override bool Create(byte[] bytes ) { return Create( bytes, ReadKey, ReadElement, KeyGet ); }

	private int KeyGet( FieldElement element )
	{
		return element.field_no;
	}

	private int ReadKey( BinaryStreamReader reader )
	{
		return reader.ReadInt();
	}

	private FieldElement ReadElement( BinaryStreamReader reader )
	{
		var element = new FieldElement();
		// 読込
		{
			element.field_no = reader.ReadInt();
			// Each skipped column still has to be stepped over in its place, since every later
			// read depends on the reader's position.
			reader.SkipShortString();	// field_name
			reader.SkipShortString();	// world_no
			reader.SkipShortString();	// ladder_no
			element.field_jname = reader.ReadShortString();
			reader.SkipShortString();	// short_name
			reader.SkipShortString();	// land_mark_name
			element.landscape = reader.ReadShortString();
			element.bgm_name = reader.ReadShortString();
			element.field_rule = (FieldVsRule)reader.ReadShort();
			element.field_type = (FieldType)reader.ReadByte();
			element.capacity = reader.ReadShort();
			element.hightMap = reader.ReadShortString();
			element.add_attr = reader.ReadShortString();
			element.is_dual_floor = reader.ReadByte() != 0;
			element.userraid_start = reader.ReadBool();
			element.is_hide_minimap = reader.ReadBool();
			// The byte is inverted here: 0 means a death penalty applies, and any other value
			// means none.
			element.is_death_Penalty = reader.ReadByte() == 0;
			// Only a byte of exactly 1 allows revival; 0 or any other value means false.
			element.is_revive = reader.ReadByte() == 1;
			element.heal_item_use = true;
			element.heal_item_use = reader.ReadBool();
			element.disp_bar_info = true;
			element.disp_bar_info = reader.ReadBool();
			element.fixedShortcutNo = reader.ReadInt();
			// These two Skip calls step over one byte and then two bytes without keeping the
			// values.
			reader.Skip( 1 );	// nopvp_alt_target_guard
			reader.Skip( 2 );	// crystal_hp
			// Columns added in versions 13 to 16 are read only when version allows them. For older
			// data the fields keep their default of false, so reading version 14 data leaves
			// auto_hunt_available and camera_anim_use false.
			if( version >= 13 )
			{
				reader.ReadShortString();	// alternate_target_guard1
				reader.ReadShortString();	// alternate_target_guard2
			}
			element.is_boss_stage = false;
			if( version >= 14 )
			{
				element.is_boss_stage = (reader.ReadByte() == 1);
			}
			if( version >= 15 )
			{
				element.auto_hunt_available = reader.ReadBool();
			}
			if( version >= 16 )
			{
				element.camera_anim_use = reader.ReadBool();
			}
		}

		// 日本語以外は上書き
		string work;
		// The localization key is built from the field number, so field 12 looks up "Fields12_1".
		// If the key is missing, the name read from the binary stays.
		if( StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("Fields"+element.field_no+"_1", out work) ) {
			element.field_jname = work;
		}
		
		return element;
	}

	public FieldElement find( int field_no )
	{
		return FindInternal(field_no);
	}
	
	/// <summary>
	/// Returns false for an unknown field instead of failing on a null element.
	/// </summary>
	public bool IsInternationalSpecialMap( int field_no )
	{
		var fieldElement = this.find( field_no );
		return ( fieldElement != null )
			? fieldElement.is_international_special_map
			: false;
	}
}
