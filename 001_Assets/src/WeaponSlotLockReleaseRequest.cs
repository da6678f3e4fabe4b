/// <summary>
/// スロットロック解除要求
/// </summary>
public class WeaponSlotLockReleaseRequest : RequestPacket {
	public long wepon_uid;				// 武器のUID
	public int slot_unlock_item_no;		// ロックを解除するアイテムID
	/// <summary>
	/// Stores the weapon uid and the unlock item number as given, with no validation.
	/// </summary>
	public WeaponSlotLockReleaseRequest( long w_uid, int _slot_unlock_item_no )
	{
		wepon_uid = w_uid;
		slot_unlock_item_no = _slot_unlock_item_no;
	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_WEAPON_SLOT_LOCK_RELEASE; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is the weapon uid as a long, then slot_unlock_item_no as an int, for
		// PACKET_TYPE_WEAPON_SLOT_LOCK_RELEASE.
		request.WriteLongLong( wepon_uid );
		request.WriteInt( slot_unlock_item_no );
	}
	#endregion RequestPacket 実装
}
