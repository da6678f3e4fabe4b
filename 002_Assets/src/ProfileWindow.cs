/*
 * Shows the local player's profile in a Unity UI panel: localized captions, stats fetched from the
 * server, and an editable self-introduction. Awake loads the caption text, hides the main UI,
 * reads the player number, links cursor focus between the introduction input and the close button,
 * and hides the help-book button when no help entry applies. Start fills the captions, then
 * SetLabel waits on a stats exchange followed by a profile fetch before filling the value labels.
 * Closing by button or back key runs SaveProfile, which uploads the introduction label's text,
 * restores the main UI and destroys the panel. Other child buttons open league results, name
 * history or help, hiding this panel until their callback shows it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileWindow : UiPanelControl
{
    /// <summary>
    /// Each value's integer form is used as a key into m_TextDict, so LoadText's 0..count-1 loop
    /// covers every value only while the enum keeps default numbering.
    /// </summary>
    enum TEXT_KEY
    {
        TITLE,
        NAME,
        GUILD_NAME,
        JOB_NAME,
        NO_GUILD_MSG,
        INSPECTION,
        MONEY,
        DP,
        INTRODUCE,
        PLAESE_INPUT_MSG,
        CLOSE,
    };

    [SerializeField]
    UILabels m_NameLabels;

    [SerializeField]
    UILabels m_BaseLvLabels;

    [SerializeField]
    UILabels m_BaseEXPLabels;

    [SerializeField]
    UILabels m_JobLabels;

    [SerializeField]
    UILabels m_GuildLabels;

    [SerializeField]
    UILabels m_IDLabels;

    [SerializeField]
    UILabels m_CreatedDateLabels;

    [SerializeField]
    UILabels m_InspectionLabels;

    [SerializeField]
    UILabels m_MoneyLabels;

    [SerializeField]
    UILabels m_DPLabels;

    [SerializeField]
    GameObject m_IntroductionLabel;

    [SerializeField]
    GameObject m_CloseButton;

    [SerializeField]
    GameObject m_InputLabel;

    [SerializeField]
    GameObject m_TapMessage;

    [SerializeField]
    GameObject m_LeagueResultButtonObj;

    [SerializeField]
    GameObject m_helpBookButton;

    [SerializeField]
    UIInput m_IntroductionInput;

    [SerializeField]
    UILabel m_TitleLabel;

    [SerializeField]
    UILabel m_CloseLabel;

    [SerializeField]
    UILabel m_IntroduceNameLabel;

    [SerializeField]
    UILabel m_PleaseTapMsgLabel;

    [SerializeField]
    UILabel m_LeagueResultButtonLabel;

    /// <summary>
    /// Cached in Awake; its text is what SaveProfile uploads and what decides whether the tap
    /// message is hidden again after a child window closes.
    /// </summary>
    UILabel m_IntroductionLabelCom;

    /// <summary>
    /// Read once in Awake and reused for the ID display, the profile fetch and the child windows.
    /// </summary>
    int m_MyPlayerNo;

    /// <summary>
    /// Set only at the end of SetLabel, so a league-result tap before both requests finish passes
    /// null.
    /// </summary>
    string m_MyPlayerName;

    /// <summary>
    /// Pairs a caption label (name) with the label showing its value (input).
    /// </summary>
    [System.Serializable]
    private struct UILabels
    {
        public UILabel name;
        public UILabel input;
    }

    /// <summary>
    /// Stays null unless an enabled help entry exists and resolves; null hides the button and makes
    /// OnClickHelpBook return at once.
    /// </summary>
    HelpBookElement helpBookElement = null;

    CompactDictionary<int, string> m_TextDict = null;
    /// <summary>
    /// Adds one placeholder entry per TEXT_KEY so every key exists before the indexer assignments
    /// below; the 11 values give keys 0 to 10.
    /// </summary>
    void LoadText()
    {
        m_TextDict = new CompactDictionary<int, string>();
        for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; i++)
        {
            // Every key is overwritten below, so this placeholder never reaches a label.
            var value = "aa";
            m_TextDict.Add(i, value);
        }

        m_TextDict[(int)TEXT_KEY.TITLE] = StringTable.GetStringTable(StringTable.TableData.PROFILE_TITLE);
        m_TextDict[(int)TEXT_KEY.NAME] = StringTable.GetStringTable(StringTable.TableData.PROFILE_NAME);
        m_TextDict[(int)TEXT_KEY.GUILD_NAME] = StringTable.GetStringTable(StringTable.TableData.PROFILE_GUILD_NAME);
        m_TextDict[(int)TEXT_KEY.JOB_NAME] = StringTable.GetStringTable(StringTable.TableData.PROFILE_JOB_NAME);
        m_TextDict[(int)TEXT_KEY.NO_GUILD_MSG] = StringTable.GetStringTable(StringTable.TableData.PROFILE_NO_GUILD_MSG);

        m_TextDict[(int)TEXT_KEY.INSPECTION] = StringTable.GetStringTable(StringTable.TableData.PROFILE_INSPECTION);
        m_TextDict[(int)TEXT_KEY.MONEY] = StringTable.GetStringTable(StringTable.TableData.PROFILE_MONEY);
        m_TextDict[(int)TEXT_KEY.DP] = StringTable.GetStringTable(StringTable.TableData.PROFILE_DP);
        m_TextDict[(int)TEXT_KEY.INTRODUCE] = StringTable.GetStringTable(StringTable.TableData.PROFILE_INTRODUCE);
        m_TextDict[(int)TEXT_KEY.PLAESE_INPUT_MSG] = StringTable.GetStringTable(StringTable.TableData.PROFILE_PLAESE_INPUT_MSG);
        // The close caption comes from the shared close-button string, not a profile entry.
        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE_BUTTON);

    }

    protected override void Awake()
    {
        base.Awake();
        // Must run here because Start's SetText reads m_TextDict.
        LoadText();
        m_IntroductionLabelCom = m_IntroductionLabel.GetComponent<UILabel>();
        // Kept hidden while the panel is open; SaveProfile sets it back to true.
        UIManager.MainUIVisible = false;

        // Relies on an object at this exact path carrying a FieldPlayer.
        m_MyPlayerNo = GameObject.Find("GameSystem/MyPlayer").GetComponent<FieldPlayer>().playerNo;

        List<GameObject> focusItems = new List<GameObject>();
        focusItems.Add(m_IntroductionInput.gameObject);
        focusItems.Add(m_CloseButton);

        var helpBookContentData = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ProfileWindow);
        // The help book is looked up only when an entry exists for this window and is enabled.
        if (helpBookContentData != null && helpBookContentData.Value.isEnable)
        {
            helpBookElement = GlobalResources.instance.helpBookData.find(helpBookContentData.Value.help_book_id);
        }
        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

        var focusComponent = UIFocusableComponent.CreateAndSetFocus(focusItems.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        // Default movement is off, so the cursor moves only along the two links below, between the
        // input and the close button.
        focusComponent.disableDefaultMove = true;
        focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_IntroductionInput.gameObject, null, m_CloseButton, null, null));
        focusComponent.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButton, m_IntroductionInput.gameObject, null, null, null));
    }

    private void SetText()
    {
        //	タイトル
        m_TitleLabel.text = m_TextDict[(int)TEXT_KEY.TITLE];
        //	閉じる
        m_CloseLabel.text = m_TextDict[(int)TEXT_KEY.CLOSE];
        //	名前
        m_NameLabels.name.text = m_TextDict[(int)TEXT_KEY.NAME];
        //	ギルド
        m_GuildLabels.name.text = m_TextDict[(int)TEXT_KEY.GUILD_NAME];
        //	職業
        m_JobLabels.name.text = m_TextDict[(int)TEXT_KEY.JOB_NAME];
        //	自己ＰＲ
        m_IntroduceNameLabel.text = m_TextDict[(int)TEXT_KEY.INTRODUCE];
        //	入力してください
        m_PleaseTapMsgLabel.text = m_TextDict[(int)TEXT_KEY.PLAESE_INPUT_MSG];
        // These captions come straight from StringTable instead of m_TextDict.
        m_IDLabels.name.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_ID);
        m_LeagueResultButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_BUTTON_LEAGUE_RESULT);
        m_InspectionLabels.name.text = m_TextDict[(int)TEXT_KEY.INSPECTION];
        m_MoneyLabels.name.text = m_TextDict[(int)TEXT_KEY.MONEY];
        m_DPLabels.name.text = m_TextDict[(int)TEXT_KEY.DP];
        m_CreatedDateLabels.name.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_CREATED_DATE);
    }

    private IEnumerator Start()
    {
        SetText();
        //データ取得＆表示
        StartCoroutine(SetLabel());
        // SetLabel runs as its own coroutine, so Start finishes at once while the data loads.
        yield break;
    }

    /// <summary>
    /// The lambda stores the response, and the lines after the yield read resPacket as if it has
    /// been set.
    /// </summary>
    private IEnumerator SetLabel()
    {
        ChrStatResponsePacket resPacket = null;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
            (obj) =>
            {
                resPacket = obj;
            },
            new ChrStatRequestPacket());
        //職
        var jobName = GlobalResources.instance.featuresData.GetFullName(resPacket.inJobNo);

        //名前
        m_NameLabels.input.text = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().playerName;
        //レベル
        m_BaseLvLabels.input.text = resPacket.inBaseLv.ToString();
        //職
        m_JobLabels.input.text = jobName;
        //経験値
        m_BaseEXPLabels.input.text = resPacket.inNowExp + "\n" + resPacket.inNeedExp;
        //ID
        m_IDLabels.input.text = $"{m_MyPlayerNo:#,0}";
        //査定額
        m_InspectionLabels.input.text = CommonUtil.GetTextOfMoneyAmount(resPacket.Inspection);
        //所持金
        m_MoneyLabels.input.text = $"{resPacket.inHaveMoney:#,0} G";
        //所持DP
        var dpMax = 0;
        // DP max is the first value of a constant entry; if the entry is missing or not an
        // integer, dpMax stays 0, so 35 points with "100" reads "35/100 DP" and with no entry
        // "35/0 DP".
        var dataDp = GlobalResources.instance.constData.Find(GameConstants.DP_MAX);
        if (dataDp != null)
        {
            var _dp = 0;
            if (int.TryParse(dataDp.value[0], out _dp))
            {
                dpMax = _dp;
            }
        }
        m_DPLabels.input.text = $"{resPacket.inAdventurePoint:#,0}/{dpMax:#,0} DP";
        //ギルド名
        if (resPacket.inGuildName == string.Empty)
        {
            m_GuildLabels.input.text = m_TextDict[(int)TEXT_KEY.NO_GUILD_MSG];
        }
        else
        {
            m_GuildLabels.input.text = resPacket.inGuildName;
        }

        yield return CommonApi.GetCharacterProfileStart(
            (obj) =>
            {
                // A non-empty message is passed through the NG-word filter and invalid-character
                // replacement before display, and the tap message is hidden.
                if (obj.message != string.Empty)
                {
                    m_IntroductionInput.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(obj.message));

                    //	入力してくださいメッセージを非表示
                    m_TapMessage.SetActive(false);
                }
                else
                {
                    //	入力してくださいメッセージを表示
                    m_TapMessage.SetActive(true);
                }

                //	作成日時
                m_CreatedDateLabels.input.text = CommonUtilBase.UnixTimeStampToDateTime(obj.create_date).ToString("yyyy.MM.dd");
            },
            m_MyPlayerNo);

        // Copied from the label only after both requests finish, for use by LeagueResultWindow.
        m_MyPlayerName = m_NameLabels.input.text;
    }

    public override void OnChildClick(GameObject component)
    {
        // Dispatch is by GameObject name, so renaming a child object stops its case from matching.
        switch (component.name)
        {
            case "IntroductionInput":
                //	入力してくださいメッセージを非表示
                CommonUtilBase.SetActiveRecursively(m_TapMessage.gameObject, false);
                break;

            case "CloseButton":
                StartCoroutine(SaveProfile());
                break;
            case "LeagueResultButton":
                // The panel is hidden while the child window is open; the callback shows it again
                // and hides the tap message if the introduction label has text.
                CommonUtilBase.SetActiveRecursively(gameObject, false);
                LeagueResultWindow.Create(() =>
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    if (!string.IsNullOrEmpty(m_IntroductionLabelCom.text))
                    {
                        m_TapMessage.SetActive(false);
                    }
                }, m_MyPlayerNo, m_MyPlayerName);
                break;
            case "NameChangeHistoryButton":
                CommonUtilBase.SetActiveRecursively(gameObject, false);
                NameChangeHistory.StartTask(() =>
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    if (!string.IsNullOrEmpty(m_IntroductionLabelCom.text))
                    {
                        m_TapMessage.SetActive(false);
                    }
                }, m_MyPlayerNo);
                break;
            case "HelpBookButton":
                OnClickHelpBook();
                break;
        }
    }

    private void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }

        // Unlike the other child windows this uses SetActive on the panel only.
        gameObject.SetActive(false);
        var data = HelpContentExec.Create((res) =>
        {
            gameObject.SetActive(true);
        }, helpBookElement);
    }

    public override void OnBackKey()
    {
        // The back key saves and closes exactly like the close button.
        StartCoroutine(SaveProfile());
    }

    IEnumerator SaveProfile()
    {
        // Colliders are switched off so a second tap cannot start another save; they are never
        // switched back on because the panel is destroyed.
        m_CloseButton.GetComponent<BoxCollider>().enabled = false;
        m_InputLabel.GetComponent<BoxCollider>().enabled = false;

        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.SetCharacterProfileStart(
            (obj) =>
            {
            },
            m_IntroductionLabelCom.text);
        CommonUtilBase.DeleteConnectDialog();
        UIManager.MainUIVisible = true;
        Destroy(gameObject);
    }

    /// <summary>
    /// Cleans the input by replacing invalid characters, then NG words, writes it back, and shows
    /// the tap message again if nothing is left.
    /// </summary>
    private void OnSubmit()
    {
        string viewWord = CommonUtilBase.ReplaceInvalidChars(m_IntroductionInput.text);
        viewWord = GlobalResources.instance.wordNGChatData.changeString(viewWord);
        m_IntroductionInput.text = viewWord;

        if (string.IsNullOrEmpty(viewWord))
        {
            m_TapMessage.SetActive(true);
        }
    }
}
