/*
 * Shows one room row: either a placeholder when room or mission data is missing, or the mission
 * name and member count. It can also be repurposed as a centred text bar.
 */
using UnityEngine;

public class TechBattleRoomBar : MonoBehaviour
{
	//ミッション
	[SerializeField]
	private UILabel CourseLabel;
	[SerializeField]
	private UILabel CategoryLabel;

	//編成人数ラベル
	[SerializeField]
	private UILabel MemberLabel;

	private PvpRoomInfo? myRoomInfo = null;
	public PvpRoomInfo? RoomInfo { get { return myRoomInfo; } }

	private TechnicalBattleElement missionEle;


	public void SetInfo( PvpRoomInfo? in_roomInfo, TechnicalBattleElement ele )
	{
		myRoomInfo = in_roomInfo;
		missionEle = ele;

		// Without a room or element, the course label is widened to 480 to hold the no-mission
		// text, and the other labels are hidden.
		if ( !myRoomInfo.HasValue || missionEle == null )
		{
			CourseLabel.lineWidth = 480;
			CourseLabel.text = StringTable.GetStringTable( StringTable.TableData.TECH_MISSION_NO_MISSION );
			CategoryLabel.enabled = false;
			MemberLabel.enabled = false;
		}
		else
		{
			// A campaign prefix is added only when campaign_id is positive and the campaign exists
			// in routineCampaignData.
			bool isCampaign = in_roomInfo.Value.campaign_id > 0 && GlobalResources.instance.routineCampaignData.Find( in_roomInfo.Value.campaign_id ) != null;
			CourseLabel.text = string.Empty;	// コース名は出さない
			if( isCampaign )
			{
				CategoryLabel.text = RoutineCampaignUtil.routineCampaignTextLine + missionEle.name;
			}
			else
			{
				CategoryLabel.text = missionEle.name;
			}
			// Shows the current and maximum members, for example "2/4".
			MemberLabel.text = myRoomInfo.Value.current_join + "/" + myRoomInfo.Value.maximum_join;
			CategoryLabel.enabled = true;
			MemberLabel.enabled = true;
		}
	}

	/// <summary>
	/// Clears the other labels and centres the category label at x 0 to show arbitrary text.
	/// </summary>
	public void SetTextAsRoomDetailBar(string text)
	{
		CourseLabel.text = string.Empty;
		MemberLabel.text = string.Empty;
		CategoryLabel.lineWidth = 0;
		CategoryLabel.pivot = UIWidget.Pivot.Center;
		CategoryLabel.transform.SetLocalPosX(0);
		CategoryLabel.text = text;
	}
}
