
/// <summary>
///日々ログインボーナス情報通知レスポンスパケット
/// </summary>
public class EverydayLoginNotifyResponsePacket : ResponsePacket
{
    /// <summary> 連続ログイン日数 </summary>
    public int chain_total_gain_count;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public EverydayLoginNotifyResponsePacket()
        : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.chain_total_gain_count     = response.ReadInt();
        return true;
    }
}
