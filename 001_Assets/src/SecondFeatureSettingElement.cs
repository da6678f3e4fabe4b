/*
 * Holds one job's unlock settings as read by SecondFeatureSettingData. The constructor creates
 * every collection, so a collection with no nonzero values read is empty, not null.
 */
using Avabel;
using System.Collections.Generic;
using UnityEngine;

public class SecondFeatureSettingElement
{
	public byte jobId;
	public int unlockLevel;
	public CompactDictionary<int, int> unlockItemDict;
	public List<int> masterSkillIDList;
	public List<int> masterSkillLevelList;
	public byte stoneUnlockOk;
    public List<int> needMasterJobIDList;
	
	public SecondFeatureSettingElement()
	{
		unlockItemDict = new CompactDictionary<int, int>();
		masterSkillIDList = new List<int>();
		masterSkillLevelList = new List<int>();
        needMasterJobIDList = new List<int>();
	}
	
	public bool IsStoneUnlockOk
	{
		get
		{
			// Any nonzero byte gives true.
			if (stoneUnlockOk == 0)
				return false;
			else
				return true;
		}
	}
}
