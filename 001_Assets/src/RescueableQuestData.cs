/*
 * Loads a flat list of quest IDs from a binary master file, one int per element, and looks up the
 * element for a given ID.
 */
using Avabel;
using System.Collections.Generic;
public class RescueableQuestData: MasterData<RescueableQuestElement>
{
	protected override void Create( FileDataInputStream dis , short version , int element_count)
	{
		
		RescueableQuestElement[] dic = this.elements = new RescueableQuestElement[element_count];
		for(int i = 0 ; i < element_count ; i++ )
		{
		
			dis.seekElementAt(i);
			RescueableQuestElement ele = dic[i]  = new RescueableQuestElement();
			ele.questId = dis.readInt();
		
		}
	}
	
	public RescueableQuestElement find ( int id )
	{
		RescueableQuestElement[] dic = this.elements;
		// Returns null before Create has filled elements; otherwise it returns the first element
		// with a matching questId, or null.
		if (dic == null)
		{
			return null;
		}
		
		List<RescueableQuestElement> list = new List<RescueableQuestElement>();
		for ( int i = 0, num = dic.Length ; i < num; ++i )
		{
			if (dic[i].questId == id)
			{
				return dic[i];
			}
			
		}
		
		return null;
	}
}
