/*
 * A single row in the challenge dungeon scroll list, shown in one of four modes: a dungeon, a
 * multiplayer room, a category header, or a plain placeholder text. The DungeonInfo and RoomInfo
 * setters each look up any active routine campaign, set the category tag sprite through
 * SetCategoryTag, and fill the name and DP labels. UpdateRemainingTime only shows a countdown once
 * DungeonInfo has been assigned, and BarInfoReset clears that again. Clicks go by SendMessage to
 * the receiver given to SetEventReceiver, unless GrayOut has dimmed the row.
 */
using UnityEngine;
using System;
using System.Globalization;

public class ChallengeDungeonMenuBar : ScrollBarBase
{
	[SerializeField] UISprite m_tagSprite;
	[SerializeField] UILabel m_DPLabel;
	[SerializeField] UILabel m_TimeLabel;
	PvpRoomInfo m_RoomInfo;
	ChallengeDungeonElement m_ChalleDunInfo;
	GameObject m_EventReceiver;
	string m_CallWhenSelected;
	ChallengeDungeonElement.Category m_category;

	public ChallengeDungeonElement.Category Category { get { return m_category; } }
	public RoutineCampaignElement campaignElement { get; private set; }

	public ChallengeDungeonElement DungeonInfo
	{
		get
		{
			return m_ChalleDunInfo;
		}
		set
		{
			m_ChalleDunInfo = value;
			campaignElement = RoutineCampaignUtil.FindActiveCampaign(value);
			bool tagFlag = SetCategoryTag(value.category);
			// With an active campaign the name is led by padding plus the campaign text line;
			// otherwise a shown tag pushes the name onto a second line with a newline, and with
			// neither the name stands alone.
			string campaignLine = campaignElement != null ? "　　　　　" + RoutineCampaignUtil.routineCampaignTextLine : (tagFlag ? "\n" : string.Empty);
            NameLabel.text = string.Format("{0}{1}", campaignLine, value.dungeon_name);
            // The displayed DP cost comes from GetDPValue, given the base use_dp and the campaign,
            // which may be null.
            m_DPLabel.text = string.Format("DP:{0}", RoutineCampaignUtil.GetDPValue(value.use_dp, campaignElement));
			m_TimeLabel.text = string.Empty;

			NameLabel.color = Color.white;
		}
	}

	public PvpRoomInfo RoomInfo
	{
		get
		{
			return m_RoomInfo;
		}
		set
		{
			// The room's mission_no picks the dungeon record, and only a campaign_id above 0 is
			// looked up as a campaign.
			var dungeonElement = GlobalResources.instance.challeDungeonData.Find(value.mission_no);
			campaignElement = value.campaign_id > 0 ? GlobalResources.instance.routineCampaignData.Find(value.campaign_id) : null;
			m_RoomInfo = value;
			bool tagFlag = SetCategoryTag(dungeonElement.category);
			string campaignLine = campaignElement != null ? "　　　　　" + RoutineCampaignUtil.routineCampaignTextLine : (tagFlag ? "\n" : string.Empty);
			// The room comment is an index into the manager's PopupStrings; for comment "2" with 3
			// of 4 joined, the second line reads that room name followed by "3/4".
			NameLabel.text = string.Format("{0}{1}\n{2} {3}/{4}", campaignLine, dungeonElement.dungeon_name, ChallengeDungeonMenuManager.inst.GetRoomName(value.comment), value.current_join, value.maximum_join);
			m_DPLabel.text = string.Format("DP:{0}", RoutineCampaignUtil.GetDPValue(dungeonElement.use_dp, campaignElement));
			m_TimeLabel.text = string.Empty;

			NameLabel.color = Color.white;
		}
	}

	/// <summary>
	/// Clears the stored room and dungeon data and the DP and time labels; the name text and tag
	/// sprite are left as they were.
	/// </summary>
	public void BarInfoReset()
    {
        m_RoomInfo = default(PvpRoomInfo);
        m_RoomInfo.room_uid = 0;

        NameLabel.color = Color.white;
		m_DPLabel.text = string.Empty;
		m_TimeLabel.text = string.Empty;

		m_ChalleDunInfo = null;
    }

    /// <summary>
    /// Turns the row into a text-only line with no tag; stored dungeon or room data is not cleared.
    /// </summary>
    public void SetNoneBar(string str)
    {
        NameLabel.text = str;
		m_DPLabel.text = string.Empty;
		m_TimeLabel.text = string.Empty;
		m_tagSprite.enabled = false;
	}

	public void GrayOut()
	{
		// OnClick compares against exactly this gray, so a grayed row ignores clicks.
		NameLabel.color = Color.gray;
	}

