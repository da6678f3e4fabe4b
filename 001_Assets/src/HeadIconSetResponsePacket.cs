/// <summary>
/// 頭上アイコンの変更通知
/// </summary>
public class HeadIconSetResponsePacket : ResponsePacket
{
	public enum ICON_TYPE
	{
		NONE = 0,		// アイコンなし
		TUTORIAL = 1,	// チュートリアル動画を見ている
	}

	public SeatNo seatNo;
	public byte type;

	// コンストラクタ
	public HeadIconSetResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		seatNo = response.ReadSeatNoWord();
		type = response.ReadByte();
		return true;
	}
}
