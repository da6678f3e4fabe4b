/// <summary>
/// Holds one event definition row filled by EventDefinesData, with the event kind and designated
/// icon type cast from single bytes into the enums below.
/// </summary>
public class EventDefinesElement 
{
    public EventDefinesElement () {
	}
	public int id;
	public EventType eventType;
	public int targetId;
	public DesignatedIconType designatedIconType;
	public int designatedId;
	public string displayMessage;
	public int skipAchievementId;

	public enum EventType {
		None = 0,
		NPC = 1,
	}
	public enum DesignatedIconType {
		NONE = 0,
		MAIN_BUTTON = 1,
		SUB_BUTTON = 2,
		SHOP_BUTTON = 3,
		MAIN_MENU_FROM_ID = 4,
		SHORTCUT = 5,
		MAIN_MENU_FROM_LIST = 6,
	}
}
