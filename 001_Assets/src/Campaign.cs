using System.Collections.Generic;

/// <summary>
/// キャンペーンリスト取得要求パケット。
/// </summary>
public class GetCampaignListRequestPacket : RequestPacket
{
    /// <summary>
    /// ショップ番号。
    /// </summary>
    private int shopNo;

    /// <summary>
    /// キャンペーンリスト取得要求パケットを初期化します。
    /// </summary>
    /// <param name="shopNo">ショップ番号。</param>
    public GetCampaignListRequestPacket(int shopNo)
    {
        this.shopNo = shopNo;
    }

    /// <summary>
    /// パケットタイプを返します。
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST; }
    }

    /// <summary>
    /// リクエストボディのシリアライズを行います。
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(shopNo);
    }
}

/// <summary>
/// キャンペーン適用要求パケット。
/// </summary>
public class ApplyCampaignRequestPacket : RequestPacket
{
    /// <summary>
    /// キャンペーン番号。
    /// </summary>
    private int campaignNo;

    /// <summary>
    /// キャンペーン適用要求パケットを初期化します。
    /// </summary>
    /// <param name="campaignNo">キャンペーン番号。</param>
    public ApplyCampaignRequestPacket(int campaignNo)
    {
        this.campaignNo = campaignNo;
    }

    /// <summary>
    /// パケットタイプを返します。
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_APPLY_CAMPAIGN; }
    }

    /// <summary>
    /// リクエストボディのシリアライズを行います。
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(campaignNo);
    }
}

/// <summary>
/// キャンペーンリスト取得応答パケット。
/// </summary>
public class GetCampaignListResponsePacket : ResponsePacket
{
    /// <summary>
    /// キャンペーンリスト。
    /// </summary>
    private List<CampaignInfo> campaignInfoList;

    /// <summary>
    /// キャンペーンリスト取得応答パケットを初期化します。
    /// </summary>
    public GetCampaignListResponsePacket()
    {
    }

    /// <summary>
    /// キャンペーンリストを取得します。
    /// </summary>
    public List<CampaignInfo> CampaignInfoList { get { return campaignInfoList; } }

    /// <summary>
    /// レスポンスボディのデシリアライズを行います。
    /// </summary>
    /// <param name="response">レスポンス。</param>
    /// <returns>デシリアライズが成功か。</returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        campaignInfoList = new List<CampaignInfo>();

        short count = response.ReadShort();

        for (int i = 0; i < count; i++)
        {
            int campaignNo = response.ReadInt();
            bool isApplied = response.ReadBool();
            campaignInfoList.Add(new CampaignInfo(campaignNo, isApplied));
        }

        return true;
    }
}

/// <summary>
/// キャンペーン適用応答パケット。
/// </summary>
public class ApplyCampaignResponsePacket : ResponsePacket
{
    /// <summary>
    /// 結果。
    /// </summary>
    private ServerApiResult result;

    /// <summary>
    /// キャンペーン適用応答パケットを初期化します。
    /// </summary>
    public ApplyCampaignResponsePacket()
    {
    }

    /// <summary>
    /// 結果を取得します。
    /// </summary>
    public ServerApiResult Result { get { return result; } }

    /// <summary>
    /// レスポンスボディのデシリアライズを行います。
    /// </summary>
    /// <param name="response">レスポンス。</param>
    /// <returns>デシリアライズが成功か。</returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// キャンペーン情報。
/// </summary>
public struct CampaignInfo
{
    /// <summary>
    /// キャンペーン番号。
    /// </summary>
    public readonly int CampaignNo;

    /// <summary>
    /// キャンペーンを適用したかどうか。
    /// </summary>
    public readonly bool IsApplied;

    /// <summary>
    /// キャンペーン情報を初期化します。
    /// </summary>
    /// <param name="campaignNo">キャンペーン番号。</param>
    /// <param name="isApplied">キャンペーンを適用したかどうか。</param>
    public CampaignInfo(int campaignNo, bool isApplied)
    {
        CampaignNo = campaignNo;
        IsApplied = isApplied;
    }
}
