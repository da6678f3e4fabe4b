/*
 * Shows a window for an official PvP tournament that lists teams, switching between recruiting
 * teams and friend teams. Create instantiates the prefab and Init stores the result callback,
 * tournament number and rules. Awake fills the labels and builds focus, and Start loads the
 * recruiting list. Each mode switch or refresh clears the old bars, resets the scroll panel,
 * fetches team data in a coroutine, then spawns one bar per entry and rebuilds focus. SelectExec,
 * whose name each bar receives, hides the window and opens a join window; OK there is passed on to
 * the caller and closes this window, anything else shows it again.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvTeamSearchWindow : UiPanelControl
{
	// Lコンポーネント群
	[SerializeField]
	private UILabel LeftTitleLabel = null;

	[SerializeField]
	private UILabel RightTitleLabel = null;

	[SerializeField]
	private UILabel RecruitListButtonLabel = null;

	[SerializeField]
	private UILabel FriendReqruitButtonLabel = null;

	[SerializeField]
	private UILabel UpdateButtonLabel = null;

	[SerializeField]
	private UILabel CloseButtonLabel = null;

	[SerializeField]
	private UISlicedSprite RecruitListButtonBack = null;

	[SerializeField]
	private UISlicedSprite FriendReqruitButtonBack = null;

	[SerializeField]
	private UIGrid Grid = null;

	[SerializeField]
	private UIDraggablePanel ParentDraggablePanel = null;

	/// <summary>
	/// Holds every bar currently in the grid. DeleteBar and GetFocusObjList both read it, so it
	/// must stay in step with the bars spawned by BarCreateExec.
	/// </summary>
	List<OfficialPvRecruitingBar> barList;
	GameObject barPrefab;

	private int PvInSessionNo;
	private OfficialPvRulesElement PvInSessionRuleEle;

	/// <summary>
	/// Must stay equal to the name of SelectExec, since bars are given the method by this string
	/// rather than by a delegate.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	/// <summary>
	/// PanelPosInit restores these two values, so each newly loaded list starts from the same
	/// scroll position and visible area.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445f, -70f, -1f);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 420f);
	/// <summary>
	/// Tint for the active mode's button; SetMode sets the other button to white.
	/// </summary>
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153/*0x99*/, 255/*0xFF*/, 51/*0x33*/, 255/*0xFF*/);

	// フォーカス
	private UIFocusableComponent m_FocusCom;

	// 結果コールバック
	System.Action<GameConstants.WindowResult> result;

	//ウィンドウモード
	Mode selectMode;
	private enum Mode
	{
		RecruitTeam,		//チーム募集一覧
		FriendTeam,			//フレンドチーム一覧
	}

	/// <summary>
	/// Unity runs Awake during instantiation, before Init. Start runs later, so the first fetch
	/// already sees the tournament number and rule stored by Init.
	/// </summary>
	public static OfficialPvTeamSearchWindow Create(System.Action<GameConstants.WindowResult> res , int tournament_no , OfficialPvRulesElement rule)
	{
		GameObject go = CommonApiBase.CreateUi("UI Root (2D)","ui/OfficialPvWindow/OfficialPvTeamSearchWindow");
		OfficialPvTeamSearchWindow instance = go.GetComponent<OfficialPvTeamSearchWindow>();
		instance.Init( res, tournament_no, rule);
		return instance;
	}
	private void Init( System.Action<GameConstants.WindowResult> res, int tournament_no , OfficialPvRulesElement rule)
	{
		result = res;
		PvInSessionNo = tournament_no;
		PvInSessionRuleEle = rule;
	}
	protected override void Awake()
	{
		base.Awake();
		barList = new List<OfficialPvRecruitingBar>();
		// Loaded once here and reused for every bar spawned on each refresh.
		barPrefab = (GameObject)Resources.Load("ui/OfficialPvWindow/OfficialPvRecruitingBar");

		//表引き
		//ラベル
		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPVP_TEAM_SEARCH_WINDOW_LEFT_TITLE_LABEL);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPVP_TEAM_SEARCH_WINDOW_RIGHT_TITLE_LABEL);
		RecruitListButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPVP_TEAM_SEARCH_WINDOW_RECRUIT_LIST_BUTTON_LABEL);
		FriendReqruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OPVP_TEAM_SEARCH_WINDOW_FRIEND_REQRUIT_BUTTON_LABEL);
		UpdateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_UPDATE);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		// barList is still empty at this point, so focus covers only the four buttons until
		// ResetFocud adds the bars.
		SetFocus();
	}

	private IEnumerator Start()
	{
		yield return SetMode(Mode.RecruitTeam);
	}
	private IEnumerator SetMode(Mode mode)
	{
		// SetMode and the update coroutines each open and close a connect dialog, so one refresh
		// makes two nested create/delete pairs; keep each pair matched when editing.
		CommonUtilBase.CreateConnectDialog();
		selectMode = mode;
		switch (selectMode)
		{
			case Mode.RecruitTeam:
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPVP_TEAM_SEARCH_WINDOW_RIGHT_TITLE_LABEL);
				RecruitListButtonBack.color = BUTTON_SELECT_COLOR;
				FriendReqruitButtonBack.color = Color.white;

				// Waits for the fetch and bar creation to finish before the dialog below is
				// removed.
				yield return UpdateRecruitTeamInfos();
				break;
			case Mode.FriendTeam:
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OPVP_TEAM_SEARCH_WINDOW_RIGHT_TITLE_FRIEND_LABEL);
				RecruitListButtonBack.color = Color.white;
				FriendReqruitButtonBack.color = BUTTON_SELECT_COLOR;

				yield return UpdateFriendTeamInfos();
				break;
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Rコンポーネント群更新(GameApi)
	/// </summary>
	private IEnumerator UpdateRecruitTeamInfos()
	{
		CommonUtilBase.CreateConnectDialog();
		DeleteBar();
		PanelPosInit();
		// Starts as an empty array, so if the callback never assigns data, no bars are built and
		// the list stays empty.
		OfficialPvpTeamdata[] recruitDatas = new OfficialPvpTeamdata[0];
		//ここから通信開始
		yield return CommonApi.OPvPGetCallForJob((dst) =>
		{
			recruitDatas = dst;
		}, PvInSessionNo);
		BarCreateExec(recruitDatas);
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator UpdateFriendTeamInfos()
	{
		CommonUtilBase.CreateConnectDialog();
		DeleteBar();
		PanelPosInit();
		OfficialPvpTeamdata[] recruitDatas = new OfficialPvpTeamdata[0];
		//ここから通信開始
		yield return CommonApi.OPvPFriendTeaminfo((dst) =>
		{
			recruitDatas = dst;
		}, PvInSessionNo);
		BarCreateExec(recruitDatas);
		CommonUtilBase.DeleteConnectDialog();
	}

	private void BarCreateExec(OfficialPvpTeamdata[] datas)
	{
		//受け皿を生成し親子付けを行いDraggablePanelの変更を受け

		for (int i = 0; i < datas.Length; i++)
		{
			GameObject go = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
			if (go != null)
			{
				UIDragPanelContents uipanelTr = go.AddComponent<UIDragPanelContents>();
				uipanelTr.draggablePanel = ParentDraggablePanel;

				OfficialPvRecruitingBar bar = go.GetComponent<OfficialPvRecruitingBar>();
				// Reads team_max_num from the stored rule, so Init must have received a non-null
				// rule before any data arrives.
				bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, datas[i] , PvInSessionRuleEle.team_max_num , 420.0f);
				barList.Add(bar);
			}

		}
		// Lays out the bars just added. ResetFocud then adds them to cursor navigation.
		Grid.Reposition();
		ResetFocud();
	}

	private void DeleteBar()
	{
		if (barList != null)
		{
			for (int i = 0; i < barList.Count; i++)
			{
				// DestroyImmediate removes the bars at once. Destroy would wait until the end of
				// the frame, and Grid.Reposition would still count the old children.
				DestroyImmediate(barList[i].gameObject);
			}
			barList.Clear();
		}
	}

	private void PanelPosInit()
	{
		ParentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		// Only the clip range is guarded against a missing panel; the position is always reset.
		if (ParentDraggablePanel.panel != null) ParentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	/// <summary>
	/// 選択行為後のアクション
	/// </summary>
	/// <param name="data"></param>
	private void SelectExec(OfficialPvpTeamdata data)
	{
		// Hidden, not destroyed, so a non-OK result from the join window can show it again with
		// its list intact.
		this.gameObject.SetActive(false);
		OfficialPvJoinFormalitiesWindow.Create((res) =>
		{
			if (res == GameConstants.WindowResult.OK)
			{
				result(GameConstants.WindowResult.OK);
				Destroy(this.gameObject);
			}
			else
			{
				this.gameObject.SetActive(true);
			}
		}, data, PvInSessionNo, PvInSessionRuleEle.team_max_num);
	}

	// クリックイベントハンドラ
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			//REチーム募集一覧ボタン
			case "RecruitListButton":
				yield return SetMode(Mode.RecruitTeam);
				break;
			//フレンドチーム一覧ボタン
			case "FriendReqruitButton":
				yield return SetMode(Mode.FriendTeam);
				break;
			//更新ボタン
			case "UpdateButton":
				// Reloads whichever list is showing now.
				yield return SetMode(selectMode);
				break;
			case "CloseButton":
				result(GameConstants.WindowResult.Close);
				Destroy(this.gameObject);
				yield break;
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void OnBackKey()
	{
		// 下にOverlayユニットがあるかどうか
		if (OverlayUiPanelControl.isExist)
		{
			// The back key is ignored while an overlay panel exists, so the overlay handles it
			// first.
			return;
		}

		result(GameConstants.WindowResult.Close);
		Destroy(this.gameObject);
	}

	// 初期化処理
	private void SetFocus()
	{
		// Built once here; later refreshes only replace its parts through ResetFocud.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	// フォーカス再生成
	private void ResetFocud()
	{
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		// Each label's parent is taken as the focusable button object, so these labels must stay
		// direct children of their buttons.
		objList.Add(RecruitListButtonLabel.transform.parent.gameObject);
		objList.Add(FriendReqruitButtonLabel.transform.parent.gameObject);
		objList.Add(UpdateButtonLabel.transform.parent.gameObject);
		objList.Add(CloseButtonLabel.transform.parent.gameObject);
		foreach(OfficialPvRecruitingBar bar in barList)
		{
			objList.Add(bar.gameObject);
		}
		return objList;
	}
}
