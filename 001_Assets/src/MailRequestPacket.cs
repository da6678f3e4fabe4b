/// <summary>
/// Declares the login bonus result struct and the packets that request login bonuses and that list
/// or delete friend and guild mail. Each request class returns a fixed PacketType and writes its
/// fields to a BinaryOutputStream in a set order. The response class reads the same fields back
/// from a BinaryInputStream in wire order. The four list requests send the same two shorts, start
/// index then maximum count, and differ only in PacketType. The two delete requests send a count
/// followed by that many integer IDs.
/// </summary>
public static class LoginBonusPacketDefine
{
    public struct LoginBonusGetInfo
    {
        /// ログインボーナスを取得したか
        public bool isGetBonus;
        /// ログインボーナスがメールに送られたか
        public bool isSendMailBonus;
        /// 継続中のログインボーナス取得数
        public int chainGainCount;
        /// 継続中のログイン日数
        public int chainLoginCount;

        public override string ToString()
        {
            // Builds a multi-line debug string with one indented, labelled line per field. For
            // example, isGetBonus true and chainLoginCount 5 give lines ending in True and 5.
            return string.Format("　ログインボーナスを取得したか:{0}\n　ログインボーナスがメールに送られたか:{1}\n　継続中のログインボーナス取得数:{2}\n　継続中のログイン日数:{3}", isGetBonus, isSendMailBonus, chainGainCount, chainLoginCount);
        }
    }
}

public class LoginBonusGetRequestPacket : RequestPacket
{
    public LoginBonusGetRequestPacket()
    { }

    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_LOGIN_BONUS_GET; }
    }

    /// <summary>
    /// The body is empty, so this request is told apart only by its PacketType.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    { }
}

public class LoginBonusGetResponsePacket : ResponsePacket
{
    /// <summary>
    /// Two blocks of identical layout arrive back to back, daily first and total second. Swapping
    /// the two read groups would put each block into the wrong field.
    /// </summary>
    public LoginBonusPacketDefine.LoginBonusGetInfo dailyLoginBonusInfo;
    public LoginBonusPacketDefine.LoginBonusGetInfo totalLoginBonusInfo;
    public LoginBonusGetResponsePacket()
    { }

    /// <summary>
    /// Reads each block's four fields in struct declaration order, two bools then two ints, and
    /// returns true whatever the content.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        dailyLoginBonusInfo.isGetBonus = response.ReadBool();
        dailyLoginBonusInfo.isSendMailBonus = response.ReadBool();
        dailyLoginBonusInfo.chainGainCount = response.ReadInt();
        dailyLoginBonusInfo.chainLoginCount = response.ReadInt();

        totalLoginBonusInfo.isGetBonus = response.ReadBool();
        totalLoginBonusInfo.isSendMailBonus = response.ReadBool();
        totalLoginBonusInfo.chainGainCount = response.ReadInt();
        totalLoginBonusInfo.chainLoginCount = response.ReadInt();

        return (true);
    }
}

/// <summary>
/// [V1]フレンドタブ.
/// メールリクエストパケット.
/// サーバに送る例：[総件数 2 byte][取得番号 2 byte]
/// </summary>
public class FriendMailRequestPacket : RequestPacket
{
    // 取得開始インデックス.
    private short fromIndex;
    // 最大取得数.
    private short maxCount;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="fromIndex">取得開始インデックス</param>
    /// <param name="maxCount">最大取得数</param>
    public FriendMailRequestPacket(short fromIndex, short maxCount)
    {
        // Both values are kept as shorts, so each is written as a 2-byte field by WriteShort
        // below.
        this.fromIndex = fromIndex;
        this.maxCount = maxCount;
    }

    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_GET_FRIEND_MAIL; }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // Start index is written before maximum count. For example, (0, 20) writes 0 and then 20
        // as two shorts.
        request.WriteShort(fromIndex);
        request.WriteShort(maxCount);
    }
}

