/*
 * Shows a prefab-based dialog with a title, message, extra text and three buttons, and reports
 * which button was pressed through a caller-supplied callback. Create builds the window, fills its
 * labels and can make it modal. CreateTask wraps Create in a coroutine that waits until the window
 * is gone. A click is matched by the button object's name, passed to the callback, and then the
 * window destroys itself. EndWvWTask is a separate coroutine: it locks play and damage, shows a
 * notice, waits, then starts the server switch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 参戦圏内負け時のログアウトウィンドウクラス
/// </summary>
public class WvWLogoutWindow : UiPanelControl
{
    // 終了待ち時間
    private const float EXIT_WAIT_TIME = 5.5f;

    /// <summary>
    /// Values passed to the callback. The shown code never passes None.
    /// </summary>
    public enum eAction
    {
        None = 0,
        Yes,
        No,
        Button1,
    }

    [SerializeField]
    private UILabel m_TitleLabel;       // タイトルラベル

    [SerializeField]
    private UILabel m_YesButtonLabel;   // YESボタンのラベル

    [SerializeField]
    private UILabel m_NoButtonLabel;    // NOボタンのラベル

    [SerializeField]
    private UILabel m_Msg;              // ウィンドウ表示時の文章

    [SerializeField]
    private UILabel m_MsgAdd;           // 追記部分の文章

    [SerializeField]
    private UILabel m_Button01Label;    // 追記ボタンのラベル

    [SerializeField]
    private BoxCollider m_Col;          // ウィンドウに設定しているBoxCollider

    /// <summary>
    /// Set only by Create and invoked without a null check in OnChildClick, so callers must supply
    /// a non-null delegate.
    /// </summary>
    private System.Action<eAction> m_ButtonAction;

    /// <summary>
    /// 生成
    /// </summary>
    /// <remarks>
    /// 外部から呼ぶ場合はこちらを参照するようにお願いします。<br/>
    /// ウィンドウ内の文章を初めはYesボタンのみ押下あたりにすることもできます。
    /// 参戦で負けた時はYesボタンでタイトルへ戻ることになってるためタイトルへ戻る用の文章を初めは表示しておく。
    /// </remarks>
    /// <param name="buttonAction">コールバック処理</param>
    /// <param name="titleText">タイトルテキスト</param>
    /// <param name="msg">表示するテキスト</param>
    /// <param name="yesBtnText">Yesの文章</param>
    /// <param name="noBtnText">Noの文章</param>
    /// <param name="msgAddText">追記</param>
    /// <param name="btn01Text">追記ボタン</param>
    /// <param name="isModal">Yes,No以外の操作を制限する場合</param>
    public static IEnumerator CreateTask(System.Action<eAction> buttonAction, string titleText, string msg, string yesBtnText, string noBtnText, string msgAddText, string btn01Text, bool isModal)
    {
        GameObject ui = Create(buttonAction, titleText, msg, yesBtnText, noBtnText, msgAddText, btn01Text, isModal).gameObject;

		// A destroyed Unity object tests as false, so this loop ends on the first frame after
		// OnChildClick destroys the window.
		while (ui)
		{
			yield return null;
		}

        yield break;
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <remarks>
    /// WvWConvertEmblemController以外から呼ぶ場合はこちらを参照するようにお願いします。<br/>
    /// ウィンドウ内の文章を初めはYesボタンのみ押下あたりにすることもできます。
    /// 参戦で負けた時はYesボタンでタイトルへ戻ることになってるためタイトルへ戻る用の文章を初めは表示しておく。
    /// </remarks>
    /// <param name="buttonAction">コールバック処理</param>
    /// <param name="titleText">タイトルテキスト</param>
    /// <param name="msg">表示するテキスト</param>
    /// <param name="yesBtnText">Yesの文章</param>
    /// <param name="noBtnText">Noの文章</param>
    /// <param name="msgAddText">追記</param>
    /// <param name="btn01Text">追記ボタン</param>
    /// <param name="isModal">Yes,No以外の操作を制限する場合</param>
    public static WvWLogoutWindow Create(System.Action<eAction> buttonAction, string titleText, string msg, string yesBtnText, string noBtnText, string msgAddText, string btn01Text, bool isModal)
    {
        // The labels are filled only after this component is fetched, so any code that runs while
        // the object is being created sees the prefab's own texts.
        WvWLogoutWindow ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWLogoutWindow").GetComponent<WvWLogoutWindow>();
        ui.m_ButtonAction = buttonAction;
        ui.m_TitleLabel.text = titleText;
        ui.m_Msg.text = msg;
        ui.m_YesButtonLabel.text = yesBtnText;
        ui.m_NoButtonLabel.text = noBtnText;
        ui.m_MsgAdd.text = msgAddText;
        ui.m_Button01Label.text = btn01Text;

        // A non-modal window keeps the collider size set in the prefab.
        if (isModal == true)
        {
            ui.SetModal();
        }

        return ui;
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake(); // 親クラスのAwake呼び出し

        // Each button is taken to be the parent of its label. The list order Yes, No, Button1
        // becomes the focus order.
        List<GameObject> buttons = new List<GameObject>();
        buttons.Add(m_YesButtonLabel.transform.parent.gameObject);
        buttons.Add(m_NoButtonLabel.transform.parent.gameObject);
        buttons.Add(m_Button01Label.transform.parent.gameObject);
        // Focus is set up with the parent objects of the button labels, so those labels must be
        // direct children of their buttons.
        UIFocusableComponent.CreateAndSetFocus(buttons.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject); // 初期フォーカス設定
    }

    /// <summary>
    /// Start. Called after all Awake
    /// </summary>
    private void Start()
    {
        // ボタンコンポーネント登録
        m_Button01Label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    }

    /// <summary>
    /// 各ボタンに割り当てられた処理
    /// <remarks>
    /// 引数の部分を「e.name」等で判定するため、追加した場合新規に作成する必要がある。
    /// </remarks>
    /// </summary>
    /// <param name="component">GameObject of Event trigger.</param>
    public override void OnChildClick(GameObject component)
    {
        bool is_finish = false;

        // This matches on the GameObject name, so renaming a button in the prefab makes its clicks
        // do nothing. Any name not listed leaves the window open.
        switch (component.name)
        {
            case "YesButton": // Yesボタンの処理
                m_ButtonAction(eAction.Yes);
                is_finish = true;
                break;
            case "NoButton": // Noボタンの処理
                m_ButtonAction(eAction.No);
                is_finish = true;
                break;
            case "Button1": // 追記ボタンの処理
                m_ButtonAction(eAction.Button1);
                is_finish = true;
                break;
        }

        if (is_finish == true)
        {
            // The callback runs first, while the window still exists. Destroying the window right
            // away also ends the wait in CreateTask.
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// ウィンドウをモーダルにする
    /// <remarks>
    /// UIRootのサイズを取得して表示エリア背景幅から1.5倍に設定を行っている。<br/>
    /// 隙間ができないように位置と大きさを調整済み。
    /// </remarks>
    /// </summary>
    public void SetModal()
    {
        // The collider becomes 1.5 times the UI root, for example 1280×720 becomes 1920×1080, so
        // clicks behind the window land on it instead.
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);

        Vector3 pos = gameObject.transform.position;
        // The offset is scaled by the world z scale. With lossyScale.z = 0.0025, z becomes -1.5.
        pos.z = -600f * gameObject.transform.lossyScale.z;
        gameObject.transform.position = pos;
    }

    /// <summary>
    /// 参戦終了
    /// </summary>
    /// <returns></returns>
    public static IEnumerator EndWvWTask()
    {
        // All UI is removed before play is locked.
        UIManager.inst.AllUIDelete(); // これを忘れると操作できなくなる
        UIManager.MainUIVisible = false; // グラビティを使用するUI以外を非表示にする
        SceneManager.invalidGamePlay = true; // 操作禁止
        NetManager.inst.isDamageAnnul = true; // ダメージ無効

        PlayerController.inst.DoIdling(); // 待機にする

        // テキスト表示
        UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.WvW_OverLogout)), true);

        // The notice stays on screen for 5.5 seconds before the server switch starts.
        yield return new WaitForSeconds(EXIT_WAIT_TIME);

        NetManager.inst.ChangeWvsWToOriginalServerStart();
        yield break;
    }
}
