/// <summary>
/// ジャンプ通信
/// FromClient/FromServer[
/// float outInputH:水平移動量
/// float outInputV:垂直移動量
/// float x_:自身の座標
/// float y_:自身の座標
/// float z_:自身の座標
/// ]:ToServer
/// FromClient/FromServer[
/// byte inSeatNumber:ジャンプ者の席番号
/// float inInputH:水平移動量
/// float inInputV:垂直移動量
/// float inX:自身の座標
/// float inY:自身の座標
/// float inZ:自身の座標
/// ]:ToClient
/// </summary>
public class JumpRequestPacket : RequestPacket
{
	private float outInputH;

	private float outInputV;

	private float x_;

	private float y_;

	private float z_;

	public JumpRequestPacket(float inputH, float inputV, float x, float y, float z)
	{
		outInputH = inputH;
		outInputV = inputV;
		this.x_ = x;
		this.y_ = y;
		this.z_ = z;
	}

	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_JUMP;
		}
	}

	/// <summary>
	/// リクエスト内容を書き込む
	/// </summary>
	/// <param name="request">バイナリ書き込みストリーム</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteJavaFloat(outInputH);
		request.WriteJavaFloat(outInputV);
		request.WriteJavaFloat(x_);
		request.WriteJavaFloat(y_);
		request.WriteJavaFloat(z_);
	}
}
