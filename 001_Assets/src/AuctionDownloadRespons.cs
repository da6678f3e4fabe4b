/// <summary>
/// Reads an auction download reply: a result code, then the money gained as a four-byte int.
/// </summary>
public class AuctionDownloadRespons : ResponsePacket
{
    public ServerApiResult result;
    public int gain_money;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        this.gain_money = response.ReadInt();
        return true;
    }
}
