using System.Collections;
using UnityEngine;

/// <summary>
/// 通常戦の戦績閲覧画面
/// </summary>
public class PvRoomCountResultWindow : UiPanelControl
{
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_JobLabel;
    [SerializeField] private UILabel m_GuildLabel;
    [SerializeField] private UILabel m_TotalPlayTitleLabel;
    [SerializeField] private UILabel m_TotalPlayLabel;
    [SerializeField] private UILabel m_DayPlayTitleLabel;
    [SerializeField] private UILabel m_DayPlayLabel;
    [SerializeField] private UILabel m_WinRateTitleLabel;
    [SerializeField] private UILabel m_WinRateLabel;
    [SerializeField] private UILabel m_KDTitleLabel;
    [SerializeField] private UILabel m_KDLabel;
    [SerializeField] private UILabel m_CloseButtonLabel;

    private bool m_isInit;

    /// <summary>
    /// 初期化（戦績を取得して表示する）
    /// </summary>
    public IEnumerator Init()
    {
        m_isInit = false;

        PvRoomWindowManager mane = PvRoomWindowManager.inst;
        m_TitleLabel.text = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_RESULT_TITLE];
        m_JobLabel.text = string.Format(mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_JOB], mane.JobName);
        m_GuildLabel.text = string.Format(mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_GUILD], mane.GuildEnable ? mane.GuildName : string.Empty);
        m_TotalPlayTitleLabel.text = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_TOTAL_PLAY_TITLE];
        m_DayPlayTitleLabel.text = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_DAY_PLAY_TITLE];
        m_WinRateTitleLabel.text = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_WIN_RATE_TITLE];
        m_KDTitleLabel.text = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_KD_TITLE];
        m_CloseButtonLabel.text = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.BACK];

        PvpCountResultResponse res = null;
        yield return CommonApi.PvpCountResultGetStart(dst => res = dst);

        if (res == null || res.result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            string fail = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_FAIL];
            m_TotalPlayLabel.text = fail;
            m_DayPlayLabel.text = string.Empty;
            m_WinRateLabel.text = string.Empty;
            m_KDLabel.text = string.Empty;
        }
        else
        {
            PvpCountResultScore score = res.total_score;
            string countFormat = mane.m_TextDict[(int)PvRoomWindowManager.TEXT_KEY.CNT_RESULT_COUNT];
            m_TotalPlayLabel.text = string.Format(countFormat, score.total_play);
            m_DayPlayLabel.text = string.Format(countFormat, score.day_play);

            // 勝率（引き分けも試合数に含める）
            int games = score.win + score.lose + score.draw;
            float winRate = (games > 0) ? score.win * 100.0f / games : 0.0f;
            m_WinRateLabel.text = string.Format("{0:0.0}%", winRate);

            // キル／デス比（デスが無いときはキル数）
            float kd = (score.death > 0) ? (float)score.kill / score.death : score.kill;
            m_KDLabel.text = string.Format("{0:0.00}", kd);
        }

        m_isInit = true;
    }

    public override void OnChildClick(GameObject component)
    {
        if (!m_isInit) return;

        switch (component.name)
        {
            // 戻るボタン
            case "CloseButton":
                PvRoomWindowManager.inst.OpenSearchWindow_SetCountMode(PvRoomSearchWindow.COUNT_MODE.ON);
                break;
        }
    }

    public override void OnBackKey()
    {
        if (!m_isInit) return;

        PvRoomWindowManager.inst.OpenSearchWindow_SetCountMode(PvRoomSearchWindow.COUNT_MODE.ON);
    }
}
