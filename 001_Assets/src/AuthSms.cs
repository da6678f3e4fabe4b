public class AuthSmsUpdateRequest : RequestPacket {

	public AuthSmsUpdateRequest(bool isCooperation) {
		this.isCooperation = isCooperation;
	}

	/// <summary>
	/// パケットタイプを取得する.
	/// </summary>
	/// <value>パケットタイプ.</value>
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_AUTH_SMS_UPDATE;
		}
	}

	/// <summary>
	/// 連携済みかどうか.
	/// </summary>
	/// <value>連携済みかどうか</value>
	public bool isCooperation { get; set; }
	
	/// <summary>
	/// リクエストボディのシリアライズを行う.
	/// </summary>
	/// <param name="request">リクエスト.</param>
	public void WriteRequestBody ( BinaryOutputStream request ) {
		request.WriteBool (this.isCooperation);
	}
}

public class AuthSmsUpdateResponse : ResponsePacket {
	/// <summary>
	/// パケットタイプを取得する.
	/// </summary>
	/// <value>パケットタイプ.</value>
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_AUTH_SMS_UPDATE;
		}
	}

	/// <summary>
	/// 結果.
	/// </summary>
	public PacketResult result {get;set;}

	/// <summary>
	/// レスポンスボディのデシリアライズを行う.
	/// </summary>
	/// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
	/// <param name="response">レスポンス.</param>
	public override bool ReadResponse ( BinaryInputStream response ){
		this.result = (PacketResult)response.ReadInt ();

		return true;
	}
}

public class AuthSmsCheckRequest : RequestPacket {
	/// <summary>
	/// パケットタイプを取得する.
	/// </summary>
	/// <value>パケットタイプ.</value>
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_AUTH_SMS_CHECK;
		}
	}

	/// <summary>
	/// リクエストボディのシリアライズを行う.
	/// </summary>
	/// <param name="request">リクエスト.</param>
	public void WriteRequestBody ( BinaryOutputStream request ) {
	}
}

public class AuthSmsCheckResponse : ResponsePacket {
	
	/// <summary>
	/// パケットタイプを取得する.
	/// </summary>
	/// <value>パケットタイプ.</value>
	public PacketType packetType {
		get {
			return PacketType.PACKET_TYPE_AUTH_SMS_CHECK;
		}
	}
	
	/// <summary>
	/// 結果.
	/// </summary>
	public PacketResult result {get;set;}

	/// <summary>
	/// SMS認証の有効の有無
	/// </summary>
	/// <value><c>true</c> 成功; <c>false</c> そうではない</value>
	public bool isCooperation {get;set; }
	
	/// <summary>
	/// レスポンスボディのデシリアライズを行う.
	/// </summary>
	/// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
	/// <param name="response">レスポンス.</param>
	public override bool ReadResponse ( BinaryInputStream response ){
		this.result = (PacketResult)response.ReadInt ();
		this.isCooperation = response.ReadBool ();

		return true;
	}
}
