/// <summary> 攻城戦総連盟情報抽出レスポンスパケット </summary> 
public class SiegeGetAllianceInfoResponse : ResponsePacket
{
    /// <summary> 攻城戦総連盟情報 </summary> 
    public AllianceData info;


    public override bool ReadResponse(BinaryInputStream response)
    {
        //攻城戦総連盟情報
        this.info = new AllianceData();
        // Six fields are read in fixed wire order into a fresh AllianceData, which replaces any
        // earlier info.
        info.alli_no = response.ReadInt();
        info.guild_no = response.ReadInt();
        info.guild_name = response.ReadStdString();
        info.recruting_flg = response.ReadInt();
        info.alliance_cnt = response.ReadInt();
        info.delete_flg = response.ReadInt();

        return true;
    }
}
