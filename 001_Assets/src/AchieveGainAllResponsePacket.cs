/// <summary>
/// Decodes the server's reply to claiming every reward at once. It reads a result code, the items
/// gained, the money, experience, coin and kp totals, an optional block on the inventory used and
/// the items that could not be given, and then the stamps gained. Fields are read in a fixed wire
/// order, so any change here must match the server's layout byte for byte.
/// </summary>
public class AchieveGainAllResponsePacket : ResponsePacket
{
  public ServerApiResult result;
  public MinimumItemInfo[] gain_itemS = new MinimumItemInfo[0];
  public int gain_money;
  public int gain_exp;
  public int gain_job_exp;
  public int gain_shop_coin;
  public int gain_gacha_coin;
  public int gain_kp;
  public MinimumStampInfo[] gain_stampS = new MinimumStampInfo[0];
  private int[] failed_item_nos;
  private InventoryType gainInventoryType;

  public int[] FailedItemNos
  {
    get
    {
      return this.failed_item_nos;
    }
  }

  public InventoryType GainInventoryType
  {
    get
    {
      return this.gainInventoryType;
    }
  }

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    // The item count is a single byte, so the list holds at most 255 entries. Each entry is an int
    // item number followed by a short amount.
    this.gain_itemS = new MinimumItemInfo[response.ReadByteAsInt()];
    for (int index = 0; index < this.gain_itemS.Length; ++index)
    {
      this.gain_itemS[index].item_no = response.ReadInt();
      this.gain_itemS[index].item_amount = response.ReadShortAsInt();
    }
    this.gain_money = response.ReadInt();
    this.gain_exp = response.ReadInt();
    this.gain_job_exp = response.ReadInt();
    this.gain_shop_coin = response.ReadInt();
    this.gain_gacha_coin = response.ReadInt();
    this.gain_kp = response.ReadInt();
    // The inventory type and the failed-item list are read only when bytes remain. Otherwise
    // FailedItemNos stays null and GainInventoryType keeps its default value.
    if (!response.EndOfStream())
    {
      this.gainInventoryType = (InventoryType) response.ReadByteAsInt();
      int num = response.ReadInt();
      this.failed_item_nos = new int[num];
      for (int index = 0; index < this.failed_item_nos.Length; ++index)
        this.failed_item_nos[index] = response.ReadInt();
    }
    this.gain_stampS = new MinimumStampInfo[response.ReadByteAsInt()];
    for (int index = 0; index < this.gain_stampS.Length; ++index)
      this.gain_stampS[index].stamp_id = response.ReadInt();
    return true;
  }
}
