/// <summary>
/// ボーナススキル変更可能チェックリクエストパケットクラス
/// </summary>
public class ReinCarnationChangeCheckBonusSkillRequestPacket : RequestPacket
{
	//! パケット種別
	public new PacketType packetType
	{
		// Because this property is declared new rather than override, only code holding this
		// class's own type reads this check id.
		get { return PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL_CHECK; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
