/// <summary>
/// アカウントごとのキャラ削除回数申請クラス
/// </summary>
public class AccountDailyCharacterDeleteCountRequestPacket : RequestPacket
{
    public AccountDailyCharacterDeleteCountRequestPacket()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_ACCOUNT_CHARACTER_DELETE_COUNT;
        }
    }

    /// <summary>
    /// The request has no body, so the packet type alone tells the server what is being asked.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}

/// <summary>
/// アカウントキャラ削除回数回答クラス
/// </summary>
public class AccountDailyCharacterDeleteCountResponsePacket : ResponsePacket
{
    public int count = 0;                                       /**< 本日のキャラ削除回数 */

    /// <summary>
    /// 回答データを解析する関数
    /// </summary>
    /// <param name="response">受信データ</param>
    /// <returns>true:チェック通過、false:チェックエラー終了</returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // Reads one int into count and returns true without checking for any further data.
        this.count = response.ReadInt();

        return true;
    }
}
