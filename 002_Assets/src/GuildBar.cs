/*
 * Shows one guild as a clickable list bar and hands its record to a callback when clicked. The
 * first SetInfo overload fills the name and decides whether eMark shows, with SetMemberCount
 * filling the count. The second hides the mark and member labels and resizes the bar to 250 by 80.
 */
using System;
using UnityEngine;

public class GuildBar : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel memberNumLabel;

	[SerializeField]
	private UISprite eMark;

	[SerializeField]
	private UILabel memberTextLabel;

	[SerializeField]
	private UISlicedSprite m_windowFrame;

	private readonly int WINDOW_HALF_SIZE = 160;

	private GuildRecruitListRespons.GuildRecruitInfo m_guildInfo;

	private Action<GuildRecruitListRespons.GuildRecruitInfo> m_callWhenSelected;

	private UIPanel m_panel;

	private Transform parent;

	private void Awake()
	{
		memberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_CONTRIBUTION_002);
		// An empty callback lets OnClick run without a null error before any SetInfo call.
		m_callWhenSelected = delegate
		{
		};
	}

	private void Start()
	{
		parent = base.transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	private void Update()
	{
	}

	public void SetInfo(GuildListExec listExec, Action<GuildRecruitListRespons.GuildRecruitInfo> dst, GuildRecruitListRespons.GuildRecruitInfo in_guildInfo)
	{
		m_callWhenSelected = dst;
		m_guildInfo = in_guildInfo;
		nameLabel.text = m_guildInfo.name;
		// The mark shows only while apply info is enabled and this guild matches either the
		// applied guild number or the nonGuildInfo guild number.
		if (listExec.m_applyInfo.enable && (m_guildInfo.guild_no == listExec.m_applyInfo.guildNo || listExec.nonGuildInfo.guild_no == in_guildInfo.guild_no))
		{
			eMark.enabled = true;
		}
		else
		{
			eMark.enabled = false;
		}
	}

	public void SetInfo(Action<GuildRecruitListRespons.GuildRecruitInfo> dst, GuildRecruitListRespons.GuildRecruitInfo guildInfo)
	{
		m_callWhenSelected = dst;
		m_guildInfo = guildInfo;
		nameLabel.pivot = UIWidget.Pivot.Center;
		// The name is centred at x 0 because the member labels are hidden.
		nameLabel.transform.SetLocalPosX(0f);
		nameLabel.text = guildInfo.name;
		eMark.enabled = false;
		memberTextLabel.enabled = false;
		memberNumLabel.enabled = false;
		// The collider and frame get the same size, so the clickable area matches the visible bar.
		base.gameObject.GetComponent<BoxCollider>().size = new Vector3(250f, 80f, 1f);
		m_windowFrame.transform.localScale = new Vector3(250f, 80f, 0f);
	}

	public void SetMemberCount(int in_memberNum, int in_maxMember)
	{
		// For example, 12 and 30 display as "12/30".
		memberNumLabel.text = in_memberNum + "/" + in_maxMember;
	}

	private void OnClick()
	{
		m_callWhenSelected(m_guildInfo);
	}
}
