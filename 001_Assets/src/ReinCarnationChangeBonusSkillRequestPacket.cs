/*
 * Sends a bonus skill change: a 64-bit item unique id, then the current and the new bonus skill
 * item numbers as ints, in that order.
 */
using System;

/// <summary>
/// ボーナススキル変更リクエストパケットクラス
/// </summary>
public class ReinCarnationChangeBonusSkillRequestPacket : RequestPacket
{
	private Int64 itemUID;						// かんぺきなころもカードのユニークID
	private int srcBonusSkillItemNo;			// 変更元ボーナススキルのアイテム番号
	/// <summary>
	/// Written last; the receiver can tell source from target only by their position.
	/// </summary>
	private int changeBonusSkillItemNo;			// 変更後ボーナススキルのアイテム番号

	/// <summary>
	/// 初期設定
	/// </summary>
	public ReinCarnationChangeBonusSkillRequestPacket(Int64 itemUID, int srcBonusSkillItemNo, int changeBonusSkillItemNo)
	{
		this.itemUID = itemUID;
		this.srcBonusSkillItemNo = srcBonusSkillItemNo;
		this.changeBonusSkillItemNo = changeBonusSkillItemNo;
	}

	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL; }
	}
	
	/// <summary>
	/// パケットの内容を伝えます。
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// かんぺきなころもカードのユニークID
		request.WriteLongLong(itemUID);
		// 変更元ボーナススキルのアイテム番号
		request.WriteInt(srcBonusSkillItemNo);
		// 変更後ボーナススキルのアイテム番号
		request.WriteInt(changeBonusSkillItemNo);
	}
}
