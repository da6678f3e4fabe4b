/// <summary>
/// Requests an item purchase. The body is the item number followed by the amount, both written as
/// ints.
/// </summary>
public class BuyRequestPacket : RequestPacket
{
  private int item_no;
  private int amount;

  public BuyRequestPacket(int item_no, int amount)
  {
    this.item_no = item_no;
    this.amount = amount;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_BUY_ITEM;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteInt(this.item_no);
    request.WriteInt(this.amount);
  }
}
