/// <summary>
/// Decodes a single seat number using the stream's word-sized seat reader.
/// </summary>
public class ForceEnemyRemoveResponse : ResponsePacket
{
  public SeatNo seatNo;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.seatNo = response.ReadSeatNoWord();
    return true;
  }
}
