/*
 * Shows one guild member as a row: SetInfo fills the labels from a GuildMemberInfo, picks a crown
 * or star icon, and decides whether the join-permission button can be clicked. Awake adds a
 * PermmisionButton to that button, and its flag flips on each click. Update watches that flag
 * while m_masterFlag or m_subMasterFlag is set and relabels the button when it changes. SetInfo
 * must run after Awake, because it writes into that component. IsPermmisionChanged compares the
 * toggled value with the member's stored one, and SendPermmision sends the toggled value to the
 * server.
 */
using UnityEngine;

public class GuildMemberBar : MonoBehaviour
{
	private const int WINDOW_HALF_SIZE = 155;

	private const string MASTER_ICON_NAME = "CrownIcon";

	private const string SUB_MASTER_ICON_NAME = "StarIcon";

	[SerializeField]
	private UILabel m_playerNoLabel;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UILabel jobLabel;

	[SerializeField]
	private UILabel onlineLabel;

	[SerializeField]
	private GameObject joinButton;

	[SerializeField]
	private UISlicedSprite joinBack;

	[SerializeField]
	private UILabel joinLabel;

	[SerializeField]
	private UISprite masterMark;

	[SerializeField]
	private UILabel loginDateLabel;

	private GuildMemberInfo m_info;

	/// <summary>
	/// Set by SetInfo from its caller; if neither this nor m_subMasterFlag is set, the join button
	/// is disabled and Update does nothing.
	/// </summary>
	private bool m_masterFlag = false;

	private UIPanel m_panel;

	private Transform parent;

	private GameObject eventReceiver;

	private string callWhenSelected;

	private PermmisionButton joinPermmision;

	/// <summary>
	/// The toggle value last handled; it starts as the member's permission_scout.
	/// </summary>
	private bool joinFlag = false;

	private bool m_subMasterFlag = false;

	/// <summary>
	/// This flag and m_member_master describe the member in this row, not the caller's flags.
	/// </summary>
	private bool m_member_sub_master = false;

	private bool m_member_master = false;

	public GuildMemberInfo GetMemberInfo()
	{
		return m_info;
	}

	public bool GetMasterFlag()
	{
		return m_masterFlag;
	}

	public bool GetSubMasterFlag()
	{
		return m_subMasterFlag;
	}

	private void Awake()
	{
		joinPermmision = joinButton.AddComponent<PermmisionButton>();
	}

	private void Start()
	{
		parent = base.transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	private void Update()
	{
		if (m_masterFlag || m_subMasterFlag)
		{
			// Acts only on a change, so the label is not rewritten every frame.
			if (joinPermmision.permmisionFlag != joinFlag)
			{
				if (joinPermmision.permmisionFlag)
				{
					joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_BUTTON_NOT_ENTRY);
				}
				else
				{
					joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_BUTTON_ENTRY);
				}
				joinFlag = joinPermmision.permmisionFlag;
				// Once the flag turns on for a master or sub-master row, the button is locked, and
				// Update never enables it again.
				if (joinFlag && (m_member_master || m_member_sub_master))
				{
					joinButton.GetComponent<Collider>().enabled = false;
					joinBack.enabled = false;
				}
			}
		}
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, GuildMemberInfo in_info, bool in_masterFlag, bool in_subMasterFlag)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		m_info = in_info;
		m_masterFlag = in_masterFlag;
		m_subMasterFlag = in_subMasterFlag;
		m_member_master = (GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_info.charactor_no);
		m_member_sub_master = (m_info.sub_leader_flg == 1);
		// The "#,0" format adds group separators, so 1234567 shows as "1,234,567" under a
		// comma-grouping culture.
		m_playerNoLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.PLAYER_ID)}{m_info.charactor_no:#,0}";
		nameLabel.text = m_info.name;
		levelLabel.text = m_info.lv.ToString();
		jobLabel.text = GlobalResources.instance.featuresData.GetShortName(m_info.job_no);
		if (m_info.login_active)
		{
			// An autohunt_flag of 1 shows the auto-hunt text; any other value shows dashes.
			switch (m_info.autohunt_flag)
			{
			default:
				loginDateLabel.text = "-----";
				break;
			case 1:
				loginDateLabel.text = StringTable.GetStringTable(StringTable.TableData.ON_AUTOHUNT);
				break;
			}
		}
		else
		{
			loginDateLabel.text = GuildUtil.GetLastLoginTimeString(m_info.login_date);
		}
		if (m_info.login_active)
		{
			onlineLabel.text = m_info.login_channel + "ch";
		}
		else
		{
			onlineLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_ONLINE_OFF);
		}
		if (GuildManager.m_inst.guildMenu.m_guildInfo.leader_no == m_info.charactor_no)
		{
			masterMark.enabled = true;
			masterMark.spriteName = "CrownIcon";
		}
		else if (m_member_sub_master)
		{
			masterMark.enabled = true;
			masterMark.spriteName = "StarIcon";
		}
		else
		{
			masterMark.enabled = false;
		}
		if (m_info.permission_scout)
		{
			joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_BUTTON_NOT_ENTRY);
		}
		else
		{
			joinLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_BUTTON_ENTRY);
		}
		joinFlag = m_info.permission_scout;
		// Syncs the toggle with joinFlag, so Update sees no change until the next click.
		joinPermmision.permmisionFlag = joinFlag;
		// The first match wins: the player's own row with the flag on, then a caller with neither
		// flag, then a master or sub-master row with the flag on; only what is left stays
		// clickable.
		if (m_info.charactor_no == PlayerController.inst.fieldPlayer.playerNo && joinFlag)
		{
			joinButton.GetComponent<Collider>().enabled = false;
			joinBack.enabled = false;
		}
		else if (!m_masterFlag && !m_subMasterFlag)
		{
			joinButton.GetComponent<Collider>().enabled = false;
			joinBack.enabled = false;
		}
		else if (joinFlag && (m_member_master || m_member_sub_master))
		{
			joinButton.GetComponent<Collider>().enabled = false;
			joinBack.enabled = false;
		}
		else
		{
			joinButton.GetComponent<Collider>().enabled = true;
			joinBack.enabled = true;
		}
		if (m_info.charactor_no == PlayerController.inst.fieldPlayer.playerNo)
		{
			// Stores the player's own permission in a shared static.
			GuildManager.permmisionFlag = m_info.permission_scout;
		}
	}

	private void OnClick()
	{
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}

	public System.Collections.IEnumerator SendPermmision(System.Action<ServerApiResult> res)
	{
		yield return CommonApi.SetGuildPermmisionStart(delegate(ServerApiResult obj)
		{
			res(obj);
		}, m_info.charactor_no, joinFlag, false);
	}

	public bool IsPermmisionChanged()
	{
		// Returns true only while the toggled value differs from the one loaded in SetInfo.
		if (m_info.permission_scout == joinFlag)
		{
			return false;
		}
		return true;
	}
}
