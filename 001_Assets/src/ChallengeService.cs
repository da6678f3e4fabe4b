/// <summary>
/// Decodes a list of dungeon clear records: a 16-bit count, then for each record a 32-bit mission
/// number followed by a 32-bit best clear time.
/// </summary>
public class ChallengeDungeonClearListResponsePacket : ResponsePacket
{
    public DungeonClearInfo[] infoS = new DungeonClearInfo[0];

    public ChallengeDungeonClearListResponsePacket() { }
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.infoS = new DungeonClearInfo[response.ReadShortAsInt()];

        for (int i = 0; i < this.infoS.Length; i++)
        {
            this.infoS[i].mission_no = response.ReadInt();
            this.infoS[i].best_clear_time_ms = response.ReadInt();
        }

        return true;
    }
}
