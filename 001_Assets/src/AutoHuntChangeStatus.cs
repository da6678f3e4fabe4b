/// <summary>
/// 自動周回ステータス変更リクエスト.
/// </summary>
public class AutoHuntChangeStatusRequest : RequestPacket {

    byte autorun_status;

	/// <summary>
	/// 自動周回ステータス変更リクエストのインスタンスを生成する.
	/// </summary>
	public AutoHuntChangeStatusRequest(byte autorun_status) {
        this.autorun_status = autorun_status;
	}
	
	/// <summary>
	/// パケットタイプを取得する.
	/// </summary>
	/// <value>パケットタイプ.</value>
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS;
		}
	}
	
	/// <summary>
	/// リクエストボディのシリアライズを行う.
	/// </summary>
	/// <param name="request">リクエスト.</param>
	public void WriteRequestBody ( BinaryOutputStream request ) {
        request.WriteByte( this.autorun_status );
    }
}

/// <summary>
/// 自動周回ステータス変更レスポンス
/// </summary>
public class AutoHuntChageStatusResponse : ResponsePacket {
	/// <summary>
	/// 結果.
	/// </summary>
	public ServerApiResult result;
	
	/// <summary>
	/// レスポンスボディのデシリアライズを行う.
	/// </summary>
	/// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
	/// <param name="response">レスポンス.</param>
	public override bool ReadResponse ( BinaryInputStream response ){
		this.result = (ServerApiResult)response.ReadInt ();
		
		return true;
	}
}

/// <summary>
/// 自動周回のステータスが変更されたときに通知される
/// </summary>
public class AutoHuntStatusNotice : ResponsePacket {

    public int target_seat_no;          ///< 対象キャラのシートNo
    public byte autohunt_status;        ///< 自動周回ステータス

    /// <summary>
    /// レスポンスボディのデシリアライズを行う.
    /// </summary>
    /// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
    /// <param name="response">レスポンス.</param>
    public override bool ReadResponse(BinaryInputStream response)
    {

        this.target_seat_no = response.ReadInt();
        this.autohunt_status = response.ReadByte();
        return true;
    }
}
