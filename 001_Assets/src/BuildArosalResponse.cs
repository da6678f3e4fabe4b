/// <summary>
/// Decodes an int result code followed by a bool sucess flag, in that order.
/// </summary>
public class BuildArosalResponse : ResponsePacket
{
  public ServerApiResult result;
  public bool sucess;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    this.sucess = response.ReadBool();
    return true;
  }
}
