/// <summary>
/// boost全部のスキルをレスポンス
/// </summary>
public class BoostAllSkillResponsePacket : ResponsePacket
{

	public ServerApiResult Result;

	public int		JobExp;

	/// <summary>
	/// レスポンスボディのデシリアライズを行う.
	/// </summary>
	/// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
	/// <param name="response">レスポンス.</param>
	public override bool ReadResponse ( BinaryInputStream response ){
		
		// The body is read in order: a four-byte result code, then JobExp, which is read whatever
		// the result is.
		this.Result = (ServerApiResult)response.ReadInt ();
		this.JobExp = response.ReadInt();
		return true;
	}
}

public class BoostAllSkillRequestPacket : RequestPacket
{
	/// <summary>
	/// Stored as a byte, so table ids above 255 can't be sent.
	/// </summary>
	private byte SkillBoostTableId;

	public BoostAllSkillRequestPacket ( byte skillBoostTableId )
	{
		this.SkillBoostTableId = skillBoostTableId;
	}
	
	/// <summary>
	/// パケットタイプの取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_BOOST_ALL_SKILL; }
	}
	/// <summary>
	/// パケットボディのシリアライズ
	/// </summary>
	public void WriteRequestBody ( BinaryOutputStream request )
	{
		// This one byte is the whole request body, and the response is read back as
		// BoostAllSkillResponsePacket.
		request.WriteByte( this.SkillBoostTableId );
	}
}
