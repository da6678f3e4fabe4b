/// <summary>
/// Sends a chat line made of sender name, message, chat type, target character and stamp number. It
/// also parses incoming chat, which starts with a flag byte and an unused byte. The response ends
/// with four optional trailing fields, each read only while bytes remain.
/// </summary>
public class ChatRequestPacket : RequestPacket
{
	private string outName;
	private string outMessage;
	private sbyte outChatType;
	private int outTargetCharacterNo;
	private int outStampNo;

	/// <summary>
	/// The four-argument overload forwards here with targetCharacterNo set to 0.
	/// </summary>
	public ChatRequestPacket(int targetCharacterNo, string name, string message, sbyte chatType, int stampNo)
	{
		this.outName = name;
		this.outMessage = message;
		this.outChatType = chatType;
		this.outTargetCharacterNo = targetCharacterNo;
		this.outStampNo = stampNo;
	}

	// MAP全体チャット
	public ChatRequestPacket(string name, string message, sbyte chatType, int stampNo)
		: this(0, name, message, chatType, stampNo)
	{ }


	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHAT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(outName, false);
		request.WriteStdString(outMessage, true);
		// The sbyte is cast to byte, so the bit pattern is kept; for example, -1 goes out as 0xFF.
		request.WriteByte((byte)outChatType);
		request.WriteInt(outTargetCharacterNo);
		request.WriteInt(outStampNo);
	}

}

public class ChatResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;                   // 座席番号
	public string inName = string.Empty;		  // 発信者名
	public string inMessage = string.Empty;		  // メッセージ
	public sbyte inChatType;					  // チャットタイプ
	public int inCharacterNo;					  // キャラクターNo
	public bool inCharacterIsGm;				  // GMかどうか(テストや動作保証などのGMとは無関係)
	public int inTargetCharacterNo;				  // ターゲットキャラクタNo
	public int stampNo;							  // スタンプNo

	public ChatResponsePacket() { }

	// Response
	public override bool ReadResponse(BinaryInputStream response)
	{
		byte flag = response.ReadByte();
		// Only the lowest bit of the flag byte counts; flag 0x03 gives true and 0x02 gives false.
		inCharacterIsGm = ((flag & 1) != 0);
		response.ReadByte(); // 空き
		inSeatNumber = response.ReadSeatNoLo();
		inName = response.ReadStdString(false);
		inMessage = response.ReadStdString(true);	// 半角空白の内容保存版
		inChatType = (sbyte)response.ReadByte();
		// The trailing fields come in a fixed order: character number, seat high part, target,
		// stamp. Once the stream ends, every later field keeps its default, and inSeatNumber keeps
		// only its low part.
		if (!response.EndOfStream())
		{
			// キャラクターNo 追加
			inCharacterNo = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		if (!response.EndOfStream())
		{
			inTargetCharacterNo = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			stampNo = response.ReadInt();
		}
		return true;
	}

}
