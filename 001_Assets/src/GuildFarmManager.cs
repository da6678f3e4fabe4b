/// <summary>
/// ギルド農園の区画の状態
/// </summary>
public static class GuildFarmManager {
    public enum State {
        Idle,           // 何も植えていない
        Empty,          // 空（伐採・採掘場）
        Growing,        // 育成中
        Harvestable,    // 収穫可能
    }
}
