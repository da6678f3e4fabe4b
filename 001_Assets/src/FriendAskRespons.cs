/// <summary>
/// Reads a friend request reply: a result code, then an int turned into a bool (any nonzero value
/// is true), then a character number.
/// </summary>
public class FriendAskRespons : ResponsePacket
{
	public ServerApiResult result;
	public bool userResult;
	public int charactor_no;

	public FriendAskRespons() : base()
	{
	}

	#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.userResult = (response.ReadInt() != 0);
		this.charactor_no = response.ReadInt();
		return true;
	}
#endregion
}
