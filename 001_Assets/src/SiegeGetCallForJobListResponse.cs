/// <summary> 募集連盟情報抽出レスポンスパケット </summary> 
public class SiegeGetCallForJobListResponse : ResponsePacket
{
    /// <summary> 攻城戦総連盟情報 </summary> 
    public AllianceData[] infoS = new AllianceData[] { };


    public override bool ReadResponse(BinaryInputStream response)
    {
        //攻城戦総連盟情報
        this.infoS = new AllianceData[(int)response.ReadByte()];

        for (int ii = 0; ii < this.infoS.Length; ++ii)
        {
            AllianceData data = new AllianceData();
            //攻城戦総連盟情報
            data = new AllianceData();
            data.alli_no = (int)response.ReadInt();
            data.guild_no = (int)response.ReadInt();
            data.guild_name = response.ReadStdString();
            data.recruting_flg = (int)response.ReadInt();
            data.alliance_cnt = (int)response.ReadInt();
            data.delete_flg = (int)response.ReadInt();

            this.infoS[ii] = data;
        }

        return true;
    }
}
