/*
 * Lists the skills of a chosen second job as scrollable bars and shows the selected skill's
 * description. For a mastered job it also lets the player register a learned skill on the server.
 * Init must follow Awake: it reads the job from the chosen menu bar, decides the master state,
 * builds the bars and refreshes the focus list. The OK coroutine runs on JobWindowManager, sends
 * the chosen skill, clears shortcuts that held the previous master skill, shows the result and
 * reloads the job storage list. GetSkillLearningMaxLevel ties each shown skill to its highest
 * learned level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SecondJobChangeSkillListMenu : UiPanelControl {
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private ItemDescPanel m_SkillDescPanel;
    [SerializeField]
    private UILabel m_SkillNameLabel;
    [SerializeField]
    private UISprite m_SkillIconSprite;
    [SerializeField]
    private UISprite m_SkillFrameSprite;
    [SerializeField]
    private ScrollBarPanel m_ScrollBarPanel;
    [SerializeField]
    private UISprite m_OKButtonSprite;
    [SerializeField]
    private GameObject m_OKButton;


    private JobWindowManager jobWindowManager { get { return JobWindowManager.instance; } }

    /// <summary>
    /// Cleared in Update each frame, so at most one click or back-key action is handled per frame.
    /// </summary>
    private bool m_isClick;
    /// <summary>
    /// Back key is enabled only once Init has built the bars. The OK request turns it off and turns
    /// it back on when the request finishes.
    /// </summary>
    private bool m_isBackKey;
    private bool m_isMaster;
    private FeaturesElement m_JobInfo;
    private List<SecondJobChangeSkillBar> m_SkillBarList;
    private SecondJobChangeSkillBar m_NowSelectBar;

    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Learned skill item ids that GetSkillLearningMaxLevel searches for variants of a skill node.
    /// </summary>
    private List<int> m_LearningSkillList;

    protected override void Awake()
    {
        base.Awake();

        m_isBackKey = false;
        
        m_SkillBarList = new List<SecondJobChangeSkillBar>();
        m_LearningSkillList = new List<int>();

        SetText();
        // Focus is created while the bar list is still empty, so at this point it covers only the
        // back button, the description panel and OK. Init later replaces the parts with the full
        // list.
        SetFocus();        
    }

    public void Init(SecondJobChangeMenuBar selectBar)
    {
       
        m_JobInfo = selectBar.JobInfo;
        // A rank-1 job never gets the OK button. Other jobs get it only in the Master state.
        // SetSkillDesc, called from CreateBar, decides the button again for each selected skill.
        if (m_JobInfo.jobRank == 1) {
            m_OKButton.SetActive(false);
            m_isMaster = false;
        }
        else if (selectBar.JobState == SecondJobChangeMenuBar.SecondJobState.Master) {
            m_isMaster = true;
            m_OKButton.SetActive(true);
        }
        else {
            m_isMaster = false;
            m_OKButton.SetActive(false);
        }

        

        CreateBar();
        m_FocusCom.SetParts(GetFocsuObjList(), true);
        m_isBackKey = true;
    }
  

    private void SetText()
    {
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SHORT_SKILL_HEAD);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SHORT_SKILL_EXEC);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
    }



    // Update is called once per frame
    void Update()
    {
        m_isClick = false;

    }

    public override void OnChildClick(GameObject component)
    {
        if (m_isClick)
        {
            return;
        }
        m_isClick = true;

        switch (component.name)
        {
            case "OKButton":
                // The coroutine runs on JobWindowManager because this panel is deactivated on the
                // next line, and Unity stops coroutines on an inactive GameObject.
                jobWindowManager.StartCoroutine(ClickOKButton());
                gameObject.SetActive(false);
                break;
            case "BackButton":
                ClickBackButton();
                break;
            case "SecondJobChangeSkillBar":
                ClickBar(component);
                break;
        }
    }

    public override void OnBackKey()
    {
        // Ignored before Init, while the OK request is running, and after a click was already
        // handled this frame.
        if (m_isBackKey && !m_isClick)
        {
            m_isClick = true;
            ClickBackButton();
        }
    }

    IEnumerator ClickOKButton()
    {
        m_isBackKey = false;
        CommonUtilBase.CreateConnectDialog();
        // Starts as OTHER so that, if the callback never assigns a value, the outcome falls into
        // the failure branch.
        ServerApiResult res = ServerApiResult.OTHER;

        // Sends the highest learned level of the selected skill, not the node's own item.
        // SetSkillDesc shows OK only when that lookup is not null, so the dereference has a value
        // here.
        int redistSkillNo = GetSkillLearningMaxLevel(m_NowSelectBar.SkillNode.skillItem.skill_item_no).skill_item_no;
        yield return CommonApi.ModifyJobStrageInfo((arg1) => {
            res = arg1;
        }, m_JobInfo.id, redistSkillNo);
        
        CommonUtilBase.DeleteConnectDialog();
        if (res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // Runs before GetJobStrageInfo reloads the list, so jobStrageList still holds the
            // previous master skill to clear.
            RemoveShortCutPreMasterSkill(redistSkillNo);

            var okw = OKWindowWithFrame.Create(false);
            okw.SetModal();
            okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.SHORT_SKILL_HEAD), string.Format(StringTable.GetStringTable(StringTable.TableData.SHORT_SKILL_MESAGE), m_NowSelectBar.SkillNode.skillItem.japanese_name),
                StringTable.GetStringTable(StringTable.TableData.SHORT_SKILL_MESAGE_DESC));
            // Waits until the window has been destroyed; a destroyed Unity object compares as
            // false.
            while (okw)
            {
                yield return null;
            }
            CommonUtilBase.CreateConnectDialog();
            yield return jobWindowManager.StartCoroutine(jobWindowManager.GetJobStrageInfo());
            CommonUtilBase.DeleteConnectDialog();
            
        }
        else
        {
            GameObject okWindow = CommonApi.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow okw = okWindow.AddComponent<OKWindow>();
            okw.SetModal();
            okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK));
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.TRAINING_ERROR), StringTable.GetStringTable(StringTable.TableData.ERROR_CONNECTION_04));
            while (okw)
            {
                yield return null;
            }
            
        }
        // Both branches end here: the panel shows again and the back key works again.
        gameObject.SetActive(true);
        m_isBackKey = true;
    }


    private void RemoveShortCutPreMasterSkill(int newSkillNo) {
        // If no entry matches m_JobInfo.id, the freshly constructed info is used instead.
        JobStrageRespons.JobStrageInfo infoData = new JobStrageRespons.JobStrageInfo();
        foreach (var item in jobWindowManager.jobStrageList) {
            if (m_JobInfo.id == item.job_no) {
                infoData = item;
                break;
            }
        }
        int skillNo = infoData.master_skillitem_no;
        // Nothing to clear when no master skill was set (0) or when the same skill is registered
        // again.
        if (skillNo == 0 || newSkillNo == skillNo) {
            return;
        }
        // Resets every shortcut slot that holds the old master skill, then redraws the shortcut
        // buttons once.
        int[] list = ShortCutManager.m_inst.myCharaShortcut.GetSkillIndexs(skillNo);
        for (int i = 0; i < list.Length; ++i) {
            ShortCutManager.m_inst.ShortcutReset(list[i]);
        }
        ShortCutManager.m_inst.ShortCutButtonUpdate();
    }

    /// <summary>
    /// Starts from the requested item and walks the learned list. It takes each learned item in the
    /// same skill node whose level is at least the current pick, which leaves the highest level,
    /// with the later one winning a tie. For example, a level-1 request with learned levels 3 then
    /// 2 picks 3 (1&lt;=3), then keeps 3 (3&lt;=2 fails). It returns null when no learned item
    /// shares the node.
    /// </summary>
    private SkillItemElement GetSkillLearningMaxLevel(int skillNodeID) {
        bool isLeanig = false;
        SkillItemElement dstItem = GlobalResources.instance.skillItemData.find(skillNodeID);
        foreach (int id in m_LearningSkillList)
        {
            SkillItemElement ele = GlobalResources.instance.skillItemData.find(id);
            bool isSame = GlobalResources.instance.skillItemData.CompareSkill_Node(ele.skill_item_no, dstItem.skill_item_no);
            if (isSame) {
                if (dstItem.skill_level <= ele.skill_level) {
                    dstItem = ele;
                    isLeanig = true;
                }
            }
        }
        if (!isLeanig)
        {
            dstItem = null;
        }
        return dstItem;
    }



    private void ClickBackButton()
    {
        jobWindowManager.ChangeSecondJobChange();
    }

    private void ClickBar(GameObject obj)
    {
        // Clicking the bar that is already selected does nothing.
        if (obj == m_NowSelectBar.gameObject)
        {
            return;
        }
        SecondJobChangeSkillBar skillBar = obj.GetComponent<SecondJobChangeSkillBar>();
        skillBar.Select();
        m_NowSelectBar.NonSelect();
        m_NowSelectBar = skillBar;
        SetSkillDesc(skillBar.SkillNode);
    }

    

    private List<SkillTreeNodeElement> GetDispSkillList()
    {
        var list = new List<SkillTreeNodeElement>();
        // Keeps only the global skill tree nodes whose jobNo matches the chosen job's id.
        foreach (SkillTreeNodeElement element in GlobalResources.instance.skillTreeNodeList)
        {
            if (element.jobNo == m_JobInfo.id) {
                list.Add(element);
            }
        }
        return list;
    }



    private void CreateBar()
    {
        BarDestroy();

        var dispList = GetDispSkillList();

		foreach (var element in dispList)
        {
            // Skips nodes without a skill item. Nodes with condition_display 1 stay hidden until
            // some level of them has been learned.
            if (element.skillItem == null||
                (element.skillItem.condition_display==1 && GetSkillLearningMaxLevel(element.skillItem.skill_item_no) == null ))
            {
                continue;
            }

            GameObject obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SecondJobChangeMenu/SecondJobChangeSkillBar", true);
            var skillBar = obj.GetComponent<SecondJobChangeSkillBar>();
            skillBar.SkillNode = element;
            m_ScrollBarPanel.AddBar(skillBar.gameObject, this);
            m_SkillBarList.Add(skillBar);
            skillBar.gameObject.SetActive(false);
            skillBar.gameObject.SetActive(true);
        }
        m_ScrollBarPanel.ScrollReset(false);
        // The first bar is selected by default. With no bars, the description is cleared and OK is
        // hidden.
        if (m_SkillBarList.Count != 0)
        {

            m_SkillBarList[0].Select();
            SetSkillDesc(m_SkillBarList[0].SkillNode);
            m_NowSelectBar = m_SkillBarList[0];
        }
        else
        {
            SetSkillDesc(null);
        }
    }

    private void SetSkillDesc(SkillTreeNodeElement ele)
    {
        // With no skill, the name and description are cleared and the default icon and frame are
        // shown. The right title is left as it is.
        if (ele == null)
        {
            m_SkillDescPanel.DescText = string.Empty;
            m_SkillNameLabel.text = string.Empty;
            m_SkillIconSprite.atlas = AtlasResources.inst.novice_atlas1;
            m_SkillIconSprite.spriteName = "skill";
            m_SkillFrameSprite.atlas = AtlasResources.inst.novice_atlas1;
            m_SkillFrameSprite.spriteName = "waku";
            m_OKButton.SetActive(false);
            return;
        }
        var illustSkillDescriptionData = new SkillDescription(ele.skillItem);
        m_RightTitleLabel.text = ele.skillItem.japanese_name;
        m_SkillDescPanel.DescText = illustSkillDescriptionData.GetDescriptionText();
        m_SkillNameLabel.text = ele.skillItem.japanese_name;

        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, ele.skillItem.icon_texture_name);
        m_SkillFrameSprite.atlas = m_SkillIconSprite.atlas;
        m_SkillFrameSprite.spriteName = "waku";

        // OK appears only for a mastered job, and only when this skill has a learned level whose
        // isMasterRegist is not 2.
        if (m_isMaster)
        {
            var nowLearningSkill = GetSkillLearningMaxLevel(ele.skillItem.skill_item_no);

            if (nowLearningSkill == null)
            {
                m_OKButton.SetActive(false);
            }
            else if (nowLearningSkill.isMasterRegist == 2) {
                m_OKButton.SetActive(false);
            }
            else
            {
                m_OKButton.SetActive(true);
            }
        }
        else
        {
            m_OKButton.SetActive(false);
        }

    }

    private void BarDestroy()
    {
        // Empties the script's list and destroys the bar objects held by the scroll panel.
        m_SkillBarList.Clear();
        m_ScrollBarPanel.AllBarDestroy();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocsuObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    private List<GameObject> GetFocsuObjList()
    {
        // Cursor order: skill bars, back button, description panel parts, then OK.
        var focusObjList = new List<GameObject>();
        foreach (SecondJobChangeSkillBar element in m_SkillBarList)
        {
            focusObjList.Add(element.gameObject);
        }
        focusObjList.Add(m_BackButtonLabel.transform.parent.gameObject);
        focusObjList.AddRange(m_SkillDescPanel.GetFocusObjList());
        focusObjList.Add(m_OKButton);
        return focusObjList;
    }
}
