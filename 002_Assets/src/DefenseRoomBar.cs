/*
 * Shows one room entry. Setting element looks up the room's mission in the defense data to show
 * its name, and shows current over maximum members. A click forwards the room through onClick, and
 * SetNonLabel turns the bar into a placeholder row.
 */
using UnityEngine;
using UnityEngine.Events;

public class DefenseRoomBar : MonoBehaviour {
	
	[SerializeField]
	private UILabel _roomNameLabel;
	private UILabel roomNameLabel { get { return _roomNameLabel; } }
	
	[SerializeField]
	private UILabel _memberLabel;
	private UILabel memberLabel { get { return _memberLabel; } }
	
	
	private PvpRoomInfo? _element;
	public PvpRoomInfo? element {
		get { return _element; }
		set {
			_element = value;
			
			if (element != null) {
				DefenseElement missionElement = GlobalResources.instance.defenseData.find(element.Value.mission_no);
				// If no defense data matches mission_no, the room name stays blank.
				roomNameLabel.text = missionElement != null ? missionElement.name : string.Empty;
				// For example, 2 joined of 4 reads "2/4".
				memberLabel.text = element.Value.current_join + "/" + element.Value.maximum_join;
			} else {
				roomNameLabel.text = string.Empty;
				memberLabel.text = string.Empty;
			}
		}
	}

	private DefenseTopWindow.RoomClickEvent _onClick = new DefenseTopWindow.RoomClickEvent();
	public DefenseTopWindow.RoomClickEvent onClick { get { return _onClick; } }


	private void OnClick() {
		// Placeholder bars have no element, so clicking them raises no event.
		if (element != null) {
			onClick.Invoke(element.Value);
		}
	}
	
	public void SetNonLabel() {
		// Clearing element first blanks both labels through the setter; the name label is then
		// overwritten with a table string.
		element = null;
		roomNameLabel.text = StringTable.GetStringTable((StringTable.TableData)2387);
	}
}
