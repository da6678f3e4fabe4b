using System;

/// <summary>
/// 常設キャンペーン項目.
/// </summary>
public class RoutineCampaignElement
{
    public int id;                  // ID.
    public DateTime startDate;      // 有効開始日時.
    public DateTime endDate;        // 有効終了時間.
    public float expMagnification;  // 経験値倍率.
    public float jexpMagnification; // Jobs経験値倍率.
    public float moneyMagnification;// ゼニー倍率.
    public float dpMagnification;   // DP倍率.
}
