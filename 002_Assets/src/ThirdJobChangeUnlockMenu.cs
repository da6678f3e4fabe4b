/*
 * Shows a confirmation panel for unlocking a job. Awake fills every label with placeholder texts
 * and NG marks and sets cursor focus. Init then loads the job's unlock settings, rewrites the
 * condition texts, gathers the player's matching inventory bags into m_MatItemDict, and checks
 * each condition to mark it OK and to enable or grey out the OK button. Pressing OK starts a
 * coroutine chain: a liberation request to the server, then on success a job change request, a
 * result dialog, and refreshes through ThirdJobChangeMenuManager before the panel returns to the
 * main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ThirdJobChangeUnlockMenu : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_MsgLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private UILabel m_NeedMatLabel;
    [SerializeField]
    private UISprite m_OKButtonSprite;
    [SerializeField]
    private UILabel[] m_ConditionDescLabels;
    [SerializeField]
    private UILabel[] m_ConditionResultLabels;
    [SerializeField]
    private BoxCollider m_OKButtonCollider;

    /// <summary>
    /// Set by the first click or back key and cleared in every Update, so only one input is handled
    /// per frame.
    /// </summary>
    private bool m_isClick;
    /// <summary>
    /// False while a server request or result dialog is running, which makes OnBackKey ignore the
    /// back key.
    /// </summary>
    private bool m_isBackKey;
    /// <summary>
    /// Maps item ID to (item unique number to count) for the bags the player holds; filled by Init
    /// and summed by HasCostItem.
    /// </summary>
    private CompactDictionary<int, CompactDictionary<long, int>> m_MatItemDict;
    /// <summary>
    /// Set by Init; HasCostItem and the server coroutines read its id, so Init must run before the
    /// OK button can be used.
    /// </summary>
    private FeaturesElement m_JobInfo;

    protected override void Awake()
    {
        base.Awake();
        m_isBackKey = true;
        m_MatItemDict = new CompactDictionary<int, CompactDictionary<long, int>>();

        SetText();
        // Focus is built here from the OK collider's state at Awake time, before Init calls
        // ChangeEnebleOKButton.
        SetFocus();
    }

    /// <summary>テキストのセット</summary>
    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_TITLE);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_MESSAGE);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_BUTTON);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
        m_NeedMatLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_NEED_MATERIAL);

        SetDescription();

        // Every result starts as NG and later checks only overwrite it with OK when met;
        // HasCostItem never writes NG, so the item row keeps this text when short.
        for (int i = 0; i < m_ConditionResultLabels.Length; i++)
        {
            m_ConditionResultLabels[i].text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_NG);
        }
    }

    /// <summary>
    /// Placeholder texts with level 0 and empty names, shown until Init supplies real settings.
    /// </summary>
    private void SetDescription()
    {
        m_ConditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_LEVEL), 0);
        m_ConditionDescLabels[1].text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_MASTER), string.Empty);
        m_ConditionDescLabels[2].text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_MASTER), string.Empty);
        m_ConditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_ITEM), string.Empty, 0);
    }

    private void SetDescription(SecondFeatureSettingElement ele)
    {
        m_ConditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_LEVEL), ele.unlockLevel);

        // Required job i is written to label i + 1, so the first goes to row 1 and the second to
        // row 2.
        for (int i = 0; i < ele.needMasterJobIDList.Count; i++)
        {
            FeaturesElement needJob = GlobalResources.instance.featuresData.FindByJobID(ele.needMasterJobIDList[i]);

            m_ConditionDescLabels[i + 1].text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_MASTER), needJob.name);
        }

        // Each unlock item overwrites row 3, so with several items only the last one enumerated
        // stays visible.
        foreach (var itemID in ele.unlockItemDict.Keys)
        {
            ItemElement item = GlobalResources.instance.itemData.find(itemID);
            m_ConditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_ITEM), item.jpName, ele.unlockItemDict[itemID]);
        }
    }

    void Update()
    {
        m_isClick = false;
    }

    public void Init(FeaturesElement jobInfo)
    {
        var ele = GlobalResources.instance.secondFeatureSettingData.find(jobInfo.id);
        SetDescription(ele);

        // Empties entries from an earlier Init before the dictionary is rebuilt for this job.
        m_MatItemDict.Clear();
        foreach (var item in ele.unlockItemDict.Keys)
        {
            m_MatItemDict.Add(item, new CompactDictionary<long, int>());

            // Every bag whose itemNo matches is kept under its unique number; e.g. two bags of
            // item 5 holding 3 and 4 give {5: {u1: 3, u2: 4}}.
            foreach (InventoryListResponsePacket.Bag bag in ThirdJobChangeMenuManager.Inst.ItemList)
            {
                if (bag.itemNo == item)
                {
                    m_MatItemDict[item].Add(bag.itemUniqueNo, bag.itemCount);
                }
            }
        }

        // Stored before the check because HasCostItem looks the settings up again through
        // m_JobInfo.id.
        m_JobInfo = jobInfo;
        CheckJobChangeCondition(ele);
    }

    private void CheckJobChangeCondition(SecondFeatureSettingElement ele)
    {
        // Conditions are joined with &=, which evaluates each right side, so every check runs and
        // updates its label even after one fails.
        bool isJobUnlockCondition = true;
        PlayerStatus playerStatus = PlayerController.inst.playerStatus;

        isJobUnlockCondition &= true;

        m_ConditionResultLabels[0].text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_OK);
        // Reads entries 0 and 1 directly, so the settings must list at least two required jobs.
        isJobUnlockCondition &= IsJobMaster(1, ele.needMasterJobIDList[0]);
        isJobUnlockCondition &= IsJobMaster(2, ele.needMasterJobIDList[1]);
        isJobUnlockCondition &= HasCostItem();

        ChangeEnebleOKButton(isJobUnlockCondition);
    }

    /// <summary>
    /// True only when strictly greater; e.g. level 30 against a need of 30 returns false.
    /// </summary>
    private bool IsJobChangeLevel(int nowLevel, int needLevel)
    {
        return nowLevel > needLevel;
    }

    /// <summary>
    /// labelID picks which result row receives OK or NG.
    /// </summary>
    private bool IsJobMaster(int labelID, int jobID)
    {
        if (ThirdJobChangeMenuManager.Inst.IsMaster(jobID))
        {
            m_ConditionResultLabels[labelID].text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_OK);
            return true;
        }
        else
        {
            m_ConditionResultLabels[labelID].text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_NG);
            return false;
        }
    }

    /// <summary>
    /// Sums the counts of all held bags per item and compares with the required amount; e.g. bags
    /// of 3 and 4 give 7, which meets a need of 5.
    /// </summary>
    private bool HasCostItem()
    {
        bool isJobUnlockCondition = true;
        SecondFeatureSettingElement ele = GlobalResources.instance.secondFeatureSettingData.find(m_JobInfo.id);

        foreach (int itemID in ele.unlockItemDict.Keys)
        {
            ItemElement item = GlobalResources.instance.itemData.find(itemID);
            int cnt = 0;
            foreach (KeyValuePair<long, int> dict in m_MatItemDict[itemID])
            {
                cnt += dict.Value;
            }
            isJobUnlockCondition &= cnt >= ele.unlockItemDict[itemID];
        }

        if (isJobUnlockCondition)
        {
            m_ConditionResultLabels[3].text = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_OK);
        }

        return isJobUnlockCondition;
    }

    /// <summary>
    /// Buttons are told apart by GameObject name; any other name only sets the click guard.
    /// </summary>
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
                StartCoroutine(ClickOKButton());
                break;
            case "CancelButton":
                ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns to the main menu only when no request is running and no input was taken this frame.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey && !m_isClick)
        {
            m_isClick = true;
            ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
        }
    }

    private IEnumerator ClickOKButton()
    {
        yield return LiberationJob();
    }

    /// <summary>
    /// Grey with a disabled collider means the OK button cannot be clicked; white re-enables it.
    /// </summary>
    private void ChangeEnebleOKButton(bool isActive)
    {
        Color color = isActive ? Color.white : Color.gray;

        m_OKButtonSprite.color = color;
        m_OKButtonLabel.color = color;
        m_OKButtonCollider.enabled = isActive;
    }

    private IEnumerator LiberationJob()
    {
        // Blocks the back key until one of the result messages finishes.
        m_isBackKey = false;

        CommonApi.CreateConnectDialog();

        // Starts as ERROR so that if the callback never assigns a value, the failure message is
        // shown.
        ServerApiResult res = ServerApiResult.ERROR;
        yield return CommonApi.LiberationJobStart((arg1) =>
        {
            res = arg1;
        },
        m_JobInfo.id);

        CommonApi.DeleteConnectDialog();

        if (res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return UnlockSuccessMessage();
        }
        else
        {
            yield return UnlockFailedMessage();
        }
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        if (m_OKButtonCollider.enabled)
        {
            objList.Add(m_OKButtonLabel.transform.parent.gameObject);
        }

        objList.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return objList;
    }

    /// <summary>
    /// Runs a second server call, JobChangeStart, after the liberation succeeded, and reports its
    /// result in a modal window.
    /// </summary>
    private IEnumerator UnlockSuccessMessage()
    {
        EffectManager.inst.StartJob2Effect();

        m_isBackKey = false;
        CommonApi.CreateConnectDialog();

        ServerApiResult res = ServerApiResult.ERROR;
        int takeOff = 0;
        yield return CommonApi.JobChangeStart((arg1, arg2) =>
        {
            res = arg1;
            takeOff = arg2;
        }, m_JobInfo.id);

        CommonApi.DeleteConnectDialog();

        GameObject okWindow = CommonApi.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        OKWindow okw = okWindow.AddComponent<OKWindow>();
        okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));

        if (res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_SUCCESS), m_JobInfo.name));
        }
        else
        {
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.COMMUNICATION_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.COMMUNICATION_ERROR_MESSAGE));
        }
        
        okw.SetModal();

        // Polls once per frame until the OK window deactivates itself, then destroys it.
        while (okWindow.activeSelf)
        {
            yield return null;
        }

        DestroyImmediate(okWindow);

        CommonApi.CreateConnectDialog();

        // Only a successful job change refreshes status, job storage, equipment and skills; the
        // three refreshes after this block run in both cases.
        if (res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetCharcterStatus());
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetJobStrageInfo());
            yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenu.RemoveEquip());
            yield return ThirdJobChangeMenu.RemoveSkill();
        }

        yield return ThirdJobChangeMenuManager.Inst.GetMyItem();
        yield return ThirdJobChangeMenuManager.Inst.GetJobStrageInfo();
        yield return ThirdJobChangeMenuManager.Inst.GetCharcterStatus();

        CommonApi.DeleteConnectDialog();

        // Leaves the panel and re-enables the back key once all refreshes have finished.
        ThirdJobChangeMenuManager.Inst.ChangeMainMenu();
        m_isBackKey = true;
    }

    /// <summary>
    /// Shows the failure message and keeps this panel open, so the player can retry or cancel.
    /// </summary>
    private IEnumerator UnlockFailedMessage()
    {
        GameObject okWindow = CommonApi.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        OKWindow okw = okWindow.AddComponent<OKWindow>();
        okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
        okw.SetText(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_TITLE), StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_FAILED));
        okw.SetModal();

        while (okWindow.activeSelf)
        {
            yield return null;
        }

        // The back key is restored only after the window has been closed.
        m_isBackKey = true;
        DestroyImmediate(okWindow);
    }
}
