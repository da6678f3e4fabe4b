/*
 * Runs the job-change conversation that an NPC opens. A single manager object is instantiated from
 * a prefab and loads its limits and texts in Awake. Its Start coroutine then fetches the
 * character's job, level and job experience, plus the list of freed jobs, before it picks a flow.
 * Novices get a first change; rank-1 jobs get a re-change menu or a second-job release flow gated
 * by level and job experience; rank-2 jobs go straight to the second-change window. Child windows
 * report back through callbacks that store the outcome and call AllClose, which shows the result
 * and destroys every child window and then the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UGUI;

/// <summary>
/// 転職ウインドウ画面管理クラス
/// </summary>
public class JobWindowManager : MonoBehaviour
{
    //初期化テキスト
    public enum TEXT_KEY : int
    {
        /// <summary>
        /// Members are numbered consecutively from 0 and are cast to int to key textDictionary in
        /// LoadText.
        /// </summary>
        JM_STATUS = 0,    //ステータスタイトル
        JM_REJOBCHANGE,   //再転職タイトル
        JM_SKILLRESET,    //スキルリセット
        JM_TITLE,
        JM_SECOND_JOB_PREVIEW,    //二次職覚醒
        JC_TITLE,
        JC_CHANGE,
        JC_CHANGE_MSG,
        JC_SKILL_RESET_MSG,
        JC_MSG,     //転職NPC初期紹介文
        JD_JC_TITLE,      //転職ダイアログタイトル
        JD_JC_OK,         //転職ダイアログ「OK」
        JD_JC_MSG,        //転職ダイアログメッセージ
        JD_JC_ALART_MSG,  //転職ダイアログメッセージAL
        JD_FAIL_JC_TITLE, //転職エラーダイアログ
        JD_FAIL_JC_MSG,   //転職エラーメッセージ
        JD_SKILL_RESET_TITLE, //スキルリセットダイアログタイトル
        JD_SKILL_RESET_MSG,   //スキルリセットダイアログメッセージ
        JD_SKILL_RESET_ALART, //スキルリセットダイアログ注意文格納変数
        JD_SKILL_SUCCESS_TITLE,   //スキルリセット成功ダイアログタイトル
        JD_SKILL_SUCCESS_MSG, //スキルリセット成功メッセージ
        JD_SKILL_FAIL_TITLE,  //スキルリセット失敗ダイアログタイトル
        JD_SKILL_FAIL_MSG,    //スキルリセット失敗メッセージ
        JD_STATUS_RESET_TITLE,    //ステータスリセットダイアログタイトル
        JD_STATUS_RESET_MSG,  //ステータスリセットメッセージ
        JD_STATUS_SUCCESS_TITLE,  //ステータスリセット成功ダイアログタイトル
        JD_STATUS_SUCCESS_MSG,    //ステータスリセット成功メッセージ
        JD_STATUS_FAIL_TITLE, //ステータスリセット失敗ダイアログタイトル
        JD_STATUS_FAIL_MSG,   //ステータスリセット失敗メッセージ
        JD_REJOB_TITLE,       //再転職報告ダイアログタイトル
        JD_REJOB_MSG,         //再転職報告メッセージ
        JD_REJOB_CONF_MSG,    //再転職メッセージ
        JD_REJOB_CAUTION, //再転職失敗時警告メッセージ
        REJOB_COMP_MSG,   //再転職後メッセージ
        CLOSE,      // 閉じる
        CANCEL,     // キャンセル
        YES,        // はい
        NO,         // いいえ
        OK,         // OK
    }
    //マネージャーのパス
    private static readonly string MANAGER_PATH = "ui/JobWindow/JobWindowManager";
    //転職ウインドウ画面
    private static readonly string JOBMENU_UI_PATH = "ui/JobWindow/JObMenuWindow";
    /// <summary>
    /// Resource paths for the second-change unlock and skill-list windows, both created under
    /// GameConstants.UI_ROOT_PATH.
    /// </summary>
    private static readonly string UNLOCKMENU_UI_PATH = "ui/SecondJobChangeMenu/SecondJobChangeUnlockMenu";
    private static readonly string SKILLLISTMENU_UI_PATH = "ui/SecondJobChangeMenu/SecondJobChangeSkillListMenu";
    //port用定数 
    private const byte TEXT_NONLV = 1;
    /// <summary>
    /// These byte values go to npcTextData.GetText, together with the NPC number, as the text ID
    /// that picks the NPC line for each CreateWindow outcome; LoadText also stores table strings
    /// under the same numbers.
    /// </summary>
    private const byte TEXT_LOCKUI = 2;
    private const byte TEXT_NONJEXP = 3;
    private const byte TEXT_UNLOCKUI = 4;
    //インスタンス
    public static JobWindowManager instance { get; private set; }
    //テキスト情報
    public CompactDictionary<int, string> textDictionary { get; private set; }
    //初級者
    private const int NOVICE_NO = 1;
    //設定値
    private int firstJobChangeMinLv;
    /// <summary>
    /// Limits filled by SetConstants from const data, each with a fallback when its entry is
    /// missing; they must be set before LoadText, which formats one message with reChangeJobMaxLv.
    /// </summary>
    private int reChangeJobMaxLv;
    private int canSecondJobChangeLevel;
    private int needSecondJobChangeExp;
    //ジョブ情報
    public int jobNo { get; private set; }
    /// <summary>
    /// In the shown code jobName is read only when CloseTask formats the completion message, so it
    /// has to be assigned from outside before a successful change closes the window.
    /// </summary>
    public string jobName { get; set; }
    public int jobExp { get; set; }
    /// <summary>
    /// Rebuilt by GetJobStrageInfo; isUnlock and isMaster search it linearly.
    /// </summary>
    public List<JobStrageRespons.JobStrageInfo> jobStrageList { get; private set; }
    //転職判定
    private bool isSuccessJobChange { get; set; }
    private bool isEquipStripped { get; set; }
    //レベル
    private short jobLv;
    //windowUI
    private JobMenuWindow jobMenuWindow;
    /// <summary>
    /// Child window references. CloseTask and the Change methods destroy whichever are still alive,
    /// and Unity's overloaded bool check skips windows that were destroyed or never created.
    /// </summary>
    private JobChangeMode secondJobChangeWindow;
    private SecondJobChangeUnlockMenu unlockWindow;
    private SecondJobChangeSkillListMenu skillListWindow;
    //NPC
    private NPCElement npcElement;

    /// <summary>
    /// ウインドウの生成初期化
    /// </summary>
    /// <param name="element">NPC情報</param>
    public static GameObject Create(NPCElement element)
    {
        // Unity's overloaded bool treats a destroyed manager as false, so after CloseTask destroys
        // the object a new call builds a fresh one. While a manager is alive, the call just
        // returns it and ignores the new NPC element.
        if (!instance)
        {
            UnityEngine.Object resource = Resources.Load(MANAGER_PATH);
            if (resource)
            {
                // Instantiate runs Awake at once, but Start runs only later, so the npcElement set
                // below is in place by the time Start reads it.
                GameObject inst = (GameObject)UnityEngine.Object.Instantiate(resource);
                if (inst)
                {
                    JobWindowManager manager = inst.GetComponent<JobWindowManager>();
                    if (manager)
                    {
                        manager.npcElement = element;
                        instance = manager;
                    }
                }
            }
        }
        return instance.gameObject;
    }

    /// <summary>
    /// 起動処理(初期化フェーズ)
    /// </summary>
    void Awake()
    {
        // SetConstants must run before LoadText because JC_SKILL_RESET_MSG is formatted with
        // reChangeJobMaxLv.
        SetConstants();
        LoadText();
        jobStrageList = new List<JobStrageRespons.JobStrageInfo>();
        //UIManagerのプレイヤーステータスを操作不能に
        UIManager.MainUIVisible = false;
    }

    /// <summary>
    /// Reads four limits from the shared const data. Each parses the first string of its entry with
    /// int.Parse, which throws on non-numeric text, and falls back to 5, 30, 50 and 100000 when the
    /// entry is absent.
    /// </summary>
    void SetConstants()
    {
        ConstData constData = GlobalResources.instance.constData;
        ConstElement firstMinLvElement = constData.Find(GameConstants.FIRST_JOB_CHANGE_LV);
        this.firstJobChangeMinLv = null != firstMinLvElement ? int.Parse(firstMinLvElement.value[0]) : 5;
        ConstElement maxElement = constData.Find(GameConstants.RECHANGE_JOB_MAX_LV);
        this.reChangeJobMaxLv = null != maxElement ? int.Parse(maxElement.value[0]) : 30;
        ConstElement needLvElement = constData.Find(GameConstants.SECOND_JOBCHANGE_LEVEL);
        this.canSecondJobChangeLevel = null != needLvElement ? int.Parse(needLvElement.value[0]) : 50;
        ConstElement needExpElement = constData.Find(GameConstants.SECOND_JOBCHANGE_NEED_JEXP);
        this.needSecondJobChangeExp = null != needExpElement ? int.Parse(needExpElement.value[0]) : 100000;
    }

    //テキストの読み込み処理
    void LoadText()
    {
        // A fresh dictionary is built on every Awake; its keys are the enum values cast to int and
        // the byte constants, and each value is a string table entry.
        textDictionary = new CompactDictionary<int, string>();
        //テキスト読み込み
        textDictionary[(int)TEXT_KEY.JM_STATUS] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2227);
        textDictionary[TEXT_LOCKUI] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2228);
        textDictionary[TEXT_NONLV] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2229);
        textDictionary[TEXT_UNLOCKUI] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2238);
        textDictionary[TEXT_NONJEXP] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2230);
        textDictionary[(int)TEXT_KEY.JC_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2207);
        textDictionary[(int)TEXT_KEY.JC_CHANGE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2207);
        textDictionary[(int)TEXT_KEY.JC_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2212);
        textDictionary[(int)TEXT_KEY.JC_CHANGE_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2210);
        // Example: with the fallback limit 30 the message gets the arguments 30 and 31, matching
        // the jobLv <= reChangeJobMaxLv test in CreateWindow, where 30 still opens the menu and 31
        // does not.
        textDictionary[(int)TEXT_KEY.JC_SKILL_RESET_MSG] = string.Format(StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2234), reChangeJobMaxLv, reChangeJobMaxLv + 1);
        textDictionary[(int)TEXT_KEY.JD_JC_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2213);
        textDictionary[(int)TEXT_KEY.JD_JC_OK] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2214);
        textDictionary[(int)TEXT_KEY.JD_JC_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2216);
        textDictionary[(int)TEXT_KEY.JD_JC_ALART_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2217);
        textDictionary[(int)TEXT_KEY.JD_FAIL_JC_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2218);
        textDictionary[(int)TEXT_KEY.JD_FAIL_JC_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2219);
        textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2220);
        textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2221);
        textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_ALART] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2222);
        textDictionary[(int)TEXT_KEY.JD_SKILL_SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2223);
        textDictionary[(int)TEXT_KEY.JD_SKILL_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2224);
        textDictionary[(int)TEXT_KEY.JD_SKILL_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2225);
        textDictionary[(int)TEXT_KEY.JD_SKILL_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2226);
        textDictionary[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2208);
        textDictionary[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2215);
        textDictionary[(int)TEXT_KEY.YES] = StringTable.GetStringTable(StringTable.TableData.TEXT_012);
        textDictionary[(int)TEXT_KEY.NO] = StringTable.GetStringTable(StringTable.TableData.TEXT_013);
        textDictionary[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.TEXT_011);
        textDictionary[(int)TEXT_KEY.JD_STATUS_SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2239);
        textDictionary[(int)TEXT_KEY.JD_STATUS_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2240);
        textDictionary[(int)TEXT_KEY.JD_STATUS_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2241);
        textDictionary[(int)TEXT_KEY.JD_STATUS_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2242);
        textDictionary[(int)TEXT_KEY.JD_STATUS_RESET_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2243);
        textDictionary[(int)TEXT_KEY.JD_STATUS_RESET_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2244);
        textDictionary[(int)TEXT_KEY.JD_REJOB_TITLE] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2245);
        textDictionary[(int)TEXT_KEY.JD_REJOB_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2246);
        textDictionary[(int)TEXT_KEY.JD_REJOB_CONF_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2247);
        textDictionary[(int)TEXT_KEY.JD_REJOB_CAUTION] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2248);
        textDictionary[(int)TEXT_KEY.REJOB_COMP_MSG] = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2249);
    }

    /// <summary>
    /// 起動処理(実行フェーズ)
    /// </summary>
    IEnumerator Start()
    {
        //NPCマスタになければスキップ
        if (this.npcElement == null)
        {
            // With no NPC data nothing is fetched. AllClose still runs CloseTask, which, with
            // isSuccessJobChange false, only restores the main UI and destroys the manager.
            AllClose();
            yield break;
        }

        //接続中ダイアログ
        CommonUtilBase.CreateConnectDialog();

        //キャラクターステータス情報
        yield return GetCharStat();

        //転職情報
        yield return GetJobStrageInfo();

        //ダイアログ削除
        CommonUtilBase.DeleteConnectDialog();

        // Init runs only after both requests have finished and the connecting dialog is gone,
        // because CreateWindow depends on jobNo, jobLv, jobExp and jobStrageList.
        yield return Init();

    }

    /// <summary>
    /// Bonus skill learning is always awaited before the job window is built, so any learned-skill
    /// dialog is closed first.
    /// </summary>
    IEnumerator Init()
    {
        // 転職マスタを覚醒にしている場合はスキルを取得する
        yield return LearningBonusSkill();

        yield return CreateWindow();
    }

    /// <summary>
    /// Asks the server to grant bonus skills. Only an OK result shows a scroll dialog listing the
    /// learned skill names, one per line; numbers missing from skillItemData are skipped.
    /// </summary>
    IEnumerator LearningBonusSkill()
    {
        ReinCarnationLearningBonusSkillResponsePacket response = null;

        // 覚醒スキルを取得する
        yield return CommonApi.ReincarnationBonusSkillLearningStart((obj) =>
        {
            response = obj;
        });

        // 覚醒スキルを習得した場合はダイアログを出す
        if (response.result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            string learningStr = string.Empty;
            for (int loop = 0; loop < response.learningSkillItemNoS.Length; ++loop)
            {
                SkillItemElement element = GlobalResources.instance.skillItemData.find(response.learningSkillItemNoS[loop]);
                if (null != element)
                {
                    learningStr += string.Format("{0}\n", element.japanese_name);
                }
            }

            // The title and the leading text come from the string table, with the learned names
            // appended after that text.
            OkWindowExec okw = OkWindowExec.CreateLabelScrollMenu(
                              (ret) =>
                              {
                              },
                              StringTable.GetStringTable(StringTable.TableData.TEXT_146),
                              StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_3241) + learningStr);

            // Waits until the dialog object is destroyed; the empty callback means closing is the
            // only action.
            yield return new WaitWhile(() => (okw));
        }
    }

    /// <summary>
    /// Picks the branch from the fetched job: NOVICE_NO first, then the rank of the job's features
    /// entry (1 or 2). Example with the fallback limits 30 and 50: a rank-1 job at level 25 gets
    /// the re-change menu, at 55 the second-job flow, and at 40 only the TEXT_NONLV line.
    /// </summary>
    IEnumerator CreateWindow()
    {
        FeaturesElement jobInfo = GlobalResources.instance.featuresData.FindByJobID(jobNo);

        if (this.jobNo == NOVICE_NO)
        {
            //転職NPCメッセージ表示
            yield return JobChangeMessage();

            //初級者最低Lv条件
            if (firstJobChangeMinLv <= jobLv)
            {
                // The change window owns the rest of this flow; its callback records the result
                // and closes everything, so no AllClose follows in this branch.
                JobChangeMode comp = JobChangeMode.Create();
                comp.Init(
                    (res, isEquipStrip) =>
                    {
                        isSuccessJobChange = res;
                        isEquipStripped = isEquipStrip;
                        AllClose();
                    },
                    JobChangeMode.Mode.FirstChange,
                    jobNo);
            }
            else
            {
                // Example: with the fallback minimum of 5, a novice at level 4 sees only the NPC
                // message before the window closes.
                AllClose();
            }
        }
        else if (jobInfo.jobRank == 1) //1次転職
        {
            //転職可能Lv
            if (jobLv <= reChangeJobMaxLv)
            {
                //メニューへメッセージ表示
                global::UGUI.PagedMessageWindow msg = global::UGUI.PagedMessageWindow.Create(null, 0);
                msg.SetMessageInfo(
                    textDictionary[(int)TEXT_KEY.JC_SKILL_RESET_MSG],
                    npcElement.name);
                // Waits for the message window to be destroyed before opening the menu, then waits
                // again until the menu's GameObject goes inactive.
                yield return new WaitWhile(() => (msg));

                //転職ウインドウ表示
                CreateJobMenuWindow();

                //終了待ち
                yield return new WaitWhile(() => (jobMenuWindow.gameObject.activeSelf));
            }
            //限界突破
            //どのジョブでもスキルは取得できるので、条件はメニューが解放済みかどうか
            else if (canSecondJobChangeLevel <= jobLv)
            {
                //アンロック状態
                if (isUnlock(jobInfo.id))
                {
                    //アンロック済
                    yield return StartCoroutine(this.PagedMassageExec(TEXT_UNLOCKUI));
                    //二次転職ウインドウ表示
                    CreateSecondJobChangeWindow();
                    // Returns without AllClose because the second-change window's callback closes
                    // everything when it finishes.
                    yield break;
                }
                else
                {
                    //アンロックしていない
                    yield return StartCoroutine(this.PagedMassageExec(TEXT_LOCKUI));
                    //JEXP条件
                    if (jobExp < needSecondJobChangeExp)
                    {
                        // Example with the fallback requirement of 100000: a player with 90000 job
                        // experience sees TEXT_NONJEXP, and one with 100000 or more goes to the
                        // release confirmation.
                        yield return StartCoroutine(this.PagedMassageExec(TEXT_NONJEXP));
                    }
                    else
                    {
                        yield return StartCoroutine(CheckSecondJobRelease(needSecondJobChangeExp));
                    }
                }
            }
            else //Lv条件
            {
                yield return StartCoroutine(this.PagedMassageExec(TEXT_NONLV));
            }
            // Every rank-1 path reaches this except the unlocked case, including after the job
            // menu goes inactive and after a release is cancelled or finished.
            AllClose();
        }
        else if (jobInfo.jobRank == 2) //2次転職追加分
        {
            //2次転職ウインドウ表示
            yield return CommonUtilBase.StartCoroutine(this.PagedMassageExec(TEXT_UNLOCKUI));
            // Unlike rank 1, no level or unlock check is made here, and the message coroutine is
            // started through CommonUtilBase rather than this component.
            CreateSecondJobChangeWindow();
        }
    }

    /// <summary>
    /// Asks the player to confirm the release, then calls the server with the current jobNo.
    /// Success shows a result window and an effect; any other result shows a generic OK window
    /// built from a prefab path. Cancelling returns at once. In every case the caller closes the
    /// manager afterward.
    /// </summary>
    IEnumerator CheckSecondJobRelease(int needJEXP)
    {
        bool isFlag = false;
        YesNoWindowWithFrame ynw = YesNoWindowWithFrame.Create(
                                        (arg1) =>
                                        {
                                            isFlag = arg1;
                                        });
        ynw.SetModal();
        // The third label reads required/current, e.g. "100000/120000 JEXP".
        ynw.SetMsgLabel(StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_3223),
                        StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_3224),
                        string.Format("{0}/{1} JEXP", needJEXP, jobExp),
                        string.Empty);
        ynw.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.TEXT_012),
                           StringTable.GetStringTable(StringTable.TableData.TEXT_013));

        // Waiting on the window itself ends when the window is destroyed, after which isFlag holds
        // the player's choice.
        yield return new WaitWhile(() => ynw);
        if (!isFlag)
        {
            yield break;
        }

        //獲得jobNo
        ServerApiResult res = ServerApiResult.GAMEAPIRESULT_FAIL;
        // res starts as FAIL, so if the callback never sets it the failure branch runs.
        yield return CommonApi.LiberationJobStart((arg1) =>
                                                  {
                                                      res = arg1;
                                                  }, jobNo);
        if (res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            OKWindowWithFrame okw = OKWindowWithFrame.Create(false);
            okw.SetModal();
            okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_3223),
                        StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_3226),
                        StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_3227));

            //EffectManager
            EffectManager.inst.StartJob1Effect();

            yield return new WaitWhile(() => okw);
        }
        else
        {
            // Only the raw GameObject is held here, so completion is detected through activeSelf,
            // and the object is removed with DestroyImmediate afterward.
            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow okw = okWindow.AddComponent<OKWindow>();
            okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.TEXT_011));
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2503), StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2503));
            okw.SetModal();
            //終了待ち
            yield return new WaitWhile(() => (okWindow.activeSelf));
            UnityEngine.Object.DestroyImmediate(okWindow);
        }
    }


    #region Method

    /// <summary>
    /// 表示切り替え(2次転職)
    /// </summary>
    public void ChangeSecondJobChange()
    {
        // Public switch back from the unlock or skill-list view to the second-change window; the
        // existing views are destroyed first so only one view is shown.
        if (unlockWindow)
        {
            NGUITools.Destroy(unlockWindow.gameObject);
        }
        if (skillListWindow)
        {
            NGUITools.Destroy(skillListWindow.gameObject);
        }
        CreateSecondJobChangeWindow();
    }

    /// <summary>
    /// 表示切り替え（アンロック画面）
    /// </summary>
    public void ChangeUnlock(FeaturesElement element)
    {
        // The opposite switch: drops the second-change window and shows the unlock menu for the
        // given features entry.
        if (secondJobChangeWindow)
        {
            NGUITools.Destroy(secondJobChangeWindow.gameObject);
        }

        this.CreateUnlockMenuWindow(element);
    }

    //転職ウインドウ
    void CreateJobMenuWindow()
    {
        // The created UI must carry a JobMenuWindow component, since CreateWindow waits on its
        // GameObject becoming inactive.
        jobMenuWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, JOBMENU_UI_PATH).GetComponent<JobMenuWindow>();
    }

    //二次転職
    void CreateSecondJobChangeWindow()
    {
        // Uses the same callback shape as the first-change window in CreateWindow, but in
        // Mode.Second; the reference is kept so ChangeUnlock and CloseTask can destroy it.
        secondJobChangeWindow = JobChangeMode.Create();
        secondJobChangeWindow.Init(
                (res, isEquipStrip) =>
                {
                    isSuccessJobChange = res;
                    isEquipStripped = isEquipStrip;
                    AllClose();
                },
                JobChangeMode.Mode.Second,
                jobNo);
    }

    //アンロック
    void CreateUnlockMenuWindow(FeaturesElement element)
    {
        unlockWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UNLOCKMENU_UI_PATH).GetComponent<SecondJobChangeUnlockMenu>();
        // The window's Init coroutine runs on this manager, so it stops when the manager object is
        // destroyed.
        StartCoroutine(unlockWindow.Init(element));
    }

    //スキル一覧
    void CreateSkillListWindow()
    {
        skillListWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SKILLLISTMENU_UI_PATH).GetComponent<SecondJobChangeSkillListMenu>();
    }

    /// <summary>
    /// 全画面の終了処理
    /// </summary>
    public void AllClose()
    {
        // Starts CloseTask on this component, so callers such as window callbacks return at once
        // while closing continues over later frames.
        StartCoroutine(CloseTask());
    }

    /// <summary>
    /// The result message is awaited before any window is destroyed, and the manager is destroyed
    /// last, which also ends its coroutines.
    /// </summary>
    IEnumerator CloseTask()
    {
        if (isSuccessJobChange)
        {
            global::UGUI.PagedMessageWindow msg = global::UGUI.PagedMessageWindow.Create(null, 0);

            // jobNo still holds the job from before the change, so this branch means a novice has
            // just made a first change and gets the effect and sound; other jobs get only the
            // completion message.
            if (this.jobNo == NOVICE_NO)
            {
                msg.SetMessageInfo(string.Format(textDictionary[(int)TEXT_KEY.JC_CHANGE_MSG], jobName),
                                   npcElement.name);

                //EffectManager
                EffectManager.inst.StartJobChangeEffect();

                //SoundManager
                UISoundManager.PlaySound(UISoundManager.SoundType.JobChange);
            }
            else
            {
                msg.SetMessageInfo(string.Format(textDictionary[(int)TEXT_KEY.REJOB_COMP_MSG], jobName),
                                   npcElement.name);
            }

            yield return new WaitWhile(() => (msg));

            // Shown after the message closes, and only when the change window reported that
            // equipment was removed.
            if (isEquipStripped)
            {
                InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_2235), false);
            }
        }

        //転職ウインドウ
        if (jobMenuWindow)
        {
            NGUITools.Destroy(jobMenuWindow.gameObject);
        }

        if (unlockWindow)
        {
            NGUITools.Destroy(unlockWindow.gameObject);
        }
        if (skillListWindow)
        {
            NGUITools.Destroy(skillListWindow.gameObject);
        }
        if (secondJobChangeWindow)
        {
            NGUITools.Destroy(secondJobChangeWindow.gameObject);
        }

        // The main UI is left hidden while NetManager reports isAcShopReading.
        if (!NetManager.inst.isAcShopReading)
        {
            //UIManagerのプレイヤーステータスを操作可能に
            UIManager.MainUIVisible = true;
        }

        // Destroying the manager makes the static instance test false again, which lets Create
        // build a new one.
        NGUITools.Destroy(gameObject);
    }

    #endregion

    #region NetMethod

    //解放職情報の取得
    public IEnumerator GetJobStrageInfo()
    {
        // Cleared before the request so repeated calls do not duplicate entries; the list stays
        // empty if the callback never runs.
        jobStrageList.Clear();
        yield return CommonApi.GetJobStrageList(
                        (arg1) =>
                        {
                            foreach (JobStrageRespons.JobStrageInfo jobStrag in arg1)
                            {
                                jobStrageList.Add(jobStrag);
                            }
                        });
    }


    /// <summary>
    /// 転職メッセージ
    /// </summary>
    /// <returns></returns>
    IEnumerator JobChangeMessage()
    {
        //NPCメッセージ表示
        global::UGUI.PagedMessageWindow msg = global::UGUI.PagedMessageWindow.Create(null, 0);
        // Shows the NPC's first message and waits for it to close; CreateWindow calls this before
        // a novice's level check.
        msg.SetMessageInfo(
            npcElement.message1,
            npcElement.name);
        yield return new WaitWhile(() => (msg));
    }

    /// <summary>
    /// 現在のステータスを取得
    /// </summary>
    public IEnumerator GetCharStat()
    {
        // Fills jobNo, jobLv and jobExp from the server. jobLv takes the base level, which is the
        // value every level limit in CreateWindow is compared with.
        yield return CommonApi.GetCharaStatusStart((res) =>
        {
            jobNo = res.inJobNo;
            jobLv = res.inBaseLv;
            jobExp = res.inJobNowExp;
        });
    }

    /// <summary>
    /// Refreshes state after a change. It fetches equipment and inventory, applies the new job's
    /// default shortcuts and, if needed, swaps in a weapon that the shortcut skills can use. It
    /// then refetches equipment, rebuilds the avatar, checks shortcut skill learning and reloads
    /// skill boosts. The parameter hides the jobNo property.
    /// </summary>
    public IEnumerator JobChangeSuccessTask(int jobNo)
    {
        EquipListResponsePacket eqResPacket = null;
        yield return CommonUtil.GetEquipList((listResult) => { eqResPacket = listResult; });

        InventoryListResponsePacket inventoryListResPacket = null;
        yield return CommonApi.GetInventoryItemListStart((listResult) => { inventoryListResPacket = listResult; });

        // The job number is cast to byte for the lookup, so only its low 8 bits are used. When no
        // default shortcuts exist, the shortcuts and the weapon are left as they are.
        var shortcutData = GlobalResources.instance.featuresDefaultShortcutData.Find((byte)jobNo);
        if (shortcutData != null && shortcutData.Length > 0)
        {
            ShortCutManager.m_inst.SetShortcutData(inventoryListResPacket.inBag, shortcutData);

            yield return EquipUseWeapon(shortcutData, eqResPacket, inventoryListResPacket);
        }

        //再取得するする 武器が変わる可能性があるので
        yield return CommonUtil.GetEquipList((listResult) => { eqResPacket = listResult; });

        //アバター情報も更新する
        yield return AvatarUtil.SetAvatarTask(PlayerController.inst, eqResPacket, inventoryListResPacket.inBag);

        yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();

        //スキルブーストのリストを取得
        yield return PlayerController.inst.LoadSkillBoostList();

    }

    /// <summary>
    /// 左手パーツと比較して変更するかどうか
    /// </summary>
    /// <returns></returns>
    IEnumerator EquipUseWeapon(IShortcutElement[] shortcutData, EquipListResponsePacket eqResPacket, InventoryListResponsePacket inventoryListResPacket)
    {
        // Does nothing when no shortcut skill can be resolved, or when at least one skill is
        // usable with the current right, left and dual weapon types.
        if (shortcutData == null)
        {
            yield break;
        }

        //今の装備情報で使えない武器だったときのチェックをする
        byte nowTypeRight = PlayerController.inst.equip_weapon_category;
        byte nowTypeLeft = PlayerController.inst.left_weapon_type;
        byte nowDualType = PlayerController.inst.dual_weapon_type;

        var skillItems = GetShortcutSkills(shortcutData);
        if (skillItems.Length == 0 || this.CheckSkillCanUse(skillItems, nowTypeRight, nowTypeLeft, nowDualType))
        {
            yield break;
        }

        // 装備解除
        long leftItem = eqResPacket.inEquipItemList[(int)EquipListResponsePacket.EquipParts.LEFT];
        {
            // A zero item number means the left slot is empty, so no take-off request is sent; a
            // failed take-off stops here without equipping anything.
            if (leftItem != 0L)
            {
                EquipTakeOffResponsePacket equipTakeOffResPacket = null;
                yield return NetManager.inst.ExchangePacket<EquipTakeOffResponsePacket>(
                    (dst) => { equipTakeOffResPacket = dst; },
                    new EquipTakeOffRequestPacket(leftItem));

                if (equipTakeOffResPacket.inResult != (int)ServerApiResult.GAMEAPIRESULT_OK)
                {
                    yield break;
                }

                // 装備インベントリを再取得
                yield return CommonUtil.GetEquipList((obj) => { eqResPacket = obj; });
            }
        }

        // With the left item removed, the weapon search treats the left and dual types as 0.
        nowTypeLeft = 0;
        nowDualType = 0;

        // Picks the first weapon in bag order that lets any shortcut skill be used; if none is
        // found, equipment is left unchanged.
        InventoryListResponsePacket.Bag? equipItem = this.GetUseableWeaponFromBag(inventoryListResPacket.inBag, skillItems, nowTypeLeft, nowDualType);
        if (equipItem == null)
        {
            yield break;
        }

        // The chosen item goes into the main weapon slot, and the result callback is ignored.
        yield return CommonUtil.ItemEquip((ret) => { }, equipItem.Value, inventoryListResPacket.inBag, EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN, eqResPacket);
    }

    /// <summary>
    /// Returns the first bag entry that is a known weapon whose sub-kind, used as the right-hand
    /// type, passes CheckSkillCanUse; returns null when none does or the bag is empty.
    /// </summary>
    InventoryListResponsePacket.Bag? GetUseableWeaponFromBag(InventoryListResponsePacket.Bag[] bags, SkillItemElement[] targetSkills, byte leftType, byte dualType)
    {
        for (int i = 0; i < bags.Length; i++)
        {
            var itemElement = GlobalResources.instance.itemData.find(bags[i].itemNo);
            if (itemElement == null)
            {
                continue;
            }

            if (!itemElement.isWeapon)
            {
                continue;
            }

            if (!this.CheckSkillCanUse(targetSkills, itemElement.itemsubKind, leftType, dualType))
            {
                continue;
            }

            return bags[i];
        }

        return null;
    }

    /// <summary>
    /// Keeps only shortcut entries of kind Skill that exist in skillItemData, in their original
    /// order; returns an empty array if none qualify.
    /// </summary>
    SkillItemElement[] GetShortcutSkills(IShortcutElement[] elements)
    {
        List<SkillItemElement> skills = new List<SkillItemElement>();
        for (int i = 0; i < elements.Length; i++)
        {
            var element = elements[i];
            if (element.kind != (byte)ShortcutKind.Skill)
            {
                continue;
            }

            var skillElement = GlobalResources.instance.skillItemData.find(element.id);
            if (skillElement == null)
            {
                continue;
            }

            skills.Add(skillElement);
        }
        return skills.ToArray();
    }

    /// <summary>
    /// Returns true as soon as any skill accepts the weapon combination, and false for an empty
    /// array. IsUsedSkill takes the types in the order right, dual, left, which differs from this
    /// method's parameter order.
    /// </summary>
    bool CheckSkillCanUse(SkillItemElement[] targetSkills, byte rightType, byte leftType, byte dualType)
    {
        for (int i = 0; i < targetSkills.Length; i++)
        {
            if (targetSkills[i].IsUsedSkill(rightType, dualType, leftType))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// アンロックチェック
    /// </summary>
    /// <param name="jobID"></param>
    /// <returns></returns>
    public bool isUnlock(int jobID)
    {
        // True when any freed-job entry has this job number; false when the list is empty, as it
        // is before GetJobStrageInfo has filled it.
        foreach (JobStrageRespons.JobStrageInfo jobStrag in this.jobStrageList)
        {
            if (jobStrag.job_no == jobID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// マスター済かチェック
    /// </summary>
    /// <param name="jobID"></param>
    /// <returns></returns>
    bool isMaster(int jobID)
    {
        // Needs one entry that both matches the job and has is_skill_complete set.
        foreach (JobStrageRespons.JobStrageInfo jobStrag in jobStrageList)
        {
            //職、解放されてて、マスタ情報あり
            if (jobID == jobStrag.job_no && jobStrag.is_skill_complete)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true only once per player and job on this device. When the current job is mastered,
    /// its entry has master_skillitem_no 0 and no read flag exists, the flag is written and true is
    /// returned; later calls return false.
    /// </summary>
    bool isMasterRegistMsg()
    {
        FeaturesElement jobInfo = GlobalResources.instance.featuresData.FindByJobID(jobNo);

        if (isMaster(jobInfo.id))
        {
            if (jobStrageList.Find(inf => inf.job_no == jobNo).master_skillitem_no == 0
                && !IsMasterRegistMsgRead(jobInfo.id))
            {
                MarkMasterRegistMsgAsRead(jobInfo.id);
                return true;
            }
        }
        return false;
    }

    void MarkMasterRegistMsgAsRead(int jobId)
    {
        // The stored value is never read back; IsMasterRegistMsgRead only checks that the key
        // exists.
        PlayerPrefs.SetInt(GetMasterRegistMsgReadKey(jobId), 1);
    }

    bool IsMasterRegistMsgRead(int jobId)
    {
        return PlayerPrefs.HasKey(GetMasterRegistMsgReadKey(jobId));
    }

    /// <summary>
    /// The player number prefix keeps flags separate for each player number, and the invariant
    /// culture formats the numbers the same in every locale. Example: player 123 and job 7 give
    /// "123IsMasterRegistMsgRead_job7".
    /// </summary>
    string GetMasterRegistMsgReadKey(int jobId)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0}IsMasterRegistMsgRead_job{1}",
            NetManager.inst.mainPlayer.playerNo, jobId);
    }

    /// <summary>
    /// Shows the NPC's second message, waits for it to close and then closes the whole window.
    /// </summary>
    IEnumerator MessageTask()
    {
        //NPCメッセージ表示
        global::UGUI.PagedMessageWindow msg = global::UGUI.PagedMessageWindow.Create(null, 0);
        msg.SetMessageInfo(
            npcElement.message2,
            npcElement.name);
        yield return new WaitWhile(() => (msg));
        AllClose();
    }
    #endregion

    #region Others

    /// <summary>
    /// Looks up the NPC line by NPC number and text ID, shows it under the NPC name and finishes
    /// once the message window is destroyed.
    /// </summary>
    private IEnumerator PagedMassageExec(byte textID)
    {
        //NPCテキスト表示
        global::UGUI.PagedMessageWindow msg = global::UGUI.PagedMessageWindow.Create(null, 0);
        msg.SetMessageInfo(GlobalResources.instance.npcTextData.GetText(npcElement.npcNo, textID), npcElement.name);
        yield return new WaitWhile(() => (msg));
        yield break;
    }
    #endregion
}
