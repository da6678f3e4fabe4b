/// <summary>
/// Reads an incoming friend request: the sender's character number, then name and message strings.
/// Both string fields start empty rather than null.
/// </summary>
public class FriendPromptRespons : ResponsePacket
{
	public int charactor_no;
	public string charactor_name = string.Empty;
	public string message = string.Empty;

	public FriendPromptRespons() : base()
	{
	}

	#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.charactor_no = response.ReadInt();
		this.charactor_name = response.ReadStdString(false);
		this.message = response.ReadStdString(false);
		return true;
	}
#endregion
}
