/*
 * Requests one page of a garage-style inventory list: a type byte, the page number and a format
 * version that defaults to 2.
 */
using UnityEngine;

public class GarageListByPageRequest : RequestPacket
{
	public InventoryType type;

	public int page;

	public short version;

	/// <summary>
	/// Virtual, so a subclass can send a different packet type while reusing this body.
	/// </summary>
	public virtual PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE;
		}
	}

	public GarageListByPageRequest(InventoryType type, int page_, short version = 2)
	{
		this.type = type;
		page = page_;
		this.version = version;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)type);
		request.WriteInt(page);
		request.WriteShort(version);
	}
}
