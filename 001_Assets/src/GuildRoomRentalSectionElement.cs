/// <summary>
/// Plain record of a rental section id and its guild point value.
/// </summary>
public class GuildRoomRentalSectionElement {
	public int id;
	public int guild_point;

	public GuildRoomRentalSectionElement() {
	}
}
