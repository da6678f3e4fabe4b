/*
 * Dialog for learning one skill level. It shows the skill's details, its cost and the player's
 * Jexp, then runs learning as a coroutine. The coroutine checks level, precondition and Jexp, asks
 * for confirmation and calls the server. On success it also updates the job's stored master skill
 * and rewrites shortcuts that hold any skill of the same tree node. The outcome goes to the result
 * callback as YES or NO before the window destroys itself. isClickEnable serializes button
 * handling: a click is ignored while it is true, and every path that keeps the window alive clears
 * it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillLevelUpWindow : UiPanelControl
{
    [SerializeField] private UILabel m_TitleLabel = null;
    [SerializeField] private UILabel m_LearnButtonLabel = null;
    [SerializeField] private UILabel m_BackButtonLabel = null;
    [SerializeField] private UILabel m_SkillDetailLabel = null;
    [SerializeField] private UILabel m_SkillNameLabel = null;
    [SerializeField] private UILabel m_SkillLevelLabel = null;
    [SerializeField] private UILabel m_SkillSpLabel = null;
    [SerializeField] private UILabel m_SkillLvTextLabel = null;
    [SerializeField] private UISprite m_SkillTexture = null;
    [SerializeField] private GameObject m_DetailWindow = null;

    [SerializeField] private UILabel m_PossessionJexpLabel = null;
    [SerializeField] private UILabel m_PossessionJexpTextLabel = null;
    [SerializeField] private UILabel m_NeedJexpLabel = null;
    [SerializeField] private UILabel m_NeedJexpTextLabel = null;

    private SkillItemElement m_SelectSkill = null;
    /// <summary>
    /// Captured in InfoUpdate. Used later to match this job's storage entry and to modify it.
    /// </summary>
    private int job_id = -1;
    private Action<GameConstants.WindowResult> m_Result = null;
    /// <summary>
    /// True while a Learn or Back click is being handled. Blocks further button clicks until
    /// cleared.
    /// </summary>
    private bool isClickEnable = false;

    private UIFocusableComponent m_FocusCom;

    public delegate void OnOffEventHandler(bool enable);
    public SkillBranchWindow BranchWindow { get; set; }

    /// <summary>
    /// Raised with false when the window hides itself for an error popup, and with true when it
    /// comes back.
    /// </summary>
    event OnOffEventHandler m_OnOffEvent = null;
    public event OnOffEventHandler OnOffEvent {
        add { m_OnOffEvent += value; }
        remove { m_OnOffEvent -= value; }
    }

    public SkillItemElement SelectSkill
    {
        get
        {
            return m_SelectSkill;
        }
    }

    /// <summary>
    /// The full form: builds the window and fills it from nextEle at once.
    /// </summary>
    public static SkillLevelUpWindow Create(Action<GameConstants.WindowResult> result, SkillItemElement nextEle)
    {
        var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/SkillWindow/SkillLevelUpWindow");

        SkillLevelUpWindow levelUpWindow = window.GetComponent<SkillLevelUpWindow>();
        levelUpWindow.Init(result, nextEle);
        return levelUpWindow;
    }

    /// <summary>
    /// Stores only the callback, hides the Back button and centers the Learn button. The caller
    /// must still call InfoUpdate before Learn has a skill to work on.
    /// </summary>
    public static SkillLevelUpWindow Create(Action<GameConstants.WindowResult> result)
    {
        var window = CommonApiBase.CreateUi("UI Root (2D)", "ui/SkillWindow/SkillLevelUpWindow");

        SkillLevelUpWindow levelUpWindow = window.GetComponent<SkillLevelUpWindow>();
        levelUpWindow.m_Result = result;

        levelUpWindow.m_BackButtonLabel.transform.parent.gameObject.SetActive(false);
        levelUpWindow.m_LearnButtonLabel.transform.parent.SetLocalPosX(0f);

        return levelUpWindow;
    }

    /// <summary>
    /// Sets the fixed texts and builds cursor focus. Skill-specific labels are filled later by
    /// InfoUpdate.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SkillLearnTitle);
        m_LearnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LearnJexp);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Back);
        m_NeedJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.Explear) + ":";
        m_PossessionJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.skillSp) + ":";

        SetFocus();
    }

    void Init(Action<GameConstants.WindowResult> result, SkillItemElement nextEle)
    {
        m_Result = result;
        InfoUpdate(nextEle);
    }

    public void InfoUpdate(SkillItemElement nextEle)
    {
        m_SelectSkill = nextEle;
        job_id = SkillWindowManager.m_inst.NumJobNo;

        m_SkillNameLabel.text = m_SelectSkill.japanese_name;
        m_SkillLevelLabel.text = m_SelectSkill.skill_level.ToString();
        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillTexture, m_SelectSkill.icon_texture_name);

        // Only Command-trigger skills whose charge-0 normal skill is found show its
        // consume_skill_point. Every other case hides the label.
        var trigger = (SkillItemElement.SkillTrigger)m_SelectSkill.trigger;
        if (trigger == SkillItemElement.SkillTrigger.Command)
        {
            var normalSkill = GlobalResources.instance.skillData.find(m_SelectSkill.charge0_normal_skill_id);
            if (normalSkill != null)
            {
                m_SkillSpLabel.enabled = true;
                m_SkillSpLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.JexpKosyo), normalSkill.consume_skill_point);
            }
            else
            {
                m_SkillSpLabel.enabled = false;
            }
        }
        else
        {
            m_SkillSpLabel.enabled = false;
        }

        m_SkillDetailLabel.text = DetailTextSet();

        // The collider is on only when the rendered text is taller than the window less a 10-unit
        // margin. For example, text height 30 at scale 20 is 600, which exceeds 500 − 10, so it is
        // enabled.
        if ((m_SkillDetailLabel.relativeSize.y * m_SkillDetailLabel.transform.localScale.y) <= m_DetailWindow.transform.localScale.y - 10)
        {
            m_DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            m_DetailWindow.GetComponent<Collider>().enabled = true;
        }

        m_NeedJexpLabel.text = nextEle.costPoint.ToString();

        int playerJexp = PlayerController.inst.playerStatus.jobExperience;
        // When the cost is above the Jexp held, the held amount and its caption turn red, e.g.
        // cost 120 against 100 held.
        if (nextEle.costPoint > playerJexp)
        {
            m_PossessionJexpLabel.text = "[FF0000]" + playerJexp.ToString();
            m_PossessionJexpTextLabel.text = "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.skillSp) + ":";
        }
        else
        {
            m_PossessionJexpLabel.text = playerJexp.ToString();
            m_PossessionJexpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.skillSp) + ":";
        }
    }

    /// <summary>
    /// The level-up condition comes first, then the skill description, with no separator added
    /// here.
    /// </summary>
    public string DetailTextSet()
    {
        string text = string.Empty;
        var description = new SkillDescription(m_SelectSkill);
        text += description.GetLevelUpCondition();
        text += description.GetDescriptionText();
        return text;
    }

    IEnumerator LearnTask()
    {
        if (m_SelectSkill == null)
        {
            isClickEnable = false;
            yield break;
        }
        string resultText = string.Empty;
        // Checks run in order, and only the first failure sets a message. If the precondition
        // fails but GetPreconditionSkill returns null, the message stays empty and the flow goes
        // on to confirmation.
        if (m_SelectSkill.limitLv > PlayerController.inst.playerStatus.level)
        {
            resultText = StringTable.GetStringTable(StringTable.TableData.SkillErrorLv);
        }
        else if (!SkillWindowManager.m_inst.IsPreconditionSkill(m_SelectSkill.precondition_skill_item_no))
        {
            var preconditionSkill = SkillWindowManager.m_inst.GetPreconditionSkill(m_SelectSkill.precondition_skill_item_no);
            if (preconditionSkill != null)
            {
                resultText = string.Format(StringTable.GetStringTable(StringTable.TableData.SkillErrorPreconditionSkill), preconditionSkill.japanese_name + "Lv" + preconditionSkill.skill_level + "\n");
            }
        }
        else if (m_SelectSkill.costPoint > PlayerController.inst.playerStatus.jobExperience)
        {
            resultText = StringTable.GetStringTable(StringTable.TableData.SkillErrorSp);
        }

        if (resultText != string.Empty)
        {
            // The window hides behind the error popup. Pressing OK restores it, notifies listeners
            // and re-enables clicks.
            if (m_OnOffEvent != null)
            {
                m_OnOffEvent(false);
            }
            this.gameObject.SetActive(false);
            System.Action<bool> okAct = (forward) =>
            {
                this.gameObject.SetActive(true);
                if (m_OnOffEvent != null)
                {
                    m_OnOffEvent(true);
                }
                isClickEnable = false;
            };
            OkWindowExec.Create(
                okAct,
                StringTable.GetStringTable(StringTable.TableData.SkillLearn),
                resultText);
            yield break;
        }

        // Stays null until the confirmation callback runs. The loop polls it once per frame.
        bool? yes_no = null;
        YesNoExec.Create(
            (forward) => { yes_no = forward; },
            StringTable.GetStringTable(StringTable.TableData.SkillLearn),
            StringTable.GetStringTable(StringTable.TableData.SkillConfirm) +
            string.Format(StringTable.GetStringTable(StringTable.TableData.SkillConfirmText), m_SelectSkill.japanese_name, m_SelectSkill.skill_level));

        while (yes_no.HasValue == false)
        {
            yield return null;
        }

        if (yes_no.Value == false)
        {
            isClickEnable = false;
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();

        // Starts as ERROR, so anything other than an explicit OK from the callback is handled as
        // failure.
        ServerApiResult s_result = ServerApiResult.ERROR;

        yield return CommonApi.LerningSkillLernStart((ServerApiResult res) =>
        {
            s_result = res;
        }, m_SelectSkill.skill_item_no);

        if (s_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            UISoundManager.PlaySound(UISoundManager.SoundType.SkillLearn);

            // Looks up the elements one level below the newly learned one. If this job's stored
            // master skill is one of them, the storage is moved to the new skill_item_no.
            List<SkillItemElement> eles = SkillWindowManager.m_inst.FindTargetLevelSkill(
                                                        m_SelectSkill.skill_item_no,
                                                        m_SelectSkill.skill_level - 1);
            var isMaster = false;
            if (eles != null)
            {
                yield return CommonApi.GetJobStrageList((JobStrageRespons.JobStrageInfo[] res) =>
                {
                    foreach (var info in res)
                    {
                        if (job_id == info.job_no)
                        {
                            var ele = eles.Find((SkillItemElement item) =>
                            {
                                return item.skill_item_no == info.master_skillitem_no;
                            });
                            if (ele != null)
                            {
                                isMaster = true;
                                // This break only leaves the foreach inside the callback.
                                break;
                            }
                        }
                    }
                });
            }
            if (isMaster)
            {
                // The server result of this update is ignored.
                yield return CommonApi.ModifyJobStrageInfo((ServerApiResult arg1) =>
                {
                }, job_id, m_SelectSkill.skill_item_no);
            }

            // ショートカットに入っていたら更新
            SkillItemElement levelOneSkill = GlobalResources.instance.skillItemData.GetLevelOneSkill(m_SelectSkill.skill_item_no);
            // Collects every skill of the tree node that starts at the level-one skill. Any
            // shortcut slot holding one of them is overwritten with the new level's data.
            List<SkillItemElement> nodeSkills = SkillWindowManager.m_inst.GetSkillTreeNodeSkill(levelOneSkill.skill_item_no);
            List<int> indexs = ShortCutManager.m_inst.myCharaShortcut.GetSkillIndexs(nodeSkills);
            if (indexs.Count > 0)
            {
                // ele is used without a null check, so the charge-0 normal skill must exist
                // whenever a matching shortcut is found.
                var ele = GlobalResources.instance.skillData.find(m_SelectSkill.charge0_normal_skill_id);
                var skillData = new SkillInfo(m_SelectSkill.japanese_name, m_SelectSkill.limitLv, ele.consume_skill_point, m_SelectSkill.icon_texture_name);
                skillData.skillNo = ele.skill_no;
                skillData.skillItemNo = m_SelectSkill.skill_item_no;
                var itemData = new SkillInstance(m_SelectSkill);
                SkillShortcutData shortcutData = new SkillShortcutData(itemData, skillData);
                foreach (var index in indexs)
                {
                    ShortCutManager.m_inst.ShortcutSave(shortcutData, ShortcutKind.Skill, index, m_SelectSkill.skill_item_no.ToString());
                }
                ShortCutManager.m_inst.ShortCutButtonUpdate();
            }

            CommonUtilBase.DeleteConnectDialog();
            // The success path reports YES only after the popup is acknowledged, then destroys the
            // window. isClickEnable is not cleared because the window goes away.
            OkWindowExec.Create((forward) =>
            {
                m_Result(GameConstants.WindowResult.YES);
                Destroy(this.gameObject);
            },
            StringTable.GetStringTable(StringTable.TableData.SkillLearn),
            StringTable.GetStringTable(StringTable.TableData.SkillCompleteMes));
        }
        else
        {
            CommonUtilBase.DeleteConnectDialog();
            OkWindowExec.Create((forward) =>
            {
                // Server failure ends through Close, so the caller gets NO.
                Close();
            },
            StringTable.GetStringTable(StringTable.TableData.SkillLearn),
            StringTable.GetStringTable(StringTable.TableData.SkillLearnErrorMes));
        }
    }

    /// <summary>
    /// m_Result is called without a null check. Both Create overloads set it.
    /// </summary>
    public void Close()
    {
        m_Result(GameConstants.WindowResult.NO);
        Destroy(this.gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        // Dispatches on the clicked object's name. Names other than these two are ignored. The
        // flag is set before the work starts, so repeated clicks during learning do nothing.
        switch (component.name)
        {
            case "LearnButton":
                if (isClickEnable)
                {
                    yield break;
                }
                isClickEnable = true;
                yield return LearnTask();
                break;
            case "BackButton":
                if (isClickEnable)
                {
                    yield break;
                }
                isClickEnable = true;
                Close();
                break;
        }
    }

    /// <summary>
    /// Ignored while OverlayUiPanelControl.isExist is true. Otherwise it closes with NO without
    /// checking isClickEnable.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        Close();
    }

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // Cancel hands focus back to the branch window when one is assigned. Otherwise cancel does
        // nothing here.
        m_FocusCom.onCancelKeyAction = () =>
        {
            if (BranchWindow != null)
            {
                BranchWindow.ReqFocus();
            }
        };
    }

    /// <summary>
    /// The focus targets are the button objects, i.e. the label parents, in the order Learn then
    /// Back.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();
        objList.Add(m_LearnButtonLabel.transform.parent.gameObject);
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);
        return objList;
    }

    public void ReqFocus()
    {
        UIFocusManager.RequestFocus(m_FocusCom);
    }
}
