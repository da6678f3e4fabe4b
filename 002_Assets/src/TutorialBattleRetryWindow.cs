/*
 * Records which button the player pressed in the tutorial battle retry window, then hides the
 * window. TryButton and EasyTryButton both set TutorialManager progress to BATTLE. WaitButton only
 * records its choice. Any child click deactivates the whole window tree, and m_Button can still be
 * read afterwards.
 */
using UnityEngine;

//================================================================================
/// <summary>
/// チュートリアルバトルリトライウィンドウ
/// </summary>
public class TutorialBattleRetryWindow : UiPanelControl {

    public enum ButtonKind {
        TRY,            // もう一度挑戦する
        EASY_TRY,       // 簡単な敵と戦ってみる
        WAIT            // ちょっと待って
    };

    /// <summary>
    /// Starts as TRY, so a click on a child whose name matches no case leaves TRY in place but
    /// still closes the window.
    /// </summary>
    public ButtonKind m_Button = ButtonKind.TRY;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start () {

    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update () {
    }

    public override void OnChildClick(GameObject component) {
        ClickTask(component);
    }

    void ClickTask(GameObject component) {

        // 押されたボタンの種類を記録
        switch (component.name) {
            // 本気で再戦する
            case "TryButton": {
                    m_Button = ButtonKind.TRY;
                    // さっき戦ったモンスターと戦う
                    TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
                }
                break;
            case "EasyTryButton": {
                    m_Button = ButtonKind.EASY_TRY;
                    // 簡単な敵と戦う
                    TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE;
                }
                break;
            case "WaitButton": {
                    m_Button = ButtonKind.WAIT;
                    // ちょっと待ってる
                }
                break;
        }

        // ウィンドウを消す
        CommonUtil.SetActiveRecursively(this.gameObject, false);
    }

}
