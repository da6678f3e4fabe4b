/// <summary>
/// Decodes the int result code followed by the int total sale price.
/// </summary>
public class PetSellResponse : ResponsePacket
{
  public ServerApiResult result;
  public int sum_price;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    this.sum_price = response.ReadInt();
    return true;
  }
}
