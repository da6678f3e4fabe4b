public class InspectionDisplayFlagResponsePacket : ResponsePacket
{
  public bool IsRelease;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.IsRelease = response.ReadBool();
    return true;
  }
}
