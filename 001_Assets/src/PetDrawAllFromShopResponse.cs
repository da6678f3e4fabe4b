/// <summary>
/// Decodes only the int result code; no other fields are read.
/// </summary>
public class PetDrawAllFromShopResponse : ResponsePacket
{
  public ServerApiResult result;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    return true;
  }
}
