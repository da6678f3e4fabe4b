/// <summary>
/// Builds the request to recruit a party: the constructor stores subject, member cap, difficulty,
/// level range and password as given, without checks, and WriteRequestBody writes all six in a
/// fixed order.
/// </summary>
public class MyTowerPartyRecruitRequestPacket : RequestPacket
{
	public enum Difficulty : int {
		Normal		= 0,
		High		= 1,
		HighStatusUp	= 2,
	}

	private string outSubject;
	private int outMaxNumMember;
	private Difficulty outDifficulty;
	private int outLevelLow;
	private int outLevelHigh;
	private string outPassword;

	//===========================================================
	/// <summary>
	/// コンストラクタ;
	/// </summary>
	//===========================================================
	public MyTowerPartyRecruitRequestPacket(string subject, int maxNumMember, Difficulty difficulty, int levelLow, int levelHigh, string password)
	{
		this.outSubject = subject;
		this.outMaxNumMember = maxNumMember;
		this.outDifficulty = difficulty;
		this.outLevelLow = levelLow;
		this.outLevelHigh = levelHigh;
		this.outPassword = password;
	}


	/// <summary>
	/// パケットタイプ取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWERPARTY_RECRUIT; }
	}
	
	/// <summary>
	/// リクエストボディ書き込み
	/// </summary>
	/// <param name="request">
	/// 書き込み先のバイナリ出力<see cref="BinaryOutputStream"/>
	/// </param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The subject comes first and the password last, with the four ints between them;
		// reordering these calls changes the body layout.
		request.WriteStdString(outSubject);
		request.WriteInt(outMaxNumMember);
		// The enum goes out as its int value, so HighStatusUp is written as 2, and renumbering the
		// enum members changes what is sent.
		request.WriteInt((int)outDifficulty);
		request.WriteInt(outLevelLow);
		request.WriteInt(outLevelHigh);
		request.WriteStdString(outPassword);
	}
}
