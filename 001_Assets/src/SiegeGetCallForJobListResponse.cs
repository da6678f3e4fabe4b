/// <summary> 募集連盟情報抽出レスポンスパケット </summary> 
public class SiegeGetCallForJobListResponse : ResponsePacket
{
    /// <summary> 攻城戦総連盟情報 </summary> 
    public AllianceData[] infoS = new AllianceData[] { };


    public override bool ReadResponse(BinaryInputStream response)
    {
        //攻城戦総連盟情報
        this.infoS = new AllianceData[response.ReadByte()];

        // The count byte sizes the array, and each slot is filled with one alliance record.
        for (int ii = 0; ii < this.infoS.Length; ++ii)
        {
            AllianceData data = new AllianceData();
            //攻城戦総連盟情報
            data = new AllianceData();
            // The record layout matches the name-search reply: number, guild number, name, flag,
            // count and delete flag.
            data.alli_no = response.ReadInt();
            data.guild_no = response.ReadInt();
            data.guild_name = response.ReadStdString();
            data.recruting_flg = response.ReadInt();
            data.alliance_cnt = response.ReadInt();
            data.delete_flg = response.ReadInt();

            this.infoS[ii] = data;
        }

        return true;
    }
}
