/// <summary>
/// Requests a build-up of an item using one cost item and one bonus item. The body is three 64-bit
/// uids in the order target, cost, bonus.
/// </summary>
public class ItemBuildupRequest : RequestPacket
{
  private long item_uid;
  private long cost_item_uid;
  private long bonus_item_uid;

  public ItemBuildupRequest(long item_uid, long cost_item_uid, long bonus_item_uid)
  {
    this.item_uid = item_uid;
    this.cost_item_uid = cost_item_uid;
    this.bonus_item_uid = bonus_item_uid;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_ITEM_BUILDUP;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteLongLong(this.item_uid);
    request.WriteLongLong(this.cost_item_uid);
    request.WriteLongLong(this.bonus_item_uid);
  }
}
