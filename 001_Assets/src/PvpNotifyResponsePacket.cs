
/// <summary>
///対人戦通知レスポンスパケット
/// </summary>
public class PvpNotifyResponsePacket : ResponsePacket
{
	/// <summary> 部屋解散理由種別 </summary>
	public PvpNotifyType type;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public PvpNotifyResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        type = (PvpNotifyType)response.ReadShortAsInt();
        return true;
	}
}
