/// <summary>
/// Reads a one-byte apply result, then lets a nested ChrStatResponsePacket parse the rest of the
/// same stream and keeps it as status.
/// </summary>
public class ChrStatCalcResponsePacket : ResponsePacket
{
    public StatusApplyResponsepPacket.Result result;
    public ChrStatResponsePacket status;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (StatusApplyResponsepPacket.Result) response.ReadByte();
        ChrStatResponsePacket packet = new ChrStatResponsePacket();
        packet.ReadResponse(response);
        this.status = packet;
        return true;
    }
}
