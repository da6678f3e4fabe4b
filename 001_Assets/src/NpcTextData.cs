/*
 * Loads NPC dialogue lines from a versioned binary buffer and picks one for an NPC by text type,
 * player level, reincarnation count, special condition or a counter. create(InputStream) disposes
 * the old data and reads each record, filling defaults for fields that older versions lack.
 * Outside Japanese it also swaps in text from StringTable.XlsDataDictionary, keyed by text_no.
 * Each Get method scans the shared elements array in order and returns string.Empty when elements
 * is null or nothing matches.
 */
using Avabel;
using UnityEngine;

public class NpcTextData : ICreate
{
	public int element_count;

	public NpcTextElement[] elements;

	public NpcTextData()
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
		dispose();
		FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
		fileDataInputStream.readHeader(out var version);
		element_count = fileDataInputStream.readInt();
		// A zero or negative count leaves elements null; the Get methods check for this before
		// scanning.
		if (element_count > 0)
		{
			elements = new NpcTextElement[element_count];
		}
		for (int i = 0; i < element_count; i++)
		{
			fileDataInputStream.seekElementAt(i);
			NpcTextElement npcTextElement = (elements[i] = new NpcTextElement());
			npcTextElement.text_no = fileDataInputStream.readInt();
			npcTextElement.npc_no = fileDataInputStream.readInt();
			npcTextElement.raise_lv_min = fileDataInputStream.readInt();
			npcTextElement.raise_lv_max = fileDataInputStream.readInt();
			npcTextElement.text = fileDataInputStream.readUtf8Len2();
			if (1 <= version)
			{
				// special_conditions stays at its default before version 1.
				npcTextElement.special_conditions = fileDataInputStream.readByte();
			}
			if (2 <= version)
			{
				npcTextElement.text_type = (NpcTextType)fileDataInputStream.readByte();
			}
			else
			{
				// Older data defaults to Normal, so such records never match the First, Rundom or
				// CountUp filters.
				npcTextElement.text_type = NpcTextType.Normal;
			}
			if (3 <= version)
			{
				npcTextElement.raise_reincarnation_count_min = fileDataInputStream.readInt();
				npcTextElement.raise_reincarnation_count_max = fileDataInputStream.readInt();
			}
			else
			{
				// A value of -1 turns off the reincarnation bounds, because the Get methods skip
				// any bound that is negative.
				npcTextElement.raise_reincarnation_count_min = -1;
				npcTextElement.raise_reincarnation_count_max = -1;
			}
			if (StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("NpcTexts" + npcTextElement.text_no + "_1", out var value))
			{
				npcTextElement.text = value;
			}
		}
		return true;
	}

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
	/// Returns the first record for npc_no, whatever its type or ranges.
	/// </summary>
	public NpcTextElement find(int npc_no)
	{
		for (int i = 0; i < element_count; i++)
		{
			if (elements[i].npc_no == npc_no)
			{
				return elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first non-First record, in array order, whose npc_no matches and whose inclusive
	/// level range holds num_lv. Its reincarnation bounds must also hold reincarnation_count
	/// wherever they are not negative: min 2 with max -1 accepts counts 2 and above. Rundom and
	/// CountUp lines qualify here too.
	/// </summary>
	public string GetText(int npc_no, int num_lv, int reincarnation_count)
	{
		if (elements == null || element_count <= 0)
		{
			return string.Empty;
		}
		NpcTextElement[] array = elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.text_type == NpcTextType.First)
			{
				continue;
			}
			if (npcTextElement.raise_reincarnation_count_min >= 0 && reincarnation_count < npcTextElement.raise_reincarnation_count_min)
			{
				continue;
			}
			if (npcTextElement.raise_reincarnation_count_max >= 0 && reincarnation_count > npcTextElement.raise_reincarnation_count_max)
			{
				continue;
			}
			if (npcTextElement.npc_no == npc_no && npcTextElement.raise_lv_min <= num_lv && npcTextElement.raise_lv_max >= num_lv)
			{
				return npcTextElement.text;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the first First-type line for the NPC, ignoring level and reincarnation.
	/// </summary>
	public string GetFirstText(int npc_no)
	{
		if (elements == null || element_count <= 0)
		{
			return string.Empty;
		}
		NpcTextElement[] array = elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.First)
			{
				return npcTextElement.text;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Requires an exact special_conditions match and skips First lines; the first match wins.
	/// </summary>
	public string GetText(int npc_no, byte sp_con)
	{
		if (elements == null || element_count <= 0)
		{
			return string.Empty;
		}
		NpcTextElement[] array = elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.text_type == NpcTextType.First)
			{
				continue;
			}
			if (npcTextElement.npc_no == npc_no && npcTextElement.special_conditions == sp_con)
			{
				return npcTextElement.text;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Picks uniformly among all Rundom lines for the NPC. Random.Range with int arguments excludes
	/// the upper bound, so the index stays within the list.
	/// </summary>
	public string GetRandomText(int npc_no)
	{
		if (elements == null || element_count <= 0)
		{
			return string.Empty;
		}
		System.Collections.Generic.List<NpcTextElement> list = new System.Collections.Generic.List<NpcTextElement>();
		NpcTextElement[] array = elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.Rundom)
			{
				list.Add(npcTextElement);
			}
		}
		if (list.Count <= 0)
		{
			return string.Empty;
		}
		int index = Random.Range(0, list.Count);
		return list[index].text;
	}

	/// <summary>
	/// Applies the same level and reincarnation filters as the level-based GetText, but only to
	/// Rundom lines, then chooses one at random.
	/// </summary>
	public string GetRandomText(int npc_no, int num_lv, int reincarnation_count)
	{
		if (elements == null || element_count <= 0)
		{
			return string.Empty;
		}
		System.Collections.Generic.List<NpcTextElement> list = new System.Collections.Generic.List<NpcTextElement>();
		NpcTextElement[] array = elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.raise_reincarnation_count_min >= 0 && reincarnation_count < npcTextElement.raise_reincarnation_count_min)
			{
				continue;
			}
			if (npcTextElement.raise_reincarnation_count_max >= 0 && reincarnation_count > npcTextElement.raise_reincarnation_count_max)
			{
				continue;
			}
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.Rundom && npcTextElement.raise_lv_min <= num_lv && npcTextElement.raise_lv_max >= num_lv)
			{
				list.Add(npcTextElement);
			}
		}
		if (list.Count <= 0)
		{
			return string.Empty;
		}
		int index = Random.Range(0, list.Count);
		return list[index].text;
	}

	/// <summary>
	/// Passes 0 as the reincarnation count, so lines whose minimum is above 0 are excluded.
	/// </summary>
	public string GetRandomText(int npc_no, int num_lv)
	{
		return GetRandomText(npc_no, num_lv, 0);
	}

	/// <summary>
	/// CountUp lines use special_conditions as their count. An exact match returns at once;
	/// otherwise the loop keeps the line with the highest special_conditions.
	/// </summary>
	public string GetCountText(int npc_no, int count)
	{
		if (elements == null || element_count <= 0)
		{
			return string.Empty;
		}
		System.Collections.Generic.List<NpcTextElement> list = new System.Collections.Generic.List<NpcTextElement>();
		NpcTextElement[] array = elements;
		foreach (NpcTextElement npcTextElement in array)
		{
			if (npcTextElement.npc_no == npc_no && npcTextElement.text_type == NpcTextType.CountUp)
			{
				list.Add(npcTextElement);
			}
		}
		if (list.Count <= 0)
		{
			return string.Empty;
		}
		NpcTextElement npcTextElement2 = list[0];
		for (int j = 0; j < list.Count; j++)
		{
			if (list[j].special_conditions == count)
			{
				return list[j].text;
			}
			if (npcTextElement2.special_conditions < list[j].special_conditions)
			{
				npcTextElement2 = list[j];
			}
		}
		// Falls back to the highest-count line only when count is past it. With lines at 1, 3 and
		// 5, count 7 returns the line at 5, while count 4 returns empty.
		if (npcTextElement2 != null && npcTextElement2.special_conditions < count)
		{
			return npcTextElement2.text;
		}
		return string.Empty;
	}
}
