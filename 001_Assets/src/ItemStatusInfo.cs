/// <summary>
/// アイテムステータス情報.
/// </summary>
public struct ItemStatusInfo
{
    public long item_uid;
    public int statusup_no;         //< ステータスUPマスタNO.
    public int amount;                        //< 数値
}
