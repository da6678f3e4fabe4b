/// <summary>
/// Decodes one item's status: its uid, its owner player number, its arosal count and a
/// short-counted list of status-up number and amount pairs.
/// </summary>
public class GetItemStatusResponse : ResponsePacket
{
  public ItemStatusInfo[] statusup_infoS = new ItemStatusInfo[0];
  public long item_uid;
  public int owner_player_no;
  public int arosal_count;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.item_uid = response.ReadLongLong();
    this.owner_player_no = response.ReadInt();
    this.arosal_count = response.ReadShortAsInt();
    int num1 = response.ReadShortAsInt();
    this.statusup_infoS = new ItemStatusInfo[num1];
    for (int index = 0; index < num1; ++index)
    {
      // The uid is sent only once, so it is copied into every entry to keep each ItemStatusInfo
      // self-contained.
      this.statusup_infoS[index].item_uid = this.item_uid;
      this.statusup_infoS[index].statusup_no = response.ReadShortAsInt();
      this.statusup_infoS[index].amount = response.ReadShort();
    }
    return true;
  }
}
