/*
 * ItemAstraStockExp.csv のもつデータ
 */
public class ItemAstraStockExpElement
{
    /// アストラストック経験値量の上限と装備品レベルのマッピング情報
    public int item_level; ///< 装備品・レベル
    public int exp_max;    ///< 上限値

    public ItemAstraStockExpElement()
    {
    }
}
