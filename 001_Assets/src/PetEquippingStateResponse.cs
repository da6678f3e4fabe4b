/// <summary>
/// Decodes a seat number, read with the word-sized reader, followed by an int pet number.
/// </summary>
public class PetEquippingStateResponse : ResponsePacket
{
  public SeatNo seatNo;
  public int pet_no;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.seatNo = response.ReadSeatNoWord();
    this.pet_no = response.ReadInt();
    return true;
  }
}
