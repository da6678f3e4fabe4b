/// <summary>
/// Plain per-level record for a guild room facility, with no logic of its own.
/// </summary>
public class GuildRoomFacilityLevelUpElement {
	public int id;
	public int level;
	public int section_count;
	public int exp;
	public string script = string.Empty;

	public GuildRoomFacilityLevelUpElement() {
	}
}
