/// <summary>
/// Sends the uid of the item used to change gender. It reads back a result code, the new gender,
/// the face type and the hair type.
/// </summary>
public class ChrGenderChangeRequestPacket : RequestPacket
{
	public long item_uid;

	public ChrGenderChangeRequestPacket( long itemUID )
	{
		item_uid = itemUID;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHANGE_GENDER_BY_ITEM; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong( item_uid );
	}

}

public class ChrGenderChangeResponse : ResponsePacket
{
	public ServerApiResult result;
	public byte gender;
	public byte face_type;
	public short hair_type;
	
	public ChrGenderChangeResponse()
	{
	}
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		gender = response.ReadByte();
		face_type = response.ReadByte();
		// Hair type is read as a 16-bit short, after two single bytes.
		hair_type = response.ReadShort();
		return true;
	}
}
