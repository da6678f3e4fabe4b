/*
 * Runs the status screen: on Awake the component registers itself as the static Inst, builds its
 * text table and starts a coroutine that loads bag contents and the pet list, finds the pet the
 * current character is riding, and then builds the main and status-up windows. The windows are
 * swapped by deactivating whichever object m_NowWindow points to and activating the next, so the
 * Change methods depend on CreateWindow having run first. The window components read shared state
 * back through the manager, such as the bag list, the riding pet and the text table. CloseAll
 * restores the main UI, destroys both windows and then destroys the manager itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusWindowManager : MonoBehaviour
{
	GameObject m_statusMainWindowObj;
	StatusMainWindow m_statusMainCom;
	GameObject m_StatusUpObj;
	StatusUpWindow m_StatusUpCom;
	/// <summary>
	/// Holds whichever window is currently active; each Change method hides it and then reassigns
	/// it, so it is null until CreateWindow runs.
	/// </summary>
	private GameObject m_NowWindow;

	public ChrStatResponsePacket m_StatusPacket;

	public enum TEXT_KEY : int
	{
		STATUS_PT = 0,
		STATUS_UP,
		CLOSE,
		INSPECTION,
		STATUS_TITLE,
		CANCEL,
		SIM_OK,
		SIM_TITLE,
		ST_UP_MSG,
		ST_UP_CHECK,
		RESULT_SUCCESS_TITLE,
		RESULT_SUCCESS_MSG,
		RESULT_FAIL_TITLE,
		RESULT_FAIL_MSG,
		OK,
		INSP_OPEN,
		INSP_CLOSE,
		INSP_RANK,
		INSP_RATE,
	}

	List<PetData> m_MyPetList;
	private PetGetStatusEffectResponse.Info? m_TakingPetEffect;
	/// <summary>
	/// Null when the current character is riding no pet; GetPetInfo resets it on every call before
	/// searching again.
	/// </summary>
	private PetData? m_TakingPetData;
	public bool IsTakePet
	{
		get { return m_TakingPetData.HasValue; }
	}

	public PetData? TakingPetData
	{
		get { return m_TakingPetData; }
	}

	/// <summary>
	/// Unwraps the nullable directly, so reading this while no effect is held throws
	/// InvalidOperationException.
	/// </summary>
	public PetGetStatusEffectResponse.Info TakingPetEffect
	{
		get { return m_TakingPetEffect.Value; }
	}

	List<InventoryListResponsePacket.Bag> m_BagItemList;
	public List<InventoryListResponsePacket.Bag> ItemList
	{
		get { return m_BagItemList; }
		set { m_BagItemList = value; }
	}

	/// <summary>
	/// False until the Initialize coroutine has finished every step, window creation included.
	/// </summary>
	bool _isInitialize;
	public bool isInitialize
	{
		get { return _isInitialize; }
	}

	private bool m_IsWvW;
	public bool IsWvW
	{
		get { return m_IsWvW; }
	}

	public CompactDictionary<int, string> m_TextDict;

	//==============================================================
	// Unity系

	public static StatusWindowManager Inst { get; set; }
	/// <summary>
	/// ウィンドウ非使用モード.ライブラリ呼び出し用の処理カスタマイズ向け切替.
	/// </summary>
	protected virtual bool isNoWindowMode { get; set; }

	//==============================================================
	// チュートリアル用

	// チュートリアル制御
	public enum TUTORIAL_STATE
	{
		NONE = 0,   // 未チュートリアル状態
		STATUS_UP,  // ステータスアップ画面
		CONFIRMATION,   // ステータスアップ確認画面
		REFLECTION, // アップした結果反映したステータス画面
		CLOSE,          // ステータス画面閉じかけ
		DONE,           // ステータス画面閉じて大丈夫
	}
	/// <summary>
	/// CloseAll compares this with &gt;=, so the member order of TUTORIAL_STATE matters.
	/// </summary>
	public TUTORIAL_STATE tutorialState { get; set; }

	//--------------------------------------------------------------

	private void LoadText()
	{
		m_TextDict = new CompactDictionary<int, string>();

		// TEXT_KEY runs from 0 without gaps, so the loop index equals each (int)TEXT_KEY value;
		// its 19 members give keys 0 to 18.
		int count = System.Enum.GetNames(typeof(TEXT_KEY)).Length;

		for (int i = 0; i < count; i++)
		{
			var no = i;
			string value = "aa";
			// Every key gets a placeholder first, so each TEXT_KEY has an entry even if it is not
			// assigned below.
			m_TextDict.Add(no, value);
		}

		m_TextDict[(int)TEXT_KEY.STATUS_PT] = StringTable.GetStringTable(StringTable.TableData.ST_NO_UP_POINT);
		m_TextDict[(int)TEXT_KEY.STATUS_UP] = StringTable.GetStringTable(StringTable.TableData.ST_UP);
		m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.ST_CLOSE);
		m_TextDict[(int)TEXT_KEY.INSPECTION] = StringTable.GetStringTable(StringTable.TableData.ST_INSPECTION_START);
		m_TextDict[(int)TEXT_KEY.STATUS_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_TITLE);
		m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.ST_CANCEL);
		m_TextDict[(int)TEXT_KEY.SIM_OK] = StringTable.GetStringTable(StringTable.TableData.ST_SIMULATE);
		m_TextDict[(int)TEXT_KEY.SIM_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_COMPLETE);
		m_TextDict[(int)TEXT_KEY.ST_UP_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_UP_MSG);
		m_TextDict[(int)TEXT_KEY.ST_UP_CHECK] = StringTable.GetStringTable(StringTable.TableData.ST_UP_CHECK);
		m_TextDict[(int)TEXT_KEY.RESULT_SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_RESULT);
		m_TextDict[(int)TEXT_KEY.RESULT_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.EV_EN_PICK_14_04);
		m_TextDict[(int)TEXT_KEY.RESULT_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_FAILED);
		m_TextDict[(int)TEXT_KEY.RESULT_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_FAILED_MSG);
		m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.EV_EN_PICK_12_11);
		m_TextDict[(int)TEXT_KEY.INSP_OPEN] = StringTable.GetStringTable(StringTable.TableData.ST_INSPECTION);
		m_TextDict[(int)TEXT_KEY.INSP_CLOSE] = StringTable.GetStringTable(StringTable.TableData.ST_INSPECTION_END);
		m_TextDict[(int)TEXT_KEY.INSP_RANK] = StringTable.GetStringTable(StringTable.TableData.ST_RANK);
		m_TextDict[(int)TEXT_KEY.INSP_RATE] = StringTable.GetStringTable(StringTable.TableData.ST_RATING);
	}

	/// <summary>
	/// ステータス画面インスタンスを生成し、コンポーネントを返します。
	/// 詳細な挙動を制御して使用したい場合、UIRootの子オブジェクトではなく
	/// シーンに直接配置するなどのケースで有効です。
	/// 生成成功しなかった場合はnullを返します。
	/// 通常はこのAPIでコンポーネントを取得して使う必要はありません。
	/// </summary>
	public static StatusWindowManager Create(bool noWindowMode = false)
	{
		// Instantiate runs Awake at once, which starts Initialize before isNoWindowMode is set on
		// the next line.
		var obj = Object.Instantiate(Resources.Load("ui/StatusWindow/StatusWindowManager")) as GameObject;
		StatusWindowManager comp = obj.GetComponent<StatusWindowManager>();
		comp.isNoWindowMode = noWindowMode;

		return comp;
	}

	void Awake()
	{
		// A later instance replaces this reference.
		Inst = this;

		LoadText();

		m_MyPetList = new List<PetData>();
		m_BagItemList = new List<InventoryListResponsePacket.Bag>();

		StartCoroutine(Initialize());
	}

	IEnumerator Initialize()
	{
		_isInitialize = false;
		// Create側でのモード設定を待つ
		yield return null;
		if (!isNoWindowMode)
		{
			// CloseAll sets this back to true.
			UIManager.MainUIVisible = false;
		}

		// Bag loading and pet loading run one after the other; each coroutine finishes before the
		// next starts.
		yield return BagUpdateTask();

		// ペットのステータス強化情報
		yield return GetPetInfo();

		//　チュートリアル判定
		if (TutorialFlowManager.instance)
		{
			if (TutorialFlowManager.instance.IsViewStatusUp)
			{
				// The tutorial state is only changed when the tutorial asks for the status-up
				// view; otherwise it keeps its current value.
				tutorialState = TUTORIAL_STATE.STATUS_UP;
			}
		}

		// ウィンドウ作成
		if (!isNoWindowMode)
		{
			CreateWindow();
		}

		_isInitialize = true;
	}

	public IEnumerator GetPetInfo()
	{
		// Clearing first keeps repeated calls from adding the pet list twice.
		m_MyPetList.Clear();
		m_TakingPetEffect = null;
		m_TakingPetData = null;

		// 接続中ダイアログ
		CommonUtil.CreateConnectDialog();
		// ペット一覧を取得する
		yield return CommonApi.PetListingStart((PetData[] ary) =>
		{
			m_MyPetList.AddRange(ary);
		});

		//--------------------------------------

		// 所持しているペットが騎乗中であるか確認する
		m_TakingPetData = null;
		foreach (var petData in m_MyPetList)
		{
			// 騎乗中ペットを見つける
			if (petData.taking_mode == 1 && petData.taking_character_no == PlayerController.inst.playerStatus.charaNo)
			{
				m_TakingPetData = petData;
			}
		}

		// ダイアログOFF
		CommonUtil.DeleteConnectDialog();

	}

	private void CreateWindow()
	{
		m_statusMainWindowObj = CommonApi.CreateUi("UI Root (2D)", "ui/StatusWindow/StatusMainWindow");
		m_statusMainCom = m_statusMainWindowObj.GetComponent<StatusMainWindow>();

		m_StatusUpObj = CommonApi.CreateUi("UI Root (2D)", "ui/StatusWindow/StatusUpWindow");
		m_StatusUpCom = m_StatusUpObj.GetComponent<StatusUpWindow>();

		// Both windows are created up front, and the status-up window stays hidden until
		// ChangeStatusUp shows it.
		m_StatusUpObj.SetActive(false);

		m_statusMainCom.SetManager(this);
		m_StatusUpCom.SetMane(this);

		m_NowWindow = m_statusMainWindowObj;
	}

	public void CloseAll()
	{
		// 検査リクエスト送信
		CommonApi.ActionInspectionNotifyStart();
		UIManager.MainUIVisible = true;

		if (m_statusMainWindowObj) { Destroy(m_statusMainWindowObj); }
		if (m_StatusUpObj) { Destroy(m_StatusUpObj); }

		// ステータス画面を閉じた処理
		if (TutorialFlowManager.instance)
		{
			// The tutorial is only told that the screen closed once the state has reached CLOSE or
			// DONE.
			if (tutorialState >= TUTORIAL_STATE.CLOSE)
			{
				TutorialFlowManager.instance.Call(null, TUTORIAL_FLOW.CLOSE_STATUS);
			}
		}
		Destroy(gameObject);
	}

	public void ChangeStatusUp(bool isBack)
	{
		// 戻ってきたら前回の入力情報を渡さない
		if (!isBack)
		{
			m_StatusUpCom.SetStatus(m_statusMainCom.m_Status);
			m_StatusUpCom.SetStatusPt(m_statusMainCom.m_StatusPt);
		}
		else
		{
			// チュートリアルの変更
			if (tutorialState == TUTORIAL_STATE.REFLECTION) { tutorialState = TUTORIAL_STATE.CONFIRMATION; }
		}

		m_NowWindow.SetActive(false);
		m_StatusUpObj.SetActive(true);

		m_NowWindow = m_StatusUpObj;
	}

	public void ChangeMain()
	{
		m_NowWindow.SetActive(false);
		m_statusMainWindowObj.SetActive(true);
		// Carries the points left in the status-up window back to the main window before
		// Init(false) redraws it.
		m_statusMainCom.SetStatusPt(m_StatusUpCom.currentStatusPt);
		StartCoroutine(m_statusMainCom.Init(false));
		m_NowWindow = m_statusMainWindowObj;
	}

	public void ChangeSimulate(StatusMainWindow.StatusValue in_Status, StatusMainWindow.StatusValue in_Diff, short m_NowStatusPt)
	{
		m_NowWindow.SetActive(false);
		m_statusMainWindowObj.SetActive(true);

		// The difference values and remaining points are set before Init(true), which starts the
		// redraw as a preview of the pending change.
		m_statusMainCom.m_diffStatus = in_Diff;
		m_statusMainCom.m_diffStatusPt = m_NowStatusPt;
		StartCoroutine(m_statusMainCom.Init(true));

		m_NowWindow = m_statusMainWindowObj;
	}

	public IEnumerator BagUpdateTask()
	{
		// Cleared first so that each refresh replaces the bag list instead of adding to it.
		m_BagItemList.Clear();

		// ダイアログON
		CommonUtil.CreateConnectDialog();

		// バッグ情報更新
		yield return CommonApi.ListupBagStart((bags, cnt) =>
		{
			m_BagItemList.AddRange(bags);
		});

		// ダイアログOff
		CommonUtil.DeleteConnectDialog();

		yield break;
	}

	public void SetWvW()
	{
		// Nothing here sets the flag back to false.
		m_IsWvW = true;
	}
}
