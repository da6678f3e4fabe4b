/// <summary>
/// Reads a reply whose whole body is one int, cast to ServerApiResult.
/// </summary>
public class SelResponsePacket : ResponsePacket
{
	public ServerApiResult result;

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
#endregion
}
