/// <summary>
/// Per-level farm record holding section counts for each farm kind. GetSectionCount maps a
/// GuildRoomSeedItemElement kind constant to its count.
/// </summary>
public class GuildRoomFarmLevelUpElement {
	public int id;
	public int level;
	public int exp;
	public string script;
	public int farm_amount;
	public int fish_amount;
	public int mine_amount;
	public int tree_amount;

	public GuildRoomFarmLevelUpElement() {
	}

	public int GetSectionCount(int farm_kind) {
		switch (farm_kind) {
		case GuildRoomSeedItemElement.kindIdFarm: { return farm_amount; }
		case GuildRoomSeedItemElement.kindIdFish: { return fish_amount; }
		case GuildRoomSeedItemElement.kindIdMine: { return mine_amount; }
		case GuildRoomSeedItemElement.kindIdTree: { return tree_amount; }
		}
		// Any kind other than the four known constants yields 0 sections.
		return 0;
	}
}
