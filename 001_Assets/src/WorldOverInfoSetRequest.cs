/*
 * Sends team and field numbers as two ints, writing 0 in place of either value that is null.
 */
using UnityEngine;

public class WorldOverInfoSetRequest : RequestPacket
{
	private int? team_no;

	private int? field_no;

	public WorldOverInfoSetRequest(int? team_no, int? field_no)
	{
		this.team_no = team_no;
		this.field_no = field_no;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_WORLDOVER_INFO_SET;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		BinaryOutputStream binaryOutputStream = request;
		int? num = team_no;
		// For example, team_no null and field_no 3 write 0 and then 3.
		binaryOutputStream.WriteInt(num.HasValue ? num.GetValueOrDefault() : 0);
		BinaryOutputStream binaryOutputStream2 = request;
		num = field_no;
		binaryOutputStream2.WriteInt(num.HasValue ? num.GetValueOrDefault() : 0);
	}
}
