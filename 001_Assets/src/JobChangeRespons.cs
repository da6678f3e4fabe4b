/// <summary>
/// Reads a job change result, then an optional takeOff int that is left unchanged when the stream
/// ends first.
/// </summary>
public class JobChangeRespons : ResponsePacket
{
    public ServerApiResult result;
    public int takeOff;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        if (!response.EndOfStream())
        {
            this.takeOff = response.ReadInt();
        }
        return true;
    }
}
