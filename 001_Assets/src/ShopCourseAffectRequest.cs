/*
 * Sends the shop course affect request; the body is empty, so only its type goes out.
 */
using Newtonsoft.Json;

public class ShopCourseAffectRequest : RequestPacket
{
	public ShopCourseAffectRequest()
	{
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SHOP_COURSE_AFFECT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
