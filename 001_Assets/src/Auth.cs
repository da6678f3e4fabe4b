/// <summary>
/// サーバーへの接続処理
/// </summary>
public class AuthRequest : RequestPacket
{
    /// <summary>
    /// デバイス名
    /// </summary>
    private string _device_name;
    /// <summary>
    /// OSのバージョン情報
    /// </summary>
    private string _os_version;
    /// <summary>
    /// アプリケーションのバージョン
    /// </summary>
    private string _app_version;
    /// <summary>
    /// キャリア番号
    /// </summary>
    private int outCarrierNumber;
    /// <summary>
    /// 端末の一意の識別子デバイスUID
    /// </summary>
    private string device_uid;
    /// <summary>
    /// ユニークならID
    /// </summary>
    private string _unique_id;
    /// <summary>
    /// トークン
    /// </summary>
    private string _token;
    /// <summary>
    /// アプリケーションの名前
    /// </summary>
    private string _app_name;
    /// <summary>
    /// SIMキャリアID
    /// </summary>
    private int _sim_carrier_id;

    /// <summary>
    /// プロクシWebサーバコード(Device版)
    /// </summary>
    private ProxyWebSiteCode? proxyWebSiteCode;

    /// <summary>
    /// 認証プラットフォーム
    /// </summary>
    private AuthPlatformType _auth_pratform_type;

    /// <summary>
    /// サーバーへの接続処理
    /// </summary>
    /// <param name="info">アカウント情報</param>
    /// <param name="proxyWebSiteCode">プロクシWebサーバコード</param>
    public AuthRequest(AccountInfo info, ProxyWebSiteCode? proxyWebSiteCode)
    {
        // Copies each value at construction, and WriteRequestBody serializes these fields rather
        // than info, so the packet reflects info as it was when built.
        _device_name = info.req_model_id;
        _os_version = info.req_os_version;
        _app_version = info.req_app_version;
        outCarrierNumber = info.carrier_no;
        device_uid = info.device_uid;
        _unique_id = info.unique_id;
        _token = info.token;
        // The app name is the only value not taken from info; it is asked for from PluginUtil each
        // time a request is built.
        _app_name = PluginUtil.GetAppliName();
        _sim_carrier_id = info.sim_carrier_id;
        this.proxyWebSiteCode = proxyWebSiteCode;
        _auth_pratform_type = info.auth_platform_type;
    }

    /// <summary>
    /// MakeFullPacket writes this tag into the header, ahead of the body.
    /// </summary>
    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_AUTH;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // The fields are written by position with no tags, so this order is the wire layout. The
        // carrier number keeps only its low 8 bits, so 300 would be sent as 44.
        request.WriteByte((byte)outCarrierNumber);
        request.WriteStdString(_device_name, false);
        request.WriteStdString(_os_version, false);
        request.WriteStdString(_app_version, false);
        // Only device_uid and _token are written with the flag set to true, and each string's flag
        // has to stay as it is to keep the body unchanged.
        request.WriteStdString(device_uid, true);
        request.WriteStdString(_unique_id, false);
        request.WriteStdString(_token, true);
        request.WriteStdString(_app_name, false);
        // Unlike the one-byte carrier number, the SIM carrier id is sent as a full int.
        request.WriteInt(_sim_carrier_id);

        // プロクシWebサーバコード
        request.WriteByte(proxyWebSiteCode != null ? (byte)proxyWebSiteCode : (byte)0);

        // The platform type is an optional trailing field. When it is None the body ends after the
        // proxy byte, so its absence is signalled only by the length.
        if (_auth_pratform_type != AuthPlatformType.None)
        {
            // Sent as a 2-byte value, so the enum value has to fit in a short.
            request.WriteShort((short)_auth_pratform_type);
        }
    }
}

/// <summary>
/// アカウント認証のレスポンスパケット
/// </summary>
public class AuthResponse : ResponsePacket
{
    /// <summary> メンテナンス時間 </summary>
    public const byte RESULT_MAINTENANCE = 3;
    /// <summary> メンテナンス時間外 </summary>
    public const byte RESULT_BADTIMING = 4;
    /// <summary> Tokenが間違えっている </summary>
    public const byte RESULT_INVTOKEN = 5;
    /// <summary> 国が間違えっている </summary>
    public const byte RESULT_INV_COUNTRY = 6;

    /// <summary>
    /// レスポンス結果
    /// </summary>
    public byte inResult;
    /// <summary>
    /// アカウントの停止レベル番号
    /// </summary>
    public byte inBanLevelNo;
    /// <summary>
    /// GMフラグ
    /// </summary>
    public bool gmFlag;
    /// <summary>
    /// アカウント引越し停止中フラグ
    /// </summary>
    public bool isBanAccountMove;
    /// <summary>
    /// ゲームプレイ可能時間
    /// </summary>
    public int banLostHour;
    /// <summary>
    /// トレード停止時間
    /// </summary>
    public int banTradeLostHour;
    /// <summary>
    /// ゲーム停止時刻
    /// </summary>
    public System.DateTime banStartTime;

    /// <summary>
    /// ゲーム停止レベル
    /// </summary>
    public int banLevel;

    /// <summary>
    /// アカウント生成日時
    /// </summary>
    public string accountCreateTime;

    /// <summary>
    /// TOSに対応したアカウント
    /// </summary>
    public string tosAgreeTime;

    /// <summary>
    /// 審査端末かどうか
    /// 審査端末の場合、有料作成報酬や、毎日ログインボーナスを格納しない。
    /// </summary>
    public bool isInspection;

    /// <summary>
    /// レスポンスを読み込む
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // The result and the ban level are the only fields always read. The result can be compared
        // against the RESULT_* constants above.
        inResult = response.ReadByte();
        inBanLevelNo = response.ReadByte();

        // Each later field is read only while bytes remain, in a fixed order, so a shorter
        // response leaves the fields after the cut at their defaults (false, 0, default DateTime,
        // null). A field can be present only if every field before it is.
        if (response.mStream.available() > 0)
        {
            gmFlag = response.ReadBool();
        }
        if (response.mStream.available() > 0)
        {
            isBanAccountMove = response.ReadBool();
        }
        if (response.mStream.available() > 0)
        {
            banLostHour = response.ReadInt();
        }
        if (response.mStream.available() > 0)
        {
            banTradeLostHour = response.ReadInt();
        }
        if (response.mStream.available() > 0)
        {
            // The 8-byte value is converted through UnixTimeStampToDateTime_msec before it is
            // stored.
            long lv = response.ReadLongLong();
            banStartTime = CommonUtilBase.UnixTimeStampToDateTime_msec(lv);
        }

        if (response.mStream.available() > 0)
        {
            banLevel = response.ReadInt();
        }

        if (response.mStream.available() > 0)
        {
            accountCreateTime = response.ReadStdString(false);
        }

        if (response.mStream.available() > 0)
        {
            tosAgreeTime = response.ReadStdString(false);
        }
        if (response.mStream.available() > 0)
        {
            isInspection = response.ReadBool();
        }
        // Returns true even when the body was cut short, so callers cannot tell a missing field
        // from a default value.
        return true;
    }
}
