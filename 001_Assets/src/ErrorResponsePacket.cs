/// <summary>
/// Reads a server error report: the request type as a byte, the error code, the player uid, then
/// the server source file name and line. When bytes remain, the request type is read again as a
/// short, which replaces the byte value and allows types above 255.
/// </summary>
public class ErrorResponsePacket : ResponsePacket
{
	public PacketType requestPacketType;
	public string serverSourceFile = string.Empty;
	public int serverSourceFileLine;
	public int errorCode;
	public int uid;   // 自分のPC UID

#region- enum -
#endregion

	// コンストラクタ
	public ErrorResponsePacket() : base()
	{
	}

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		requestPacketType = (PacketType)response.ReadByte();
		errorCode = response.ReadInt();
		uid = response.ReadInt();
		serverSourceFile = response.ReadStdString(true);
		serverSourceFileLine = response.ReadInt();

		if(response.EndOfStream() == false) {
			requestPacketType = (PacketType)response.ReadShortAsInt();
		}

		
		return true;
	}
	#endregion
}
