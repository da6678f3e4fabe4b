using UnityEngine;

/// <summary>
/// スキル発動通信
/// FromClient/FromServer[
/// int outSkillNo;スキル番号
/// float3 outTarget;対象の座標
/// float3 outPos:自身の座標
/// bool targetPostSelected:対象位置選択済みか
/// ]:ToServer
/// FromServer/FromClient[
/// byte inSeatNumber:発動者の席番号
/// int inSkillID:スキルID
/// float3 inTarget:対象の座標
/// float3 inPos:自身の座標
/// ]:ToClient
/// </summary>
public class InvokeSkillRequestPacket : RequestPacket
{

	public int outSkillNo;

	public Vector3 outTarget;

	public float outX;

	public float outY;

	public float outZ;

	public bool targetPostSelected;

	public InvokeSkillRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool targetPostSelected)
	{
		outSkillNo = skillNo;
		outTarget.x = targetX;
		outTarget.y = targetY;
		outTarget.z = targetZ;
		outX = x;
		outY = y;
		outZ = z;
		this.targetPostSelected = targetPostSelected;
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVOKESKILL;
		}
	}

	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outSkillNo);
		request.WriteJavaFloat(outTarget.x);
		request.WriteJavaFloat(outTarget.y);
		request.WriteJavaFloat(outTarget.z);
		request.WriteJavaFloat(outX);
		request.WriteJavaFloat(outY);
		request.WriteJavaFloat(outZ);
		request.WriteBool(targetPostSelected);
	}
}
