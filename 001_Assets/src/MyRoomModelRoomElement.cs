using UnityEngine;
using System;

public class MyRoomModelRoomElement
{
    /// <summary>
    /// フィールド番号
    /// </summary>
    public int field_no;

    /// <summary>
    /// ACショップ商品ID
    /// </summary>
    public int acshop_product_id;

    /// <summary>
    /// 取得開始日時
    /// </summary>
    public DateTime? start_date_time;

    /// <summary>
    /// 取得終了日時
    /// </summary>
    public DateTime? end_date_time;
}
