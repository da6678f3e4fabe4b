/// <summary>
/// Decodes a pet mix result: the result code, a critical success flag, the level after mixing (a
/// short on the wire), the experience gained and the money spent.
/// </summary>
public class PetMixResponse : ResponsePacket
{
  public ServerApiResult result;
  public bool critical_suc;
  public int after_lv;
  public int gain_exp;
  public int cost_money;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    this.critical_suc = response.ReadBool();
    this.after_lv = response.ReadShortAsInt();
    this.gain_exp = response.ReadInt();
    this.cost_money = response.ReadInt();
    return true;
  }
}
