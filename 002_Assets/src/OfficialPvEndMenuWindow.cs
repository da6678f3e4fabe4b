/*
 * Shows the end-of-tournament menu, with buttons for preliminary and final rankings and a close
 * button. Create builds the prefab and stores the tournament element and the result callback.
 * Awake fills the labels and sets cursor focus over the three buttons. Start, which runs after
 * Awake, replaces the title according to the tournament type. Ranking buttons hide this window
 * until the ranking window closes; Close and the back key report Close to the caller and destroy
 * the window.
 */
using UnityEngine;
using System;

public class OfficialPvEndMenuWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel PreliminaryRankButtonLabel;
	[SerializeField]
	private UILabel FinalRankButtonLabel;
	[SerializeField]
	private UILabel CloseButtonLabel;
	[SerializeField]
	private UILabel TextLabel;

	// ルールテーブルへのポインタ
	protected OfficialPvElement PvInSessionEle;

	// フォーカスゲームオブジェクト関係
	private UIFocusableComponent m_FocusCom = null;

	private Action<GameConstants.WindowResult> result;

	public static OfficialPvEndMenuWindow Create(Action<GameConstants.WindowResult> res, OfficialPvElement ele)
	{
		OfficialPvEndMenuWindow comp = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/OfficialPvWindow/OfficialPvEndMenuWindow").GetComponent<OfficialPvEndMenuWindow>();
		comp.PvInSessionEle = ele;
		comp.result = res;
		return comp;
	}

	protected override void Awake()
	{
		base.Awake();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_PV_END_TITLE);
		PreliminaryRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_PRELIMINARY_RANKING);
		FinalRankButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FINAL_RANKING);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
		TextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_END_TEXT);

		SetFocus();
	}

	// Use this for initialization
	void Start()
	{
		// PvInSessionEle is assigned only after the prefab is created, so the title is chosen here
		// rather than in Awake.
		if (PvInSessionEle != null)
		{
			// PV tournaments keep the PV title; any other type gets the GvG title.
			if( PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PreliminaryPv || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.FinalPv )
			{
				TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_PV_END_TITLE);
			}
			else
			{
				TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_GVG_END_TITLE);
			}
		}
	}

	// ***** 【実装注意】OnChildClick *****
	// 一個一個ボタンハンドラを作るのが面倒なので、このメソッドで対応しましょう。
	// ただし、ボタン名は被らないように注意してください。
	// （※フォルダ名やオブジェクト名を変えたときは以下の内容を見直すこと）
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "PreliminaryRankButton":	// 予選ランキング
				gameObject.SetActive(false);
				// false selects the preliminary ranking; the callback shows this window again
				// whatever the result.
				OfficialPvRankingWindow.Create(( bool res) => { gameObject.SetActive(true); }, PvInSessionEle, false, false, 0);
				break;
			case "FinalRankButton":	// 決勝ランキング
				gameObject.SetActive(false);
				OfficialPvRankingWindow.Create(( bool res) => { gameObject.SetActive(true); }, PvInSessionEle, true, false, 0);
				break;
			case "CloseButton":	// 閉じる
				result(GameConstants.WindowResult.Close);
				Destroy(gameObject);
				break;
			default:	// ここにくる場合は、命名規則とdurableObjectの構成の不具合を直していない場合である
				break;
		}
	}

	// 戻る処理
	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if (OverlayUiPanelControl.isExist) { return; }
		result(GameConstants.WindowResult.Close);
		Destroy(gameObject);
	}

	// フォーカス処理関係
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	public System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		System.Collections.Generic.List<GameObject> goList = new System.Collections.Generic.List<GameObject>();
		// Focus targets are the button objects that hold each label, in the order preliminary,
		// final, close.
		goList.Add(PreliminaryRankButtonLabel.transform.parent.gameObject);	// 予選ランキング
		goList.Add(FinalRankButtonLabel.transform.parent.gameObject);	// 決勝ランキング
		goList.Add(CloseButtonLabel.transform.parent.gameObject);	// 閉じる
		return goList;
	}
}
