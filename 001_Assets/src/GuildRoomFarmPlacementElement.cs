/// <summary>
/// Plain record tying a facility, farm kind and slot index to an NPC id.
/// </summary>
public class GuildRoomFarmPlacementElement {
	public int facility_id;
	public int kind;
	public int index;
	public int npc_id;

	public GuildRoomFarmPlacementElement() {
	}

}
