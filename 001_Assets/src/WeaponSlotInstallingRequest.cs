/// <summary>
/// 武具・武器・アイテムに対してスロットアイテムを順付けする要求
/// </summary>
public class WeaponSlotInstallingRequest : RequestPacket {
	public long wepon_uid;				// 武器のUID
	public int insitem_no;			// 順付けするスロットアイテムのアイテム番号
	public int removeitem_no;		// 元々順付けしてあったスロットアイテムのアイテム番号
	public int remove_slotitem_no;	// 解除したアイテムスロットに入るアイテム番号（順付けして入っていた物か「空白」となる）
	/// <summary>
	/// The four parameters map in order to wepon_uid, insitem_no, removeitem_no and
	/// remove_slotitem_no, with no validation.
	/// </summary>
	public WeaponSlotInstallingRequest( long w_uid, int in_no, int re_no, int re_slot_no)
	{
		wepon_uid = w_uid;
		insitem_no = in_no;
		removeitem_no = re_no;
		remove_slotitem_no = re_slot_no;

	}
	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_WEAPON_SLOT_INSTALLING; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// The body is one long followed by three ints: wepon_uid, insitem_no, removeitem_no,
		// remove_slotitem_no. The receiver reads these by position.
		request.WriteLongLong( wepon_uid );
		request.WriteInt( insitem_no );
		request.WriteInt( removeitem_no );
		request.WriteInt( remove_slotitem_no );
	}
	#endregion RequestPacket 実装
}
