/*
 * Reports one achievement event to the server: WriteRequestBody sends the event as a short and
 * then its parameter as a 64-bit value.
 */
using Newtonsoft.Json;

public class AchieveEventRequest : RequestPacket
{
	public AchieveEventRequest(AchieveEvent ev, long param)
	{
		this.ev = ev;
		this.param = param;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_ACHIEVE_EVENT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteShort((short)this.ev);
		request.WriteLongLong(this.param);
	}

	private AchieveEvent ev;

	private long param;
}
