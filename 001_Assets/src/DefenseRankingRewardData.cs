/*
 * Loads ranking reward rows from a binary master file and lets callers fetch every row for one
 * defense id. Create builds one element per record, and findArray scans them by defense id.
 */
using System.Collections.Generic;

public class DefenseRankingRewardData : MasterData<DefenseRankingRewardElement>
{
    public DefenseRankingRewardData() : base() { }

	/// <summary> оݡ </summary>
	protected override void Create(FileDataInputStream dis, short version, int element_count) {
		elements = new DefenseRankingRewardElement[element_count];
		for(int i=0; i<element_count; i++) {
			// Each record is read from the position seekElementAt gives for index i.
			dis.seekElementAt(i);
			DefenseRankingRewardElement data = elements[i] = new DefenseRankingRewardElement();
			
			data.defense_id = dis.readInt();
			data.reward_min_rank = dis.readInt();
			data.reward_max_rank = dis.readInt();
			data.item = new int[5];
			data.item_num = new int[5];
			// Items and counts are interleaved in the stream, so item[j] is read first and then
			// its count item_num[j].
			for(int j=0; j<5; j++) {
				data.item[j] = dis.readInt();
				data.item_num[j] = dis.readInt();
			}
		}
	}

	/// <summary> IDǥ </summary>
	public DefenseRankingRewardElement[] findArray(int defense_id) {
		// Returns null only when nothing has been loaded; an unmatched id gives an empty array
		// instead.
		if (elements == null) { return null; }
		List<DefenseRankingRewardElement> list = new List<DefenseRankingRewardElement>();
		for(int i=0, size=elements.Length; i<size; i++) {
			if(elements[i].defense_id == defense_id) {
				list.Add(elements[i]);
			}
		}
		return list.ToArray();
	}

}
