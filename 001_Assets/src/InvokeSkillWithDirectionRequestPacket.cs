/*
 * Builds a request to invoke a skill with an explicit direction, holding the skill number, a
 * target point, a position, a post-selection flag and a direction vector, and writes them in a
 * fixed order: one int, three target floats, three position floats, one bool, three direction
 * floats.
 */
using UnityEngine;

public class InvokeSkillWithDirectionRequestPacket : RequestPacket
{

	public int outSkillNo;

	public Vector3 outTarget;

	public float outX;

	public float outY;

	public float outZ;

	public bool targetPostSelected;

	public Vector3 direction;

	/// <summary>
	/// The position arrives as separate x, y and z values and is kept in three float fields, while
	/// target and direction are packed into vectors.
	/// </summary>
	public InvokeSkillWithDirectionRequestPacket(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool targetPostSelected, float dirX, float dirY, float dirZ)
	{
		outSkillNo = skillNo;
		outTarget.x = targetX;
		outTarget.y = targetY;
		outTarget.z = targetZ;
		outX = x;
		outY = y;
		outZ = z;
		this.targetPostSelected = targetPostSelected;
		this.direction = new Vector3(dirX, dirY, dirZ);
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION;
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
		// The bool sits between the position floats and the direction floats; moving it changes
		// the byte layout of the body.
		request.WriteBool(targetPostSelected);
		request.WriteJavaFloat(direction.x);
		request.WriteJavaFloat(direction.y);
		request.WriteJavaFloat(direction.z);
	}
}
