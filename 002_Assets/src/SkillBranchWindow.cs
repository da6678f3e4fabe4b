/*
 * Lists the skills that a skill can branch into and keeps a companion SkillLevelUpWindow showing
 * the selected branch. Create instantiates the prefab. Awake builds the detail window, wires its
 * show/hide and close callbacks back to this window and creates the focus handling. Init then adds
 * one bar per next skill and refreshes focus with them. Clicking a bar highlights it and loads its
 * skill into the detail window, and the caller receives the detail window's result together with
 * the last selected skill.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SkillBranchWindow : UiPanelControl
{
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private UILabel m_TextLabel;

    List<SkillItemBar> m_BarList;
    GameObject m_BarPrefab;

    SkillItemElement m_TargetSkill=null;
    SkillItemElement m_SelectSkill=null;
    /// <summary>
    /// The order of m_NextSkills fixes each bar's index and therefore its fallback branch letter.
    /// </summary>
    SkillItemElement[] m_NextSkills=null;

    SkillItemBar m_SelectSkillBar;
    SkillLevelUpWindow m_SkillDetailWindow;

    private Action<GameConstants.WindowResult, SkillItemElement> m_Result;

    private UIFocusableComponent m_FocusCom;

    public static SkillBranchWindow Create(Action<GameConstants.WindowResult, SkillItemElement> result, SkillItemElement tgtSkill, SkillItemElement[] nextSkills)
    {
        var wnd = CommonApi.CreateUi("UI Root (2D)", "ui/SkillWindow/SkillBranchWindow").GetComponent<SkillBranchWindow>();
        wnd.Init(result, tgtSkill, nextSkills);
        return wnd;
    }

    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<SkillItemBar>();
        m_BarPrefab = (GameObject)Resources.Load("ui/SkillWindow/SkillBar");

        //言語
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_LEVELUP_BRANCH_WND_TITLE);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_COMMON_BACK);
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_LEVELUP_BRANCH_WND_MSG);

        // The detail window's result is routed through CloseEvent, which reports to this window's
        // caller and destroys this window.
        m_SkillDetailWindow = SkillLevelUpWindow.Create((GameConstants.WindowResult res) => CloseEvent(res));

        m_SkillDetailWindow.transform.SetLocalPosX(300);
        // When the detail window turns itself on or off, this window follows through OnOffEvent.
        m_SkillDetailWindow.OnOffEvent += (bool value) => SetActive(value);
        //詳細ウィンドウに親ウィンドウを渡しておく
        m_SkillDetailWindow.BranchWindow = this;

        //バーがクリックされたときスキルの情報をスキルウィンドウに読み込ませる
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) => ClickBar(bar);

        // Runs before Init, so the focus component starts with only the back button, and Init adds
        // the bars through SetParts. m_FocusCom must exist before Init uses it.
        SetFocus();
    }

    void Init(Action<GameConstants.WindowResult, SkillItemElement> result, SkillItemElement tgtSkill, SkillItemElement[] nextSkills)
    {
        m_Result = result;
        m_TargetSkill = tgtSkill;
        m_NextSkills = nextSkills;

        // The connect dialog stays up for the whole bar-creation loop.
        CommonUtil.CreateConnectDialog();

        //以下分岐
        for (int i = 0; i < m_NextSkills.Length; i++)
        {
            CreateBar(m_NextSkills[i], i);
        }

        m_ScrollBarPanel.ScrollReset();

        CommonUtil.DeleteConnectDialog();

        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    void CreateBar(SkillItemElement ele, int branch_cnt)
    {
        // Without the prefab no bar is made, so that skill has no entry in m_BarList or in focus.
        if (m_BarPrefab == null)
        {
            return;
        }

        GameObject obj = CommonApi.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);

        if (obj != null)
        {
            m_ScrollBarPanel.AddBar(obj);

            SkillItemBar bar = obj.GetComponent<SkillItemBar>();
            bar.Element = ele;
            bar.SetEquipMark(false);
            bar.DesableJexpLabel();

            bar.SetSpLabelText(GetTypeText(ele, branch_cnt));

            m_BarList.Add(bar);

            //中身がない状態＝開いただけなので、ここで最初のバーを開いて見せておく
            //なかば＝レベルアップで開いているので、選んでいるスキルを継続して表示しておく
            //流れ的な理由
            if (m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null || m_SkillDetailWindow.SelectSkill == ele)
            {
                // The first bar is selected when nothing is selected yet. A later bar is selected
                // when the detail window has no skill or already shows this one, so with several
                // matches the last one wins.
                ClickBar(obj);
            }
        }
    }

    //スキル分岐 : 条件
    string GetTypeText(SkillItemElement ele, int branch_cnt)
    {
        string branchname = StringTable.GetStringTable(StringTable.TableData.SKILL_BRANCH_TYPE) + ":";
        if (!string.IsNullOrEmpty(ele.branchType))
        {
            branchname += ele.branchType;
        }
        else
        {
            // Without a branchType, the letter counts up from 'A' by the index: 0 gives A and 2
            // gives C. Past index 25 it continues beyond 'Z' into other characters.
            char branche_chr = 'A';
            for (int i = 0; i < branch_cnt; i++)
            {
                branche_chr++;
            }
            branchname += branche_chr;
        }
        return branchname;

    }

    //バーをクリック
    void ClickBar(GameObject obj)
    {
        SkillItemBar bar = obj.GetComponent<SkillItemBar>();
        // Only one bar is highlighted at a time; the previous one is reset first.
        if (m_SelectSkillBar != null)
        {
            m_SelectSkillBar.ChangeColor(false);
        }
        bar.ChangeColor(true);
        m_SelectSkillBar = bar;
        m_SelectSkill = bar.Element;

        m_SkillDetailWindow.InfoUpdate(m_SelectSkill);
    }

    //クローズ操作時
    void CloseEvent(GameConstants.WindowResult result)
    {
        // Reports the last clicked skill, which is null if no bar was ever created.
        m_Result(result, m_SelectSkill);
        Destroy(gameObject);
    }

    //アクティブの切り替え
    void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    //左のスキルを選択している面のモードに切り替える
    public override void OnChildClick(GameObject component)
    {
        // Only BackButton is handled. Closing goes through the detail window, whose result
        // callback is CloseEvent.
        switch (component.name)
        {
            case "BackButton":
                {
                    // 「←戻る」クリック
                    m_SkillDetailWindow.Close();
                    break;
                }
        }
    }

    //フォーカスを当てる処理
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);

        // Submitting on an object named SkillBar hands focus to the detail window; other objects
        // get no extra action here.
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            if (obj != null && obj.name == "SkillBar")
            {
                m_SkillDetailWindow.ReqFocus();
            }
        };
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> res = new List<GameObject>();

        // Bars come in creation order, followed by the back button.
        foreach (var bar in m_BarList)
        {
            res.Add(bar.gameObject);
        }

        res.Add(m_BackButtonLabel.transform.parent.gameObject);

        return res;
    }

    //このウィンドウにフォーカスを要求する
    public void ReqFocus()
    {
        // Gives focus back to the component created in SetFocus.
        UIFocusManager.RequestFocus(m_FocusCom);
    }
}
