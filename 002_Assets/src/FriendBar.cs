/*
 * Shows one friend as a row of labels and switches two background sprites between a selected and
 * an unselected look. Assigning _FriendInfo fills every label at once: online friends get a
 * channel and auto-hunt view, offline friends a last-login view. ChangeColor is called separately
 * to mark selection.
 */
using UnityEngine;

public class FriendBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel = null;

	[SerializeField]
	private UILabel m_LevelLabel = null;

	[SerializeField]
	private UILabel m_JobLabel = null;

	[SerializeField]
	private UILabel m_OnlineLabel = null;

	[SerializeField]
	private UILabel m_IDLabel = null;

	[SerializeField]
	private UILabel m_LoginDateLabel = null;

	[SerializeField]
	private UISprite m_Background = null;

	[SerializeField]
	private UISprite m_LoginDateFrame = null;

	private FriendInfo m_FriendInfo = default(FriendInfo);

	public FriendInfo _FriendInfo
	{
		get
		{
			return this.m_FriendInfo;
		}
		set
		{
			this.m_FriendInfo = value;
			this.m_NameLabel.text = this.m_FriendInfo.inCharaName;
			this.m_LevelLabel.text = this.m_FriendInfo.inLevel.ToString();
			this.m_JobLabel.text = GlobalResources.instance.featuresData.GetShortName(this.m_FriendInfo.inJobNo);
			// The FRIEND_ID table entry has its surrounding double quotes trimmed, then serves as
			// a format string with the character number as its first argument.
			this.m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.FRIEND_ID)), this.m_FriendInfo.inCharaNo);
			if (this.m_FriendInfo.inLogined)
			{
				byte autohunt_flag = this.m_FriendInfo.autohunt_flag;
				// Only a flag value of 1 shows the auto-hunt text; 0 or any other value shows the
				// dash placeholder.
				if (autohunt_flag != 1)
				{
					this.m_LoginDateLabel.text = "-----";
				}
				else
				{
					this.m_LoginDateLabel.text = StringTable.GetStringTable(StringTable.TableData.AUTO_HUNT_STR);
				}
				this.m_OnlineLabel.text = "ch" + this.m_FriendInfo.login_channel;
			}
			else
			{
				this.m_LoginDateLabel.text = GuildUtil.GetLastLoginTimeString(this.m_FriendInfo.login_date);
				this.m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.INPUT_PANEL_OFFLINE);
			}
		}
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			this.m_Background.spriteName = "windowFrameWhite";
			this.m_LoginDateFrame.spriteName = "windowFrameWhite";
			// Selected rows get a tint with alpha 80 of 255, so the frame stays partly
			// see-through; unselected rows go back to opaque white.
			this.m_Background.color = new Color32(84, byte.MaxValue, 0, 80);
			this.m_LoginDateFrame.color = new Color32(84, byte.MaxValue, 0, 80);
		}
		else
		{
			this.m_Background.spriteName = "windowFrameBlack";
			this.m_LoginDateFrame.spriteName = "windowFrameBlack";
			this.m_Background.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			this.m_LoginDateFrame.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
	}
}
