/// <summary>オフィシャルPVPゲスト登録予定チーム 情報抽出 レスポンスパケット</summary>
public class OPvPFriendTeamInfoResponse : ResponsePacket
{
    /// <summary>情報 </summary>
    public OfficialPvpTeamdata[] infoS = new OfficialPvpTeamdata[] { };
    public bool exist_repeat;

    public override bool ReadResponse(BinaryInputStream response)
    {
        // The team count comes from a single byte read. The array is sized to it before any record
        // is read.
        int listCount = response.ReadByte();
        this.infoS = new OfficialPvpTeamdata[listCount];

        for (int i = 0; i < this.infoS.Length; ++i)
        {
            OfficialPvpTeamdata committee = new OfficialPvpTeamdata();
            committee = new OfficialPvpTeamdata();

            // 昨シーズンの情報
            committee.team_no = response.ReadInt();
            committee.team_name = response.ReadStdString();
            committee.leader_no = response.ReadInt();
            committee.leader_name = response.ReadStdString();
            committee.score = response.ReadInt();
            committee.final_score = response.ReadInt();
            committee.member_num = response.ReadInt();
            committee.rec_flg = response.ReadInt();

            // Each slot is filled in order, so infoS ends with exactly listCount teams.
            this.infoS[i] = committee;
        }

        return true;
    }
}
