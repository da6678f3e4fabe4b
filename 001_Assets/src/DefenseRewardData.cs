/// <summary>
/// Loads per-rank defense rewards from a binary master file and finds one row by defense id and
/// rank. Each record holds the defense id, a one-byte rank and an int that is read and discarded to
/// keep the stream in step, followed by exp, jexp and four interleaved item/count pairs. find
/// returns the first row that matches both keys, or null when no row matches or nothing is loaded.
/// </summary>
public class DefenseRewardData : MasterData<DefenseRewardElement>
{
    public DefenseRewardData() : base() { }

	/// <summary> оݡ </summary>
	protected override void Create(FileDataInputStream dis, short version, int element_count) {
		elements = new DefenseRewardElement[element_count];
		for(int i=0; i<element_count; i++) {
			dis.seekElementAt(i);
			DefenseRewardElement data = elements[i] = new DefenseRewardElement();
			
			data.defense_id = dis.readInt();
			data.rank = dis.readByte();
			dis.readInt();
			data.exp = dis.readInt();
			data.jexp = dis.readInt();
			data.item = new int[4];
			data.item_num = new int[4];
			for(int j=0; j<4; j++) {
				data.item[j] = dis.readInt();
				data.item_num[j] = dis.readInt();
			}
		}
	}

	/// <summary> IDǥȥΥǡ </summary>
	public DefenseRewardElement find(int defense_id, byte rank) {
		if (elements == null) { return null; }
		
		for(int i=0, size=elements.Length; i<size; i++) {
			if(elements[i].defense_id != defense_id) {
				continue;
			}
			if(elements[i].rank == rank) {
				return elements[i];
			}
		}
		return null;
	}
}
