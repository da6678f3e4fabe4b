/// <summary>OGvGGetAffTable レスポンスパケット</summary>
public class OGvGGetAffTableResponse : ResponsePacket
{
    public OGvGGetAffTableData info;

    /// <summary>
    /// Reads four ints in wire order (character number, guild number, possTimes and final_flg) into
    /// a newly created info object.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.info = new OGvGGetAffTableData();

        this.info.char_no = response.ReadInt();
        this.info.guild_no = response.ReadInt();
        this.info.possTimes = response.ReadInt();
        this.info.final_flg = response.ReadInt();

        return true;
    }
}
