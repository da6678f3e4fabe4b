/*
 * Runs one step of the controls tutorial, picked by TutorialManager's current progress, then
 * advances and saves that progress. Start loads the step's texts before starting the coroutine
 * that shows them. In the MOVE step, a greeting is followed by a listen-or-skip choice. Skipping
 * leads to a yes/no confirmation that either sends the player to the lobby field or just removes
 * this manager. Otherwise the step's paged message is shown, progress moves
 * MOVE→ATTACK→SHORTCUT→CONTROL_RE_TUTORIAL, it is saved, and this object is destroyed.
 */
using UnityEngine;
using System.Collections;

//================================================================================
/// <summary>
/// 操作説明チュートリアル マネージャ
/// </summary>
public class TutorialControlManager : MonoBehaviour {
    /// <summary>
    /// Filled only in the MOVE step, which is the only step that shows the greeting.
    /// </summary>
    string m_Msg1;  // メッセージ1
    string m_Msg2;  // メッセージ2
    TutorialSkipWindow m_SkipWindow;
    /// <summary>
    /// 初期化
    /// </summary>
    void Start () {
        // Must precede StartCoroutine, because the coroutine runs synchronously up to its first
        // yield and passes m_Msg1 to SetMessage immediately.
        GetMessage();
        StartCoroutine(TutorialTask());

    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update () {
		
	}

    void GetMessage() {
        if(TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE){
            m_Msg1 = GlobalResources.instance.tutorialTextData.find("あいさつ").text;
        }
        // For any progress value other than the three control steps, m_Msg2 is left null.
        switch (TutorialManager.inst.m_Progress) {
                case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE: 
                    m_Msg2 = GlobalResources.instance.tutorialTextData.find("移動方法").text;
                    break;
                case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK: 
                    m_Msg2 = GlobalResources.instance.tutorialTextData.find("攻撃、回避").text;
                    break;
                case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT:
                    m_Msg2 = GlobalResources.instance.tutorialTextData.find("ショートカット").text;
                    // 操作説明終了メッセージを挿入
                    m_Msg2 += "<next>" + GlobalResources.instance.tutorialTextData.find("操作説明終了").text;
                    break;
            } 
    }

    IEnumerator TutorialTask() {
        TutorialPagedMessageWindow window = null;
        //---------------------------
        // 移動説明前に説明を聞くか確認する
        if (TutorialManager.inst.m_Progress == TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE) {
            // 挨拶のメッセージを表示
            window = TutorialPagedMessageWindow.Create();
            window.SetMessage(m_Msg1);
            // A destroyed Unity object compares as false, so this loop, like the other window
            // loops here, waits until the player has closed the window.
            while (window) {
                yield return null;
            }
            // スキップ確認ウィンドウ表示
            GameObject skipwindow = CommonApi.CreateUi("UI Root (2D)", "ui/Tutorial/TutorialSkipWindow");
            TutorialSkipWindow skipcom = skipwindow.GetComponent<TutorialSkipWindow>();
            // 選択肢が選ばれるまで表示したまま待機
            while (skipwindow.activeSelf) {
                yield return null;
            }
            // スキップ選択肢の取得
            bool isListen = skipcom.m_isListen;
            Destroy(skipwindow);

            // 説明を聞かないならばエントランスへの移動を確認する
            if (!isListen) {
                // はい→いいえ確認ウィンドウ表示
                GameObject obj = CommonApi.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
                // YesNoWindowスクリプトを有効にする
                YesNoWindow yesnowindow = obj.AddComponent<YesNoWindow>();
                // 初期化
                yesnowindow.SetModal();
                yesnowindow.SetButtonText("はい", "いいえ");
                yesnowindow.SetText("エントランスへ移動", "本当によろしいですか？");

                // 選択肢が選ばれるまで表示したまま待機
                while (obj.activeSelf) {
                    yield return null;
                }
                bool result = yesnowindow.m_result;
                Destroy(obj);

                // はい→いいえ確認ウィンドウではいを選択
                if (result) {
                    // チュートリアルウィンドウ表示
                    window = TutorialPagedMessageWindow.Create();
                    window.SetMessage("承知いたしました。\n数々の困難が待ち受けているかも知れません\n貴方様のご無事をお祈り致します。");
                    // チュートリアルコントロールマネージャから見て、Z座標を一つ前に移動
                    window.transform.localPosition = new Vector3(window.transform.localPosition.x, window.transform.localPosition.y, this.gameObject.transform.localPosition.z - 10.0f);
                    // 選択肢が選ばれるまで表示したまま待機
                    while (window) {
                        yield return null;
                    }
                    // エントランスへ移動
                    GameCommandApi.RequestCommand("mapchange", FieldSpecialInfo.SystemFieldLoby.fieldId, -4, 4, 40, 180);
                    yield break;
                }
                // いいえを選択したら終了
                else {
                    // Declining leaves progress at MOVE, unsaved, and only removes this manager.
                    Destroy(this.gameObject);
                    yield break;
                }

            }// スキップを選択したとき
        }
        // チュートリアルウィンドウ表示
        window = TutorialPagedMessageWindow.Create();
        window.SetMessage(m_Msg2);
        // 選択肢が選ばれるまで表示したまま待機
        while (window) {
            yield return null;
        }

        // Progress advances only after the message window is closed, and SaveProgress persists the
        // new value.
        switch (TutorialManager.inst.m_Progress) {
            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_MOVE: TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK; break;
            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_ATTACK: TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT; break;
            case TutorialManager.TutorialProgress.CONTROL_TUTORIAL_SHORTCUT: TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.CONTROL_RE_TUTORIAL; break;
        }
        TutorialManager.inst.SaveProgress();
        Destroy(this.gameObject);

        yield break;
    }
}
