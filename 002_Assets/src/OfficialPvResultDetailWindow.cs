/*
 * Lists the members of the local player's team with their scores and highlights the local player's
 * own row. It has no Start of its own, so the creator must run InfoUpdate as a coroutine; it loads
 * room player details, adds a bar for each matching player to the grid and then repositions it.
 * GetFocusObjList returns those bars, so it is only complete after InfoUpdate ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公式PvP結果詳細ウィンドウ
/// </summary>
public class OfficialPvResultDetailWindow : UiPanelControl
{
	private List<GameObject> barList;
	private GameObject barPrefab;

	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UIGrid Grid;

	[SerializeField]
	private UIDraggablePanel DraggablePanel;

	/// <summary>
	/// PVP結果詳細ウィンドウを作成する
	/// </summary>
	/// <returns>結果ウィンドウ</returns>
	public static OfficialPvResultDetailWindow Create()
	{
		return CommonApi.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvResultDetailWindow").GetComponent<OfficialPvResultDetailWindow>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		barList = new List<GameObject>();
		barPrefab = Resources.Load("ui/OfficialPvWindow/OfficialPvResultBar") as GameObject;

		TitleLabel.text = StringTable.GetStringTable(1127);    //チーム結果
	}

	/// <summary>
	/// 開始
	/// </summary>
	public IEnumerator InfoUpdate()
	{
		// コネクトダイアログ生成
		CommonUtil.CreateConnectDialog();

		PvpRoomPalyerInfo[] playerInfos = null;
		yield return CommonApi.PvpGetRoomPlayerDetailStart(infos => { playerInfos = infos; });

		for (int i = 0; i < playerInfos.Length; ++i)
		{
			// Players on other teams are skipped, so only the local team appears.
			if (playerInfos[i].team_type != PlayerController.inst.fieldPlayer.teamType)
			{
				continue;
			}

			var bar = CommonApi.CreatePreUI(barPrefab, Grid.transform);
			if (bar != null)
			{
				var contents = bar.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = DraggablePanel;
				var resBar = bar.GetComponent<OfficialPvResultBar>();
				resBar.SetInfo(playerInfos[i].name , playerInfos[i].score , 210f);
				barList.Add(bar);

				// 自分の切り分け
				if (playerInfos[i].character_no == PlayerController.inst.fieldPlayer.playerNo)
				{
					resBar.SetMyInfoColor();
				}
			}
		}
		// Repositioned once after all bars are added, so the grid lays them out in one pass.
		Grid.Reposition();

		// コネクトダイアログ削除
		CommonUtil.DeleteConnectDialog();
	}


	/// <summary>
	/// フォーカス対象のオブジェクトリストを取得
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		foreach (var obj in barList)
		{
			objList.Add(obj);
		}

		return objList;
	}
}
