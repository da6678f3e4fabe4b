/// <summary>
/// Decodes a list of battle schedule entries. An int count comes first, then each entry holds a
/// combination number, a round number, a room-created flag, and start and finish times as 64-bit
/// values.
/// </summary>
public class OTPvPGetBattleInfoListResponse : ResponsePacket
{
  public OTPvPGetBattleInfoListResponse.BattleInfo[] battleInfoList;

  public override bool ReadResponse(BinaryInputStream response)
  {
    // Because the count comes from the stream, a zero count yields an empty array rather than
    // null.
    int num = response.ReadInt();
    this.battleInfoList = new OTPvPGetBattleInfoListResponse.BattleInfo[num];
    for (int index = 0; index < this.battleInfoList.Length; ++index)
    {
      this.battleInfoList[index].combination_no = response.ReadInt();
      this.battleInfoList[index].round_no = response.ReadInt();
      this.battleInfoList[index].room_create_flg = response.ReadBool();
      this.battleInfoList[index].start_date = response.ReadLongLong();
      this.battleInfoList[index].finish_date = response.ReadLongLong();
    }
    return true;
  }

  public struct BattleInfo
  {
    public int combination_no;
    public int round_no;
    public bool room_create_flg;
    public long start_date;
    public long finish_date;
  }
}
