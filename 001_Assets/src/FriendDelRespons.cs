/// <summary>
/// Reads the reply to a friend removal as a single int ServerApiResult code.
/// </summary>
public class FriendDelRespons : ResponsePacket
{
	public ServerApiResult result;

	public FriendDelRespons() : base()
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
