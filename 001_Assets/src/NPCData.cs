/*
 * Parses NPC records from a versioned binary buffer into the public elements array and answers
 * lookups by NPC number, shop number, field and type. Fields added in later format versions are
 * read only when the header version is high enough. Create and create(bytes, size) wrap the buffer
 * in a ByteArrayInputStream and hand it to create(InputStream). That method calls dispose first,
 * so a reload replaces the previous data instead of adding to it. The lookups read element_count
 * and elements directly and expect every slot below element_count to be filled.
 */
using System;
using System.Collections.Generic;
using Avabel;
using UnityEngine;

public class NPCData : ICreate
{
	public int element_count;

	public NPCElement[] elements;

	public NPCData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(bytes, size);
		if (byteArrayInputStream == null)
		{
			return false;
		}
		bool result = create(byteArrayInputStream);
		byteArrayInputStream = null;
		return result;
	}

	public bool create(InputStream ist)
	{
		// Collects this record's shop numbers: one int read in the record body plus any from the
		// trailing comma-separated string. The list is cleared at the end of each record.
		List<int> list = new List<int>();
		string[] separator = new string[1] { "," };
		dispose();
		FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
		fileDataInputStream.readHeader(out var version);
		element_count = fileDataInputStream.readInt();
		// With a count of zero or less, elements stays null and the loop does not run.
		if (element_count > 0)
		{
			elements = new NPCElement[element_count];
		}
		for (int i = 0; i < element_count; i++)
		{
			fileDataInputStream.seekElementAt(i);
			NPCElement nPCElement = (elements[i] = new NPCElement());
			nPCElement.npcNo = fileDataInputStream.readInt();
			nPCElement.npcType = fileDataInputStream.readByte();
			nPCElement.name = fileDataInputStream.readUtf8Len1();
			nPCElement.fieldNo = fileDataInputStream.readInt();
			nPCElement.position = new Vector3(fileDataInputStream.readFloat(), fileDataInputStream.readFloat(), fileDataInputStream.readFloat());
			nPCElement.directionY = fileDataInputStream.readFloat();
			list.Add(fileDataInputStream.readInt());
			nPCElement.eventNo = fileDataInputStream.readInt();
			nPCElement.helpNo = fileDataInputStream.readInt();
			nPCElement.tall = fileDataInputStream.readFloat();
			nPCElement.message1 = fileDataInputStream.readUtf8Len2();
			nPCElement.message2 = fileDataInputStream.readUtf8Len2();
			nPCElement.message3 = fileDataInputStream.readUtf8Len2();
			nPCElement.modelPath = fileDataInputStream.readUtf8Len1();
			nPCElement.objType = fileDataInputStream.readByte();
			// The versioned blocks must be read in exactly this order, so a new field belongs
			// after the last one, under the next version number.
			if (2 <= version)
			{
				nPCElement.tap_start_motion_name = fileDataInputStream.readUtf8Len1();
				nPCElement.event_end_motion_name = fileDataInputStream.readUtf8Len1();
				nPCElement.resident_effect_id = fileDataInputStream.readUtf8Len1();
			}
			if (3 <= version)
			{
				nPCElement.iconName = fileDataInputStream.readUtf8Len1();
			}
			if (4 <= version)
			{
				nPCElement.iconAdjust.x = fileDataInputStream.readFloat();
				nPCElement.iconAdjust.y = fileDataInputStream.readFloat();
			}
			if (5 <= version)
			{
				nPCElement.textType = (NpcTextType)fileDataInputStream.readByte();
			}
			else
			{
				nPCElement.textType = NpcTextType.Normal;
			}
			if (6 <= version)
			{
				nPCElement.permitLangCSV = fileDataInputStream.readUtf8Len1();
			}
			if (7 <= version)
			{
				// Only a byte of exactly 1 sets receive_damage; any other value gives false.
				nPCElement.receive_damage = fileDataInputStream.readByte() == 1;
			}
			// These defaults mean data below version 8 adds no quest condition. From version 8,
			// the bool chooses whether num becomes the show or the hide quest id, applied after
			// the shop numbers are read.
			bool flag = true;
			int num = 0;
			if (8 <= version)
			{
				flag = fileDataInputStream.readBool();
				num = fileDataInputStream.readInt();
			}
			if (9 <= version)
			{
				nPCElement.custom_id = fileDataInputStream.readInt();
			}
			if (10 <= version)
			{
				nPCElement.showConditionId = fileDataInputStream.readInt();
				// A positive id implies QUEST_CLEAR. Version 11 data later overwrites both
				// condition types with explicit bytes.
				nPCElement.showCondition = ((nPCElement.showConditionId > 0) ? NPCConditionType.QUEST_CLEAR : NPCConditionType.NON);
				nPCElement.hideConditionId = fileDataInputStream.readInt();
				nPCElement.hideCondition = ((nPCElement.hideConditionId > 0) ? NPCConditionType.QUEST_CLEAR : NPCConditionType.NON);
				nPCElement.showLevel = fileDataInputStream.readShort();
				nPCElement.hideLevel = fileDataInputStream.readShort();
				// The date string is split on '/', and missing or empty parts default to 1: "7/3"
				// gives year 7, month 3, day 1.
				string text = fileDataInputStream.readUtf8Len1();
				string[] array = text.Split('/');
				int year = ((array.Length > 0 && array[0] != string.Empty) ? int.Parse(array[0]) : 1);
				int month = ((array.Length > 1 && array[1] != string.Empty) ? int.Parse(array[1]) : 1);
				int day = ((array.Length > 2 && array[2] != string.Empty) ? int.Parse(array[2]) : 1);
				text = fileDataInputStream.readUtf8Len1();
				int hour = 0;
				int minute = 0;
				// dispStartDate is set only when a time string is present, so an empty time leaves
				// it unset even though a date was read. "8:30" gives 8 hours 30 minutes; "8" gives
				// minute 0.
				if (text != string.Empty)
				{
					array = text.Split(':');
					hour = ((array.Length > 0 && array[0] != string.Empty) ? int.Parse(array[0]) : 0);
					minute = ((array.Length > 1 && array[1] != string.Empty) ? int.Parse(array[1]) : 0);
					nPCElement.dispStartDate = new DateTime(year, month, day, hour, minute, 0);
				}
				// The end date and time are parsed the same way into dispEndDate.
				text = fileDataInputStream.readUtf8Len1();
				array = text.Split('/');
				year = ((array.Length > 0 && array[0] != string.Empty) ? int.Parse(array[0]) : 1);
				month = ((array.Length > 1 && array[1] != string.Empty) ? int.Parse(array[1]) : 1);
				day = ((array.Length > 2 && array[2] != string.Empty) ? int.Parse(array[2]) : 1);
				text = fileDataInputStream.readUtf8Len1();
				hour = 0;
				minute = 0;
				if (text != string.Empty)
				{
					array = text.Split(':');
					hour = ((array.Length > 0 && array[0] != string.Empty) ? int.Parse(array[0]) : 0);
					minute = ((array.Length > 1 && array[1] != string.Empty) ? int.Parse(array[1]) : 0);
					nPCElement.dispEndDate = new DateTime(year, month, day, hour, minute, 0);
				}
			}
			// The trailing shop list is read only if bytes remain in the stream. Empty entries are
			// dropped, so "3,,7" yields 3 and 7.
			if (fileDataInputStream.available() > 0)
			{
				string[] array2 = fileDataInputStream.readUtf8Len1().Split(separator, StringSplitOptions.RemoveEmptyEntries);
				list.AddRange(Array.ConvertAll(array2, Convert.ToInt32));
			}
			nPCElement.shopNos = list.ToArray();
			if (11 <= version)
			{
				// Version 11 reads explicit condition types, replacing the ones inferred from the
				// ids.
				nPCElement.showCondition = (NPCConditionType)fileDataInputStream.readByte();
				nPCElement.hideCondition = (NPCConditionType)fileDataInputStream.readByte();
			}
			// The version-8 id is applied last, so it overrides both the inferred and the explicit
			// condition on the side it targets.
			if (num > 0)
			{
				if (flag)
				{
					nPCElement.showConditionId = num;
					nPCElement.showCondition = NPCConditionType.QUEST_CLEAR;
				}
				else
				{
					nPCElement.hideConditionId = num;
					nPCElement.hideCondition = NPCConditionType.QUEST_CLEAR;
				}
			}
			// Outside Japanese, keys "NPCs<npcNo>_1" to "_4" replace the name and the three
			// messages when present. Unlike other tables, no zero-padded key is tried.
			if (StringTable.languageType != LanguageType.Japanese)
			{
				if (StringTable.XlsDataDictionary.TryGetValue("NPCs" + nPCElement.npcNo + "_1", out var value))
				{
					nPCElement.name = value;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("NPCs" + nPCElement.npcNo + "_2", out value))
				{
					nPCElement.message1 = value;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("NPCs" + nPCElement.npcNo + "_3", out value))
				{
					nPCElement.message2 = value;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("NPCs" + nPCElement.npcNo + "_4", out value))
				{
					nPCElement.message3 = value;
				}
			}
			list.Clear();
		}
		list = null;
		separator = null;
		return true;
	}

	/// <summary>
	/// Clears every slot and resets element_count, but only when elements exists; with elements
	/// null it does nothing.
	/// </summary>
	public void dispose()
	{
		if (elements != null)
		{
			for (int i = 0; i < element_count; i++)
			{
				if (elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// Linear search that returns the first record with that npcNo, or null.
	/// </summary>
	public NPCElement find(int npcNo)
	{
		for (int i = 0; i < element_count; i++)
		{
			if (elements[i].npcNo == npcNo)
			{
				return elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns every record whose shopNos contains shopNo and whose npcType equals the enum's byte
	/// value. The list is empty when none match.
	/// </summary>
	public List<NPCElement> find(int shopNo, NPCType npcType)
	{
		List<NPCElement> list = new List<NPCElement>();
		for (int i = 0; i < element_count; i++)
		{
			if (Array.Exists(elements[i].shopNos, (int item) => item == shopNo) && elements[i].npcType == (byte)npcType)
			{
				list.Add(elements[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Works like the shop-and-type search but also requires fieldNo, and returns only the first
	/// match or null.
	/// </summary>
	public NPCElement findByFieldAndNpcType(int fieldNo, int shopNo, NPCType npcType)
	{
		for (int i = 0; i < element_count; i++)
		{
			if (elements[i].fieldNo == fieldNo && Array.Exists(elements[i].shopNos, (int item) => item == shopNo) && elements[i].npcType == (byte)npcType)
			{
				return elements[i];
			}
		}
		return null;
	}
}
