/// <summary>
/// Consumes one byte from the reply and discards it; nothing is stored.
/// </summary>
public class KpiEventRespons : ResponsePacket
{
	public KpiEventRespons() : base()
	{
	}

	#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		response.ReadByte();
		return true;
	}
	#endregion
}
