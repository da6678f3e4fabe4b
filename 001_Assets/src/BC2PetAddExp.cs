/// <summary>
/// Decodes an optional set of stat bonuses. A leading bool says whether the HP and SP values and
/// the five stat values follow.
/// </summary>
public class PetGetStatusEffectResponse : ResponsePacket
{
  public PetGetStatusEffectResponse.Info? info;

  public override bool ReadResponse(BinaryInputStream response)
  {
    // When the flag is false, nothing else is read and info stays null, so callers must check
    // HasValue.
    if (response.ReadBool())
    {
      PetGetStatusEffectResponse.Info info = new PetGetStatusEffectResponse.Info();
      info.add_hp = response.ReadInt();
      info.add_sp = response.ReadInt();
      // The five stat bonuses are shorts on the wire and are widened into int fields.
      info.add_str = response.ReadShort();
      info.add_vit = response.ReadShort();
      info.add_int = response.ReadShort();
      info.add_men = response.ReadShort();
      info.add_dex = response.ReadShort();
      this.info = new PetGetStatusEffectResponse.Info?(info);
    }
    return true;
  }

  public struct Info
  {
    public int add_hp;
    public int add_sp;
    public int add_str;
    public int add_vit;
    public int add_int;
    public int add_men;
    public int add_dex;
  }
}
