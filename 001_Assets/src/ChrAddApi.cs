/// <summary>
/// Builds a character-creation request from int appearance and job choices, narrowing each to a
/// byte. It reads back a one-byte result code and, when present, the new character number.
/// </summary>
public class ChrAddRequestPacket : RequestPacket
{
	public string outName;
	public byte outGender;
	public byte outHairStyle;
	public byte outHairColor;
	public byte outSkinColor;
	public byte outJobNo;
	public byte faceNo;
	public int setNo = 0;

	public ChrAddRequestPacket( string in_Name, int in_Gender, int in_HairStyle, int in_HairColor, int in_SkinColor, int in_JobNo, int faceNo, int setNo )
	{
		outName = in_Name;
		// Each int is cast to byte in the default unchecked context, so only the low 8 bits go
		// out; for example, 300 becomes 44.
		outGender = (byte)in_Gender;
		outHairStyle = (byte)in_HairStyle;
		outHairColor = (byte)in_HairColor;
		outSkinColor = (byte)in_SkinColor;
		outJobNo = (byte)in_JobNo;
		this.faceNo = (byte)faceNo;
		this.setNo = setNo;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHRADD; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString( outName, false );
		request.WriteByte( outGender );
		request.WriteByte(outHairStyle);
		request.WriteByte(outHairColor);
		request.WriteByte(outSkinColor);
		request.WriteByte(outJobNo);
		request.WriteByte(faceNo);
		// setNo is the only field written as a full int.
		request.WriteInt( setNo );
	}

}

public class ChrAddResponsePacket : ResponsePacket
{
	public enum ChrAddResult : byte
	{
		/// <summary>
		/// SUCCESS is 0x10 rather than 0, so a zero result byte maps to FAILED.
		/// </summary>
		SUCCESS = 0x10,		// 成功
		FAILED = 0x00,		// 失敗
		NAME_FAILED = 0x01, // 不適切な名前
		NAME_EXIST = 0x02,	// 既に登録されている名前
	}

	/// <summary>
	/// Holds FAILED until ReadResponse overwrites it.
	/// </summary>
	public byte inResult = (byte)ChrAddResult.FAILED;

	public int CharacterNo
	{
		get { return characterNo; }
	}
	private int characterNo;

	public ChrAddResponsePacket() {}

	// レス
	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByte();	// 処理結果
		// characterNo is read whenever bytes remain, without looking at inResult.
		if (!response.EndOfStream())
		{
			//結果が、正しいとの前提で　キャラクタNo読み込む
			characterNo = response.ReadInt();
		}
		
		return true;
	}

}
