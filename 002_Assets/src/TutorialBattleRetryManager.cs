/*
 * Runs the retry choice after a tutorial battle as a one-shot coroutine. Start opens the retry
 * window under "UI Root (2D)", waits each frame until the window deactivates itself, reads which
 * button was chosen and destroys the window. The choice then asks the server to pop a normal or an
 * easy monster, or it shows a paged message and waits for that to close. Each of these paths ends
 * with the manager destroying its own GameObject.
 */
using UnityEngine;
using System.Collections;

//================================================================================
/// <summary>
/// トレーニングモンスター再出現
/// </summary>
public class TutorialBattleRetryManager : MonoBehaviour {

    GameObject m_BattleRetryWindow;

    /// <summary>
    /// 初期化
    /// </summary>
    IEnumerator Start() {

        m_BattleRetryWindow = CommonApi.CreateUi("UI Root (2D)", "ui/Tutorial/TutorialBattleRetryWindow");

        //=====================================
        // 選択肢が選ばれるまで表示したまま待機
        while (m_BattleRetryWindow.activeSelf) {
            yield return null;
        }

        // The button is read from the window's component before Destroy, so the choice is kept.
        TutorialBattleRetryWindow.ButtonKind kind = m_BattleRetryWindow.GetComponent<TutorialBattleRetryWindow>().m_Button;
        Destroy(m_BattleRetryWindow);
        switch (kind) {
            case TutorialBattleRetryWindow.ButtonKind.TRY: {
                    // 本気で再戦ボタンが押された場合
                    ServerApiResult result = ServerApiResult.Wait;
                    // 通信成功するまで繰り返し
                    while (result == ServerApiResult.Wait) {
                        // The call repeats only while the callback leaves result at Wait; any
                        // other result, success or failure, ends the loop. The monster is placed
                        // straight along z at the configured distance.
                        yield return CommonApi.CallTutorialSpecialPopMobStart((ServerApiResult obj) => {
                            result = obj;
                        }, TutorialManager.inst.TUTORIAL_NORMAL_MONSTER, TutorialManager.inst.TUTORIAL_MONSTER_LEVEL, new Vector3(0.0f, 0.0f, TutorialManager.inst.TUTORIAL_MONSTER_DISTANCE));
                    }
                }
                break;
            case TutorialBattleRetryWindow.ButtonKind.EASY_TRY: {
                    // 簡単な敵と戦うボタンが押された場合
                    ServerApiResult result = ServerApiResult.Wait;
                    // 通信成功するまで繰り返し
                    while (result == ServerApiResult.Wait) {
                        yield return CommonApi.CallTutorialSpecialPopMobStart((ServerApiResult obj) => {
                            result = obj;
                        }, TutorialManager.inst.TUTORIAL_EASY_MONSTER, TutorialManager.inst.TUTORIAL_MONSTER_LEVEL, new Vector3(0.0f, 0.0f, TutorialManager.inst.TUTORIAL_MONSTER_DISTANCE));
                    }
                }
                break;
            case TutorialBattleRetryWindow.ButtonKind.WAIT: {
                    // ちょっと待ってボタンが押された場合
                    // チュートリアルウィンドウ表示
                    TutorialPagedMessageWindow window = TutorialPagedMessageWindow.Create();
                    window.SetMessage(GlobalResources.instance.tutorialTextData.find("ちょっと待って").text);
                    // 選択肢が選ばれるまで表示したまま待機
                    while (window) {
                        yield return null;
                    }
                }
                break;
        }

        Destroy(this.gameObject);

        yield break;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update () {
		
	}
}
