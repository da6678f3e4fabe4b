/// <summary>
/// Holds a server reply as one ServerApiResult, read from a single integer in the stream;
/// ReadResponse always returns true.
/// </summary>
public class GuildCreateRespons : ResponsePacket
{
	public ServerApiResult result;

	public GuildCreateRespons() : base()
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
