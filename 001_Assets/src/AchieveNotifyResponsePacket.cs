
/// <summary>
///称号クリア通知レスポンスパケット
/// </summary>
public class AchieveNotifyResponsePacket : ResponsePacket
{
    /// <summary> クリアした称号番号 </summary>
    public int achive_no;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AchieveNotifyResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.achive_no = response.ReadInt();
        return true;
	}
}
