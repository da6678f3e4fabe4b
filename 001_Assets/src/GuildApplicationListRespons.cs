/// <summary>
/// Reads a one-byte count of guild applicants, each with a number, name, level, job number and job
/// level.
/// </summary>
public class GuildApplicationListRespons : ResponsePacket
{
    public GuildApplicationInfo[] infoS = new GuildApplicationInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.infoS = new GuildApplicationInfo[response.ReadByte()];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            GuildApplicationInfo info;
            info = new GuildApplicationInfo();
            info.charactor_no = response.ReadInt();
            info.name = response.ReadStdString(false);
            info.lv = response.ReadShort();
            info.job_no = response.ReadByte();
            info.job_lv = response.ReadShort();
            // master_trust is not in the stream and is always false after parsing.
            info.master_trust = false;
            this.infoS[i] = info;
        }
        return true;
    }

    /// <summary>
    /// lv and job_lv come from shorts, job_no from a byte.
    /// </summary>
    public struct GuildApplicationInfo
    {
        public int charactor_no;
        public string name;
        public int lv;
        public int job_no;
        public int job_lv;
        public bool master_trust;
    }
}
