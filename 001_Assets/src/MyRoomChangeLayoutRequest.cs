/*
 * Builds the request that changes one furniture item's placement in the room. Both constructors,
 * one taking a MyRoomLayoutInfo and one taking raw values, store their values through setMember.
 * WriteRequestBody then writes the seven fields in a fixed order.
 */
using UnityEngine;

/// <summary>
/// マイルーム家具配置変更リクエスト.
/// </summary>
public class MyRoomChangeLayoutRequestPacket : RequestPacket
{
	long unique_item_no;
	int  change_type;
	int	 direction;
	long parent_item_no;
	int placement_no;
	int  position_x;
	int  position_y;

	/// <summary>
	/// 追加用
	/// </summary>
	/// <param name="layoutInfo">Layout情報</param>
	public MyRoomChangeLayoutRequestPacket(int change_type, MyRoomLayoutInfo layoutInfo) {
		// From the layout info, the client-side positions ClientPosX and ClientPosY are the ones
		// sent; the change type comes from the caller.
		setMember(change_type, layoutInfo.ItemUniqueId, layoutInfo.Direction, layoutInfo.ParentItemUniqueId,
			layoutInfo.PlacementNo, layoutInfo.ClientPosX, layoutInfo.ClientPosY);
	}

	/// <summary>
	/// 編集用
	/// </summary>
	public MyRoomChangeLayoutRequestPacket(int change_type,
		long unique_item_no,
		int direction,
		long parent_item_no,
		int placement_no,
		int position_x,
		int position_y) {
		setMember(change_type, unique_item_no, direction, parent_item_no, placement_no, position_x, position_y);
	}

	private void setMember(int change_type,
		long unique_item_no,
		int direction,
		long parent_item_no,
		int placement_no,
		int position_x,
		int position_y) {

		this.unique_item_no	= unique_item_no;
		this.change_type	= change_type;
		this.direction	    = direction;
		this.parent_item_no	= parent_item_no;
		this.placement_no	= placement_no;
		this.position_x		= position_x;
		this.position_y		= position_y;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYROOM_CHANGE_LAYOUT; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">送る情報</param>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Wire order differs from parameter order: the item id comes first, then the change type.
		// Both item ids are written as 64-bit values and every other field as an int.
		request.WriteLongLong( unique_item_no );
		request.WriteInt( change_type );
		request.WriteInt( direction );
		request.WriteLongLong( parent_item_no );
		request.WriteInt( placement_no );
		request.WriteInt( position_x );
		request.WriteInt( position_y );
	}
}
