/*
 * Displays one party member in a character bar and supplies a command that opens that member's
 * profile. Setting MetaData casts the value to BarMetaData and copies the member's fields into a
 * new FriendInfo for the CharacterBar, narrowing the job number to byte and the level to short.
 * The command hides its panel while the profile is open. When the profile returns Back it shows
 * the panel again, and when it returns Close it calls the panel's OnBackKey.
 */
using UnityEngine;

public class PartyJoinCheckMemberBar : BarBase
{
	[SerializeField] private CharacterBar m_character_bar;

	public class BarMetaData
	{
		public PartyMemberInfo party_member_info;

		public BarMetaData()
		{
		}

		public BarMetaData(PartyMemberInfo party_member_info)
		{
			this.party_member_info = party_member_info;
		}
	}

	BarMetaData m_meta_data;
	public override object MetaData
	{
		get
		{
			return m_meta_data;
		}
		set
		{
			m_meta_data = (BarMetaData)value;
			PartyMemberInfo info = m_meta_data.party_member_info;
			m_character_bar.SetFriendInfo(new FriendInfo
			{
				inCharaName = info.name,
				inCharaNo = info.playerNo,
				inJobNo = (byte)info.jobNo,
				inLevel = (short)info.lv,
				inLogined = info.logined,
				login_channel = info.login_channel
			});
		}
	}

	public class FriendProfileDisplayCommand : IBarCommand
	{
		UiPanelControl m_panel;

		public FriendProfileDisplayCommand(UiPanelControl panel)
		{
			m_panel = panel;
		}

		public UiPanelControl panel
		{
			get { return m_panel; }
			set { m_panel = value; }
		}

		public void Execute(BarBase bar)
		{
			BarMetaData data = (BarMetaData)bar.MetaData;

			FriendProfileExec.Create((FriendManager.Result result) =>
			{
				if (result == FriendManager.Result.Back)
				{
					panel.gameObject.SetActive(true);
				}
				else if (result == FriendManager.Result.Close)
				{
					m_panel.OnBackKey();
				}
			}, data.party_member_info.playerNo);
			panel.gameObject.SetActive(false);
		}
	}
}
