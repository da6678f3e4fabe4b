/*
 * A party-list row that shows one member's name, level, job short name and login status, or an
 * invite prompt when the slot is empty. SetInfo stores the event receiver, the message name and
 * the member data, then sets up the labels, the tint and whether the row takes clicks. OnClick
 * later uses that stored state to send the message, so SetInfo must run before the row is clicked.
 */
using System.Text;
using UnityEngine;

public class PartyMemberInfoBar : MonoBehaviour
{
	//	作成後レフファレンスを設定
	[SerializeField]
	private	UILabel NameLabel;
	[SerializeField]
	private	UILabel LevelLabel;
	[SerializeField]
	private	UILabel JobLabel;
	[SerializeField]
	private	UILabel LoginLabel;
	[SerializeField]
	private	UILabel LevelTextLabel;
	[SerializeField]
	private	UISprite LeaderMarkSprite;

	//	情報 Null なら、空
	private	PartyMemberInfo?	MemberInfo;

	//	選択されたら呼ぶメソッド
	private	GameObject	eventReceiver;
	private	string		callWhenSelected;

	private readonly Color32 MY_INFO_COLOR = new Color32(0x00,0xFF,0x00,0xFF);

	public void	SetInfo
	(
		GameObject		in_eventReceiver,
		string			callName,
		PartyMemberInfo?	in_memberInfo,
		bool			isLeader
	)
	{
		eventReceiver		=	in_eventReceiver;
		callWhenSelected	=	callName;
		MemberInfo			=	in_memberInfo;
		// The leader mark is set before the empty check, so it applies to empty slots as well.
		LeaderMarkSprite.enabled	=	isLeader;

		//	空かどうか？
		if  (
				MemberInfo.HasValue	== true
			)
		{
			// The empty-slot branch disables these labels, so a later call for a filled slot must
			// turn them back on.
			NameLabel.enabled		=	true;
			LevelLabel.enabled		=	true;
			JobLabel.enabled		=	true;
			LoginLabel.enabled		=	true;
			LevelTextLabel.enabled	=	true;

			NameLabel.text	=	this.MemberInfo.Value.name;
			LevelLabel.text	=	this.MemberInfo.Value.lv.ToString();
			JobLabel.text	=	GlobalResources.instance.featuresData.GetShortName	(	MemberInfo.Value.jobNo 	);

			if 	(
					MemberInfo.Value.logined	==	true
				)
			{
				StringBuilder	out_string	=	new StringBuilder();
				// Example: channel 3 with autohunt_flag 1 gives "ch3", then a newline, then the
				// autohunt string.
				out_string.Append	(	"ch" ).Append( MemberInfo.Value.login_channel	);

				if 	(
						MemberInfo.Value.autohunt_flag	==	1
					)
				{
					out_string.Append	(	"\n" ).Append(	StringTable.GetStringTable( StringTable.TableData.PARTY_INFO__AUTOHUNT )	);
				}

				LoginLabel.text	=	out_string.ToString();
			}
			else
			{
				LoginLabel.text	=	StringTable.GetStringTable( StringTable.TableData.PARTY_INFO__NOT_LOGIN );
			}

			// The local player's own row is tinted green and its collider turned off, so it cannot
			// be clicked.
			if 	(
					MemberInfo.Value.playerNo	==	PlayerController.inst.fieldPlayer.playerNo
				)
			{
				this.SetColor	(	this.MY_INFO_COLOR	);
				this.GetComponent<Collider>().enabled	=	false;
			}
			else
			{
				this.SetColor	(	Color.white	);
				this.GetComponent<Collider>().enabled	=	true;
			}
		}
		else
		{
			// An empty slot keeps only the name label, showing the invite text, and stays
			// clickable.
			this.SetColor	(	Color.white	);
			this.GetComponent<Collider>().enabled	=	true;
			this.NameLabel.enabled	=	true;
			this.NameLabel.text		=	StringTable.GetStringTable( StringTable.TableData.PARTY_INFO__INVITE );;
			this.LevelLabel.enabled			=	false;
			this.JobLabel.enabled			=	false;
			this.LoginLabel.enabled			=	false;
			this.LevelTextLabel.enabled		=	false;
		}
	}

	//	押されたら、送信
	private	void	OnClick()
	{
		if 	(
				MemberInfo.HasValue == true
			)
		{
			eventReceiver.SendMessage
			(
				callWhenSelected,
				MemberInfo.Value,
				SendMessageOptions.DontRequireReceiver
			);
		}

		//	MemberInfo == Null
		else
		{
			// With no argument sent, the receiver gets no member data for a click on an empty
			// slot.
			eventReceiver.SendMessage
			(
				callWhenSelected,
				SendMessageOptions.DontRequireReceiver
			);
		}
	}

	/// <summary>
	/// Only the five text labels are tinted; the leader sprite keeps its color.
	/// </summary>
	private	void	SetColor	( Color32 color )
	{
		NameLabel.color		=	color;
		LevelLabel.color	=	color;
		JobLabel.color		=	color;
		LoginLabel.color	=	color;
		LevelTextLabel.color=	color;
	}
}
