/// <summary>
/// Decodes a short-counted list of item status entries. Each entry is read as an item uid, then a
/// status-up number, then an amount.
/// </summary>
public class GetItemStatusInfoListResponse : ResponsePacket
{
  public ItemStatusInfo[] infoS = new ItemStatusInfo[0];

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.infoS = new ItemStatusInfo[response.ReadShortAsInt()];
    for (int index = 0; index < this.infoS.Length; ++index)
    {
      this.infoS[index].item_uid = response.ReadLongLong();
      this.infoS[index].statusup_no = response.ReadShortAsInt();
      this.infoS[index].amount = response.ReadShort();
    }
    return true;
  }
}
