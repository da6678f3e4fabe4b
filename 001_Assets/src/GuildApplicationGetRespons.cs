/*
 * Reads an application state: enable flag, guild number, tri-state last result.
 */
using System;

public class GuildApplicationGetRespons : ResponsePacket
{
    public bool enable;
    public int guild_no;
    public Nullable<bool> last_result;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.enable = response.ReadBool();
        this.guild_no = response.ReadInt();
        sbyte num = (sbyte) response.ReadByte();
        // The byte is read as signed: negative means null, 0 means false, anything else means
        // true; 0xFF becomes -1, so null.
        this.last_result = (num < 0) ? null : new Nullable<bool>(num != 0);
        return true;
    }
}
