/// <summary>
/// 武器に対して属性を追加する要求
/// </summary>
public class WeaponElementAddRequest : RequestPacket {
	public long wepon_uid;		// 属性を追加するターゲットの手持ち武器UID
	public int insitem_no;	// 追加する属性アイテム番号
	/// <summary>
	/// Stores the weapon uid and element item number as given, with no validation.
	/// </summary>
	public WeaponElementAddRequest( long w_uid, int in_no  )
	{
		wepon_uid = w_uid;
		insitem_no = in_no;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_WEAPON_ELEMENT_ADD; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is the weapon uid as a long, then the element item number as an int.
		request.WriteLongLong( wepon_uid );
		request.WriteInt( insitem_no );	
	}
	#endregion RequestPacket 実装
}
