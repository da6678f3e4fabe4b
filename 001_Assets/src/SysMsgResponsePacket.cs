/*
 * Reads a system message: one byte cast to a signed message type, then the text read by
 * ReadStdString with true.
 */
using UnityEngine;

// 시스템 메세지
public class SysMsgResponsePacket : ResponsePacket
{
    public SysMsgResponsePacket() { }

	public override bool ReadResponse(BinaryInputStream response)
	{
        inMessageType = (sbyte)response.ReadByte();
        inMessage = response.ReadStdString( true );
		return true;
	}

    public sbyte inMessageType;
    public string inMessage = string.Empty;
}
