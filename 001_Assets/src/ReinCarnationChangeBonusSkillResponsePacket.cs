/// <summary>
/// ボーナススキル変更レスポンスパケットクラス
/// </summary>
public class ReinCarnationChangeBonusSkillResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	/// <summary>
	/// 構築と初期化
	/// </summary>
	public ReinCarnationChangeBonusSkillResponsePacket()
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
