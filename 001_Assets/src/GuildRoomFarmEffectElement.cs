/// <summary>
/// Plain record linking a kind, state and bonus to an effect id.
/// </summary>
public class GuildRoomFarmEffectElement {
	public int kind;
	public int state;
	public string effect_id;
	public int bonus_value;

	public GuildRoomFarmEffectElement() {
	}
}
