/*
 * Builds and drives a mail composition panel. It loads its prefab, fills label texts from the
 * string table, and routes each child button click through one guarded coroutine to address
 * selection, sending, body reset, draft saving or closing. Recipients come either from the friend
 * selection window, kept in m_select_friends, or from the pull-down, whose chosen text picks the
 * friend, guild or no-recipient path at send time. While a child window or dialog is open, the
 * panel usually hides itself, and m_isClickUpdate blocks further clicks until a callback or
 * OnEnable clears it. Cancelling or finishing a send reports through m_call_back and destroys the
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メール作成
/// </summary>
public class MailMakeWindow2 : UiPanelControl
{
    /// <summary>メール作成の名称</summary>
    [SerializeField]
    private UILabel m_title_label;
    /// <summary>宛先表記名称</summary>
    [SerializeField]
    private UILabel m_address_label;
    /// <summary>宛先プルダウンメニューコンポーネント</summary>
    private PullDownListButton m_pull_down;
    /// <summary>宛先入力名称</summary>
    [SerializeField]
    private UILabel m_address_input_label;
    /// <summary>題名名称</summary>
    [SerializeField]
    private UILabel m_subject_label;
    /// <summary>送信ボタン名称</summary>
    [SerializeField]
    private UILabel m_transmission_button_label;
    /// <summary>リセットボタン名称</summary>
    [SerializeField]
    private UILabel m_reset_button_label;
    /// <summary>下書き保存ボタン名称</summary>
    [SerializeField]
    private UILabel m_conserve_button_label;
    /// <summary>キャンセルボタン名称</summary>
    [SerializeField]
    private UILabel m_close_button_label;
    /// <summary>本文入力欄コンポーネント</summary>
    [SerializeField]
    private InputCheck m_message_input;
    /// <summary>題名入力欄コンポーネント</summary>
    [SerializeField]
    private InputCheck m_subject_input;
    /// <summary>フォーカスで選択できるオブジェクト</summary>
    private UIFocusableComponent m_focus;
    /// <summary>下書き保存に保存するタイプ</summary>
    private MailGroup m_selectGroup;
    /// <summary>失敗した送信を保留にする</summary>
    private bool m_is_failed;
    /// <summary>クリック処理中</summary>
    private bool m_isClickUpdate;
    /// <summary>送信ボックスの上書きに使用するメールitemNo</summary>
    private int m_mail_no;
    /// <summary>終了時のコールバック</summary>
    private Action<MailMenuWindow.Result> m_call_back;
    /// <summary>宛先入力で選択された友人</summary>
    private MailMultiAddressSelectBar.BarMetaData[] m_select_friends = new MailMultiAddressSelectBar.BarMetaData[0];

    /// <summary>失敗した送信を保留にする</summary>
    public bool is_failed { set { m_is_failed = value; } }

    /// <summary>送信ボックスの上書きに使用するメールitemNo</summary>
    public int mail_no { set { m_mail_no = value; } }

    /// <summary>終了時のコールバック(プロパティ)</summary>
    public Action<MailMenuWindow.Result> call_back { set { m_call_back = value; } }

    /// <summary>宛先プルダウンメニューのラベル(プロパティ)</summary>
    public string address_pull_down_selection
    {
        set
        {
            // Selecting by label can happen before Start, so the pull-down is looked up and filled
            // on demand, and SelectBar gets an initialized component.
            if (m_pull_down == null)
            {
                PullDownInit();
            }

            m_pull_down.SelectBar(value);
        }
    }

    /// <summary>題名(プロパティ)</summary>
    public string subject_input_text { set { m_subject_input.text = value; }  }

    /// <summary>本文(プロパティ)</summary>
    public string message_input_text { set { m_message_input.text = value; } }

    /// <summary>1つのクラスとして見たリソースパス</summary>
    public static readonly string kResourcePath = "ui/MailWindow/MailMakeWindow2";

    //生成
    public static MailMakeWindow2 Create(Action<MailMenuWindow.Result> res)
    {
        // Instantiates the prefab at kResourcePath under the UI root and takes its MailMakeWindow2
        // component.
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath);
        MailMakeWindow2 window = obj.GetComponent<MailMakeWindow2>();
        window.m_call_back = res;

        return window;
    }

    /// <summary>
    /// 友達にメール送信の場合に生成
    /// </summary>
    /// <param name="res">終了報告コールバック</param>
    /// <param name="friend_id">送信相手の友達ID</param>
    public static MailMakeWindow2 Create(Action<MailMenuWindow.Result> res, int friend_id, string subject, string quote_text)
    {
        MailMakeWindow2 window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<MailMakeWindow2>();

        // A friend_id of zero or less skips the lookup, so the recipient stays empty and sending
        // later depends on the pull-down choice.
        if (friend_id > 0)
        {
            List<MailMultiAddressSelectBar.BarMetaData> meta_datas = new List<MailMultiAddressSelectBar.BarMetaData>();

            // たまには名前が変わっているときもあるので API で取り直したほうが良いハズ。
            CommonApi.ListingFriend(friends => {
                // 多分そんな何千人も友達リスト持たないと思うのでアホ実装
                for (int i=0; i<friends.Length; ++i)
                {
                    // Only the friend whose inCharaNo equals friend_id is kept; if none matches,
                    // meta_datas stays empty and SelectFriendsCallBack resets the pull-down to
                    // entry 2571.
                    if (friend_id != friends[i].inCharaNo) continue;
                    meta_datas.Add( new MailMultiAddressSelectBar.BarMetaData(){
                        id = friends[i].inCharaNo,
                        name = friends[i].inCharaName,
                        level = friends[i].inLevel,
                        job_name = GlobalResources.instance.featuresData.GetShortName(friends[i].inJobNo),
                    } );
                }
                // The names go into the pull-down's button label rather than the address input
                // label, and the callback also re-activates the panel.
                window.SelectFriendsCallBack(meta_datas.ToArray(), window.m_pull_down.ButtonLabel);
            }, false);
        }

        // The subject and quoted text are written into the input fields through the setter
        // properties.
        window.m_call_back = res;
        window.subject_input_text = subject;
        window.message_input_text = quote_text;

        return window;
    }

    //初期化
    protected override void Awake()
    {
        base.Awake();
        // 名称
        m_title_label.text = StringTable.GetStringTable((StringTable.TableData)2538);
        // 表記
        m_address_label.text = StringTable.GetStringTable((StringTable.TableData)2543);
        m_address_input_label.text = StringTable.GetStringTable((StringTable.TableData)2571);
        m_subject_label.text = StringTable.GetStringTable((StringTable.TableData)2544);
        // ボタン
        m_transmission_button_label.text = StringTable.GetStringTable((StringTable.TableData)2539);
        m_reset_button_label.text = StringTable.GetStringTable((StringTable.TableData)2540);
        m_conserve_button_label.text = StringTable.GetStringTable((StringTable.TableData)2541);
        m_close_button_label.text = StringTable.GetStringTable((StringTable.TableData)0);

        // Drafts default to the self-send group until OnSelectionChange changes it.
        m_selectGroup = MailGroup.SelfSend;
    }

    //初期化
    private void Start()
    {
        // The address_pull_down_selection setter may already have initialized the pull-down, so it
        // is only set up here if still missing.
        if (m_pull_down == null)
        {
            PullDownInit();
        }

        // Focus is built after PullDownInit because UpdateFocus reads the pull-down's focus
        // objects.
        UpdateFocus();

        // The connect dialog stays up while guild info is fetched and is removed in its callback.
        CommonUtilBase.CreateConnectDialog();
        
        CommonApi.GetGuildInfoStart( (guild_info, memberInfo) => {
            // A leader_no above zero counts as guild membership: the pull-down is shown and the
            // fixed address-input row hidden, otherwise the reverse. Cursor focus then goes to
            // whichever one is visible.
            bool isGuildAffiliation = guild_info.leader_no > 0;
            m_pull_down.gameObject.SetActive(isGuildAffiliation);
            m_address_input_label.transform.parent.gameObject.SetActive(!isGuildAffiliation);
            m_focus.SelectObject( isGuildAffiliation ? m_pull_down.gameObject : m_address_input_label.transform.parent.gameObject, false);
            CommonUtilBase.DeleteConnectDialog();
        }, 0, false);
    }

    //プルダウンの初期化
    private void PullDownInit()
    {
        if (m_pull_down == null)
        {
            // The field is not serialized, so the component is searched among the children.
            m_pull_down = gameObject.GetComponentInChildren<PullDownListButton>();
        }

        // OnSelectionChange, TransmissionMail and SelectFriendsCallBack compare against these
        // exact strings, so they must stay in step with those checks.
        List<string> sel_item = new List<string>
        {
            StringTable.GetStringTable((StringTable.TableData)2571),
            StringTable.GetStringTable((StringTable.TableData)2572),
            StringTable.GetStringTable((StringTable.TableData)2573)
        };

        m_pull_down.Init(sel_item, OnSelectionChange);
    }

    //宛先入力
    private IEnumerator AddressInput()
    {
        // The friend window's callback clears m_isClickUpdate and passes the result to
        // SelectFriendsCallBack, which stores it and re-shows this panel; the panel is hidden
        // right after opening the window.
        MailMultiAddressSelectWindow.CreateInFriends(result => {
            m_isClickUpdate = false;
            SelectFriendsCallBack(result, m_address_input_label);
        });
        gameObject.SetActive(false);
        yield break;
    }

    //本文の送信
    private IEnumerator TransmissionMail()
    {
        // Friends picked explicitly take priority. With at least one friend, friend mode is used
        // even when the pull-down shows entry 2573.
        if (m_select_friends.Length > 0)
        {
            // in_friendsモード(友達)
            MailMultiTransmissionConfirmationWindow window =
                MailMultiTransmissionConfirmationWindow.CreateInFriendsMode(TransmissionComplite, m_subject_input.text, m_message_input.text, m_select_friends);
            window.is_failed = m_is_failed;
            window.mail_no = m_mail_no;
            // The panel stays hidden until TransmissionComplite either destroys it or re-activates
            // it, and re-activation clears m_isClickUpdate through OnEnable.
            gameObject.SetActive(false);
        }
        else if (m_pull_down.ButtonLabel.text == StringTable.GetStringTable((StringTable.TableData)2573))
        {
            //in_guildモード(ギルド)
            MailMultiTransmissionConfirmationWindow window = 
                MailMultiTransmissionConfirmationWindow.CreateInGuildMode(TransmissionComplite, m_subject_input.text, m_message_input.text);
            window.is_failed = m_is_failed;
            window.mail_no = m_mail_no;
            gameObject.SetActive(false);
        }
        else
        {
            //友人が1人も選択されていない
            OkWindowExec.Create(ok_res => {
                // With no recipient, only this OK callback unlocks clicks, because the panel stays
                // active and OnEnable does not run.
                m_isClickUpdate = false;
            } , StringTable.GetStringTable((StringTable.TableData)2551), StringTable.GetStringTable((StringTable.TableData)2556));
        }

        yield break;
    }

    //メッセージのリセット
    private IEnumerator ResetMessage()
    {
        // Only the body is cleared on confirmation; the subject and recipients stay.
        YesNoExec.Create(result => {
            m_isClickUpdate = false;
            if (result)
            {
                m_message_input.text = string.Empty;
            }
        }, StringTable.GetStringTable((StringTable.TableData)2540), StringTable.GetStringTable((StringTable.TableData)2562));

        yield break;
    }

    //下書き保存
    private IEnumerator ConserveMail()
    {
        YesNoExec.Create(is_yes => {
            m_isClickUpdate = false;
            if (is_yes)
            {
                // When SetConserveMail returns true, the result dialog shows entries 2554/2555
                // instead of the default pair 2558/2559.
                bool is_full = MailMenuWindow.SetConserveMail(MailMenuWindow.ConserveType.Conserve, m_subject_input.text, m_message_input.text, m_selectGroup, false);
                string message_title = StringTable.GetStringTable((StringTable.TableData)2558);
                string message = StringTable.GetStringTable((StringTable.TableData)2559);
                if (is_full)
                {
                    message_title = StringTable.GetStringTable((StringTable.TableData)2554);
                    message = StringTable.GetStringTable((StringTable.TableData)2555);
                }
                //コールバックで呼び出し元に戻る
                OkWindowExec.Create(ok_result => {
                    gameObject.SetActive(true);
                }, message_title, message);
                // The panel hides behind the result dialog and reappears when it is dismissed;
                // clicks were already unlocked above.
                gameObject.SetActive(false);
            }
        }, StringTable.GetStringTable((StringTable.TableData)2541), StringTable.GetStringTable((StringTable.TableData)2553));

        yield break;
    }

    //キャンセル
    private IEnumerator Close()
    {
        // Cancel reports Back, while a finished send reports Close. The object is destroyed either
        // way, even with no callback set.
        if (m_call_back != null)
        {
            m_call_back(MailMenuWindow.Result.Back);
        }
        Destroy(gameObject);

        yield break;
    }

    /// <summary>
    /// ボタンが押された時の処理
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        // Drops clicks while an earlier action is still in progress, so one press cannot open two
        // dialogs.
        if (m_isClickUpdate)
        {
            return;
        }
        m_isClickUpdate = true;
        StartCoroutine(OnChildTask(component));
    }

    //ボタンが押された時の処理(コルーチン処理)
    private IEnumerator OnChildTask(GameObject component)
    {
        // Dispatches by the clicked GameObject's name, so a renamed button in the prefab matches
        // nothing and only releases the lock in the default case.
        switch (component.name)
        {
            case "AddressInput":
                yield return AddressInput();
                break;
            case "TransmissionButton":
                yield return TransmissionMail();
                break;
            case "ResetButton":
                yield return ResetMessage();
                break;
            case "ConserveButton":
                yield return ConserveMail();
                break;
            case "CloseButton":
                yield return Close();
                break;
            default:
                m_isClickUpdate = false;
                break;
        }
        yield break;
    }

    /// <summary>
    /// 有効化
    /// </summary>
    private void OnEnable()
    {
        // Re-enabling after a child window hid the panel unlocks clicks on paths whose callbacks
        // do not clear m_isClickUpdate themselves.
        m_isClickUpdate = false;
    }

    /// <summary>
    /// 入力項目が決定された時の処理
    /// </summary>
    public override void OnChildSubmit(GameObject component)
    {
        // On submit, the text is first filtered through the NG word data and then has invalid
        // characters replaced. The body uses MailMakeWindow's replacer, while the subject uses
        // CommonUtilBase's.
        switch (component.name)
        {
            case "SubjectInput":
                m_subject_input.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(m_subject_input.text));
                break;
            case "MessageInput":
                m_message_input.text = MailMakeWindow.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(m_message_input.text));
                break;
        }
    }


    /// <summary>送信確認画面からのコールバック処理</summary>
    private void TransmissionComplite(bool is_close)
    {
        // true ends the flow: Close is reported and the object destroyed. false returns to editing
        // by re-showing the panel.
        if (is_close)
        {
            //コールバックで呼び出し元に戻る
            if (m_call_back != null)
            {
                m_call_back(MailMenuWindow.Result.Close);
            }
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public override void OnBackKey()
    {
        // The back key closes the same way as the Close button, but it does not go through the
        // m_isClickUpdate check.
        StartCoroutine(Close());
    }

    /// <summary>
    /// 宛先プルダウンメニューが変更された時の処理
    /// </summary>
    private void OnSelectionChange(string selected_item)
    {
        // Picking entry 2572 opens friend selection and hides the panel. The result sets drafts
        // back to the self-send group and writes the names into the pull-down label.
        if (selected_item == StringTable.GetStringTable((StringTable.TableData)2572))
        {
            MailMultiAddressSelectWindow.CreateInFriends(result =>
            {
                m_selectGroup = MailGroup.SelfSend;
                SelectFriendsCallBack(result, m_pull_down.ButtonLabel);
            });
            gameObject.SetActive(false);
        }
        else if (selected_item == StringTable.GetStringTable((StringTable.TableData)2571) ||
                 selected_item == StringTable.GetStringTable((StringTable.TableData)2573))
        {
            // Entries 2571 and 2573 drop any picked friends, so TransmissionMail falls through to
            // guild mode (2573) or the no-recipient dialog (2571). Drafts are set to the guild
            // group.
            m_select_friends = new MailMultiAddressSelectBar.BarMetaData[0];
            m_selectGroup = MailGroup.SelfSendGuild;
        }
    }


    /// <summary>
    /// 宛先決定後のコールバック処理
    /// </summary>
    private void SelectFriendsCallBack(MailMultiAddressSelectBar.BarMetaData[] result, UILabel label)
    {
        // A null result keeps the earlier selection; for example, with 2 friends already chosen,
        // the label is rebuilt from those 2 names.
        if (result != null)
        {
            m_select_friends = result;
        }
        if (m_select_friends.Length > 0)
        {
            string[] names = new string[m_select_friends.Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = m_select_friends[i].name;
            }

            // GetMultiAddressNameOmission builds the label text from all names and also receives
            // the target label.
            label.text = CommonApi.GetMultiAddressNameOmission(names, label);
        }
        else
        {
            // An empty selection resets both the pull-down and the given label to entry 2571, so
            // sending would show the no-recipient dialog.
            m_pull_down.SelectBar(StringTable.GetStringTable((StringTable.TableData)2571));
            label.text = StringTable.GetStringTable((StringTable.TableData)2571);
        }
        // The panel is re-shown in every case, including after the friend window hid it.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// フォーカスのオブジェクト登録
    /// </summary>
    private void UpdateFocus()
    {
        // Collects, in this order, the address row, the pull-down's own focus objects, both inputs
        // and the four button rows, for cursor navigation.
        List<GameObject> obj_list = new List<GameObject>();

        obj_list.Add(m_address_input_label.transform.parent.gameObject);
        obj_list.AddRange(m_pull_down.GetFocusObjList().ToArray());
        obj_list.Add(m_subject_input.gameObject);
        obj_list.Add(m_message_input.gameObject);
        obj_list.Add(m_transmission_button_label.transform.parent.gameObject);
        obj_list.Add(m_reset_button_label.transform.parent.gameObject);
        obj_list.Add(m_conserve_button_label.transform.parent.gameObject);
        obj_list.Add(m_close_button_label.transform.parent.gameObject);

        // Any earlier focus component's object is destroyed before a new one is created, so two
        // never exist at once.
        if (m_focus != null)
        {
            Destroy(m_focus.gameObject);
        }

        m_focus = UIFocusableComponent.CreateAndSetFocus(obj_list.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
