/*
 * Shows one in-session official PV entry as a bar with its tournament name and a localized state
 * text, and reports clicks to another object. SetInfo stores the entry, team data and state and
 * fills both labels; a click sends the named message with this bar as argument, and the receiver
 * can read the stored values back through GetInfo.
 */
using UnityEngine;
using System;

public class OfficialPvInSessionBar : MonoBehaviour
{
	[SerializeField]
    private UILabel	NameLabel;
	[SerializeField]
	private UILabel	StateLabel;

    private GameObject  eventReceiver;    // 押されたときに教えくれるオブジェクト
    private string      callWhenSelected; // 押されたことを通知する関数名

	private OfficialPvElement inSessionEle;
	private OfficialPvpTeamdata? teamData;
	private OfficialPvMenuManager.OfficialPvState pvState;

	public void GetInfo(Action<OfficialPvElement, OfficialPvpTeamdata?, OfficialPvMenuManager.OfficialPvState> dst)
	{
		dst(inSessionEle, teamData, pvState);
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, OfficialPvElement ele, OfficialPvpTeamdata? in_teamData, OfficialPvMenuManager.OfficialPvState in_state)
	{
        eventReceiver     = in_eventReceiver;
        callWhenSelected  = callName;
		inSessionEle = ele;
		teamData = in_teamData;
		pvState = in_state;
		// ele must not be null, because its tournament name is read here.
		NameLabel.text = inSessionEle.tournament_name;
		string str = string.Empty;
		if( pvState == OfficialPvMenuManager.OfficialPvState.Qualifying )
		{
			str = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_STATE_QUALIFYING);
		}
		else if( pvState == OfficialPvMenuManager.OfficialPvState.FinalSelection )
		{
			str = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_STATE_FINAL_SELECTION);
		}
		else if( pvState == OfficialPvMenuManager.OfficialPvState.End )
		{
			str = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_STATE_END);
		}
		else
		{
			// Any state besides the three checked above shares one generic text.
			str = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_STATE_OTHER);
		}
		StateLabel.text = str;
	}

	private void OnClick()
	{
        if (eventReceiver != null && callWhenSelected != string.Empty)
		{
            // DontRequireReceiver keeps SendMessage from logging an error when the receiver has no
            // method with that name.
            eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
        }
	}
}
