/// <summary> 参加申請一覧取得レスポンスパケット </summary> 
public class SiegeGetAppListResponse : ResponsePacket
{
    /// <summary> 参加申請一覧 </summary> 
    public AllianceData[] infoS = new AllianceData[] { };


    public override bool ReadResponse(BinaryInputStream response)
    {
        //参加申請件数
        this.infoS = new AllianceData[response.ReadByte()];

        // The array size comes from one byte read, and each slot gets one application.
        for (int ii = 0; ii < this.infoS.Length; ++ii)
        {
            AllianceData data = new AllianceData();
            //参加申請一覧
            data = new AllianceData();
            // Each application holds only the guild number and the guild name.
            data.guild_no = response.ReadInt();
            data.guild_name = response.ReadStdString();

            this.infoS[ii] = data;
        }

        return true;
    }
}
