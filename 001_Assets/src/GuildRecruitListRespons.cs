/// <summary>
/// Reads a page of recruiting guilds, then two optional tails: whether another page exists, and a
/// master number plus policy for every entry.
/// </summary>
public class GuildRecruitListRespons : ResponsePacket
{
    public bool exist_next;
    public GuildRecruitInfo[] infoS = new GuildRecruitInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.infoS = new GuildRecruitInfo[response.ReadByte()];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            GuildRecruitInfo info;
            info = new GuildRecruitInfo();
            info.guild_no = response.ReadInt();
            info.name = response.ReadStdString(false);
            info.lv = response.ReadShort();
            info.amount = response.ReadByte();
            info.min_lv = response.ReadShort();
            info.max_lv = response.ReadShort();
            info.message = response.ReadStdString(true);
            this.infoS[i] = info;
        }
        // exist_next is left unchanged when the stream ends right after the list.
        if (!response.EndOfStream())
        {
            this.exist_next = response.ReadBool();
        }
        // Pairs of master number and policy, one pair per entry in list order.
        if (!response.EndOfStream())
        {
            for (int j = 0; j < this.infoS.Length; j++)
            {
                this.infoS[j].guild_master_no = response.ReadInt();
                this.infoS[j].policy = response.ReadInt();
            }
        }
        return true;
    }

    /// <summary>
    /// Also used by the recommended list response, which fills every field in one pass.
    /// </summary>
    public struct GuildRecruitInfo
    {
        public int guild_no;
        public string name;
        public int lv;
        public string message;
        public int amount;
        public int min_lv;
        public int max_lv;
        public int guild_master_no;
        public int policy;
    }
}
