/// <summary>
/// Decodes a short-counted list of pet numbers, filling only pet_no in each PetCollectionData
/// entry.
/// </summary>
public class PetCollectionListingResponse : ResponsePacket
{
  public PetCollectionData[] infoS;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.infoS = new PetCollectionData[response.ReadShortAsInt()];
    for (int index = 0; index < this.infoS.Length; ++index)
      this.infoS[index].pet_no = response.ReadInt();
    return true;
  }
}
