/*
 * Sends five stat values as shorts, in DEX, STR, INT, MEN, VIT order, followed by the wvw_mode
 * flag, as a status calculation request.
 */
using UnityEngine;

public class ChrStatCalcRequestPacket : RequestPacket
{
	private short outDEX;

	private short outSTR;

	private short outINT;

	private short outMEN;

	private short outVIT;

	private bool wvw_mode;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_STATUS_CALC_KBN;
		}
	}

	public ChrStatCalcRequestPacket(short in_DEX, short in_STR, short in_INT, short in_MEN, short in_VIT, bool wvw_mode)
	{
		outDEX = in_DEX;
		outSTR = in_STR;
		outINT = in_INT;
		outMEN = in_MEN;
		outVIT = in_VIT;
		this.wvw_mode = wvw_mode;
	}

	/// <summary>
	/// The out-prefixed fields are just the stored inputs. Their write order here is the wire
	/// order, not the order of the constructor arguments' names.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort(outDEX);
		request.WriteShort(outSTR);
		request.WriteShort(outINT);
		request.WriteShort(outMEN);
		request.WriteShort(outVIT);
		request.WriteBool(wvw_mode);
	}
}
