/// <summary>
/// 銀行預ける
/// </summary>
public class BankDepositRequest : RequestPacket
{
    int money = 0;

    /// <summary>
    /// 銀行預ける
    /// </summary>
    /// <param name="money">金額</param>
    public BankDepositRequest(int money)
    {
        this.money = money;
    }

    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_BANK_DEPOSIT; }
    }

    /// <summary>
    /// リクエストシリアライズ
    /// </summary>
    /// <param name="request"></param>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(money);
    }
}

/// <summary>
/// 銀行出す
/// </summary>
public class BankWithdrawRequest : RequestPacket
{
    int money = 0;

    /// <summary>
    /// 銀行出す
    /// </summary>
    /// <param name="money">金額</param>
    public BankWithdrawRequest(int money)
    {
        this.money = money;
    }

    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_BANK_WITHDRAW; }
    }

    /// <summary>
    /// リクエストシリアライズ
    /// </summary>
    /// <param name="request"></param>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(money);
    }
}

/// <summary>
/// 銀行の状況のリクエスト
/// </summary>
public class BankStatusRequest : RequestPacket
{
    /// <summary>
    /// 銀行の状況をリクエストを生成する
    /// </summary>
    public BankStatusRequest()
    {
    }

    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_BANK_GET_STATUS; }
    }

    /// <summary>
    /// リクエストシリアライズ
    /// </summary>
    /// <param name="request"></param>
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}

/// <summary>
/// 銀行預け回答
/// </summary>
public class BankDepositResponse : ResponsePacket
{
    /// <summary>
	/// 結果.
	/// </summary>
	public ServerApiResult result;

    /// <summary>
    /// レスポンスボディのデシリアライズを行う.
    /// </summary>
    /// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
    /// <param name="response">レスポンス.</param>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// 銀行引き出し回答
/// </summary>
public class BankWithdrawResponse : ResponsePacket
{
    /// <summary>
    /// 結果.
    /// </summary>
    public ServerApiResult result;

    /// <summary>
    /// レスポンスボディのデシリアライズを行う.
    /// </summary>
    /// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
    /// <param name="response">レスポンス.</param>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// 銀行状況回答
/// </summary>
public class BankStatusResponse : ResponsePacket
{
    /// <summary>
    /// 預りゴールド
    /// </summary>
    public long money;

    /// <summary>
    /// レスポンスボディのデシリアライズを行う.
    /// </summary>
    /// <returns><c>true</c>, 成功, <c>false</c> 失敗.</returns>
    /// <param name="response">レスポンス.</param>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.money = response.ReadLongLong();

        return true;
    }
}
