/// <summary>
/// Holds one reward row for a defense id and rank. rank stays a raw byte and is cast to Rank only
/// in ToString, where 0 is INVALID and 1 to 9 run from SSS down to F. A byte outside that range
/// prints as a plain number.
/// </summary>
public class DefenseRewardElement{
	
	/// <summary>Σΰ̾ʰ̣̾</summary>
	public enum Rank : byte {
		INVALID,
		SSS,
		SS,
		S,
		A,
		B,
		C,
		D,
		E,
		F,
	};
	
	public int			defense_id;		//ǥID
	public byte			rank;			//Σ
	public int			exp;			//People'sPower
	public int			jexp;			//JobPower
	public int[]		item;			//
	public int[]		item_num;		//

	public DefenseRewardElement(){
		defense_id = 0;
		rank = 0;
		exp = 0;
		jexp = 0;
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
		
		return string.Format("defense_id:{0} rank:{1} exp:{2} jexp:{3} item:{4}\n",
							 defense_id, (Rank)rank, exp, jexp, item_str);
	}
}
