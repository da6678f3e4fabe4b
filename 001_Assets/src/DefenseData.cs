/*
 * Loads defense entries from a binary master-data stream and offers lookup over them by id or by
 * category. Create fills the inherited elements array. It reads each record's fields in a fixed
 * order, and higher format versions append extra fields. When the language is not Japanese, it
 * then swaps in the translated name and description from the string table. find and findArray only
 * scan that array, so they return null until it has been filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefenseData : MasterData<DefenseElement>
{
	public DefenseData()
	{
	}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// The local alias and the inherited field share one array, and its length is
		// element_count.
		DefenseElement[] elements = this.elements = new DefenseElement[element_count];
		
		for( int i=0; i<element_count; i++ )
		{
			// Each record is read after seeking to its index, so the reads below must follow the
			// record layout for the given version.
			dis.seekElementAt(i);
			DefenseElement element = elements[i] = new DefenseElement();
			element.id						= dis.readInt();
			element.name					= dis.readUtf8Len1();
			element.description				= dis.readUtf8Len2();
			element.category				= dis.readByte();
			element.join_num				= dis.readInt();
			element.limit_time_sec			= dis.readInt();
			element.field_no				= dis.readInt();
			element.shop_no					= dis.readInt();
			element.limit_lv_min			= dis.readInt();
			element.limit_lv_max			= dis.readInt();
			element.limit_reincarnation_min	= dis.readInt();
			element.limit_reincarnation_max	= dis.readInt();
			element.key_item				= dis.readInt();
			element.consume_type			= (DefenseElement.ConsumeType)dis.readByte();
			element.start_date				= new DateTime(1,1,1,0,0,0);
			var start_date					= dis.readUtf8Len1();
			// An empty string keeps year 1. A string not in the exact invariant format fails
			// parsing, and a failed parse overwrites the out field, so the default is set again.
			if(start_date != string.Empty && !TryParseDateTimeExact(start_date, out element.start_date))
			{
				element.start_date			= new DateTime(1,1,1,0,0,0);
			}
			// An empty or unparseable end date becomes year 9999, which acts as no end.
			element.end_date				= new DateTime(9999,1,1,0,0,0);
			var end_date					= dis.readUtf8Len1();
			if(end_date != string.Empty && !TryParseDateTimeExact(end_date, out element.end_date))
			{
				element.end_date			= new DateTime(9999,1,1,0,0,0);
			}
			element.permitLangCSV			= dis.readUtf8Len1();
			
			if(version >= 1)
			{
				// This version 1 value is read and discarded so that the later reads stay aligned.
				dis.readInt();
			}

			if(version >= 2)
			{
				// Each BGM name has three states: null means the default, an empty string means
				// stop ("<stop>" in the data), and anything else is used as the name.
				string preBgm				= dis.readUtf8Len1();
				// デフォルト
				if (string.IsNullOrEmpty (preBgm)) {
					element.preBgmName		= null;
				// BGM停止
				} else if (preBgm == "<stop>") {
					element.preBgmName		= string.Empty;
				} else {
					element.preBgmName		= preBgm;
				}

				string fightBgm				= dis.readUtf8Len1();
				// デフォルト
				if (string.IsNullOrEmpty (fightBgm)) {
					element.fightBgmName		= null;
				// BGM停止
				} else if (fightBgm == "<stop>") {
					element.fightBgmName		= string.Empty;
				} else {
					element.fightBgmName		= fightBgm;
				}

				string winBGM				= dis.readUtf8Len1();
				// デフォルト
				if (string.IsNullOrEmpty (winBGM)) {
					element.winBgmName		= null;
				// BGM停止
				} else if (winBGM == "<stop>") {
					element.winBgmName		= string.Empty;
				} else {
					element.winBgmName		= winBGM;
				}

				string loseBGM				= dis.readUtf8Len1();
				// デフォルト
				if (string.IsNullOrEmpty (loseBGM)) {
					element.loseBgmName		= null;
				// BGM停止
				} else if (loseBGM == "<stop>") {
					element.loseBgmName		= string.Empty;
				} else {
					element.loseBgmName		= loseBGM;
				}
			}

			if (version >= 3){
				// On data below version 3, these two values keep their field defaults.
				element.supInspection = dis.readInt ();
				element.limitInspection = dis.readInt ();
			}
			if ( StringTable.languageType != LanguageType.Japanese )
			{
				string str;
				// For id 7, the keys "Defense7_1" and "Defense7_2" are looked up. A missing key
				// keeps the text read from the stream.
				if ( StringTable.XlsDataDictionary.TryGetValue ( "Defense" + element.id + "_1", out str ) )
				{
					element.name = str;
				}
				if ( StringTable.XlsDataDictionary.TryGetValue ( "Defense" + element.id + "_2", out str ) )
				{
					element.description = str;
				}
			}
		}
	}

	private static bool TryParseDateTimeExact(string s, out DateTime result)
	{
		return DateTime.TryParseExact(s, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
	}

	public DefenseElement find(int id)
	{
		DefenseElement[] elements = this.elements;
		if(elements == null)
		{
			return null;
		}
		// Returns the first element with the id, or null if there is none.
		for( int i=0; i<elements.Length; i++ ) {
			if(elements[i].id == id) {
				return elements[i];
			}
		}
		return null;
	}

	public DefenseElement[] findArray(byte category)
	{
		DefenseElement[] elements = this.elements;
		if(elements == null)
		{
			return null;
		}

		// When no element has the category the result is an empty array, unlike the null returned
		// before loading.
		List<DefenseElement> list = new List<DefenseElement>();
		for( int i = 0; i < elements.Length; ++i )
		{
			if(elements[i].category == category)
			{
				list.Add(elements[i]);
			}
		}

		return list.ToArray();
	}
}
