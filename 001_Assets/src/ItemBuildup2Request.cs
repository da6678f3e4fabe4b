/// <summary>
/// Requests a build-up of one item using several cost items. It writes the target uid, a one-byte
/// count, all the cost uids, and then all the cost amounts as shorts.
/// </summary>
public class ItemBuildup2Request : RequestPacket
{
  private long item_uid;
  private long[] cost_item_uidS;
  private int[] cost_amountS;

  public ItemBuildup2Request(long item_uid, long[] cost_item_uidS, int[] cost_amountS)
  {
    this.item_uid = item_uid;
    this.cost_item_uidS = cost_item_uidS;
    this.cost_amountS = cost_amountS;
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_ITEM_BUILDUP2;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteLongLong(this.item_uid);
    // The count is cast to byte, so it must stay between 0 and 255. cost_amountS needs at least as
    // many entries as cost_item_uidS, and each amount is truncated to a short.
    request.WriteByte((byte) this.cost_item_uidS.Length);
    for (int index = 0; index < this.cost_item_uidS.Length; ++index)
      request.WriteLongLong(this.cost_item_uidS[index]);
    for (int index = 0; index < this.cost_item_uidS.Length; ++index)
      request.WriteShort((short) this.cost_amountS[index]);
  }
}
