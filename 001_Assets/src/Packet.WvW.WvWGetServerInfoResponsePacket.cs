/// <summary>
/// Reads WvW server info as a group number int, a host string via ReadStdString(true), then a port
/// int, with no result code.
/// </summary>
public class WvWGetServerInfoResponsePacket : ResponsePacket
{
	public WvWGetServerInfoResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.group_no = response.ReadInt();
		this.host = response.ReadStdString(true);
		this.port = response.ReadInt();
		return true;
	}

	public int group_no;

	public string host;

	public int port;
}
