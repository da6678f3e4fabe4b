/*
 * Fills one row of an apply list with a player's name, level, job, ID and a new marker, taken from
 * a friend apply record, a character profile or a guild application. Each setter writes straight
 * into the serialized labels, so those labels must be assigned before any setter runs. A profile
 * whose job number is zero or less marks the row as a deleted character and sets the flag read
 * back through IsDeleteFlag.
 */
using UnityEngine;

public class FriendApplyPlayerBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel = null;

	[SerializeField]
	private UILabel m_LevelLabel = null;

	[SerializeField]
	private UILabel m_JobLabel = null;

	[SerializeField]
	private UILabel m_NewLabel = null;

	[SerializeField]
	private UILabel m_Label = null;

	[SerializeField]
	private UILabel m_IDLabel = null;

	private FriendManager.ApplyInfo m_ApplyInfo = null;

	private ApplyCheckExec.BarKind m_Kind;

	private bool m_DeleteFlag;

	private GuildApplicationListRespons.GuildApplicationInfo m_GuildApplyInfo;

	public FriendManager.ApplyInfo _ApplyInfo
	{
		get
		{
			return this.m_ApplyInfo;
		}
		set
		{
			// Only the name, the new marker and the ID are written here. The level and job labels
			// keep whatever text they already held.
			this.m_ApplyInfo = value;
			this.m_NameLabel.text = this.m_ApplyInfo.name;
			this.IsNew = (this.m_ApplyInfo.newOld == FriendManager.ApplyInfo.NewOld.New);
			// The ID template comes from the string table with its surrounding double quotes
			// trimmed, and the player number is substituted into it.
			this.m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.COM_CHARACTER_ID)), this.m_ApplyInfo.playerNo);
		}
	}

	public ApplyCheckExec.BarKind Kind
	{
		get
		{
			return this.m_Kind;
		}
		set
		{
			this.m_Kind = value;
		}
	}

	public bool IsNew
	{
		set
		{
			this.m_NewLabel.enabled = value;
		}
	}

	public bool IsDeleteFlag
	{
		get
		{
			return this.m_DeleteFlag;
		}
	}

	public GetCharacterProfileRespons.CharacterProfileInfo Profile
	{
		set
		{
			// A job number of zero or less means a deleted character. Nothing in this class sets
			// the delete flag back to false, even if a later valid profile arrives.
			if (value.job_no <= 0)
			{
				this.m_Label.enabled = false;
				this.m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_DELETED_CHARACTER);
				this.m_LevelLabel.text = string.Empty;
				this.m_JobLabel.text = string.Empty;
				this.m_IDLabel.text = string.Empty;
				this.m_DeleteFlag = true;
				return;
			}
			this.m_Label.enabled = true;
			this.m_NameLabel.text = value.character_name;
			this.m_LevelLabel.text = value.level.ToString();
			this.m_JobLabel.text = GlobalResources.instance.featuresData.GetShortName(value.job_no);
			this.m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.COM_CHARACTER_ID)), value.character_no);
		}
	}

	public GuildApplicationListRespons.GuildApplicationInfo _GuildApplyInfo
	{
		get
		{
			return this.m_GuildApplyInfo;
		}
		set
		{
			this.m_GuildApplyInfo = value;
			// When master_trust is true, m_Label is hidden and the level is blank. When it is
			// false, the level shows lv, for example "12".
			this.m_Label.enabled = !this.m_GuildApplyInfo.master_trust;
			this.m_NameLabel.text = this.m_GuildApplyInfo.name;
			this.m_LevelLabel.text = ((!this.m_GuildApplyInfo.master_trust) ? this.m_GuildApplyInfo.lv.ToString() : string.Empty);
			this.m_JobLabel.text = GlobalResources.instance.featuresData.GetShortName(this.m_GuildApplyInfo.job_no);
			this.m_IDLabel.text = string.Format(StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.COM_CHARACTER_ID)), this.m_GuildApplyInfo.charactor_no);
		}
	}
}
