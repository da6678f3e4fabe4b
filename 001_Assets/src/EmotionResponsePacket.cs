/// <summary>
/// Reads an emotion event: a seat number, a skipped byte and a loop flag, then an optional seat
/// update, random value and emotion number.
/// </summary>
public class EmotionResponsePacket : ResponsePacket
{
    public SeatNo seatNo;
    public bool is_loop;
    public int random_value;
    public int emotion_no;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.seatNo = response.ReadSeatNoLo();
        response.ReadByte();
        this.is_loop = response.ReadBool();
        if (!response.EndOfStream())
        {
            this.seatNo = response.ReadSeatNoHi(this.seatNo);
        }
        if (!response.EndOfStream())
        {
            this.random_value = response.ReadInt();
        }
        // Stays -1 when the stream ends before the emotion number.
        this.emotion_no = -1;
        if (!response.EndOfStream())
        {
            this.emotion_no = response.ReadInt();
        }
        return true;
    }
}
