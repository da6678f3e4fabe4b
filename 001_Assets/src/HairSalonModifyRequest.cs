/// <summary>
/// Builds a PACKET_TYPE_HAIR_SALON_MODIFY request. The constructor always sets hair_type to 1 and
/// carries the chosen style in new_hair_type instead. The body goes hair_type, color_type and
/// skin_color_type as bytes, face_type as a short, use_makeup_stone, then new_hair_type cast from
/// ushort to short; the cast keeps the 16-bit pattern, so 40000 is written as -25536.
/// </summary>
public class HairSalonModifyRequest : RequestPacket
{
	private byte hair_type;

	private byte color_type;

	private byte skin_color_type;

	private short face_type;

	private bool use_makeup_stone;

	private ushort new_hair_type;

	public HairSalonModifyRequest(ushort new_hair_type, byte new_color_type, byte skin_color_type, short face_type, bool use_makeup_stone)
	{
		hair_type = 1;
		color_type = new_color_type;
		this.skin_color_type = skin_color_type;
		this.face_type = face_type;
		this.use_makeup_stone = use_makeup_stone;
		this.new_hair_type = new_hair_type;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_HAIR_SALON_MODIFY;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(hair_type);
		request.WriteByte(color_type);
		request.WriteByte(skin_color_type);
		request.WriteShort(face_type);
		request.WriteBool(use_makeup_stone);
		request.WriteShort((short)new_hair_type);
	}
}
