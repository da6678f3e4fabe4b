/// <summary>
/// One point reward row whose mode byte holds a LEAGUE_MODE value; isPvReward and isGvReward
/// compare it with PVP (1) and GVG (2), and ToString prints the mode by name.
/// </summary>
public class LeaguePointRewardElement
{
	public int reward_id;		// 報酬ID
	public byte mode;			// 報酬モード
	public int need_point;		// 条件ポイント
	public int item_id;			// 報酬アイテムID
	public int item_num;		// 報酬アイテム数
	public int gain_gp;			// 獲得GP

	public bool isPvReward {
		get {
			return (mode == (byte)LEAGUE_MODE.PVP);
		}
	}
	public bool isGvReward {
		get {
			return (mode == (byte)LEAGUE_MODE.GVG);
		}
	}

	public LeaguePointRewardElement()
	{
		this.reward_id = 0;
		// A row whose mode is never set is INVALID, so both reward flags read false.
		this.mode = (byte)LEAGUE_MODE.INVALID;
		this.need_point = 0;
		this.item_id = 0;
		this.item_num = 0;
		// Stays 0 when the file version carries no GP field.
		this.gain_gp = 0;
	}

	public override string ToString ()
	{
		return string.Format ("reward_id:{0} mode:{1} need_point:{2} item_id:{3} item_num:{4} gain_gp:{5}\n",
		                      this.reward_id,
		                      (LEAGUE_MODE)this.mode,
		                      this.need_point,
		                      this.item_id,
		                      this.item_num,
		                      this.gain_gp);
	}
	
	public enum LEAGUE_MODE : byte
	{
		INVALID = 0,	// 無効値
		PVP = 1,		// PVP
		GVG = 2,		// GVG
	};
}
