using UnityEngine;

public class MyRoomHousingStatusElement
{
    /// <summary>
    /// 部屋種別
    /// </summary>
    public int room_type;

    /// <summary>
    /// レベル
    /// </summary>
    public int level;

    /// <summary>
    /// 家具などのオブジェクトの最大数
    /// </summary>
    public int obj_count_max;
}
