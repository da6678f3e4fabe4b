/*
 * Sends an allocation for five stats, each a short given at construction and kept in a public
 * field. The body writes them as DEX, STR, INT, MEN, VIT, the same order as the constructor
 * parameters; the body has no tags, so this order is the format.
 */
using UnityEngine;

public class StatusApplyRequestPacket : RequestPacket
{	
	public StatusApplyRequestPacket ( short in_DEX, short in_STR,
		                                short in_INT, short in_MEN, short in_VIT  )
	{
		outDEX  = in_DEX;
		outSTR	= in_STR;
		outINT  = in_INT;
		outMEN  = in_MEN;
		outVIT  = in_VIT;
    }
	
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_STATUSAPPLY; }
	}
	
	public void WriteRequestBody(BinaryOutputStream request)
	{
        request.WriteShort( outDEX );
        request.WriteShort( outSTR );
        request.WriteShort( outINT );
        request.WriteShort( outMEN );
        request.WriteShort( outVIT );
	}

    public short outDEX;
    public short outSTR;
	public short outINT;
	public short outMEN;
	public short outVIT;
};
