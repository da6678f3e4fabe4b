/// <summary>
/// Decodes two ints, the remaining count followed by the maximum count.
/// </summary>
public class DungeonEnemyRest : ResponsePacket
{
  public int remainingCount;
  public int maxCount;

  public override bool ReadResponse(BinaryInputStream response)
  {
    this.remainingCount = response.ReadInt();
    this.maxCount = response.ReadInt();
    return true;
  }
}
