/// <summary>
/// Parses a response payload: ReadResponse reads a one-byte result code (meant to match a Result
/// value) and then a 64-bit unique number, in that order, and returns true without checking either.
/// </summary>
public class EquipPutOnResponsePacket : ResponsePacket
{
	public byte inResult;
	public long inUniqueNo;


#region- enum -
	public enum Result : byte
	{
		SUCCESS = 0x10,
		FAILED = 0x00,
		KIND_CHANGE_OK = 0x11,
	};
	#endregion
	
	// コンストラクタ
	public EquipPutOnResponsePacket() : base()
	{
	}

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByte();
		inUniqueNo = response.ReadLongLong();
		return true;
	}
#endregion
}
