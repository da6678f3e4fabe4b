/// <summary>
/// Holds a guild level with its raw semicolon-separated skill string and its title text. ToString
/// prints all three fields on one line.
/// </summary>
public class GuildRankUpElement
{
    public int guild_lv;
    public string levelUpReleaseSkill;
    public string levelUpWordingTitle;

    public GuildRankUpElement()
    {
        this.guild_lv = 0;
        this.levelUpReleaseSkill = string.Empty;
        this.levelUpWordingTitle = string.Empty;
    }

    public override string ToString()
    {
        return string.Format("guild_lv:{0} levelUpReleaseSkill:[{1}] levelUpWordingTitle:[{2}]",
            guild_lv, levelUpReleaseSkill, levelUpWordingTitle);
    }
}
