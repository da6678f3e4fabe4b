/// <summary>
/// Reads the reply to a friend answer: one int cast to ServerApiResult, and nothing more.
/// </summary>
public class FriendAnswerRespons : ResponsePacket
{
	public ServerApiResult result;

	public FriendAnswerRespons() : base()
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
