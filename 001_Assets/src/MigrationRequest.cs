/*
 * Submits a migration code together with src_garnorex_id; WriteRequestBody writes both as strings
 * in that order, with false as the second argument for each.
 */
using Newtonsoft.Json;

public class MigrationRequest : RequestPacket
{
	public MigrationRequest(string migration_code, string src_garnorex_id)
	{
		this.migration_code = migration_code;
		this.src_garnorex_id = src_garnorex_id;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_MIGRATION;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(this.migration_code, false);
		request.WriteStdString(this.src_garnorex_id, false);
	}

	private string migration_code;

	private string src_garnorex_id;
}
