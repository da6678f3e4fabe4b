/*
 * Fetches a defense event's result and ranking from the server and then opens a reward window
 * filled with them. Init stores the close callback and the defense element, then starts a
 * coroutine that shows a connect dialog and launches both requests before waiting on either. When
 * both have finished it removes the dialog, creates the window and passes it the element, result,
 * ranking and best score. The close button destroys the window and reports Close through the
 * callback; OnDestroy also destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseRewardControl : MonoBehaviour {
	public enum ResultType { None, Close }
	

	protected virtual DefenseRewardWindow window { get; set; }

	private Action<ResultType> resultAction { get; set; }

	private bool isExecuting { get; set; }
	private DefenseElement defenseElement { get; set; }

	/// <summary>
	/// Nothing else starts the request coroutine, so the window appears only after Init has been
	/// called.
	/// </summary>
	public void Init(Action<ResultType> resultAction, DefenseElement defenseElement) {
		this.resultAction = resultAction;
		this.defenseElement = defenseElement;

		StartCoroutine(StartTask());
	}
	
	private void OnDestroy() {
		DestroyWindow();
	}
	
	protected virtual void CreateWindow() {
		GameObject go = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseRewardWindow");
		window = go.GetComponent<DefenseRewardWindow>();
		window.onClickClose.AddListener(OnClickCloseButton);
	}
	protected virtual void DestroyWindow() {
		// The Unity object check lets this run from the close button and again from OnDestroy
		// without touching a destroyed window.
		if (window) {
			window.onClickClose.RemoveListener(OnClickCloseButton);
			Destroy(window.gameObject);
		}
	}
	
	private IEnumerator StartTask() {
		CommonUtilBase.CreateConnectDialog();
		
		DefenseResultResponsePacket resultRes = null;
		DefenseRankingResponsePacket rankingRes = null;

		//タスク追加
		List<Coroutine> taskList = new List<Coroutine>();
		// Both requests are started before any yield, so they run at the same time.
		taskList.Add(CommonApi.DefenseResultGetStart(
			(res) => {
				resultRes = res;
			}
		));
		
		taskList.Add(CommonApi.DefenseRankingGetStart(
			(res) => {
				rankingRes = res;
			}
			, defenseElement.id
		));


		// 全てのタスクが終了するまで待つ
		for (int i = 0; i < taskList.Count; ++i) {
			yield return taskList[i];
		}
		
		CommonUtilBase.DeleteConnectDialog();

		CreateWindow();
		window.SetElement(defenseElement);
		window.SetResult(resultRes.info);
		window.SetRanking(rankingRes.dataS);
		window.SetMyBestScore(rankingRes.myRankData, rankingRes.bestScore);
	}
	
	private void OnClickCloseButton() {
		// The caller hears Close only after the window is already gone.
		DestroyWindow();
		resultAction(ResultType.Close);
	}
}
