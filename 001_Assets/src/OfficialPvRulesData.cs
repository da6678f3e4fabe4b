/*
 * Parses match-rule records from a versioned binary stream into the base class's elements array
 * and finds a rule by rule_no. Version 1 adds a battle count, and version 2 adds two portal
 * positions. For non-Japanese languages, the description is replaced from the string table.
 */
using UnityEngine;
using Avabel;

public class OfficialPvRulesData : MasterData<OfficialPvRulesElement>
{

	public OfficialPvRulesData()
	{
	}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		OfficialPvRulesElement[] arr;
		// The base class's elements array is replaced as a whole. The local alias only shortens
		// the writes below.
		arr = elements = new OfficialPvRulesElement[element_count];

		for (int i = 0; i < element_count; i++)
		{
			// Seeking to each record's own offset keeps bytes that this code does not read from
			// shifting the next record.
			dis.seekElementAt(i);
			OfficialPvRulesElement ele = arr[i] = new OfficialPvRulesElement();

			ele.rule_no					= dis.readInt();
			ele.mapNo					= dis.readInt();
			ele.description				= dis.readUtf8Len2();
			ele.game_time               = dis.readInt();
			ele.team_max_num			= dis.readByte();
			ele.join_team_max			= dis.readByte();
			ele.game_start_time			= dis.readUtf8Len1();
			ele.game_end_time			= dis.readUtf8Len1();

			// Data older than version 1 leaves battle_number_possible at 0. Data older than
			// version 2 leaves both portal positions at Vector3.zero, as set by the constructor.
			if (version >= 1)
			{
				ele.battle_number_possible = dis.readShort();
			}
			if( version >= 2 )
			{
				ele.portal1_pop_pos = new Vector3( dis.readFloat(), dis.readFloat(), dis.readFloat() );
				ele.portal2_pop_pos = new Vector3( dis.readFloat(), dis.readFloat(), dis.readFloat() );
			}
			
			string value;
			if (StringTable.languageType != LanguageType.Japanese)
			{
				// For example, rule 3 looks up "OfficialPvRules3_1". When that key is missing, the
				// description from the binary is kept.
				if(StringTable.XlsDataDictionary.TryGetValue("OfficialPvRules" + ele.rule_no + "_1", out value))
				{
					ele.description = value;
				}
			}
		}
	}

	public OfficialPvRulesElement find(int in_rule_no)
	{
		OfficialPvRulesElement[] arr = elements;
		if (arr == null) return null;

		// The search runs from the end, so the last record wins when a rule_no appears more than
		// once.
		for (int i = arr.Length - 1; i >= 0; i--)
		{
			OfficialPvRulesElement ele = arr[i];
			if (ele.rule_no != in_rule_no) continue;

			return ele;
		}

		return null;
	}
}
