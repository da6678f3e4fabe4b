/*
 * Reads NPC display filters from master data and decides whether an NPC is shown. Each row holds
 * an NPC id plus inclusive ranges for wvw rank, reincarnation and level.
 */
using System;

public class NPCFilterData : MasterData<NPCFilterElement>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// The new array replaces elements, sized by the count the base class reads.
		NPCFilterElement[] array = (elements = new NPCFilterElement[element_count]);
		NPCFilterElement[] array2 = array;
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			NPCFilterElement nPCFilterElement = (array2[i] = new NPCFilterElement());
			nPCFilterElement.npc_id = dis.readInt();
			nPCFilterElement.wvw_rank.lower_limit = dis.readInt();
			nPCFilterElement.wvw_rank.upper_limit = dis.readInt();
			nPCFilterElement.reincarnation.lower_limit = dis.readInt();
			nPCFilterElement.reincarnation.upper_limit = dis.readInt();
			nPCFilterElement.level.lower_limit = dis.readInt();
			nPCFilterElement.level.upper_limit = dis.readInt();
		}
	}

	/// <summary>
	/// Shows the NPC when no data is loaded or no row names it. Otherwise it is shown if any of its
	/// rows passes. For example, rows for level 1–10 and 50–60 show the NPC at level 55.
	/// </summary>
	public bool IsDisplay(int npc_id, int wvw_rank, int reincarnation, int level)
	{
		NPCFilterElement[] array = elements;
		if (array == null)
		{
			return true;
		}
		array = Array.FindAll(array, (NPCFilterElement element) => element.npc_id == npc_id);
		if (array.Length <= 0)
		{
			return true;
		}
		bool flag = false;
		NPCFilterElement[] array2 = array;
		foreach (NPCFilterElement nPCFilterElement in array2)
		{
			flag |= nPCFilterElement.IsDisplay(wvw_rank, reincarnation, level);
		}
		return flag;
	}
}
