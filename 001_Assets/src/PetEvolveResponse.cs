/// <summary>
/// Decodes only the int result code; nothing else is read.
/// </summary>
public class PetEvolveResponse : ResponsePacket
{
  public ServerApiResult result;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    return true;
  }
}
