/// <summary> ガーディアン能力ブーストする確認を取る レスポンスパケット </summary> 
public class GuildGuardianStUpConfirmResponse : ResponsePacket
{
    /// <summary> 結果 </summary> 
    public ServerApiResult result;
    public string proxy_text;

    public override bool ReadResponse(BinaryInputStream response)
    {
        //結果の取得 
        this.result = (ServerApiResult)response.ReadInt();

        // 選択した能力の詳細表記オフセット
        this.proxy_text = response.ReadStdString(true);

        return true;
    }
}
