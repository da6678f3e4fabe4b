/// <summary>OGvGGetGuild レスポンスパケット</summary>
public class OGvGGetGuildResponse : ResponsePacket
{
    public OfficialPvpTeamdata info;

    /// <summary>
    /// Replaces info with a new OfficialPvpTeamdata and reads three ints into it; its other fields
    /// keep their defaults.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.info = new OfficialPvpTeamdata();

        // 大連盟のギルド番号
        this.info.team_no = response.ReadInt();

        // スコア
        this.info.score = response.ReadInt();

        // 最終決戦用スコア
        this.info.final_score = response.ReadInt();

        return true;
    }
}
