/// <summary>
/// Captures party recruitment settings, either from a PartyAcceptInfo or from individual arguments,
/// and serializes them for PACKET_TYPE_PARTY_CHANGE_ACCEPT_ALL_CHANNEL. Both constructors copy the
/// first featureFilterNum job numbers into a new array owned by the request. When featureFilterNum
/// is zero or negative, featureNo stays null. WriteRequestBody narrows several fields with casts,
/// which sets the value ranges callers must keep.
/// </summary>
public class PartyChangeAcceptAllChannelRequest : RequestPacket {
	private bool enable;
	private int amount;		// パーティ募集が出来る最大人数
	private int minLv;		// パーティ参加出来るキャラの最小Lv
	private int maxLv;		// パーティ参加出来るキャラの最大Lv
	private int minInspection;	// 参照数値の最小値
	private int maxInspection;	// 参照数値の最大値
	private int featureFilterNum;	// 参入出来る職数
	private int[] featureNo;//int型[参入可能職の数]職業No
	private string comment;		// コメント
	private string password;	// パーティ加入パスワード。設定しない場合は空の文字列

	public PartyChangeAcceptAllChannelRequest(bool enable, PartyAcceptInfo info)
	{
		this.enable = enable;
		this.amount = info.amount;
		this.minLv = info.minLv;
		this.maxLv = info.maxLv;
		this.minInspection = info.minInspection;
		this.maxInspection = info.maxInspection;
		this.featureFilterNum = info.featureFilterNum;
		// The source array must hold at least featureFilterNum entries, or indexing throws; a null
		// info throws before this point.
		if (this.featureFilterNum > 0) {
			this.featureNo = new int[this.featureFilterNum];
			for (int i = 0; i < this.featureFilterNum; i++) {
				this.featureNo[i] = info.featureNo[i];
			}
		}
		this.comment = info.comment;
		this.password = info.password;
	}

	public PartyChangeAcceptAllChannelRequest( bool enable, int amount, int minLv, int maxLv, string comment, string password, int minInspection, int maxInspection, int featureFilterNum, int[] featureNo )
	{
		this.enable = enable;
		this.amount = amount;
		this.minLv = minLv;
		this.maxLv = maxLv;
		this.minInspection = minInspection;
		this.maxInspection = maxInspection;
		this.featureFilterNum = featureFilterNum;
		// Same copy rule as the other overload, so the caller's array can change afterwards
		// without affecting this request.
		if ( this.featureFilterNum > 0 ) {
			this.featureNo = new int[this.featureFilterNum];
			for ( int i = 0; i < this.featureFilterNum; i++ ){
				this.featureNo[i] = featureNo[i];
			}
		}
		this.comment = comment;
		this.password = password;
	}

	#region RequestPacket 実装
	public PacketType packetType { get { return PacketType.PACKET_TYPE_PARTY_CHANGE_ACCEPT_ALL_CHANNEL; } }

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteBool( enable );
		// The (byte) and (short) casts keep only the low bits, so amount fits 0–255 and
		// minLv/maxLv fit -32768–32767; for example, amount 256 is sent as 0.
		request.WriteByte( (byte)amount );
		request.WriteShort( (short)minLv );
		request.WriteShort( (short)maxLv );
		request.WriteInt( minInspection );
		request.WriteInt( maxInspection );
		// The count is sent as one byte, while the loop below writes featureFilterNum ints, so the
		// two agree only for 0–255. With zero or a negative value the loop never runs, which keeps
		// the null featureNo array from being read.
		request.WriteByte( (byte)featureFilterNum );
		for ( int i = 0; i < featureFilterNum; i++ ) {
			request.WriteInt( featureNo[i] );
		}
		// comment and password come last, each written through WriteStdString with false.
		request.WriteStdString( comment, false );
		request.WriteStdString( password , false );
	}
	#endregion RequestPacket 実装
}
