/*
 * A guild panel that shows what the next guild level-up needs and grants, and lets a leader start
 * it. Awake fills the fixed labels, hides the panel and registers focus targets. InitInfo is a
 * coroutine that shows a connecting dialog and asks the server for level-up check data. It then
 * either builds the detail text and lays out the buttons, or, on an unknown failure, shows an OK
 * window and returns to the guild status panel. Clicks and the back key lead to WindowClose or to
 * the level-up panel's LevelUpStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ただの情報表示ウィンドウ
/// </summary>
public class GuildLevelUpInfoExec : UiPanelControl
{
    /// <summary>
    /// HEADER and FOOTER are passed to GuildUtil.ConvertGuildSkillString with the first entry's
    /// skill array, so FOOTER puts a line break into the skill text.
    /// </summary>
    const string HEADER = "・";
    const string FOOTER = "\n";
    
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_InfoLabel;
    [SerializeField]
    private UILabel m_GuildLvLabel;
    [SerializeField]
    private UILabel m_LvUpInfoTitleLabel;
    [SerializeField]
    private UILabel m_CloseBtnLabel;
    [SerializeField]
    private UILabel m_LevelUpBtnLabel;
    [SerializeField]
    private UILabel m_lvUpInfoDetailLabel;
    [SerializeField]
    private GameObject m_lvUpButtonObj;
    [SerializeField]
    private UISprite m_lvUpButtonSprite;
    [SerializeField]
    private UILabel m_lvUpButtonLabel;
    [SerializeField]
    private GameObject m_closeButtonObj;
    [SerializeField]
    private UIDraggablePanel m_LvUpInfoDetailPanel;

    /// <summary>
    /// Copied from the guild status panel on each InitInfo call and appended to the GL_MSG03 label
    /// text.
    /// </summary>
    private int m_guildLv = 1;
    /// <summary>
    /// The close button's authored position, captured once in Awake so each InitInfo call starts
    /// from it rather than from an earlier shift to x = 0.
    /// </summary>
    private Vector3 m_defaultPos = Vector3.zero;
    /// <summary>
    /// True only when the server answered OK with a non-empty array; it decides whether a leader's
    /// level-up button is clickable or greyed.
    /// </summary>
    private bool m_isLvUp = false;
    /// <summary>
    /// Set by the level-up click so that OnBackKey ignores presses until the next InitInfo call
    /// clears it.
    /// </summary>
    private bool m_eventSkip = false;
    readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    protected override void Awake()
    {
        base.Awake();
        m_defaultPos = m_closeButtonObj.transform.localPosition;
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG01);
        // "[FF0000]" is NGUI colour markup, so this notice is drawn in red.
        m_InfoLabel.text = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GL_MSG02);
        m_GuildLvLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG03);
        m_LvUpInfoTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG04);
        m_CloseBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG05);
        m_LevelUpBtnLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG06);

        // The panel stays hidden until InitInfo gets a usable result.
        AllWindowOnOff(false);
        SetFocus();
    }

    static Dictionary<string, int> hys;
    public IEnumerator InitInfo()
    {
        GuildStatusExec _guildStatusExec = GuildManager.m_inst.guildMenu.guildStatus;
        m_eventSkip = false;
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        CommonUtilBase.CreateConnectDialog();
		m_guildLv = _guildStatusExec.GuildLv;
        m_isLvUp = false;
        // Fail_Unknown doubles as "no answer": if the callback never assigns _result, the error
        // branch below runs.
        ServerApiResult _result = ServerApiResult.Fail_Unknown;

        GuildLevelUpCheckInfo[] _infoS = null;
        yield return CommonApi.GuildLevelUpCheckStart(
            (ServerApiResult _ret_result, GuildLevelUpCheckInfo[] _ret_infoS) =>
            {
                _result = _ret_result;
                _infoS = _ret_infoS;
                // An empty array is turned into GAMEAPIRESULT_FAIL, which leads to the GL_MSG07
                // branch instead of reading _infoS[0].
                if(_infoS.Length == 0)
                {
                    _result = ServerApiResult.GAMEAPIRESULT_FAIL;
                }
                m_isLvUp = (_result == ServerApiResult.GAMEAPIRESULT_OK);
            }
        );
        m_GuildLvLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG03) + m_guildLv;
        CommonUtilBase.DeleteConnectDialog();
        yield return null;
        
        // Three outcomes. Fail_Unknown shows an error and closes the panel. GAMEAPIRESULT_FAIL
        // shows GL_MSG07. Any other result builds the detail text, so a non-OK code with data
        // still shows details, but a leader gets a greyed, unclickable button.
        if (_result != ServerApiResult.Fail_Unknown)
        {
            AllWindowOnOff(true);

            // Resets the scroll of the detail panel so new text starts at the top.
            m_LvUpInfoDetailPanel.ResetPosition();
            Vector3 _pos = m_defaultPos;
            m_lvUpInfoDetailLabel.text = string.Empty;
            if (_result != ServerApiResult.GAMEAPIRESULT_FAIL)
            {
                // The first entry's wordingTitle picks the string-table template used for all the
                // entries.
                m_lvUpInfoDetailLabel.text = CreateLevelUpInfoString(_infoS[0].wordingTitle, _infoS);

                if(_guildStatusExec.isLeader)
                {
                    CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, true);
                    if (m_isLvUp)
                    {
                        m_lvUpButtonObj.GetComponent<Collider>().enabled = true;
                        m_lvUpButtonSprite.color = Color.white;
                        m_lvUpButtonLabel.color = Color.white;
                    }
                    else
                    {
                        m_lvUpButtonObj.GetComponent<Collider>().enabled = false;
                        m_lvUpButtonSprite.color = OFF_BUTTON_COLOR;
                        m_lvUpButtonLabel.color = OFF_BUTTON_COLOR;
                    }
                    m_closeButtonObj.transform.localPosition = _pos;
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, false);
                    // With the level-up button hidden, the close button moves to x = 0 and keeps
                    // its authored y and z.
                    _pos.x = 0.0f;
                    m_closeButtonObj.transform.localPosition = _pos;
                }
            }
            else
            {
                m_lvUpInfoDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.GL_MSG07);
                CommonUtilBase.SetActiveRecursively(m_lvUpButtonObj, false);
                _pos.x = 0.0f;
                m_closeButtonObj.transform.localPosition = _pos;
            }
        }
        else
        {
            //NOTE: エラーが発生したので、ギルド状態にもどる
            string _title = StringTable.GetStringTable(StringTable.TableData.GL_MSG01);
            string _msg = StringTable.GetStringTable(StringTable.TableData.GL_MSG0_24);
            yield return GuildManager.CreateOkWindowTask(_title, _msg);

            yield return WindowClose();
        }
    }
    private void AllWindowOnOff(bool _b)
    {
        CommonUtilBase.SetActiveRecursively(gameObject, _b);
    }

    /// <summary>
    /// The order matters. This object is deactivated last because Unity stops a GameObject's
    /// coroutines when it goes inactive, and this one waits on the status panel's InitInfo.
    /// </summary>
    private IEnumerator WindowClose()
    {
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
        CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, true);
        yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo();
        AllWindowOnOff(false);
    }

    /// <summary>
    /// Looks up the template by key and fills its placeholders. UI1 is used as is; UI5 gets only a
    /// member count; UI9 to UI12 get skill text as {0} and a member count as {1}. Other keys get
    /// the skill text alone. For example, UI9 with a MEMBER entry whose member_cnt is 20 gives {1}
    /// = 20. If several MEMBER entries exist the last one wins, and with none the count is 0.
    /// </summary>
    private string CreateLevelUpInfoString(string _table_name, GuildLevelUpCheckInfo[] _infoS)
    {
        string _ret = string.Empty;
        string _tmp1 = StringTable.StringTableGetValue(_table_name);
        switch(_table_name)
        {
            case "GuildLevelUpInfoDetailUI1":
                _ret = _tmp1;
                break;
            case "GuildLevelUpInfoDetailUI2":
            case "GuildLevelUpInfoDetailUI3":
            case "GuildLevelUpInfoDetailUI4":
                _ret = string.Format(_tmp1, (GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER)));
                break;
            case "GuildLevelUpInfoDetailUI5":
                int _member_cnt = 0;
                foreach (GuildLevelUpCheckInfo _info in _infoS)
                {
                    if (_info.condType == GuildLevelUpCondType.MEMBER)
                    {
                        _member_cnt = _info.member_cnt;
                    }
                }
                _ret = string.Format(_tmp1, _member_cnt);
                break;
            case "GuildLevelUpInfoDetailUI6":
            case "GuildLevelUpInfoDetailUI7":
            case "GuildLevelUpInfoDetailUI8":
                _ret = string.Format(_tmp1, (GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER)));
                break;
            case "GuildLevelUpInfoDetailUI9":
            case "GuildLevelUpInfoDetailUI10":
            case "GuildLevelUpInfoDetailUI11":
            case "GuildLevelUpInfoDetailUI12":
                _member_cnt = 0;
                foreach (GuildLevelUpCheckInfo _info in _infoS)
                {
                    if (_info.condType == GuildLevelUpCondType.MEMBER)
                    {
                        _member_cnt = _info.member_cnt;
                    }
                }
                _ret = string.Format(_tmp1, (GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER)), _member_cnt);
                break;
            default:
                _ret = string.Format(_tmp1, (GuildUtil.ConvertGuildSkillString(_infoS[0].skillarray, HEADER, FOOTER)));
                break;
        }
        return _ret;
    }

    /// <summary>
    /// The click handler returns void, so the async work runs as a coroutine on this object.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                yield return WindowClose();
                break;
            case "LvUpButton":
                // Set before hiding the children so a back-key press during the level-up flow
                // cannot also start WindowClose.
                m_eventSkip = true;
                CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
                CommonUtilBase.SetActiveRecursively(GuildManager.m_inst.guildMenu.guildLvUp.gameObject, true);
                yield return GuildManager.m_inst.guildMenu.guildLvUp.LevelUpStart();
                // Runs only after LevelUpStart finishes, for the same coroutine-lifetime reason as
                // in WindowClose.
                AllWindowOnOff(false);
                break;
        }
        yield return null;
    }

    public override void OnBackKey()
    {
        if (m_eventSkip)
        {
            return;
        }
        StartCoroutine(WindowClose());
    }

    private void SetFocus()
    {
        //フォーカスオブジェクトの登録
        List<GameObject> _objList = new List<GameObject>();
        // Transform.Find returns null if "Disp/LvUpInfoFrame" is missing, and reading .gameObject
        // would then throw.
        _objList.Add(transform.Find("Disp/LvUpInfoFrame").gameObject);
        _objList.Add(m_lvUpButtonObj);
        _objList.Add(m_closeButtonObj);

        // Registers the frame, the level-up button and the close button, in that order, as
        // cursor-driven focus targets rooted at this panel.
        UIFocusableComponent.CreateAndSetFocus(_objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }
}
