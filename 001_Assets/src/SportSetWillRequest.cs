/*
 * Sends the player's answer to an entry invitation: the sport number as an int, then true to
 * accept or false to decline.
 */
using UnityEngine;

// 참가신청 응답
public class SportSetWillRequest : RequestPacket
{
	private int SportNo;
	private bool WillOk;

	public SportSetWillRequest( int sportNo, bool WillOk )
	{
		SportNo = sportNo;
		this.WillOk = WillOk;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_SET_WILL; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( SportNo );
		request.WriteBool( WillOk );
	}
}
