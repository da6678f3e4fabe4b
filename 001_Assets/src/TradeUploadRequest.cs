/// <summary>
/// Serializes a PACKET_TYPE_TRADE_UPLOAD request: a display number, a player limit, a garage flag,
/// a money amount, and a list of payment items, each with a matching premium uid. The item and
/// premium-uid arrays are kept by reference, not copied, so the caller's changes before
/// WriteRequestBody are what get sent. pay_itemS must be non-null, and pay_premium_uidS needs at
/// least as many entries as pay_itemS.
/// </summary>
public class TradeUploadRequest : RequestPacket {
	public enum PremiumTicket {
		NO_USE = 0,
		FROM_BAG = 1,
		FROM_GARAGE = 2,
	}
	private long target_display_no;	// プレミアム衣装の画像ID（０はプレミアム衣装を使用しないことを表す）
	private int limit_player_no;		// 依頼を受けられる相手のキャラID
	private bool from_garage;
	private int pay_money;
	private MinimumItemInfo[] pay_itemS;
	private long[] pay_premium_uidS;

	public TradeUploadRequest( long target_display_no, int limit_player_no, bool from_garage, int pay_money, MinimumItemInfo[] pay_itemS, long[] pay_premium_uidS )
	{
		this.target_display_no = target_display_no;
		this.limit_player_no = limit_player_no;
		this.from_garage = from_garage;
		this.pay_money = pay_money;
		this.pay_itemS = pay_itemS;
		// When no premium uids are given, an all-zero array of the same length as pay_itemS is
		// used instead, so the second loop always has one entry per item.
		this.pay_premium_uidS = pay_premium_uidS == null ? new long[pay_itemS.Length] : pay_premium_uidS;
	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_TRADE_UPLOAD; } }
	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteLongLong( target_display_no );
		request.WriteInt( limit_player_no );
		request.WriteBool( from_garage );
		request.WriteInt( pay_money );
		// The item count is sent as one byte, so it matches the loops only for 0–255 items. Each
		// item_amount is narrowed to short.
		request.WriteByte( (byte)pay_itemS.Length );
		var count = pay_itemS.Length;
		for( var i = 0; i < count; ++i ) {
			// For two items the tail is uid0, amount0, uid1, amount1, then premium0, premium1:
			// pairs first, then all premium uids.
			request.WriteLongLong( pay_itemS[i].item_uid );
			request.WriteShort( (short)pay_itemS[i].item_amount );
		}
		for( var i = 0; i < count; ++i ) {
			request.WriteLongLong( pay_premium_uidS[i] );
		}
	}
	#endregion RequestPacket 実装
}
