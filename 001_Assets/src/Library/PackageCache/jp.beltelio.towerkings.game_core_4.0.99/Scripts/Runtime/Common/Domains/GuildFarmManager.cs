/// <summary>
/// ギルドルームの施設（畑・釣り場・木・鉱山）の状態
/// </summary>
public static class GuildFarmManager {
    public enum State {
        Idle,           // 何も植えていない（畑・釣り場）
        Empty,          // 採取できるものがない（木・鉱山）
        Growing,        // 成長中
        Harvestable,    // 収穫可能
    }
}
