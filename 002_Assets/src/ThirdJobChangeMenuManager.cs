/*
 * Runs the third job change visit to an NPC and the menus that follow it. Awake hides the main UI,
 * marks gameplay invalid and registers the instance. Start fetches the per-job records and the
 * character status, then picks an NPC message by the current job's rank and either closes or
 * starts Init. Init loads the learning skill list, the equipment and the usable items, builds the
 * list of reachable third jobs, may show two result dialogs, and then creates three windows, of
 * which only one is active at a time. The child menus reach this object through Inst and switch
 * windows with the Change methods, and Close undoes Awake's settings and destroys everything.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ThirdJobChangeMenuManager : MonoBehaviour
{
	#region 定数、定義

	/// <summary>
	/// Text IDs passed to PagedMassageExec, which looks up the actual text for the current NPC by
	/// this ID and m_NPCNo.
	/// </summary>
	private const byte TEXT_NONLV = 1;	// Lv未到達
	private const byte TEXT_LOCKUI = 2;	// ロック解除前
	private const byte TEXT_NONJEXP = 3;	// JEXP不足
	private const byte TEXT_UNLOCKUI = 4;	// ロック解除後 または 転職履歴あり

	/// <summary>
	/// Compared with FeaturesElement.jobRank; Start treats any rank at or above THIRD_JOB_RANK as a
	/// third job, while IsMasterRegistMsg needs exactly THIRD_JOB_RANK.
	/// </summary>
	private const int NOVIS_JOB_RANK = 0;
	private const int FIRST_JOB_RANK = 1;
	private const int SECOND_JOB_RANK = 2;
	private const int THIRD_JOB_RANK = 3;

	#endregion

	#region プロパティ

	/// <summary>
	/// Set in Awake and cleared in Close, so Inst is null before this object wakes and after it
	/// closes.
	/// </summary>
	private static ThirdJobChangeMenuManager inst;

	public static ThirdJobChangeMenuManager Inst
	{
		get
		{
			return inst;
		}
	}

	/// <summary>
	/// Filled by GetMyItem with unlocked garage items plus unlocked inventory items that are not
	/// equipped.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> ItemList
	{
		get
		{
			return m_MyItemList;
		}
	}

	/// <summary>
	/// CreateChangeJobList clears and refills whichever list is currently assigned here.
	/// </summary>
	public List<FeaturesElement> DispJobInfoList
	{
		get
		{
			return m_DispJobInfo;
		}

		set
		{
			m_DispJobInfo = value;
		}
	}

	public List<int> LearningSkillList
	{
		get
		{
			return m_LearningSkillList;
		}
	}

	public List<JobStrageRespons.JobStrageInfo> JobStrageList
	{
		get
		{
			return m_JobStrageInfo;
		}
	}

	public int NowJobNo
	{
		get
		{
			return m_NowJobNo;
		}
	}

	public int NowJobEXP
	{
		get
		{
			return m_NowJobEXP;
		}
	}

	/// <summary>
	/// Write-only; Start's messages read m_NPCNo and npcName, so a value assigned after they run
	/// does not reach them.
	/// </summary>
	public int NPCNo
	{
		set
		{
			m_NPCNo = value;

			// NPC名取得
			npcName = GlobalResources.instance.npcData.find(m_NPCNo).name;
		}
	}

	public int NowLevel
	{
		get
		{
			return m_NowLevel;
		}
	}

	#endregion

	#region 変数　 private

	/// <summary>
	/// Whichever of the three windows is active; every Change method hides it before showing the
	/// next one.
	/// </summary>
	private GameObject m_NowWindow;
	private ThirdJobChangeMenu m_MainMenu;
	private ThirdJobChangeUnlockMenu m_UnlockMenu;
	private ThirdJobChangeSkillListMenu m_SkillListMenu;

	private List<int> m_LearningSkillList;
	private List<FeaturesElement> m_DispJobInfo;
	private List<InventoryListResponsePacket.Bag> m_MyItemList;
	private List<JobStrageRespons.JobStrageInfo> m_JobStrageInfo;

	/// <summary>
	/// Copied from the status response in GetCharcterStatus and stay zero until that request
	/// completes.
	/// </summary>
	private int m_NowJobEXP;
	private int m_NowJobNo;
	/// <summary>
	/// Set by GetEquipInfo and read by CheckEquipItem, so equipment has to be fetched before
	/// GetMyItem runs.
	/// </summary>
	private EquipListResponsePacket m_EquipItem;
	private int m_NowLevel; // レベル

	/// <summary>NPCNo</summary>
	private int m_NPCNo;
	/// <summary>クリックしたNPCの名前</summary>
	private string npcName;
	/// <summary>3次職ロック解除Key</summary>
	private string unlockKey;
	#endregion

	#region 生成、破棄

	public static ThirdJobChangeMenuManager Create()
	{
		GameObject obj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeMenuManager", true);
		return obj.GetComponent<ThirdJobChangeMenuManager>();
	}

	private void Awake()
	{
		UIManager.MainUIVisible = false;
		SceneManager.invalidGamePlay = true;

		inst = this;
		m_JobStrageInfo = new List<JobStrageRespons.JobStrageInfo>();
		m_DispJobInfo = new List<FeaturesElement>();
		m_MyItemList = new List<InventoryListResponsePacket.Bag>();
		m_LearningSkillList = new List<int>();

		// Per-player key, e.g. player 42 gives "ThirdJobUIUnlock42"; only its presence is tested,
		// not its value.
		this.unlockKey = string.Format("{0}{1}", "ThirdJobUIUnlock", PlayerController.inst.fieldPlayer.playerNo.ToString());
	}

	/// <summary>
	/// Job records are fetched before the status and the status before the rank lookup, because the
	/// lookup needs m_NowJobNo; int.Parse throws if the level constant's first value is not a
	/// number.
	/// </summary>
	private IEnumerator Start()
	{
		int limitLv = int.Parse(GlobalResources.instance.constData.Find(GameConstants.THIRD_JOBCHANGE_LEVEL).value[0]);

		yield return GetJobStrageInfo();
		yield return GetCharcterStatus();

		// 現在の職業情報
		FeaturesElement ele = GlobalResources.instance.featuresData.FindByJobID(m_NowJobNo);

		// Unknown job number: the manager closes without showing any message.
		if (ele == null)
		{
			this.Close();
			yield break;
		}

		// ノービス
		if (ele.jobRank == NOVIS_JOB_RANK)
		{
			// A novice gets the level-not-reached text and then falls through to Close.
			yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_NONLV));
		}
		// 1次職/2次職
		else if (ele.jobRank == FIRST_JOB_RANK || ele.jobRank == SECOND_JOB_RANK)
		{
			// レベルチェック
			if (limitLv <= m_NowLevel)
			{
				// ロック解除されているか
				bool isLock = true;

				// Reached only when the base level is at least the limit, e.g. limit 100 with
				// level 100 passes.
				if (PlayerPrefs.HasKey(this.unlockKey))
				{
					isLock = false;
				}

				// The unlocked text is shown whether or not this is the first visit; the release
				// dialog follows only on the first.
				yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));

				// 3次職解放
				if (isLock)
				{
					// CheckThirdJobRelease stores unlockKey, so later visits skip this step.
					yield return CommonUtilBase.StartCoroutine(CheckThirdJobRelease());
				}

				// UI実行
				StartCoroutine(Init());

				// Init runs as a separate coroutine, and Start ends here so the Close at the end
				// is not reached.
				yield break;
			}
			else
			{
				// レベル未到達
				yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_NONLV));
			}
		}
		// 3次
		else if (ele.jobRank >= THIRD_JOB_RANK)
		{
			// Third rank and above skip both the level check and the unlock check.
			yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));

			// UI実行
			StartCoroutine(Init());

			yield break;
		}

		// 失敗
		this.Close();

		yield break;
	}

	private IEnumerator Init()
	{
		// The connect dialog covers all three requests; GetEquipInfo has to come before GetMyItem
		// because GetMyItem filters out equipped items.
		CommonUtilBase.CreateConnectDialog();

		// 要求リスト情報取得
		yield return GetLearnSkillList();
		// 装備情報を取得
		yield return GetEquipInfo();
		// アイテム情報取得
		yield return GetMyItem();

		CommonUtilBase.DeleteConnectDialog();

		this.CreateChangeJobList();

		// IsMasterRegistMsg marks the notice as read when it returns true, so it appears once per
		// player and job.
		if (IsMasterRegistMsg())
		{
			OKWindowWithFrame okw3 = OKWindowWithFrame.Create(false);
			okw3.SetModal();
			okw3.SetMsg(StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_REGIST_TITLE), StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_REGIST_MSG), StringTable.GetStringTable(StringTable.TableData.THIRDJOB_MASTER_REGIST_BUTTON));

			EffectManager.inst.StartJob3Effect();

			// okw3が閉じられるまでロックする
			while (okw3)
			{
				// A destroyed Unity object compares false, so the loop ends when the player closes
				// the dialog.
				yield return null;
			}
		}

		// 俺覚醒要求UI判定
		yield return LearningBonusSkill();

		// The windows are created only after every dialog above has been dismissed.
		CreateWindow();
	}

	//メニューの作成
	private void CreateWindow()
	{
		// All three windows sit at the origin; only the main menu stays active, and the others
		// wait for the Change methods.
		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);

		//通常 Menu
		m_MainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeMenu").GetComponent<ThirdJobChangeMenu>();
		m_MainMenu.Init();
		m_NowWindow = m_MainMenu.gameObject;
		m_MainMenu.gameObject.transform.localPosition = pos;

		// 解除メニュー
		m_UnlockMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeUnlockMenu").GetComponent<ThirdJobChangeUnlockMenu>();
		m_UnlockMenu.gameObject.SetActive(false);
		m_UnlockMenu.transform.localPosition = pos;

		// スキル一覧メニュー
		m_SkillListMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeSkillListMenu").GetComponent<ThirdJobChangeSkillListMenu>();
		m_SkillListMenu.gameObject.SetActive(false);
		m_SkillListMenu.transform.localPosition = pos;
	}

	// 終了
	public void Close()
	{
		// Clearing inst first makes Inst return null to any child menu from this point on.
		inst = null;

		// Each window is destroyed only if it exists, so Close also works on Start's early exits
		// before CreateWindow.
		if (m_MainMenu != null)
		{
			Destroy(m_MainMenu.gameObject);
		}

		if (m_SkillListMenu != null)
		{
			Destroy(m_SkillListMenu.gameObject);
		}

		if (m_UnlockMenu != null)
		{
			Destroy(m_UnlockMenu.gameObject);
		}

		UIManager.MainUIVisible = true;
		SceneManager.invalidGamePlay = false;
		Destroy(this.gameObject);
	}

	#endregion

	#region その他関数

	/// <summary>
	/// キャラ情報を取得
	/// </summary>
	public IEnumerator GetCharcterStatus()
	{
		// The callback copies job EXP, job number and base level from the response into the
		// fields.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(res =>
		{
			m_NowJobEXP = res.inJobNowExp;
			m_NowJobNo = res.inJobNo;
			m_NowLevel = res.inBaseLv;
		}, new ChrStatRequestPacket());

		yield break;
	}

	/// <summary>
	/// 装備情報を取得
	/// </summary>
	public IEnumerator GetEquipInfo()
	{
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(obj =>
		{
			m_EquipItem = obj;
		}, new EquipListRequestPacket());
	}

	/// <summary>
	/// 職別経験値情報取得
	/// </summary>
	public IEnumerator GetJobStrageInfo()
	{
		// Cleared first so that a repeated call, such as the refresh after a master skill is
		// registered, replaces the records instead of appending to them.
		m_JobStrageInfo.Clear();

		yield return CommonApi.GetJobStrageList(
			(JobStrageRespons.JobStrageInfo[] arg1) =>
			{
				foreach (var item in arg1)
				{
					m_JobStrageInfo.Add(item);
				}
			});
	}

	// 次職情報更新
	public void CreateChangeJobList()
	{
		m_DispJobInfo.Clear();
		// Lists the third jobs that GetThirdJobElements returns for the current job.
		m_DispJobInfo.AddRange(GlobalResources.instance.featuresData.GetThirdJobElements(m_NowJobNo));
	}

	// 現在要求中リスト取得
	private IEnumerator GetLearnSkillList()
	{
		// Cleared before the request so that a repeated Init does not duplicate entries.
		m_LearningSkillList.Clear();

		yield return CommonApi.LerningSkillLoadListStart(
			(arg1) =>
			{
				foreach (var item in arg1)
				{
					m_LearningSkillList.Add(item);
				}
			}, true);
	}

	/// <summary>
	/// アイテム情報を取得
	/// </summary>
	public IEnumerator GetMyItem()
	{
		// Merges two sources: garage items are skipped only if locked, inventory items if locked
		// or equipped; the callback's second argument is ignored.
		m_MyItemList.Clear();

		yield return CommonApi.ListupGarageStart(
			(arg1, arg2) =>
			{
				foreach (var lst in arg1)
				{
					if (!lst.locked)
						m_MyItemList.Add(lst);
				}
			});

		yield return CommonApi.GetInventoryItemListStart(
			(arg1) =>
			{
				foreach (var inv in arg1.inBag)
				{
					if (!CheckEquipItem(inv.itemUniqueNo) && (!inv.locked))
						m_MyItemList.Add(inv);
				}
			});
	}

	/// <summary>
	/// アイテムが装備中か判定
	/// </summary>
	/// <returns></returns>
	private bool CheckEquipItem(long itemUID)
	{
		// Matches the unique item number against the equipped list fetched by GetEquipInfo;
		// m_EquipItem is null until that call completes.
		foreach (long id in m_EquipItem.inEquipItemList)
		{
			if (itemUID == id)
			{
				return true;
			}
		}

		foreach (long id in m_EquipItem.inEquipItemList)
		{
			if (itemUID == id)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Shows this NPC's text for textID under npcName, then waits until the window is destroyed, so
	/// a caller that yields on it resumes once the player dismisses it.
	/// </summary>
	private IEnumerator PagedMassageExec(byte textID)
	{
		// メッセージ
		UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create(null, 0f);
		msg.SetMessageInfo(GlobalResources.instance.npcTextData.GetText(m_NPCNo, textID), npcName);

		while (msg)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 3次職スロットを開放する
	/// </summary>
	/// <returns></returns>
	private IEnumerator CheckThirdJobRelease()
	{
		// The key is written before the dialog opens, so Start's HasKey check sees the unlock on
		// the next visit.
		PlayerPrefs.SetInt(this.unlockKey, 1);

		// メッセージ
		OKWindowWithFrame okw3 = OKWindowWithFrame.Create(false);
		okw3.SetModal();
		okw3.SetMsg(StringTable.GetStringTable(StringTable.TableData.THIRDJOB_RELEASE_TITLE), StringTable.GetStringTable(StringTable.TableData.THIRDJOB_RELEASE_MSG), StringTable.GetStringTable(StringTable.TableData.THIRDJOB_RELEASE_BUTTON));

		EffectManager.inst.StartJob1Effect();

		// okw3が閉じられるまでロックする
		while (okw3)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Re-running Init on the main menu each time it is shown lets it pick up data refreshed while
	/// another window was active.
	/// </summary>
	public void ChangeMainMenu()
	{
		m_NowWindow.SetActive(false);
		m_MainMenu.gameObject.SetActive(true);
		m_MainMenu.Init();
		m_NowWindow = m_MainMenu.gameObject;
	}

	public void ChangeUnlockMenu(FeaturesElement info)
	{
		m_NowWindow.SetActive(false);
		m_UnlockMenu.gameObject.SetActive(true);
		m_UnlockMenu.Init(info);
		m_NowWindow = m_UnlockMenu.gameObject;
	}

	/// <summary>
	/// The skill list menu receives the main-menu bar it was opened from and reads the job from it.
	/// </summary>
	public void ChangeSkillListMenu(ThirdJobChangeMenuBar bar)
	{
		m_NowWindow.SetActive(false);
		m_SkillListMenu.gameObject.SetActive(true);
		m_SkillListMenu.Init(bar);
		m_NowWindow = m_SkillListMenu.gameObject;
	}

	/// <summary>
	/// マスター済みか判定
	/// </summary>
	public bool IsMaster(int jobID)
	{
		// Returns false when no record exists for the job, e.g. before GetJobStrageInfo has run.
		foreach (JobStrageRespons.JobStrageInfo info in m_JobStrageInfo)
		{
			if (jobID == info.job_no && info.is_skill_complete)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// マスターメッセージ判定
	/// </summary>
	private bool IsMasterRegistMsg()
	{
		FeaturesElement element = GlobalResources.instance.featuresData.FindByJobID(m_NowJobNo);

		// The notice applies only to a mastered job of exactly the third rank.
		if (element.jobRank == THIRD_JOB_RANK && IsMaster(element.id))
		{
			JobStrageRespons.JobStrageInfo info = m_JobStrageInfo.Find((JobStrageRespons.JobStrageInfo inf) => { return inf.job_no == m_NowJobNo; });

			// Shown only while no master skill item is registered for the current job
			// (master_skillitem_no is 0) and the notice has not been read.
			if (info.master_skillitem_no == 0 && !IsMasterRegistMsgRead(element.id))
			{
				MarkMasterRegistMsgAsRead(element.id);
				return true;
			}
		}

		return false;
	}

	private static string GetMasterRegistMsgReadKey(int jobId)
	{
		// E.g. player 42 and job 7 give "42IsMasterRegistMsgRead_job7"; InvariantCulture keeps the
		// number formatting the same in every locale.
		return string.Format(CultureInfo.InvariantCulture, "{0}IsMasterRegistMsgRead_job{1}", NetManager.inst.mainPlayer.playerNo, jobId);
	}

	private static bool IsMasterRegistMsgRead(int jobId)
	{
		return PlayerPrefs.HasKey(GetMasterRegistMsgReadKey(jobId));
	}

	private static void MarkMasterRegistMsgAsRead(int jobId)
	{
		PlayerPrefs.SetInt(GetMasterRegistMsgReadKey(jobId), 1);
	}

	/// <summary>
	/// 俺覚醒習得判定
	/// </summary>
	/// <returns></returns>
	private IEnumerator LearningBonusSkill()
	{
		ReinCarnationLearningBonusSkillResponsePacket response = null;

		yield return CommonApi.ReincarnationBonusSkillLearningStart(
			(ReinCarnationLearningBonusSkillResponsePacket obj) =>
			{
				response = obj;
			});

		//結果が正常(0x10) 異常時はダイアログを作らない
		if (response.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			string learningStr = string.Empty;

			// Adds one line for each returned skill item number that skillItemData knows and skips
			// the unknown ones, e.g. two known skills give "A\nB\n" after the heading text.
			for (int i = 0; i < response.learningSkillItemNoS.Length; i++)
			{
				SkillItemElement sEle = GlobalResources.instance.skillItemData.find(response.learningSkillItemNoS[i]);

				if (sEle != null)
				{
					learningStr += string.Format("{0}\n", sEle.japanese_name);
				}
			}

			OkWindowExec okw = OkWindowExec.CreateLabelScrollMenu(
				(bool res) =>
				{
				}, StringTable.GetStringTable(StringTable.TableData.COMMON_LEARNING_TITLE), StringTable.GetStringTable(StringTable.TableData.THIRDJOB_BONUS_SKILL_LEARNED) + learningStr);

			// The close callback is empty, so dismissing the dialog only ends the wait.
			while (okw)
			{
				yield return null;
			}
		}

		yield break;
	}

	#endregion
}
