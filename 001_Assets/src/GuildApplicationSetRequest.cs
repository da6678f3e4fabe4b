/*
 * Builds a guild application update with a character number, an enable flag, a guild number and an
 * optional last result. The last result is squeezed into a single byte.
 */
using UnityEngine;

public class GuildApplicationSetRequest : RequestPacket
{
	private int? charactor_no;

	private bool enable;

	private int guild_no;

	private bool? last_result;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN;
		}
	}

	public GuildApplicationSetRequest(int? charactor_no, bool enable, int guild_no, bool? last_result)
	{
		this.charactor_no = charactor_no;
		this.enable = enable;
		this.guild_no = guild_no;
		this.last_result = last_result;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		bool value = true;
		request.WriteInt((!charactor_no.HasValue) ? 0 : charactor_no.Value);
		request.WriteBool(enable);
		request.WriteInt(guild_no);
		// The last result becomes three states. Null is -1, which the byte cast turns into 255.
		// True is 1 and false is 0. value only serves as the true constant for the comparison.
		request.WriteByte((byte)((!last_result.HasValue) ? (-1) : ((last_result == value) ? 1 : 0)));
	}
}
