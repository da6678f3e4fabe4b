/*
 * Shows a yes/no dialog that also carries a league inspection bar and a results summary for two
 * players. Create instantiates the prefab under the UI root, fills it through SetLabel and stores
 * the callback in yes_noFlag. SetLabel sets the base dialog text, passes the inspection info to
 * the bar, and builds each player's summary with GetResultInfoString, using index 0 for player 1
 * and index 1 for player 2.
 */
using System;
using static LeagueUtil;
using UnityEngine;

public class YesNoWindowWithLeagueInspectBar : YesNoExec
{
    [SerializeField]
    private LeagueInspectionBar m_leagueInspectionBar;

    [SerializeField]
    private UILabel m_player1ResultInfoLabel;

    [SerializeField]
    private UILabel m_player2ResultInfoLabel;

    public static YesNoWindowWithLeagueInspectBar Create(Action<bool> result, string title, string message, string yesLabel, string noLabel, LeagueInspectionInfo inspectionInfo)
    {
        GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/YesNoWindowWithLeagueInspectBar");
        YesNoWindowWithLeagueInspectBar component = gameObject.GetComponent<YesNoWindowWithLeagueInspectBar>();
        component.SetLabel(title, message, yesLabel, noLabel, inspectionInfo);
        component.yes_noFlag = result;
        return component;
    }

    public void SetLabel(string title, string message, string yesLabel, string noLabel, LeagueInspectionInfo inspectionInfo)
    {
        SetLabel(title, message, yesLabel, noLabel);
        m_leagueInspectionBar.SetInfo(inspectionInfo);
        m_player1ResultInfoLabel.text = string.Empty;
        m_player1ResultInfoLabel.text = GetResultInfoString(inspectionInfo, 0);
        m_player2ResultInfoLabel.text = GetResultInfoString(inspectionInfo, 1);
    }

    /// <summary>
    /// Returns four lines: the player's feature name, a fixed heading, then the total and season
    /// win/lose/draw records. Any value whose data is missing becomes an empty string, but its
    /// label and line break are still emitted.
    /// </summary>
    private string GetResultInfoString(LeagueInspectionInfo inspectionInfo, int index)
    {
        string text = string.Empty;
        string text2 = string.Empty;
        string text3 = string.Empty;
        // Needs a non-null result array long enough for the index and a non-null entry at that
        // index; otherwise both record strings stay empty.
        if (inspectionInfo.leagueResultS != null && inspectionInfo.leagueResultS.Length > index && inspectionInfo.leagueResultS[index] != null)
        {
            int rankMatchTotalWin = inspectionInfo.leagueResultS[index].rankMatchTotalWin;
            int rankMatchTotalLose = inspectionInfo.leagueResultS[index].rankMatchTotalLose;
            int rankMatchTotalDraw = inspectionInfo.leagueResultS[index].rankMatchTotalDraw;
            // The SystemUI055 format receives win, lose and draw in that order, for example 12, 5
            // and 1 for the totals.
            text2 = $"{StringTable.GetStringTable(StringTable.TableData.SystemUI053)}:{string.Format(StringTable.GetStringTable(StringTable.TableData.SystemUI055), rankMatchTotalWin, rankMatchTotalLose, rankMatchTotalDraw)}";
            // The three locals are reused here for the season figures.
            rankMatchTotalWin = inspectionInfo.leagueResultS[index].rankMatchSeasonWin;
            rankMatchTotalLose = inspectionInfo.leagueResultS[index].rankMatchSeasonLose;
            rankMatchTotalDraw = inspectionInfo.leagueResultS[index].rankMatchSeasonDraw;
            text3 = $"{StringTable.GetStringTable(StringTable.TableData.SystemUI056)}:{string.Format(StringTable.GetStringTable(StringTable.TableData.SystemUI055), rankMatchTotalWin, rankMatchTotalLose, rankMatchTotalDraw)}";
        }

        if (inspectionInfo.roomDetailInfo.HasValue && inspectionInfo.roomDetailInfo.Value.playerInfoS.Length > index)
        {
            // feature_no is looked up as a job ID; if no entry is found, the name stays empty.
            int feature_no = inspectionInfo.roomDetailInfo.Value.playerInfoS[index].feature_no;
            FeaturesElement featuresElement = GlobalResources.instance.featuresData.FindByJobID(feature_no);
            if (featuresElement != null)
            {
                text = featuresElement.name;
            }
        }

        return $"{StringTable.GetStringTable(StringTable.TableData.SystemUI016)}:{text}\n{StringTable.GetStringTable(StringTable.TableData.SystemUI1078)}\n {text2}\n {text3}";
    }
}
