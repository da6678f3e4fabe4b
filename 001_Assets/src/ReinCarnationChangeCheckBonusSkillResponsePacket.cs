/// <summary>
/// ボーナススキル変更可能チェックレスポンスパケットクラス
/// </summary>
public class ReinCarnationChangeCheckBonusSkillResponsePacket : ResponsePacket
{
	public ServerApiResult result;
	
	/// <summary>
	/// 構築と初期化
	/// </summary>
	public ReinCarnationChangeCheckBonusSkillResponsePacket()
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
