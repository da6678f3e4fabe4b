/// <summary>
/// Reads a guild number, then the scout and garage permission flags as two single bools.
/// </summary>
public class GuildPermissionGetRespons : ResponsePacket
{
    public int guild_no;
    public bool permission_scout;
    public bool permission_garage;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.guild_no = response.ReadInt();
        this.permission_scout = response.ReadBool();
        this.permission_garage = response.ReadBool();
        return true;
    }
}