/// <summary>
/// [V1]フレンド送信メールリクエストパケット.
/// サーバに送る例：[取得開始番号 2 byte][最大取得数 2 byte]
/// </summary>
public class FriendSendMailRequestPacket : RequestPacket
{
    // 取得開始インデックス.
    private short fromIndex;
    // 最大取得数.
    private short maxCount;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="fromIndex">取得開始インデックス</param>
    /// <param name="maxCount">最大取得数</param>
    public FriendSendMailRequestPacket(short fromIndex, short maxCount)
    {
        this.fromIndex = fromIndex;
        this.maxCount = maxCount;
    }

    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_GET_SEND_FRIEND_MAIL; }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // Same layout as the friend mail list request: start index, then maximum count.
        request.WriteShort(fromIndex);
        request.WriteShort(maxCount);
    }
}


/// <summary>
/// フレンド送信メールリクエストパケット.
/// サーバに送る例：[送信ID mulu4]+
/// </summary>
public class DeleteSendFriendMailRequestPacket : RequestPacket
{
    private int[] sendNos;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="sendNos">送信IDリスト</param>
    public DeleteSendFriendMailRequestPacket(params int[] sendNos)
    {
        // Keeps the caller's array reference as it is, so later changes to that array before
        // sending show up in the body. Called with no arguments, params supplies an empty array.
        this.sendNos = sendNos;
    }

    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_DELETE_SEND_FRIEND_MAIL; }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // The count comes before the IDs so the receiver knows how many integers follow. With IDs
        // 7 and 9 the body is the count 2, then 7, then 9, and with no IDs it is only the count 0.
        request.WriteShort(sendNos.Length);
        for (int i = 0; i < sendNos.Length; ++i)
        {
            request.WriteInt(sendNos[i]);
        }
    }
}

/// <summary>
/// [V1]ギルドメールリクエストパケット.
/// サーバに送る例：[総件数 2 byte][取得番号 2 byte]
/// </summary>
public class GuildMailRequestPacket : RequestPacket
{
    // 取得開始インデックス.
    private short fromIndex;
    // 最大取得数.
    private short maxCount;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="fromIndex">取得開始インデックス</param>
    /// <param name="maxCount">最大取得数</param>
    public GuildMailRequestPacket(short fromIndex, short maxCount)
    {
        this.fromIndex = fromIndex;
        this.maxCount = maxCount;
    }

    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_GET_GUILD_MAIL; }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // Start index first, maximum count second, matching the other list requests apart from
        // PacketType.
        request.WriteShort(fromIndex);
        request.WriteShort(maxCount);
    }
}

/// <summary>
/// [V1]ギルド送信メールリクエストパケット.
/// サーバに送る例：[取得開始番号 2 byte][最大取得数 2 byte]
/// </summary>
public class GuildSendMailRequestPacket : RequestPacket
{
    // 取得開始インデックス.
    private short fromIndex;
    // 最大取得数.
    private short maxCount;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="fromIndex">取得開始インデックス</param>
    /// <param name="maxCount">最大取得数</param>
    public GuildSendMailRequestPacket(short fromIndex, short maxCount)
    {
        this.fromIndex = fromIndex;
        this.maxCount = maxCount;
    }

    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_GET_SEND_GUILD_MAIL; }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // Same two-short layout as the other list requests, sent under the guild sent-mail
        // PacketType.
        request.WriteShort(fromIndex);
        request.WriteShort(maxCount);
    }
}

/// <summary>
/// ギルド送信メールリクエストパケット.
/// サーバに送る例：[送信ID mulu4]+
/// </summary>
public class DeleteSendGuildMailRequestPacket : RequestPacket
{
    private int[] sendNos;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="sendNos">送信IDリスト</param>
    public DeleteSendGuildMailRequestPacket(params int[] sendNos)
    {
        this.sendNos = sendNos;
    }

    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_DELETE_SEND_GUILD_MAIL; }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // Count first, then one int per ID, the same layout as the friend delete request.
        request.WriteShort(sendNos.Length);
        for (int i = 0; i < sendNos.Length; ++i)
        {
            request.WriteInt(sendNos[i]);
        }
    }
}
