/// <summary>
/// 転生実行ステータス転換に必要な消費コストデータクラス.
/// </summary>
public class ReincarnationLevelCostData : MasterData<ReincarnationLevelCostElement>
{
	/// <summary>
	/// Every row gets its level and money cost. The medal count column exists only from version 1,
	/// and in older data cost_item_num stays 0.
	/// </summary>
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var elements = this.elements = new ReincarnationLevelCostElement[element_count];

		for(int i=0; i<element_count; i++)
		{
			dis.seekElementAt(i);

			var ele = elements[i] = new ReincarnationLevelCostElement();
			ele.level					= dis.readInt();	// 転換元のレベル.
			ele.cost_money				= dis.readInt();	// 転換コスト.
			if (version >= 1)
			{
				ele.cost_item_num		= dis.readInt();	// 転生メダルコスト.
			}
		}
	}

    /// <summary>
    /// データ取得.
    /// </summary>
    public ReincarnationLevelCostElement find(int level)
    {
        // Linear scan for the first row whose level equals the argument exactly; there is no
        // interpolation between levels, and a missing level gives null.
        var elements = this.elements;
        for (int i = 0, num = elements.Length; i < num; ++i)
        {
            if (elements[i].level == level)
                return elements[i];
        }

        return null;
    }
}
