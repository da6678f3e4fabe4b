using UnityEngine;

/// <summary>
/// INFOバークラス
/// アソビマーケット用
/// </summary>
public class SyvoDexInfoBar : ItemInfoBar
{

    private string serialCode;

    /// <summary>アソビマーケットシリアルコード</summary>
    public string SerialCode
    {
        get { return this.serialCode; }
        set { this.serialCode = value; }
    }

    /// <summary>
    /// デフォルトコンストラクタ
    /// </summary>
    public SyvoDexInfoBar() { }
}
