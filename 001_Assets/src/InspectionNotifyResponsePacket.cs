/// <summary>
/// Decodes two ints, the previous inspection value followed by the current one.
/// </summary>
public class InspectionNotifyResponsePacket : ResponsePacket
{
  public int oldInspection;
  public int nowInspection;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.oldInspection = response.ReadInt();
    this.nowInspection = response.ReadInt();
    return true;
  }
}
