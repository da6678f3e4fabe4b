/*
 * Shows one row of the evolution dungeon menu: either a recruiting room or a dungeon that spends
 * tries. Assigning RoomInfo or DungeonInfo stores the data, writes the name, DP cost and tag icon
 * at once, and clears the time label; UpdateRemainingTime then fills that label for dungeon rows.
 * SetCategoryTag picks the icon and tells the setters whether to push the name onto a second line.
 */
using System;
using System.Globalization;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

using UnityEngine.UI;


public class EvolutionDungeonMenuBar : ScrollBarBase
{

    /// <summary> タグ </summary>
    [SerializeField]
    private UISprite m_tagSprite;
    /// <summary> ダンジョン必要DP </summary>
    [SerializeField]
    private UILabel m_DPLabel;
    /// <summary> 募集残り時間 </summary>
    [SerializeField]
    private UILabel m_TimeLabel;

    /// <summary>
    /// Room shown by a recruiting row; the menu reads it back on click, and a room_uid of 0 there
    /// means no room.
    /// </summary>
    private PvpRoomInfo m_RoomInfo;
    private EvolutionDungeonElement m_EvoDunInfo;
    private int m_BarIdx;

    /// <summary>
    /// バーのindex番号
    /// </summary>
    public int BarIdx
    {
        set { m_BarIdx = value; }
        get { return m_BarIdx; }
    }

    /// <summary>
    /// 進化ダンジョン情報をセットする
    /// </summary>
    public EvolutionDungeonElement DungeonInfo
    {
        set
        {
            m_EvoDunInfo = value;

            // When a tag icon is shown, a leading newline moves the name below it.
            string tagStr = SetCategoryTag(value.tag) ? "\n" : string.Empty;
            m_NameLabel.text = string.Format("{0}{1}",tagStr, value.dungeon_name);
            m_DPLabel.text = string.Format("DP:{0}", value.use_dp);
            m_TimeLabel.text = string.Empty;
        }
        get { return m_EvoDunInfo; }
    }
    /// <summary>
    /// 募集情報をセットする
    /// </summary>
    public PvpRoomInfo RoomInfo
    {
        set
        {
            m_RoomInfo = value;

            // The dungeon details come from the table, looked up by the room's mission_no.
            EvolutionDungeonElement info = GlobalResources.instance.evoDungeonData.find(value.mission_no);
            string tagStr = SetCategoryTag(info.tag) ? "\n" : string.Empty;
            // Recruiting rows append the join count: a current_join of 2 and a maximum_join of 4
            // give the name followed by 2/4.
            m_NameLabel.text = string.Format("{0}{1} {2}/{3}", tagStr, info.dungeon_name, value.current_join, value.maximum_join);
            m_DPLabel.text = string.Format("DP:{0}", info.use_dp);
            m_TimeLabel.text = string.Empty;
        }
        get { return m_RoomInfo; }
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
        GetPanelRange();
    }

    void Update()
    {
    }

    /// <summary>
    /// 情報をリセット
    /// </summary>
    public void BarInfoReset()
    {
        // Leaves a fresh room with room_uid 0, so a click on this bar enters nothing.
        m_RoomInfo = new PvpRoomInfo();
        m_RoomInfo.room_uid = 0;
        m_DPLabel.text = string.Empty;
        m_TimeLabel.text = string.Empty;
        m_EvoDunInfo = null;
    }
    /// <summary>
    /// 募集中リストが空の時に表示を変更する
    /// </summary>
    public void SetNoneBar()
    {
        NameLabel.text = StringTable.GetStringTable((StringTable.TableData)2992);
        m_DPLabel.text = string.Empty;
        m_TimeLabel.text = string.Empty;
        // The tag icon is hidden because this placeholder row has no dungeon.
        m_tagSprite.enabled = false;
    }

    /// <summary>
    /// 残り時間を更新する
    /// </summary>
    public void UpdateRemainingTime(DateTime NowTime)
    {
        m_TimeLabel.text = string.Empty;    // はじめに初期化しておく
        // Only dungeon rows have an end time; rows without DungeonInfo keep the empty label.
        if(m_EvoDunInfo == null) { return; }


        DateTime endTime = new DateTime();
        // end_time is a yyyyMMdd date and end_time_hm an H:mm clock time. With only a time, the
        // end is taken as that time on NowTime's date; with neither, no time is shown.
        if (!string.IsNullOrEmpty(m_EvoDunInfo.end_time))
        {
            // end_timeのみ設定されている場合は0:00が挿入されている
            string end_time_hm = string.IsNullOrEmpty(m_EvoDunInfo.end_time_hm) ? "0:00" : m_EvoDunInfo.end_time_hm;
            endTime = DateTime.ParseExact(m_EvoDunInfo.end_time + " " + end_time_hm, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);  // 日時型に変更
		}
        else if (!string.IsNullOrEmpty(m_EvoDunInfo.end_time_hm))
        {
            string strTime = string.Format("{0:0000}/{1}/{2} {3}", NowTime.Year, NowTime.Month, NowTime.Day, m_EvoDunInfo.end_time_hm);
            endTime = DateTime.ParseExact(strTime, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
        }
        else
        {
            return;
        }
        // The label shows the largest nonzero unit: 2 days 5 hours shows 2 in the days text, 0
        // days 3 hours shows 3 in the hours text, and anything under an hour shows minutes. Days
        // counts whole days, so 20 days 23 hours is still shown.
        TimeSpan limitTime = endTime - NowTime;

        // 残り日数が20日を超えるなら表示しない
        if (limitTime.Days > 20)
        {
            m_TimeLabel.text = string.Empty;
        }
        else if (limitTime.Days >= 1)
        {
            m_TimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3001), limitTime.Days);
        }
        else if (limitTime.Hours >= 1)
        {
            m_TimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3002), limitTime.Hours);
        }
        else
        {
            m_TimeLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3003), limitTime.Minutes);
        }
    }

    /// <summary>
    /// Returns true when an icon is shown so the callers can put the name on the next line; a tag
    /// outside the three listed hides the icon.
    /// </summary>
    public bool SetCategoryTag(EvolutionDungeonElement.Tag tag)
    {
        switch(tag)
        {
            case EvolutionDungeonElement.Tag.Normal:
                m_tagSprite.spriteName = "icontag_normal";
                break;
            case EvolutionDungeonElement.Tag.Special:
                m_tagSprite.spriteName = "icontag_special";
                break;
            case EvolutionDungeonElement.Tag.Week:
                m_tagSprite.spriteName = "icontag_week";
                break;
            default:
                m_tagSprite.enabled = false;
                return false;
        }

        m_tagSprite.enabled = true;
        return true;
    }
}
