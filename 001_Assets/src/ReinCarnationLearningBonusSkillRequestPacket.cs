/// <summary>
/// 習得済みボーナススキルリクエストパケットクラス
/// </summary>
public class ReinCarnationLearningBonusSkillRequestPacket : RequestPacket
{
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
