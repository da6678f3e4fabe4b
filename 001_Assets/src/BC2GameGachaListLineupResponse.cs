/// <summary>
/// Decodes a gacha lineup: the gacha number, a short-counted list of item numbers, and then,
/// optionally, one new flag per item in the same order.
/// </summary>
public class GameGachaListLineupResponse : ResponsePacket
{
  public GameGachaListLineupResponse.LineupData[] dataS;
  public int gacha_no;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.gacha_no = response.ReadInt();
    this.dataS = new GameGachaListLineupResponse.LineupData[response.ReadShortAsInt()];
    for (int index = 0; index < this.dataS.Length; ++index)
      this.dataS[index].item_no = response.ReadInt();
    // When the stream ends here, every new_flg stays false.
    if (response.EndOfStream())
      return true;
    for (int index = 0; index < this.dataS.Length; ++index)
      this.dataS[index].new_flg = response.ReadBool();
    return true;
  }

  public struct LineupData
  {
    public int item_no;
    public bool new_flg;
  }
}
