/*
 * Shows the outcome of an official PvP room and a score-sorted list of teams, plus a separate
 * team-member detail window when the local player is on a team. Create stores the close callback
 * and the session element, and Start then runs InfoUpdate. InfoUpdate loads the room detail, picks
 * the win, lose, draw or logo sprite and builds one bar per remaining team. For team players it
 * then creates the detail window and waits for that window's InfoUpdate before focus is set. Both
 * close paths report OK and destroy the detail window along with this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式PvP結果ウィンドウ
/// </summary>
public class OfficialPvResultWindow : UiPanelControl
{
	private List<GameObject> barList;
	private GameObject barPrefab;

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel ExitButtonLabel;

	[SerializeField]
	private UISprite ResultSprite;

	[SerializeField]
	private UIGrid Grid;

	[SerializeField]
	private UIDraggablePanel DraggablePanel;

	private OfficialPvResultDetailWindow ResultDetailWindow;

	private OfficialPvElement PvInSessionEle;

	// フォーカス
	UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Called with WindowResult.OK from both the exit button and the back key.
	/// </summary>
	System.Action<GameConstants.WindowResult> result = null;

	/// <summary>
	/// PVP結果ウィンドウを作成する
	/// </summary>
	/// <returns>結果ウィンドウ</returns>
	/// <param name="res">結果</param>
	public static OfficialPvResultWindow Create(System.Action<GameConstants.WindowResult> res , OfficialPvElement ele)
	{
		OfficialPvResultWindow window = CommonApi.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvResultWindow").GetComponent<OfficialPvResultWindow>();
		window.result = res;
		window.PvInSessionEle = ele;

		return window;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		barList = new List<GameObject>();
		barPrefab = Resources.Load("ui/OfficialPvWindow/OfficialPvResultBar") as GameObject;

		TitleLabel.text = StringTable.GetStringTable(1118);    //大会結果
		ExitButtonLabel.text = StringTable.GetStringTable(1125);    //大会に戻る
		// Hidden until InfoUpdate has chosen a sprite; it is then enabled and resized to the
		// sprite's pixel size.
		ResultSprite.enabled = false;

	}

	/// <summary>
	/// 開始
	/// </summary>
	IEnumerator Start()
	{
		yield return InfoUpdate();
		// フォーカス設定
		this.SetFocus();
	}

	/// <summary>
	/// 情報更新
	/// </summary>
	IEnumerator InfoUpdate()
	{
		// コネクトダイアログ生成
		CommonUtil.CreateConnectDialog();

		PvpRoomDetailInfo myRoomDetailInfo = new PvpRoomDetailInfo();
		yield return CommonApi.PvpGetRoomDetailStart(info => { myRoomDetailInfo = info.Value; });

		// 対戦PvPの場合
		if (PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.Empty)
		{
			ResultSprite.spriteName = "titlelogo";
		}

		// 結果の更新
		else if (myRoomDetailInfo.winTeamIndex > 0 &&
			myRoomDetailInfo.winTeamIndex < myRoomDetailInfo.teamInfoS.Length &&
			myRoomDetailInfo.teamInfoS[myRoomDetailInfo.winTeamIndex].team_type == PlayerController.inst.fieldPlayer.teamType)
		{
			ResultSprite.spriteName = "pvp_f_win";
		}
		else if (myRoomDetailInfo.winTeamIndex > 0 &&
			myRoomDetailInfo.winTeamIndex < myRoomDetailInfo.teamInfoS.Length &&
			myRoomDetailInfo.teamInfoS[myRoomDetailInfo.winTeamIndex].team_type != GameConstants.TeamType.Empty)
		{
			ResultSprite.spriteName = "pvp_f_lose";
		}
		else
		{
			ResultSprite.spriteName = "pvp_f_draw";
		}

		// スプライトを有効にしておく
		ResultSprite.enabled = true;
		ResultSprite.MakePixelPerfect();

		// スコア順にソートの前にdefense削除
		var teamInfoList = new List<PvpRoomTeamInfo>(myRoomDetailInfo.teamInfoS);
		// Only the first Empty team is removed, since the loop breaks right after the removal.
		for (int i = 0; i < teamInfoList.Count; i++)
		{
			if (teamInfoList[i].team_type == GameConstants.TeamType.Empty)
			{
				teamInfoList.Remove(teamInfoList[i]);
				break;
			}
		}
		// Subtracting item1 from item2 sorts by score in descending order, so scores 30 and 50 put
		// the 50 team first.
		teamInfoList.Sort((item1, item2) =>
		{
			return item2.score - item1.score;
		});

		// メンバーリストを追加する
		for (int i = 0; i < teamInfoList.Count; ++i)
		{
			var bar = CommonApi.CreatePreUI(barPrefab, Grid.transform);

			if (bar != null)
			{
				var dPanel = bar.AddComponent<UIDragPanelContents>();
				dPanel.draggablePanel = DraggablePanel;
				var resBar = bar.GetComponent<OfficialPvResultBar>();
				barList.Add(bar);
				if (teamInfoList[i].team_type == PlayerController.inst.fieldPlayer.teamType)
				{
					resBar.SetMyInfoColor();
				}

				// 個人戦ならリーダー名、クラン戦ならクラン名を表示
				if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TOURNAMENT_2BO) 
				{
					yield return CommonApi.GetCharacterProfileStart(prof => {
						resBar.SetInfo(prof.character_name, teamInfoList[i].score, 105f);
					}, teamInfoList[i].leader_character_no);
				}
				else
				{
					yield return CommonApi.GetGuildInfoStart((info,mem) => {
						resBar.SetInfo(info.name, teamInfoList[i].score, 105f);
					}, teamInfoList[i].guild_no, false);
				}
			}
		}
		Grid.Reposition();
		// コネクトダイアログ削除
		CommonUtil.DeleteConnectDialog();

		// The detail window is created only for team players, and GetFocusObjList checks the same
		// condition before reading it.
		if (PlayerController.inst.fieldPlayer.teamType != GameConstants.TeamType.Empty)
		{
			// 詳細ウィンドウ表示
			ResultDetailWindow = OfficialPvResultDetailWindow.Create();
			yield return ResultDetailWindow.InfoUpdate();
		}
		else
		{
			// Without a detail window, this window is moved to x 0 while keeping its y and z.
			Vector3 localPos = this.transform.localPosition;
			this.transform.localPosition = new Vector3(0, localPos.y, localPos.z);
		}

	}

	/// <summary>
	/// 子が押された時
	/// </summary>
	/// <param name="component">押された子</param>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "ExitButton":
			// 閉じるボタンを押した処理
			result(GameConstants.WindowResult.OK);
			if (ResultDetailWindow != null)
			{
				GameObject.Destroy(ResultDetailWindow.gameObject);
			}
			GameObject.Destroy(this.gameObject);
			break;
		}
	}

	/// <summary>
	/// バックキーを押した時の処理
	/// </summary>
	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}

		result(GameConstants.WindowResult.OK);
		if (ResultDetailWindow != null)
		{
			GameObject.Destroy(ResultDetailWindow.gameObject);
		}
		GameObject.Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		// Runs after InfoUpdate, so the detail window already exists when the local player is on a
		// team.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	/// <summary>
	/// フォーカスリスト
	/// </summary>
	/// <returns>フォーカス対象のオブジェクトリスト</returns>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		foreach (var obj in barList)
		{
			objList.Add(obj);
		}

		//決定ボタン
		objList.Add(ExitButtonLabel.transform.parent.gameObject);

		if (PlayerController.inst.fieldPlayer.teamType != GameConstants.TeamType.Empty)
		{
			objList.AddRange(ResultDetailWindow.GetFocusObjList());
		}

		return objList;
	}
}
