/// <summary>
/// Reads the reply to a set save: a single int cast to ServerApiResult, with nothing after it read.
/// </summary>
public class EquipSetSaveResponse : ResponsePacket
{
	public ServerApiResult result;

	#region- enum -

	#endregion
	
	// コンストラクタ
	public EquipSetSaveResponse() : base()
	{
	}
#region- inherited fro ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
#endregion
}
