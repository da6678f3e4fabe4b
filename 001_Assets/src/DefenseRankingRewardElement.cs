/// <summary>
/// Holds one ranking reward row: a defense id, a min and a max rank bound, and parallel item and
/// item_num arrays where item_num[i] is the count for item[i]. ToString prints each pair as
/// [id:count] and prints no pairs when item is null.
/// </summary>
public class DefenseRankingRewardElement{
	
	public int	defense_id;			//ǥID
	public int	reward_min_rank;	//ϰ
	public int	reward_max_rank;	//ϰ
	public int[]	item;				//
	public int[]	item_num;			//

	public DefenseRankingRewardElement(){
		defense_id = 0;
		reward_min_rank = 0;
		reward_max_rank = 0;
		item = null;
		item_num = null;
	}
	
	public override string ToString() {
		string item_str = string.Empty;
		if(item != null) {
			for(int i=0; i<item.Length; i++) {
				item_str += string.Format("[{0}:{1}]", item[i], item_num[i]);
			}
		}
		
		return string.Format("defense_id:{0} rank:{1}-{2} item:{3}\n",
							 defense_id, reward_min_rank, reward_max_rank, item_str);
	}
}
