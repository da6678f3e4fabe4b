/*
 * Shows one player's name, level and short job name on a row of labels, and sends a named message
 * carrying the row itself to a receiver object when the row is clicked. Every SetInfo overload
 * ends in the basic one, which stores the receiver, message name and player number and fills the
 * labels. The profile and team-member overloads first look up the short job name and keep their
 * source record for the read-only properties.
 */
using UnityEngine;

public class PlayerInfoBar : MonoBehaviour
{

	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel LevelLabel;
	[SerializeField]
	private UILabel JobLabel;
	[SerializeField]
	private UILabel LevelTextLabel;
	
	private GameObject eventReceiver;
	private string callWhenSelected;
	
	private int player_no;
	/// <summary>
	/// Each record-based overload sets only its own field, so filling one bar from both kinds of
	/// record leaves both set.
	/// </summary>
	private GetCharacterProfileRespons.CharacterProfileInfo? profile = null;
	private OfficialPvPteamMemberData? memberData = null;

	// 自分の情報の色.
	private readonly Color32 MY_INFO_COLOR = new Color32( 0, 255, 0, 255 );
	public GetCharacterProfileRespons.CharacterProfileInfo? Profile { get { return this.profile; } }
	public OfficialPvPteamMemberData? MemberData { get { return this.memberData; } }

	//自分の情報の色にする
	public void SetMyInfoColor()
	{
		this.NameLabel.color = MY_INFO_COLOR;
		this.LevelLabel.color = MY_INFO_COLOR;
		this.JobLabel.color = MY_INFO_COLOR;
		this.LevelTextLabel.color = MY_INFO_COLOR;
	}

	public void SetInfo( GameObject in_eventReceiver, string callName, string name, int lv, string job_name, int in_player_no, float in_windowHalfSize )
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		
		player_no = in_player_no;
		
		NameLabel.text = name;
		LevelLabel.text = lv.ToString();
		JobLabel.text = job_name;
	}

	public void SetInfo( GameObject in_eventReceiver, string callName, GetCharacterProfileRespons.CharacterProfileInfo prof, float in_windowHalfSize )
	{
		string jobName = GlobalResources.instance.featuresData.GetShortName( prof.job_no );

		this.profile = prof;
		this.SetInfo( in_eventReceiver, callName, prof.character_name, prof.level, jobName, prof.character_no, in_windowHalfSize );
	}

	public void SetInfo( GameObject in_eventReceiver, string callName, OfficialPvPteamMemberData data, float in_windowHalfSize )
	{
		string jobName = GlobalResources.instance.featuresData.GetShortName( data.featureNo );

		this.memberData = data;
		this.SetInfo( in_eventReceiver, callName, data.charName, data.level, jobName, data.char_no, in_windowHalfSize );
	}

	/// <summary>
	/// クリック処理。
	/// </summary>
	private void OnClick()
	{
		if( eventReceiver != null && callWhenSelected != string.Empty ) {
			// Passes this bar so the handler can read Profile or MemberData, and
			// DontRequireReceiver raises no error when the receiver has no method of that name.
			eventReceiver.SendMessage( callWhenSelected, this, SendMessageOptions.DontRequireReceiver );
		}
	}
}
