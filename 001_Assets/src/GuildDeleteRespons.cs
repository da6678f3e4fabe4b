/// <summary>
/// Stores a reply whose whole body is one integer, cast to ServerApiResult; ReadResponse never
/// reports a read failure.
/// </summary>
public class GuildDeleteRespons : ResponsePacket
{
	public ServerApiResult result;

	public GuildDeleteRespons() : base()
	{
	}
	#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
#endregion
}
