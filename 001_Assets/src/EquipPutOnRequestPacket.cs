/// <summary>
/// Builds the equip request from three values written in order: the item's 64-bit unique number,
/// the target point as an int (EquipPoint values, where 0 means automatic placement), and a flag to
/// skip the change notification. The two-argument constructor leaves that flag false. The point is
/// a plain int, so it is not limited to EquipPoint values.
/// </summary>
public class EquipPutOnRequestPacket : RequestPacket
{
	public long outUniqueNo;
	public int outEquipPoint;
	public bool outSkipChangeNotify;

	#region- enum -
	public enum EquipPoint
	{
		AUTO = 0,     // 自動装着
		ACCESSARY_ONE = 1, // アクセサリー1
		ACCESSARY_TWO,     // アクセサリー2
		WEAPON_MAIN,       // 武器メイン
		WEAPON_SUB,        // 武器サブ
		ACCESSARY_THREE,   // アクセサリー3
		ACCESSARY_FOUR    // アクセサリー4
	};
	#endregion

	// コンストラクタ
	public EquipPutOnRequestPacket(long uniqueNo, int equipPoint)
	{
		outUniqueNo = uniqueNo;
		outEquipPoint = equipPoint;
		outSkipChangeNotify = false;
	}

	// コンストラクタ
	public EquipPutOnRequestPacket(long uniqueNo, int equipPoint, bool skipChangeNotify)
	{
		outUniqueNo = uniqueNo;
		outEquipPoint = equipPoint;
		outSkipChangeNotify = skipChangeNotify;
	}

#region- inherited from RequestPacket -
	public PacketType packetType { get { return PacketType.PACKET_TYPE_EQUIPPUTON; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(outUniqueNo);
		request.WriteInt(outEquipPoint);
		request.WriteBool(outSkipChangeNotify);
	}
#endregion
}
