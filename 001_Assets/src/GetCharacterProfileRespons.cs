/// <summary>
/// Parses a character profile into the info struct field: a fixed block of ids, names, levels and
/// guild data, then up to three optional tails for the reincarnation count, the release and
/// inspection values, and the creation date, each read only if bytes remain.
/// </summary>
public class GetCharacterProfileRespons : ResponsePacket
{
    public CharacterProfileInfo info;

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Because info is a struct field, these assignments write into the field itself rather
        // than into a copy.
        this.info.character_no = response.ReadInt();
        this.info.character_name = response.ReadStdString(false);
        this.info.job_no = response.ReadByte();
        this.info.level = response.ReadShort();
        this.info.job_level = response.ReadShort();
        this.info.guild_no = response.ReadInt();
        this.info.guild_name = response.ReadStdString(false);
        this.info.guild_level = response.ReadShort();
        this.info.guild_leader_no = response.ReadInt();
        this.info.message = response.ReadStdString(true);
        this.info.alli_no = response.ReadInt();
        if (!response.EndOfStream())
        {
            this.info.reincarnationCount = response.ReadInt();
        }
        // One end-of-stream check guards two reads, so release_enabled and inspection_index always
        // arrive together.
        if (!response.EndOfStream())
        {
            this.info.release_enabled = response.ReadBool();
            this.info.inspection_index = response.ReadInt();
        }
        if (!response.EndOfStream())
        {
            this.info.create_date = response.ReadLongLong();
        }
        return true;
    }

    /// <summary>
    /// Shorts and bytes from the stream are widened into these int fields.
    /// </summary>
    public struct CharacterProfileInfo
    {
        public int character_no;
        public string character_name;
        public int guild_no;
        public string guild_name;
        public int guild_level;
        public int guild_leader_no;
        public int level;
        public int job_no;
        public int job_level;
        public string message;
        public int alli_no;
        public int reincarnationCount;
        public bool release_enabled;
        public int inspection_index;
        public long create_date;
    }
}
