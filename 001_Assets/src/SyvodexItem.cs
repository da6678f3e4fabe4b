using System.Collections.Generic;

/// <summary>
/// マーケットアチーブポイント同期リクエスト パケット
/// </summary>
public class SyvodexAchivePointSyncRequestPacket : RequestPacket
{
    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_ACHIEVE_POINT_SYNC; }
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
/// マーケットアチーブポイント同期レスポンスパケット
/// </summary>
public class SyvodexAchivePointSyncResponsePacket : ResponsePacket
{
    public ServerApiResult result;


    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_ACHIEVE_POINT_SYNC; }
    }

    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
/// <summary>
/// マーケット 預かり所入庫リクエストパケット
/// </summary>
public class SyvodexDepositRequestPacket : RequestPacket
{
    long unique_id = 0;

    /// <summary>
    /// コンストラクター
    /// </summary>
    /// <param name="unique_id">アイテム固有ID</param>
    public SyvodexDepositRequestPacket(long unique_id)
    {
        this.unique_id = unique_id;
    }

    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_DEPOSIT; }
    }

    /// <summary>
    /// リクエストシリアライズ
    /// </summary>
    /// <param name="request"></param>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteLongLong(unique_id);
    }
}

/// <summary>
/// マーケット 預かり所入庫レスポンスパケット
/// </summary>
public class SyvodexDepositResponsePacket : ResponsePacket
{
    /// <summary>
    /// API実行結果
    /// </summary>
    public ServerApiResult result;

    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// ストア 現在KPリクエストパケット
/// </summary>
public class SyvodexGetKpRequestPacket : RequestPacket
{
    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_GET_KP; }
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
/// ストア 現在KPレスポンスパケット
/// </summary>
public class SyvodexGetKpResponsePacket : ResponsePacket
{
    public int kp;

    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_GET_KP; }
    }

    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        kp = response.ReadInt();
        return true;
    }
}

/// <summary>
/// マーケット 預かり所アイテムリストリクエストパケット
/// </summary>
public class SyvodexItemListRequestPacket : RequestPacket
{
    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_ITEM_LIST; }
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
/// マーケット 預かり所アイテムリストレスポンスパケット
/// </summary>
public class SyvodexItemListResponsePacket : ResponsePacket
{
    public ServerApiResult result;
    public byte total;
    public List<RetrieveItem> retrieveItems;

    public struct RetrieveItem
    {
        public string serialCode;
        public int itemNo;
        public RetrieveItem(string syvodexItemSerialCode, int itemNo)
        {
            serialCode = syvodexItemSerialCode;
            this.itemNo = itemNo;
        }
    }

    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        total = response.ReadByte();
        retrieveItems = new List<RetrieveItem>();

        for (int i = 0; i < total; i++)
        {
            string serialCode = response.ReadStdString(true);
            int itemNo = response.ReadInt();
            retrieveItems.Add( new RetrieveItem(serialCode , itemNo));
        }


        return true;
    }
}

/// <summary>
/// マーケット 預かり所出庫リクエストパケット
/// </summary>
public class SyvodexRetrieveRequestPacket : RequestPacket
{
    string serialCode;
    /// <summary>
    /// コンストラクター
    /// </summary>
    /// <param name="serialCode">シリアルコード</param>
    public SyvodexRetrieveRequestPacket(string serialCode)
    {
        this.serialCode = serialCode;
    }

    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_ITEM_RETRIEVE; }
    }

    /// <summary>
    /// リクエストシリアライズ
    /// </summary>
    /// <param name="request"></param>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteStdString(serialCode, true);
    }
}

/// <summary>
/// マーケット 預かり所出庫レスポンスパケット
/// </summary>
public class SyvodexRetrieveResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

/// <summary>
/// マーケット UI開放数リクエストパケット
/// </summary>
public class SyvodexUiOpenRequestPacket : RequestPacket
{
    /// <summary>
    /// パケットタイプ
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_SYVODEX_UI_OPEN; }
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
/// マーケット UI開放数レスポンスパケット
/// </summary>
public class SyvodexUiOpenResponsePacket : ResponsePacket
{
    public ServerApiResult result;
    public int useSlot = -1;
    public int depositLimit = -1;

    /// <summary>
    /// レスポンスデシリアライズ
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            useSlot = response.ReadInt();                 ///< 使用スロット数
            depositLimit = response.ReadInt();            ///< 預りボックス格納上限
        }
        return true;
    }
}
