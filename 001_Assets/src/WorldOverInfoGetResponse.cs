/// <summary>
/// Decodes a result code, then a presence flag. When the flag is set, a player number, a team
/// number, a field number and a one-byte count of remaining team changes follow.
/// </summary>
public class WorldOverInfoGetResponse : ResponsePacket
{
  public ServerApiResult result;
  public WvwSimpleCopyCharacterInfo? info;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.result = (ServerApiResult) response.ReadInt();
    // If the flag is false, info stays null whatever the result code says.
    if (response.ReadBool())
    {
      WvwSimpleCopyCharacterInfo simpleCopyCharacterInfo = new WvwSimpleCopyCharacterInfo();
      simpleCopyCharacterInfo.player_no = response.ReadInt();
      simpleCopyCharacterInfo.team_no = response.ReadInt();
      simpleCopyCharacterInfo.field_no = response.ReadInt();
      simpleCopyCharacterInfo.count_of_team_no_changeable = response.ReadByteAsInt();
      this.info = new WvwSimpleCopyCharacterInfo?(simpleCopyCharacterInfo);
    }
    return true;
  }
}
