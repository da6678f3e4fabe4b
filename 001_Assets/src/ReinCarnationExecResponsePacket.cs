/// <summary>
/// 転生実施レスポンスパケットクラス
/// </summary>
public class ReinCarnationExecResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	/// <summary>
	/// 構築と初期化
	/// </summary>
	public ReinCarnationExecResponsePacket()
	{
	}

	/// <summary>
	/// パケットの中身を読み込む
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
