/// <summary>
/// ギルドルームの床に置く家具の配置層（GridBlock.category のビット）
/// </summary>
public static class GuildRoomFloorDeco {
	public enum PlacementKind : byte {
		kFloor1 = 1,	// 床に敷く家具（カーペット）
		kFloor2 = 2,	// 床に置く家具
	}
}
