
/// <summary>
///枠削減通知レスポンスパケット
/// </summary>
public class InventoryNotifyReduceResponsePacket : ResponsePacket
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public InventoryNotifyReduceResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        return true;
	}
}
