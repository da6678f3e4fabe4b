/*
 * Shows the first-login tutorial message with the main UI hidden and waits until the window is
 * destroyed. It then advances tutorial progress to the move-control step, saves it, restores the
 * main UI and destroys itself.
 */
using UnityEngine;
using System.Collections;

//================================================================================
/// <summary>
/// 初めてのログイン確認メッセージクラス
/// </summary>
public class TutorialFirstInMessage : MonoBehaviour {

    /// <summary>
    /// 初期化
    /// </summary>
    void Start () {
        StartCoroutine(DispMessageWindow());
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update () {
		
	}

    IEnumerator DispMessageWindow() {
        // メインUI非表示
        UIManager.MainUIVisible = false;
		// ウィンドウ表示
		UGUI.PagedMessageWindow  window = UGUI.PagedMessageWindow.Create(null, 0f);
        window.SetMessageInfo(GlobalResources.instance.tutorialTextData.find(1).text );
        while (window) {
            yield return null;
        }
        // Progress changes only after the window is gone.
        TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE;
        TutorialManager.inst.SaveProgress();

        // メインUI表示
        UIManager.MainUIVisible = true;
        Destroy(this.gameObject);

    }

}
