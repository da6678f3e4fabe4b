/*
 * Shows the player's side and the daily and total scores in two bar panels. Init resets both
 * panels, sets the fixed labels and puts "---" in place of the side name; SetForceInfo then fills
 * in the side name and, for each panel, the player's own score and the red, blue and green scores.
 */
using UnityEngine;

/// <summary>
/// 参戦圏内交戦戦力のウインドウ
/// </summary>
public class WvWForceWindow : MonoBehaviour
{
    [SerializeField]
    private UILabel m_TitleLabel;               // ウィンドウのタイトルラベル

    [SerializeField]
    private UISprite m_BackGroundSprite;        // ウィンドウの背景

    [SerializeField]
    private UILabel m_ParticipationLabel;       // "参戦陣営 :" ラベル

    [SerializeField]
    private UILabel m_ParticipationTeamLabel;   // 所属陣営

    [SerializeField]
    private WvWForceBarPanel m_DailyPanel;      // 今日の戦績Bar

    [SerializeField]
    private WvWForceBarPanel m_TotalPanel;      // 累計戦績Bar

    /// <summary>
    /// Accessor of DailyForceBarPanel
    /// </summary>
    public WvWForceBarPanel DailyForcePanel
    {
        get { return m_DailyPanel; }
    }

    /// <summary>
    /// Accessor of TotalForceBarPanel
    /// </summary>
    public WvWForceBarPanel TotalForcePanel
    {
        get { return m_TotalPanel; }
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public void Init()
    {
        // ラベル設定
        m_TotalPanel.Init();
        m_DailyPanel.Init();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WVW_INF_MAIN_02);
        m_ParticipationLabel.text = StringTable.GetStringTable(StringTable.TableData.WvW_ParticipationForce);
        // Placeholder that stays until SetForceInfo supplies a name.
        m_ParticipationTeamLabel.text = "---";

        m_DailyPanel.ForceNameText = StringTable.GetStringTable(StringTable.TableData.WvW_ForceWindow_ForceNameDaily);
        m_TotalPanel.ForceNameText = StringTable.GetStringTable(StringTable.TableData.WvW_ForceWindow_ForceNameTotal);
    }

    /// <summary>
    /// 戦績情報の設定
    /// </summary>
    /// <param name="forceInfo">戦績情報</param>
    public void SetForceInfo(WvWForceInfoControler forceInfo, int myForce)
    {
        // A null or empty name for myForce falls back to the same "---" that Init uses.
        string participationForceName = WvWForceInfoControler.GetForceName(myForce);
        if (string.IsNullOrEmpty(participationForceName) == false)
        {
            m_ParticipationTeamLabel.text = participationForceName;
        }
        else
        {
            m_ParticipationTeamLabel.text = "---";
        }
        
        // The daily panel uses today_score and the total panel uses total_score; each gets
        // myForce's score first and then all three sides' scores in red, blue, green order.
        DailyForcePanel.SetPoint(forceInfo.GetForceInfo(myForce).today_score);
        DailyForcePanel.SetForcePoint(forceInfo.RedForce.today_score, forceInfo.BlueForce.today_score, forceInfo.GreenForce.today_score);
        TotalForcePanel.SetPoint(forceInfo.GetForceInfo(myForce).total_score);
        TotalForcePanel.SetForcePoint(forceInfo.RedForce.total_score, forceInfo.BlueForce.total_score, forceInfo.GreenForce.total_score);
    }
}
