/// <summary>
/// Decodes a short-counted list of pets. Each entry is read as uid, pet number, lock flag, level,
/// experience, a taking-mode byte and a taking character number, which must match the server's
/// order exactly.
/// </summary>
public class PetListingResponse : ResponsePacket
{
  public PetData[] infoS;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.infoS = new PetData[response.ReadShortAsInt()];
    for (int index = 0; index < this.infoS.Length; ++index)
    {
      this.infoS[index].pet_uid = response.ReadLongLong();
      this.infoS[index].pet_no = response.ReadInt();
      this.infoS[index].lock_flg = response.ReadBool();
      this.infoS[index].st_lv = response.ReadShort();
      this.infoS[index].st_exp = response.ReadInt();
      this.infoS[index].taking_mode = response.ReadByte();
      this.infoS[index].taking_character_no = response.ReadInt();
    }
    return true;
  }
}
