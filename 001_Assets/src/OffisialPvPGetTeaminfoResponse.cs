/// <summary>オフィシャルPVPチーム情報取得 レスポンスパケット</summary>
public class OffisialPvPGetTeaminfoResponse : ResponsePacket
{
    /// <summary>チーム情報 </summary>
    public OfficialPvpTeamdata infoS;
    public bool exist_repeat;

    /// <summary>
    /// Reads two consecutive team records with identical layout: int team number, name string, int
    /// leader number and leader name string, then ints for score, final score, member count and
    /// rec_flg.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.infoS = new OfficialPvpTeamdata();

        // 昨シーズンの情報
        this.infoS.team_no = response.ReadInt();
        this.infoS.team_name = response.ReadStdString();
        this.infoS.leader_no = response.ReadInt();
        this.infoS.leader_name = response.ReadStdString();
        this.infoS.score = response.ReadInt();
        this.infoS.final_score = response.ReadInt();
        this.infoS.member_num = response.ReadInt();
        this.infoS.rec_flg = response.ReadInt();

        // 直近のシーズンの情報
        this.infoS.team_no = response.ReadInt();
        this.infoS.team_name = response.ReadStdString();
        this.infoS.leader_no = response.ReadInt();
        this.infoS.leader_name = response.ReadStdString();
        this.infoS.score = response.ReadInt();
        this.infoS.final_score = response.ReadInt();
        this.infoS.member_num = response.ReadInt();
        this.infoS.rec_flg = response.ReadInt();

        return true;
    }
}
