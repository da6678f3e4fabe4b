/// <summary>
/// ステータス転換に必要な消費コストデータ要素項目
/// </summary>
public class ReincarnationLevelCostElement
{
	public int level;          // 転換元のレベル
	public int cost_money;     // 必要Zeny
	public int cost_item_num;  // 必要転生メダル
	
	/// <summary>
	/// All fields start at 0, so data older than version 1 reads as needing no medals.
	/// </summary>
	public ReincarnationLevelCostElement()
	{
		level = 0;
		cost_money = 0;
		cost_item_num = 0;
	}
	
    public override string ToString()
    {
        return string.Format(
            "level:{0} cost_money:{1} cost_item_num:{2}",
            level, cost_money, cost_item_num
        );
    }
}
