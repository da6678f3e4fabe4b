/// <summary> ギルド参加申請に対する結果抽出レスポンスパケット </summary> 
public class SiegeRecAppAnsResponse : ResponsePacket
{
    /// <summary> 回答 </summary> 
    public AllianceApp info;



    public override bool ReadResponse(BinaryInputStream response)
    {
        //回答
        this.info = new AllianceApp();
        // The answer is a guild name followed by an int result code, read in that order.
        info.guild_name = response.ReadStdString();
        info.res = response.ReadInt();
        return true;
    }
}
