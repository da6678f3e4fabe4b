/*
 * Runs a panel that unlocks a second job either by spending materials or by using an unlock stone
 * item. Init fetches equipped and owned items, groups the owned stacks of each required material,
 * shows the needed and held counts, and enables OK only when every requirement is met. OK runs the
 * material unlock. The item button looks for the stone in mail and then in the bag, and then opens
 * either a confirm dialog or a buy dialog; both lead to the stone unlock. A successful unlock then
 * changes the job, refreshes the job window's data, clears skill shortcuts and closes every job
 * window, while m_isClick and m_isBackKey hold back input during requests and dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SecondJobChangeUnlockMenu : UiPanelControl
{
    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_MsgLabel;
    [SerializeField] private UILabel m_Msg2Label;
    [SerializeField] private UILabel m_OKButtonLabel;
    [SerializeField] private UILabel m_CancelButtonLabel;
    [SerializeField] private UILabel m_NeedMatLabel;
    [SerializeField] private UILabel m_HaveCntLabel;
    [SerializeField] private MatDispPanel m_MatDescPanel;
    [SerializeField] private UISprite m_OKButtonSprite;
    [SerializeField] private UILabel m_ItemButtonLabel;
    /// <summary>
    /// Set by the first click or back key that is acted on, and cleared on every Update, so later
    /// clicks before the next Update are ignored.
    /// </summary>
    private bool m_isClick = false;
    /// <summary>
    /// The back key closes the panel only while this is true; the unlock coroutines set it false
    /// while a request or dialog is running.
    /// </summary>
    private bool m_isBackKey = false;

    /// <summary>
    /// Maps each required material item number to the owned stacks of that item, keyed by item
    /// unique number, with the stack count as the value; Init rebuilds it.
    /// </summary>
    private CompactDictionary<int, CompactDictionary<long, int>> m_MatItemDict;
    private FeaturesElement m_JobInfo;
    /// <summary>
    /// Number of stored jobs that have second-job settings; zero selects the first-time stone item
    /// in ClickUnlockItemButtonTask.
    /// </summary>
    private int m_UnlockJobCount;
    /// <summary>
    /// Unlocked garage items plus bag items that are neither locked nor equipped, filled by
    /// GetMyItem.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_MyItemList;

    private EquipListResponsePacket m_EquipItem;

    private JobWindowManager jobWindowManager { get { return JobWindowManager.instance; } }

    /// <summary>
    /// The collections are created here and not in Init, because Init only clears them and expects
    /// them to exist.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_isBackKey = true;
        m_MatItemDict = new CompactDictionary<int, CompactDictionary<long, int>>();
        m_MyItemList = new List<InventoryListResponsePacket.Bag>();
        SetText();
        SetFocus();
    }

    private void SetText()
    {
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_4_LIBERATION);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_4_LIBERATION);
        m_Msg2Label.text = StringTable.GetStringTable(StringTable.TableData.JOB_5_CONFIRM);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_8_BUTTON);
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
        m_NeedMatLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_6_NEED);
        m_HaveCntLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_7_HAVE);
        m_ItemButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_11_FIRSTTIME);
    }

    /// <summary>
    /// Releases the one-click lock taken in OnChildClick and OnBackKey.
    /// </summary>
    private void Update()
    {
        m_isClick = false;
    }

    /// <summary>
    /// Must run as a coroutine, because it waits on two server fetches before building the display;
    /// it also sets m_JobInfo, which IsUnlockItemBuy and the unlock calls read.
    /// </summary>
    public IEnumerator Init(FeaturesElement jobInfo)
    {
        CommonUtilBase.CreateConnectDialog();
        // Equip info must arrive first, because GetMyItem filters bag items through
        // CheckEquipItem, which reads m_EquipItem.
        yield return GetEquipInfo();
        yield return GetMyItem();
        CommonUtilBase.DeleteConnectDialog();

        m_UnlockJobCount = 0;
        foreach (var jobdata in jobWindowManager.jobStrageList)
        {
            var data = GlobalResources.instance.secondFeatureSettingData.find(jobdata.job_no);
            if (data != null)
            {
                m_UnlockJobCount++;
            }
        }

        // unlockItemDict maps each material item number to the count that the job named by
        // jobInfo.id requires.
        var ele = GlobalResources.instance.secondFeatureSettingData.find(jobInfo.id);
        m_MatItemDict.Clear();
        m_JobInfo = jobInfo;

        // Every required material gets an entry, even with no owned stacks, so the totals loop
        // below can index m_MatItemDict for each key.
        foreach (var itemNo in ele.unlockItemDict.Keys)
        {
            m_MatItemDict.Add(itemNo, new CompactDictionary<long, int>());

            foreach (var item in m_MyItemList)
            {
                if (item.itemNo == itemNo)
                {
                    m_MatItemDict[itemNo].Add(item.itemUniqueNo, item.itemCount);
                }
            }
        }

        string txt = string.Empty;
        string txt2 = string.Empty;
        var isChange = true;

        // For example, if item 500 is needed x3 and owned stacks hold 2 and 2, count is 4 and
        // isChange stays true, txt gains "name x3" and txt2 gains "4". Both strings add one line
        // per material in the same order, so each need sits beside its held count.
        foreach (int itemNo in ele.unlockItemDict.Keys)
        {
            var data = GlobalResources.instance.itemData.find(itemNo);
            txt += string.Format("{0}x{1}\n", data.jpName, ele.unlockItemDict[itemNo]);
            int count = 0;
            foreach (var val in m_MatItemDict[itemNo].GetEnumerable())
            {
                count += val.Value;
            }

            if (count < ele.unlockItemDict[itemNo])
            {
                isChange = false;
            }

            txt2 += string.Format("{0}\n", count.ToString());
        }

        // Greys out the OK button and switches off its collider while any material is short, so it
        // cannot be clicked.
        if (isChange)
        {
            m_OKButtonSprite.color = Color.white;
            m_OKButtonLabel.color = Color.white;
            m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
        }
        else
        {
            m_OKButtonSprite.color = Color.gray;
            m_OKButtonLabel.color = Color.gray;
            m_OKButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
        }

        // IsUnlockItemBuy also sets the item button's label, and it needs m_JobInfo, which is set
        // above.
        var isUnlockItemBuy = IsUnlockItemBuy();
        m_ItemButtonLabel.transform.parent.gameObject.SetActive(isUnlockItemBuy);

        m_MatDescPanel.DescText = txt;
        m_MatDescPanel.CountLabel.text = txt2;
        // Replaces the generic text set in SetText with a message that includes the job name.
        m_MsgLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_4_MESSAGE), jobInfo.name);
    }

    /// <summary>
    /// Garage items are kept whenever they are unlocked; only bag items are also checked against
    /// equipped items. Each fetch appends through its callback, so the list is cleared first.
    /// </summary>
    public IEnumerator GetMyItem()
    {
        m_MyItemList.Clear();
        yield return CommonApi.ListupGarageStart((res, total) =>
        {
            foreach (var list in res)
            {
                if (!list.locked)
                {
                    m_MyItemList.Add(list);
                }
            }
        });

        yield return CommonApi.GetInventoryItemListStart((res) =>
        {
            foreach (var item in res.inBag)
            {
                if (!CheckEquipItem(item.itemUniqueNo) && !item.locked)
                {
                    m_MyItemList.Add(item);
                }
            }
        });
    }

    /// <summary>
    /// Stores the whole equip response for CheckEquipItem.
    /// </summary>
    public IEnumerator GetEquipInfo()
    {
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
            obj =>
            {
                m_EquipItem = obj;
            },
            new EquipListRequestPacket()
        );
    }

    /// <summary>
    /// Returns true when the unique number appears in the equipped item list.
    /// </summary>
    private bool CheckEquipItem(long itemUID)
    {
        foreach (var uid in m_EquipItem.inEquipItemList)
        {
            if (itemUID == uid)
            {
                return true;
            }
        }
        foreach (var uid in m_EquipItem.inEquipItemList)
        {
            if (itemUID == uid)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Returns false at once when the platform setting IgnoreACShop is on, which leaves the label
    /// as SetText set it. Otherwise it picks first-time or regular label text by whether any stored
    /// job has second-job settings, and returns whether the current job's settings allow a stone
    /// unlock.
    /// </summary>
    private bool IsUnlockItemBuy()
    {
        var gmi = AvabelSetting.Instance.GetDataOnPlatform();
        if (gmi.IgnoreACShop)
        {
            return false;
        }
        int idx = 0;
        foreach (var jobdata in jobWindowManager.jobStrageList)
        {
            var data = GlobalResources.instance.secondFeatureSettingData.find(jobdata.job_no);
            if (data != null)
            {
                idx++;
            }
        }
        if (idx == 0)
        {
            m_ItemButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_11_FIRSTTIME);
        }
        else
        {
            m_ItemButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_1_BUTTON);
        }

        var ele = GlobalResources.instance.secondFeatureSettingData.find(m_JobInfo.id);
        return (ele != null && ele.IsStoneUnlockOk);
    }

    /// <summary>
    /// Dispatches on the clicked object's name, so these strings must match the object names in the
    /// panel's hierarchy.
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
                jobWindowManager.ChangeSecondJobChange();
                break;
            case "UnlockItemButton":
                ClickUnlockItemButton();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns to the second job change window, but only when no request or dialog holds
    /// m_isBackKey false.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey && !m_isClick)
        {
            m_isClick = true;
            jobWindowManager.ChangeSecondJobChange();
        }
    }

    private IEnumerator ClickOKButton()
    {
        yield return LiberationJob(false);
    }

    /// <summary>
    /// res starts as an error value, so the failure message is shown if the callback never reports
    /// success. isStone selects the stone unlock API instead of the material one.
    /// </summary>
    private IEnumerator LiberationJob(bool isStone)
    {
        m_isBackKey = false;
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult res = ServerApiResult.ApiResultErrorEnd;

        if (isStone)
        {
            yield return CommonApi.LiberationJobStoneStart((arg1) => res = arg1, m_JobInfo.id);
        }
        else
        {
            yield return CommonApi.LiberationJobStart((arg1) => res = arg1, m_JobInfo.id);
        }
        CommonUtilBase.DeleteConnectDialog();

        if (res == ServerApiResult.ApiResultSuccessEnd)
        {
            yield return UnlockSuccessMessage();
        }
        else
        {
            yield return UnlockFailedMessage();
        }
    }

    private void ClickUnlockItemButton()
    {
        StartCoroutine(ClickUnlockItemButtonTask());
    }

    /// <summary>
    /// The constData entry holds two item numbers: index 0 is used when m_UnlockJobCount is 0, and
    /// index 1 otherwise. If the entry is missing, itemNo stays 0. For example, with two jobs
    /// already unlocked, value[1] is parsed.
    /// </summary>
    private IEnumerator ClickUnlockItemButtonTask()
    {
        m_isBackKey = false;

        var isHaveStone = false;

        int itemNo = 0;
        var ele = GlobalResources.instance.constData.Find(GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO);
        if (m_UnlockJobCount == 0)
        {
            if (ele != null)
            {
                itemNo = int.Parse(ele.value[0]);
            }
        }
        else
        {
            if (ele != null)
            {
                itemNo = int.Parse(ele.value[1]);
            }
        }
        yield return CheckHaveStoneItem(res =>
        {
            isHaveStone = res;
        }, itemNo);

        // The panel is hidden while either dialog is open, and each dialog callback shows it
        // again.
        gameObject.SetActive(false);

        if (isHaveStone == false)
        {
            // The buy dialog gets m_UnlockJobCount; OK from it starts the stone unlock, while
            // CANCEL and Back only restore the panel.
            SecondJobChangeUnlockItemBuyDialog.Create(res =>
            {
                gameObject.SetActive(true);
                m_isBackKey = true;
                switch (res)
                {
                    case GameConstants.WindowResult.OK:
                        StartCoroutine(LiberationJob(true));
                        break;

                    case GameConstants.WindowResult.CANCEL:
                    case GameConstants.WindowResult.Back:
                        break;
                }
            }, m_UnlockJobCount);
        }
        else
        {
            // The stone is held, so the player only confirms its use, and the confirm text ends
            // with the item's name.
            var data = GlobalResources.instance.itemData.find(itemNo);
            YesNoExec.Create(res =>
            {
                gameObject.SetActive(true);
                if (res == true)
                {
                    StartCoroutine(LiberationJob(true));
                }
            }, StringTable.GetStringTable(StringTable.TableData.JOB_11_FIRSTTIME), StringTable.GetStringTable(StringTable.TableData.JOB_10_BODY) + "\n\n" + data.jpName, true);
        }
    }

    /// <summary>
    /// Looks for the stone first in GM person mail, as a mail with that item attached, and requests
    /// it from that mail. If no such mail exists, it searches the bag. The callback gets true when
    /// either check finds the item, and the connect dialog is removed on each of the three exit
    /// paths.
    /// </summary>
    private IEnumerator CheckHaveStoneItem(Action<bool> result, int itemNo)
    {
        CommonUtilBase.CreateConnectDialog();
        MailInfo? mailInfo = null;
        yield return CommonApi.MailLoadListStart(dst =>
        {
            foreach (var rec in dst)
            {
                if (rec.appended_item_count > 0 && rec.appended_item_no == itemNo)
                {
                    mailInfo = rec;
                    break;
                }
            }
        }, MailGroup.GmPerson);

        if (mailInfo != null)
        {
            yield return CommonApi.MailGainItemStart((res) => { }, MailGroup.GmPerson, mailInfo.Value.mail_no, 1);
            CommonUtilBase.DeleteConnectDialog();
            result(true);
            yield break;
        }

        bool inBag = false;
        yield return CommonApi.GetInventoryItemListStart((res) =>
        {
            foreach (var rec in res.inBag)
            {
                if (rec.itemNo == itemNo)
                {
                    inBag = true;
                    break;
                }
            }
        });
        if (inBag)
        {
            CommonUtilBase.DeleteConnectDialog();
            result(true);
            yield break;
        }

        CommonUtilBase.DeleteConnectDialog();
        result(false);
    }

    /// <summary>
    /// After the unlock succeeds, it changes to the job, shows the result, and only on success
    /// refreshes the stats, the job storage and the change task, in that order, before clearing
    /// skill shortcuts. All job windows close in either case.
    /// </summary>
    private IEnumerator UnlockSuccessMessage()
    {
        EffectManager.inst.StartJob2Effect();

        m_isBackKey = false;
        CommonUtilBase.CreateConnectDialog();
        ServerApiResult res = ServerApiResult.ApiResultErrorEnd;
        int takeOff = 0;
        yield return CommonApi.JobChangeStart((arg1, arg2) =>
        {
            res = arg1;
            takeOff = arg2;
        }, m_JobInfo.id);
        CommonUtilBase.DeleteConnectDialog();

        var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        var okw = okWindow.AddComponent<OKWindow>();
        okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
        if (res == ServerApiResult.ApiResultSuccessEnd)
        {
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.JOB_4_LIBERATION), string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_9_CONFIRM), m_JobInfo.name));
        }
        else
        {
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR_BODY));
        }

        okw.SetModal();
        // Polls each frame until the OK window object is deactivated, and only then destroys it
        // and continues.
        while (okWindow.activeSelf)
        {
            yield return null;
        }
        UnityEngine.Object.DestroyImmediate(okWindow);

        CommonUtilBase.CreateConnectDialog();
        if (res == ServerApiResult.ApiResultSuccessEnd)
        {
            yield return jobWindowManager.StartCoroutine(jobWindowManager.GetCharStat());
            yield return jobWindowManager.StartCoroutine(jobWindowManager.GetJobStrageInfo());
            yield return jobWindowManager.StartCoroutine(jobWindowManager.JobChangeSuccessTask(m_JobInfo.id));

            RemoveSkill();
        }
        CommonUtilBase.DeleteConnectDialog();

        jobWindowManager.AllClose();
        m_isBackKey = true;
    }

    /// <summary>
    /// Clears every shortcut slot whose kind is Skill and then refreshes the shortcut buttons once.
    /// The indices are gathered before any reset, so the scan reads the slots as they stood.
    /// </summary>
    public void RemoveSkill()
    {
        var removeList = new List<int>();

        ShortcutData[] datas = ShortCutManager.m_inst.myCharaShortcut.shortcutData;

        for (var i = 0; i < datas.Length; i++)
        {
            var sdata = datas[i];

            if (sdata.kind == ShortcutKind.Skill)
            {
                removeList.Add(i);
            }
        }

        for (var i = 0; i < removeList.Count; i++)
        {
            ShortCutManager.m_inst.ShortcutReset(removeList[i]);
        }

        ShortCutManager.m_inst.ShortCutButtonUpdate();
    }

    /// <summary>
    /// Shows the failure message, waits until it is dismissed, and restores the back key.
    /// </summary>
    private IEnumerator UnlockFailedMessage()
    {
        var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
        var okw = okWindow.AddComponent<OKWindow>();
        okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
        okw.SetText(StringTable.GetStringTable(StringTable.TableData.JOB_4_LIBERATION), StringTable.GetStringTable(StringTable.TableData.JOB_LIBERATION_FAILED));
        okw.SetModal();
        while (okWindow.activeSelf)
        {
            yield return null;
        }

        m_isBackKey = true;
        UnityEngine.Object.DestroyImmediate(okWindow);
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// Sets the cursor focus order: the material panel's entries, then the item button, OK and
    /// Cancel.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        var ret = new List<GameObject>();

        ret.AddRange(m_MatDescPanel.GetFocusObjList());
        ret.Add(m_ItemButtonLabel.transform.parent.gameObject);
        ret.Add(m_OKButtonLabel.transform.parent.gameObject);
        ret.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return ret;
    }
}
