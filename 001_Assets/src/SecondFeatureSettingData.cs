/*
 * Builds a dictionary of unlock settings keyed by job from bytes, using the base Create with a
 * byte key reader, a record reader and jobId as the key selector. find returns the entry for a job
 * ID through FindInternal.
 */
using Avabel;
using UnityEngine;

public class SecondFeatureSettingData: DataDicAbstract<int , SecondFeatureSettingElement>
{
	public override bool Create( byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	
	private int KeyGet(SecondFeatureSettingElement element)
	{
		return element.jobId;
	}
	
	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadByte ();
	}
	
	private SecondFeatureSettingElement ReadElement( BinaryStreamReader reader)
	{
		SecondFeatureSettingElement element = new SecondFeatureSettingElement();
		element.jobId = reader.ReadByte ();
		element.unlockLevel = reader.ReadInt ();
		// A pair is dropped when either the item or the count is 0, so between zero and five
		// entries are kept.
		for ( int i=0; i<5; i++)
		{
			int itemId = reader.ReadInt ();
			int num = reader.ReadInt ();
			if (itemId != 0 && num != 0)
				element.unlockItemDict.Add (itemId , num);
		}
		
		for ( int i=0; i<6; i++)
		{
			int skillID = reader.ReadInt ();
			if (skillID != 0)
				element.masterSkillIDList.Add(skillID);
		}
		
		// IDs and levels are filtered separately, so the two lists line up by index only when
		// zeros sit in the same slots of both.
		for ( int i=0; i<6; i++)
		{
			int skillLevel = reader.ReadInt ();
			if (skillLevel != 0)
				element.masterSkillLevelList.Add (skillLevel);
		}
		
		element.stoneUnlockOk = reader.ReadByte();
		// These eighteen ints are read only to move the stream forward to the job ID columns.
		for ( int i=0; i<18; i++)
		{
			reader.ReadInt();
		}
		for ( int i=0; i<2; i++)
		{
			int masterJobID = reader.ReadInt ();
			if (masterJobID != 0)
				element.needMasterJobIDList.Add (masterJobID);
		}
		
		
		return element;
	}
	
	public SecondFeatureSettingElement find( int jobID)
	{
		return FindInternal(jobID);
	}
}
