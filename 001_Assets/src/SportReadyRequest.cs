/*
 * Asks to enter the waiting area; the body is the destination map number, written as one int.
 */
using UnityEngine;

// 대기소 입장 요청
public class SportReadyRequest : RequestPacket
{
	private int ToMapNo = 0;

	public SportReadyRequest( int ToMapNo )
	{
		this.ToMapNo = ToMapNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_READY; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( ToMapNo );
	}
}
