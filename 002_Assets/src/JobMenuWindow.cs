/*
 * Drives a job menu panel whose button labels come from the JobWindowManager singleton's text
 * dictionary and whose buttons start coroutines for status reset, skill reset, job re-change and
 * second-job preview, while Close hides the panel. Each action first hides the panel's children
 * and blocks the back key through ActiveOnOff(false), then opens a modal Yes/No window and polls
 * each frame until it deactivates before reading the answer. On a yes, the reset paths call a
 * server API behind a connect dialog, show a modal OK window with success or failure text, then
 * hide the panel; on a no, ActiveOnOff(true) restores the children and the back key. Job change
 * and preview hand off to JobChangeMode, whose callback runs JobChangeMsgTask to either announce
 * the new job and hide the panel or restore the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ジョブメニューウィンドウ表示
/// </summary>
public class JobMenuWindow : UiPanelControl
{
    /// <summary>
    /// タイトルラベル
    /// </summary>
    [SerializeField] UILabel m_TitleLabel;

    /// <summary>
    /// スキルリセットボタンラベル
    /// </summary>
    [SerializeField] UILabel m_SkillResetButtonLabel;

    /// <summary>
    /// ステータスリセットボタンラベル
    /// </summary>
    [SerializeField] UILabel m_StatusResetButtonLabel;

    /// <summary>
    /// 再転職ボタンラベル
    /// </summary>
    [SerializeField] UILabel m_ReJobChangeResetButtonLabel;

    /// <summary>
    /// 二次職プレビューボタンラベル
    /// </summary>
    [SerializeField] UILabel m_SecoundJobPreviewButtonLabel;

    /// <summary>
    /// 閉じるボタンラベル
    /// </summary>
    [SerializeField] UILabel m_CloseButton;

    /// <summary>
    /// Gates OnBackKey; it is false until Start runs and while ActiveOnOff(false) has an action in
    /// progress, so the back key cannot close the panel under its own dialogs.
    /// </summary>
    private bool m_isBackKey;

    /// <summary>
    /// Resolved on every access, so the singleton must exist by Start and by every click handler
    /// that reads its texts or job data.
    /// </summary>
    protected JobWindowManager jobWindowManager
    {
        get { return JobWindowManager.instance; }
    }

    /// <summary>
    /// 起動時初期処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //フォーカスを当てるオブジェクトを決める
        SetFocus();
    }

    void Start()
    {
        //タイトル
        m_TitleLabel.text = jobWindowManager.textDictionary[3];
        //スキルリセットボタン
        m_SkillResetButtonLabel.text = jobWindowManager.textDictionary[2];
        //ステータスリセットボタン
        m_StatusResetButtonLabel.text = jobWindowManager.textDictionary[0];
        //再転職ボタン
        m_ReJobChangeResetButtonLabel.text = jobWindowManager.textDictionary[1];
        //二次職プレビュー
        m_SecoundJobPreviewButtonLabel.text = jobWindowManager.textDictionary[4];

        //閉じるボタン
        m_CloseButton.text = jobWindowManager.textDictionary[34];

        // The back key is enabled only after the labels are filled; before Start it keeps its
        // default of false.
        m_isBackKey = true;
    }

    /// <summary>
    /// クリック時処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // Dispatch goes by the clicked child's GameObject name, so renaming a button object drops
        // its action; an unmatched name does nothing.
        switch (component.name)
        {
            //ステータスリセット
            case "StatusResetButton":
                StartCoroutine(ClickStatusButton());
                break;
            
            //再転職
            case "JobChangeButton":
                StartCoroutine(ClickJobChangeButton());
                break;

            //スキルリセットボタン
            case "SkillResetButton":
                StartCoroutine(ClickSkillResetButton());
                break;

            //閉じる
            case "CloseButton":
                // Closing only deactivates the panel; nothing is destroyed.
                gameObject.SetActive(false);
                break;

            //二次プレビュー
            case "SecoundJobPreviewButton":
                StartCoroutine(ClickSecoundJobPreviewButton());
                break;
        }
    }

    /// <summary>
    /// バックキー押時処理
    /// </summary>
    public override void OnBackKey()
    {
        // Ignored while an action has the menu locked, so only the idle menu closes on the back
        // key.
        if (m_isBackKey)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ステータスリセットボタンクリック時処理
    /// </summary>
    IEnumerator ClickStatusButton()
    {
        //ちかちかする
        ActiveOnOff(false);

        // The dialog is created under "UI Root (2D)" from a resource path, and its YesNoWindow
        // behaviour is added at runtime before it is made modal.
        GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
        YesNoWindow window = YNWindow.AddComponent<YesNoWindow>();
        window.SetModal();

        //ボタンの名称設定
        window.SetButtonText(jobWindowManager.textDictionary[36], jobWindowManager.textDictionary[37]);
        //文言設定
        window.SetText(jobWindowManager.textDictionary[23], jobWindowManager.textDictionary[24]);

        //YesNoWindowが開いている間処理をとめる
        while (YNWindow.activeSelf)
        {
            // Polls once per frame; the window deactivating itself is the signal that the user has
            // answered.
            yield return null;
        };
        //Yes or ｎｏ取得
        bool result = window.m_result;

        // The answer is read first, then the window is destroyed immediately so it is gone before
        // any server call starts.
        GameObject.DestroyImmediate(YNWindow);

        if (result)
        {
            // Starts as a failure value, so if the callback never assigns it the failure text is
            // shown.
            ServerApiResult resetResult = ServerApiResult.RESULT_NG;

            CommonUtilBase.CreateConnectDialog();

            // The coroutine resumes only after the API coroutine finishes; the lambda writes the
            // captured resetResult that the checks below read.
            yield return CommonApi.BeginnerStatusResetStart((
                (ServerApiResult arg1) =>
                {
                    resetResult = arg1;
                }));

            CommonUtilBase.DeleteConnectDialog();


            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow okw = okWindow.AddComponent<OKWindow>();
            okw.SetModal();

            //正常終了した場合
            if (ServerApiResult.GAMEAPIRESULT_OK == resetResult)
            {
                //文言設定
                okw.SetText(jobWindowManager.textDictionary[25], jobWindowManager.textDictionary[26]);
            }
            else
            {
                // Any result other than GAMEAPIRESULT_OK, including the initial RESULT_NG, gets
                // the failure text here.
                okw.SetText(jobWindowManager.textDictionary[27], jobWindowManager.textDictionary[28]);
            }
            while (okWindow.activeSelf)
            {
                yield return null;
            }

            // After the OK window closes, the panel is hidden whether the reset succeeded or
            // failed.
            GameObject.DestroyImmediate(okWindow);

            //リセット完了ならこのエリアを非表示
            gameObject.SetActive(false);
        }
        else
        {
            //ちかちか直す
            ActiveOnOff(true);
        }
    }

    /// <summary>
    /// スキルリセットボタンクリック時処理
    /// </summary>
    IEnumerator ClickSkillResetButton()
    {
        ActiveOnOff(false);

        GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
        YesNoWindow window = YNWindow.AddComponent<YesNoWindow>();
        window.SetModal();

        //ボタンの名称設定
        window.SetButtonText(jobWindowManager.textDictionary[36], jobWindowManager.textDictionary[37]);
        //文言設定
        window.SetText(jobWindowManager.textDictionary[16],
                       jobWindowManager.textDictionary[17] + "[FF0000]\n" + jobWindowManager.textDictionary[18] + "[FFFFFF]");


        //YesNoWindowが開いている間処理をとめる
        while (YNWindow.activeSelf)
        {
            yield return null;
        };
        //Yes or ｎｏ取得
        bool result = window.m_result;

        GameObject.DestroyImmediate(YNWindow);

        if (result)
        {
            ServerApiResult resetResult = ServerApiResult.RESULT_NG;

            CommonUtilBase.CreateConnectDialog();

            // Same confirm, connect and OK sequence as the status reset, but calling the skill
            // reset API.
            yield return CommonApi.LerningSkillResetStart(((ServerApiResult obj) =>
            {
                resetResult = obj;
            }));

            CommonUtilBase.DeleteConnectDialog();

            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow okw = okWindow.AddComponent<OKWindow>();
            okw.SetModal();

            //正常終了した場合
            if (ServerApiResult.GAMEAPIRESULT_OK == resetResult)
            {
                //登録していたスキル一覧を削除
                RemoveSkill();
                //文言設定
                okw.SetText(jobWindowManager.textDictionary[19],
                            jobWindowManager.textDictionary[20]);
            }
            else if (ServerApiResult.RESULT_NG == resetResult)
            {
                // Only RESULT_NG sets failure text; any other non-OK result opens the OK window
                // without text from this method.
                okw.SetText(jobWindowManager.textDictionary[21],
                            jobWindowManager.textDictionary[22]);
            }
            while (okWindow.activeSelf)
            {
                yield return null;
            }

            GameObject.DestroyImmediate(okWindow);

            //リセット完了ならこのエリアを非表示
            gameObject.SetActive(false);
        }
        else
        {
            ActiveOnOff(true);
        }
    }

    /// <summary>
    /// 登録しているスキルを全て削除
    /// </summary>
    void RemoveSkill()
    {
        // Indices are gathered in one pass and reset in a second. Example: if slots 0 and 3 hold
        // skills, removecells is [0, 3] and both are reset.
        List<int> removecells = new List<int>();
        object[] skillLists = ShortCutManager.m_inst.myCharaShortcut.shortcutData;

        //今登録しているスキルを削除する
        for (int i = 0; i < skillLists.Length; i++)
        {
            // The cast expects each entry to be ShortcutData; an entry of another type throws
            // InvalidCastException.
            ShortcutData data = (ShortcutData)skillLists[i];
            if (data.kind == ShortcutKind.Skill)
            {
                removecells.Add(i);
            }
        }
        for (int i = 0; i < removecells.Count; i++)
        {
            ShortCutManager.m_inst.ShortcutReset(removecells[i]);
        }
        // The buttons are redrawn once after all resets rather than per slot.
        ShortCutManager.m_inst.ShortCutButtonUpdate();
    }

    /// <summary>
    /// 再転職ボタンクリック時処理
    /// </summary>
    IEnumerator ClickJobChangeButton()
    {
        //ちかちかする
        ActiveOnOff(false);

        GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
        YesNoWindow window = YNWindow.AddComponent<YesNoWindow>();
        window.SetModal();

        //ボタンの名称設定
        window.SetButtonText(jobWindowManager.textDictionary[36], jobWindowManager.textDictionary[37]);
        //文言設定
        window.SetText(jobWindowManager.textDictionary[29], jobWindowManager.textDictionary[30]);

        while (YNWindow.activeSelf)
        {
            yield return null;
        };

        //Yes or ｎｏ取得
        bool result = window.m_result;
        GameObject.DestroyImmediate(YNWindow);

        //yesであれば
        if (result)
        {
            var instance = JobChangeMode.Create();
            // The callback checks this != null because Unity's null check is true for a destroyed
            // object, so no coroutine is started on a panel that is gone; the children stay hidden
            // until the callback runs.
            instance.Init((res, take_off) => { if (this != null) StartCoroutine(JobChangeMsgTask(res, take_off)); }, JobChangeMode.Mode.ReChange, jobWindowManager.jobNo);
        }
        else
        {
            ActiveOnOff(true);
        }
    }
    
    /// <summary>
    /// 二次職プレビューボタンクリック時処理
    /// </summary>
    IEnumerator ClickSecoundJobPreviewButton()
    {
        ActiveOnOff(false);

        var instance = JobChangeMode.Create();
        // Preview skips the Yes/No step and opens JobChangeMode directly with the current job
        // number.
        instance.Init((res, take_off) => { if (this != null) StartCoroutine(JobChangeMsgTask(res, take_off)); }, JobChangeMode.Mode.SecondPreview, jobWindowManager.jobNo);

        // The yield break lets this method be started as a coroutine like the other handlers.
        yield break;
    }

    /// <summary>
    /// ジョブチェンジメッセージ
    /// </summary>
    IEnumerator JobChangeMsgTask(bool res, bool take_off)
    {
        // A false result means the change did not go through, so the menu is restored instead of
        // hidden.
        if (res)
        {
			// メッセージウィンドウ
			UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create(null, 0f);
			// Text 33 is used as a format string with the job name as its {0} argument.
			msg.SetMessageInfo( string.Format(jobWindowManager.textDictionary[33], jobWindowManager.jobName) );
			// Loops until the message window is destroyed; Unity's bool conversion turns false
			// once the object is gone.
			while(msg)
			{
				yield return null;
			}

            this.gameObject.SetActive(false);

            // 装備を外したメッセージ
            if ( take_off )
            {
            	// The equipment notice is shown after the panel hides, only when the job change
            	// removed gear.
            	UGUI.InformTextWindow.ShowText( StringTable.GetStringTable( StringTable.TableData.WEAR_ITEM_UNFIT ), false );
            }
        }
        else
        {
            ActiveOnOff(true);
        }
    }

    /// <summary>
    /// 押下不可にする
    /// </summary>
    void ActiveOnOff(bool isActive)
    {
        // Toggles only direct children, so the panel itself stays active, and the back-key flag
        // follows the same state.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(isActive);
        }

        m_isBackKey = isActive;
    }

    /// <summary>
    /// フォーカスを当てる
    /// </summary>
    void SetFocus()
    {
        // Builds a cursor-mode focus group over the buttons, owned by this panel's GameObject.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// フォーカスを当てるオブジェクトのリスト取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // Each button is taken as the parent of its label; the second-job preview button is not in
        // the focus list.
        list.Add(m_SkillResetButtonLabel.transform.parent.gameObject);
        list.Add(m_StatusResetButtonLabel.transform.parent.gameObject);
        list.Add(m_ReJobChangeResetButtonLabel.transform.parent.gameObject);
        list.Add(m_CloseButton.transform.parent.gameObject);

        return list;
    }
}
