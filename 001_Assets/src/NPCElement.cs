/*
 * Holds one placed NPC's master data and answers display questions about it: whether the current
 * locale is permitted, whether a time falls in its display window, whether it sells at a given
 * shop, and whether it links to a custom appearance.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[DebuggerDisplay("Id = {npcNo}, Name = {name}")]
public class NPCElement
{
	public int npcNo;

	public byte npcType;

	public string name;

	public int fieldNo;

	public Vector3 position;

	public float directionY;

	public int[] shopNos;

	public int eventNo;

	public int helpNo;

	public float tall;

	public string message1;

	public string message2;

	public string message3;

	public string modelPath;

	public byte objType;

	public string tap_start_motion_name;

	public string event_end_motion_name;

	public string resident_effect_id;

	public string iconName;

	public Vector2 iconAdjust;

	public NpcTextType textType;

	public string permitLangCSV;

	public bool receive_damage;

	public int custom_id;

	public NPCConditionType showCondition;

	public int showConditionId;

	public NPCConditionType hideCondition;

	public int hideConditionId;

	public short showLevel;

	public short hideLevel;

	public DateTime dispStartDate;

	public DateTime dispEndDate;

	/// <summary>
	/// Reads only the first entry, so shopNos must be non-empty.
	/// </summary>
	public int shopNo => shopNos[0];

	/// <summary>
	/// An empty list permits every locale. Otherwise each entry is lowercased and trimmed before an
	/// exact compare, so " EN" matches the code "en".
	/// </summary>
	public bool isPermitLocale
	{
		get
		{
			if (string.IsNullOrEmpty(permitLangCSV))
			{
				return true;
			}
			string localeCode = CommonUtilBase.GetLocaleCode(StringTable.languageType);
			string[] array = permitLangCSV.ToLower().Split(',');
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].Trim() == localeCode)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// A custom_id of 0 or below means the NPC has no custom appearance.
	/// </summary>
	public bool is_custom_npc => 0 < custom_id;

	public CustomNPCElement custom_element => GlobalResources.instance.customNPCData.Find(custom_id);

	/// <summary>
	/// A date with Year 1 or less, such as default(DateTime), means that bound is open. Both bounds
	/// are inclusive: a time equal to dispStartDate or to dispEndDate passes.
	/// </summary>
	public bool CheckDispTime(DateTime time)
	{
		if (dispStartDate.Year <= 1 || !(time < dispStartDate))
		{
			if (dispEndDate.Year > 1)
			{
				return time <= dispEndDate;
			}
			return true;
		}
		return false;
	}

	public bool ContainShopNo(int shopNo)
	{
		return Array.Exists(shopNos, (int item) => item == shopNo);
	}
}
