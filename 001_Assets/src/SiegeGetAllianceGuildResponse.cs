/// <summary> 総連盟所属ギルド情報レスポンスパケット </summary> 
public class SiegeGetAllianceGuildResponse : ResponsePacket
{
    /// <summary> 総連盟所属ギルド情報 </summary> 
    public AllianceData[] infoS = new AllianceData[] { };


    public override bool ReadResponse(BinaryInputStream response)
    {
        //総連盟所属ギルド情報
        this.infoS = new AllianceData[response.ReadByte()];

        // The first pass reads only each guild's number and name.
        for (int ii = 0; ii < this.infoS.Length; ++ii)
        {
            AllianceData data = new AllianceData();
            data = new AllianceData();
            data.guild_no = response.ReadInt();
            data.guild_name = response.ReadStdString();

            this.infoS[ii] = data;
        }
        // The join times follow as a second block in the same guild order, one 64-bit value each,
        // and this block is always read.
        for (int ii = 0; ii < this.infoS.Length; ++ii)
        {
            infoS[ii].join_time = response.ReadLongLong();
        }
        return true;
    }
}
