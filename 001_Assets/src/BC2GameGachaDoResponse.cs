/// <summary>
/// Decodes a gacha draw reply made of a result code, the pets gained, the items gained and two
/// optional trailing sections. Pets come before items on the wire, even though items are declared
/// first. Each of the two lists starts with a short count.
/// </summary>
public class GameGachaDoResponse : ResponsePacket
{
  public ServerApiResult result;
  public GameGachaDoResponse.GainItemInfo[] gain_item_infoS = new GameGachaDoResponse.GainItemInfo[0];
  public GameGachaDoResponse.GainPetInfo[] gain_pet_infoS = new GameGachaDoResponse.GainPetInfo[0];
  public int[] overflowItemNoS = new int[0];

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    this.gain_pet_infoS = new GameGachaDoResponse.GainPetInfo[response.ReadShortAsInt()];
    for (int index = 0; index < this.gain_pet_infoS.Length; ++index)
    {
      this.gain_pet_infoS[index].pet_symbol_item_no = response.ReadInt();
      this.gain_pet_infoS[index].pet_no = response.ReadInt();
      this.gain_pet_infoS[index].amount = response.ReadShort();
    }
    this.gain_item_infoS = new GameGachaDoResponse.GainItemInfo[response.ReadShortAsInt()];
    for (int index = 0; index < this.gain_item_infoS.Length; ++index)
    {
      this.gain_item_infoS[index].item_no = response.ReadInt();
      this.gain_item_infoS[index].amount = response.ReadShort();
    }
    // This optional section is a short count followed by that many bools, which fill is_garage on
    // the items already read, starting at index 0. When the section is absent, every flag stays
    // false.
    if (!response.EndOfStream())
    {
      int num = response.ReadShortAsInt();
      for (int index = 0; index < num; ++index)
        this.gain_item_infoS[index].is_garage = response.ReadBool();
    }
    // Overflow item numbers use an int count. If the section is absent, the array stays empty
    // rather than null.
    if (!response.EndOfStream())
    {
      this.overflowItemNoS = new int[response.ReadInt()];
      for (int index = 0; index < this.overflowItemNoS.Length; ++index)
        this.overflowItemNoS[index] = response.ReadInt();
    }
    return true;
  }

  public struct GainItemInfo
  {
    public int item_no;
    public short amount;
    public bool is_garage;
  }

  public struct GainPetInfo
  {
    public int pet_no;
    public int pet_symbol_item_no;
    public short amount;
  }
}
