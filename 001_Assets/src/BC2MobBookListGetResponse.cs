/// <summary>
/// Decodes one page of a monster book list. It reads a result code and, on success, a has-next
/// flag, short-counted pairs of mob and item numbers, and an optional offset for the next page.
/// </summary>
public class MobBookListGetResponse : ResponsePacket
{
  public ServerApiResult result;
  public MobBookListGetResponse.MobBookListData data;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    // On any result other than OK nothing more is read, and data stays at its default.
    if (this.result != ServerApiResult.GAMEAPIRESULT_OK)
      return true;
    this.data = new MobBookListGetResponse.MobBookListData();
    this.data.hasNext = response.ReadBool();
    int num = response.ReadShortAsInt();
    this.data.mobInfoS = new MobBookListGetResponse.MobInfo[num];
    for (int index = 0; index < num; ++index)
    {
      this.data.mobInfoS[index].mob_no = response.ReadInt();
      this.data.mobInfoS[index].item_no = response.ReadInt();
    }
    // The offset is read only when another page exists and bytes remain; otherwise it stays 0.
    if (this.data.hasNext && !response.EndOfStream())
      this.data.offset = response.ReadInt();
    return true;
  }

  public struct MobBookListData
  {
    public bool hasNext;
    public MobBookListGetResponse.MobInfo[] mobInfoS;
    public int offset;
  }

  public struct MobInfo
  {
    public int mob_no;
    public int item_no;
  }
}