    /// <summary>
    /// Header row for a category; the tag is stored so the Category property can report it later.
    /// </summary>
    public void SetCategoryBar(ChallengeDungeonElement.Category tag, bool isCampaign)
    {
        NameLabel.text = (isCampaign ? RoutineCampaignUtil.routineCampaignTextLine : string.Empty) + ChallengeDungeonMenuManager.inst.GetCategoryDispMessage(tag) + StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_CATEGORY_SUFFIX);
		NameLabel.color = Color.white;
		m_DPLabel.text = string.Empty;
		m_TimeLabel.text = string.Empty;
		m_tagSprite.enabled = false;
		m_category = tag;
	}

	public void SetEventReceiver(GameObject in_receiver, string in_methodName)
    {
        m_EventReceiver = in_receiver;
        m_CallWhenSelected = in_methodName;
    }

    void OnClick()
    {
        if (m_EventReceiver != null && m_CallWhenSelected != string.Empty && NameLabel.color != Color.gray)
        {
            // The bar itself is passed as the argument, and DontRequireReceiver means a missing
            // method raises no error.
            m_EventReceiver.SendMessage(m_CallWhenSelected, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Needs the current server time from the caller; with no dungeon, or a dungeon with no end
    /// date or end time, the label stays empty.
    /// </summary>
    public void UpdateRemainingTime(DateTime NowTime)
    {
		m_TimeLabel.text = string.Empty;
		if (m_ChalleDunInfo == null)
		{
			return;
		}
		
		DateTime endDate = new DateTime();

		if (!string.IsNullOrEmpty(m_ChalleDunInfo.end_time))
		{
			string end_time_hm;
			if (string.IsNullOrEmpty(m_ChalleDunInfo.end_time_hm))
			{
				// An end date given without a time of day counts as midnight.
				end_time_hm = "0:00";
			}
			else
			{
				end_time_hm = m_ChalleDunInfo.end_time_hm;
			}

			endDate = DateTime.ParseExact(m_ChalleDunInfo.end_time + " " + end_time_hm, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);
		}
		else if (!string.IsNullOrEmpty(m_ChalleDunInfo.end_time_hm))
		{
			// A time-only end is placed on the same calendar day as NowTime.
			string endTime = String.Format("{0:0000}/{1}/{2} {3}", NowTime.Year, NowTime.Month, NowTime.Day, m_ChalleDunInfo.end_time_hm);
			endDate = DateTime.ParseExact(endTime, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
		}
		else
		{
			return;
		}

		TimeSpan remainTime = endDate - NowTime;

		// Worked cases: 25 days left shows nothing, 2 days 5 hours shows days as 2, 3 hours 10
		// minutes shows hours as 3, and 45 minutes shows minutes as 45.
		if (remainTime.Days > 20)
		{
			m_TimeLabel.text = string.Empty;
		}
		else if (remainTime.Days >= 1)
		{
			m_TimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REMAIN_DAYS), remainTime.Days);
		}
		else if (remainTime.Hours >= 1)
		{
			m_TimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REMAIN_HOURS), remainTime.Hours);
		}
		else
		{
			m_TimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REMAIN_MINUTES), remainTime.Minutes);
		}
	}

	/// <summary>
	/// Returns whether a tag sprite is shown; categories without a mapping here, such as Pet, hide
	/// the sprite and return false, which the setters use to decide on the line break.
	/// </summary>
	public bool SetCategoryTag(ChallengeDungeonElement.Category tag)
	{
		// Categories numbered below EVENT take their icon from the first atlas, EVENT and later
		// ones from the second.
		m_tagSprite.atlas = (int)tag < (int)ChallengeDungeonElement.Category.EVENT ? AtlasResources.inst.main_atlas1 : AtlasResources.inst.main_atlas2;
		switch (tag)
		{
		case ChallengeDungeonElement.Category.NORMAL:
			m_tagSprite.spriteName = "icontag_normal";
			break;
		case ChallengeDungeonElement.Category.SPECIAL:
			m_tagSprite.spriteName = "icontag_special";
			break;
		case ChallengeDungeonElement.Category.WEEK:
			m_tagSprite.spriteName = "icontag_week";
			break;
		case ChallengeDungeonElement.Category.EVENT:
			m_tagSprite.spriteName = "icontag_event";
			break;
		case ChallengeDungeonElement.Category.ADVENT:
			m_tagSprite.spriteName = "icontag_advent";
			break;
		case ChallengeDungeonElement.Category.Store:
			m_tagSprite.spriteName = "icontag_furniture";
			break;

		default:
			m_tagSprite.enabled = false;
			return false;
		}
		
		m_tagSprite.enabled = true;
		return true;
	}
}
