/*
 * Requests loading learned-skill data, with two bool flags written in order: request_all, then
 * request_gage.
 */
using UnityEngine;

public class LerningSkillLoadRequest : RequestPacket
{
	private bool request_all;

	private bool request_gage;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN;
		}
	}

	public LerningSkillLoadRequest(bool request_all, bool request_gage)
	{
		this.request_all = request_all;
		this.request_gage = request_gage;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(request_all);
		request.WriteBool(request_gage);
	}
}
