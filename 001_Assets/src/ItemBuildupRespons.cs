/// <summary>
/// Reads a build-up reply as two ints, the result code then the resulting value, with no optional
/// tail.
/// </summary>
public class ItemBuildupRespons : ResponsePacket
{
	public ServerApiResult result;

	//結果
	public int buildup_value;
	
	// コンストラクタ
	public ItemBuildupRespons() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.buildup_value = response.ReadInt();
		return true;
	}
}
