/// <summary>
/// Sends an emotion request with a body of a zero byte, the loop flag, the random value (0 unless
/// given) and the emotion number, in that order.
/// </summary>
public class EmotionRequest : RequestPacket
{
	public bool is_loop;

	public int random_value;

	public int emotoin_no_int;

	public int emotion_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_EMOTION_KBN;
		}
	}

	public EmotionRequest(int emotion_no, bool is_loop, int random_value = 0)
	{
		this.is_loop = is_loop;
		this.random_value = random_value;
		this.emotion_no = emotion_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte(0);
		request.WriteBool(is_loop);
		request.WriteInt(random_value);
		request.WriteInt(emotion_no);
	}
}
