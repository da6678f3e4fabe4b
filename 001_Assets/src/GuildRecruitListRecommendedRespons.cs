/// <summary>
/// Reads recommended recruiting guilds into GuildRecruitListRespons.GuildRecruitInfo entries.
/// </summary>
public class GuildRecruitListRecommendedRespons : ResponsePacket
{
    public GuildRecruitListRespons.GuildRecruitInfo[] infoS = new GuildRecruitListRespons.GuildRecruitInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        // One-byte count; unlike the plain recruit list, the master number and policy are read
        // inline in each record and there is no exist_next flag or trailing section, so each entry
        // is complete once the loop ends.
        this.infoS = new GuildRecruitListRespons.GuildRecruitInfo[response.ReadByte()];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            GuildRecruitListRespons.GuildRecruitInfo info;
            info = new GuildRecruitListRespons.GuildRecruitInfo();
            info.guild_no = response.ReadInt();
            info.name = response.ReadStdString(false);
            info.lv = response.ReadShort();
            info.amount = response.ReadByte();
            info.min_lv = response.ReadShort();
            info.max_lv = response.ReadShort();
            info.message = response.ReadStdString(true);
            info.guild_master_no = response.ReadInt();
            info.policy = response.ReadInt();
            this.infoS[i] = info;
        }
        return true;
    }
}
