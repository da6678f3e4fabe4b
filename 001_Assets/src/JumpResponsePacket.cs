/// <summary>
/// ジャンプ通信
/// FromClient/FromServer[
///    byte inSeatNumber:ジャンプ者の席番
///    float inInputH:水平移動量
///    float inInputV:垂直移動量
///    float inX:X座標
///    float inY:Y座標
///    float inZ:Z座標
/// ]:ToClient
/// </summary>
public class JumpResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public float inInputH;

	public float inInputV;

	public float inX;

	public float inY;

	public float inZ;

	public JumpResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inSeatNumber = response.ReadSeatNoLo();
		inInputH = response.ReadJavaFloat();
		inInputV = response.ReadJavaFloat();
		inX = response.ReadJavaFloat();
		inY = response.ReadJavaFloat();
		inZ = response.ReadJavaFloat();
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		return true;
	}
}
