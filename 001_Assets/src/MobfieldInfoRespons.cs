/// <summary>
/// Reads a short-counted list of Mobfield entries with channel, field number and connection status
/// percent.
/// </summary>
public class MobfieldInfoRespons : ResponsePacket
{
    public MobfieldInfo[] infoS = new MobfieldInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.infoS = new MobfieldInfo[response.ReadShort()];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            // Each entry is filled through a local and then stored back.
            MobfieldInfo info = this.infoS[i];
            // A leading byte in each entry is skipped.
            response.ReadByte();
            info.channel = response.ReadByte();
            info.field_no = response.ReadInt();
            info.connection_status_percent = response.ReadShort();
            this.infoS[i] = info;
        }
        return true;
    }
}
