/// <summary>オフィシャルPVP チーム募集一覧抽出 レスポンスパケット</summary>
public class OPvPGetCallForJobListResponse : ResponsePacket
{
    /// <summary>チーム情報 </summary>
    public OfficialPvpTeamdata[] infoS = new OfficialPvpTeamdata[] { };

    /// <summary>
    /// Reads a one-byte count, then for each team an int team number, team and leader names as
    /// strings, and an int member count.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        int listCount = response.ReadByte();
        this.infoS = new OfficialPvpTeamdata[listCount];

        for (int i = 0; i < this.infoS.Length; ++i)
        {
            OfficialPvpTeamdata committee = new OfficialPvpTeamdata();

            committee.team_no = response.ReadInt();
            committee.team_name = response.ReadStdString();
            committee.leader_name = response.ReadStdString();
            committee.member_num = response.ReadInt();

            // Every slot is filled with a fresh object, so no entry in infoS is left null.
            this.infoS[i] = committee;
        }

        return true;
    }
}
