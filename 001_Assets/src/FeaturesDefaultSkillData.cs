/*
 * Loads a binary master table that maps a job number byte to the skill ids in that job's skill
 * palette. Each record is a key byte followed by one int, which is appended to that key's list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 職業ごとのスキルパレットマスタデータ
/// </summary>
public class FeaturesDefaultSkillData : MasterDataDictionary<byte, List<int>>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var elements = new CompactDictionary<byte, List<int>>();
		List<int> buffer = null;
		for( int i = 0 ; i < element_count ; ++i ){
			dis.seekElementAt( i );
			
			byte key = dis.readByte();
			if (!elements.TryGetValue(key, out buffer)) {
				buffer = new List<int>();
				elements[key] = buffer;
			}

			buffer.Add( dis.readInt ());
		}
		this.elements = elements;
	}

	public int[] Find( byte jobId ) {
		if(elements != null)
		{
			List<int> result = null;
			if (elements.TryGetValue(jobId, out result))
			{
				// ToArray returns a new array, so callers cannot change the stored list through
				// it.
				return result.ToArray();
			}
		}
		return null;
	}
}
