/*
 * Requests friend information with a body of one bool taken from request_login.
 */
using UnityEngine;

public class FriendInfoRequestPacket : RequestPacket
{
	private bool request_login;

	public PacketType packetType => PacketType.PACKET_TYPE_FRIENDINFO;

	public FriendInfoRequestPacket(bool request_login)
	{
		this.request_login = request_login;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(request_login);
	}
}
