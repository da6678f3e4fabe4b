/*
 * Shows a timed notice that a quest can be reported and, when tapped, opens that quest's detail.
 * SetMessage keeps the quest ID and starts a 3.5-second display. OnClickTask checks IsPermit,
 * clears all UI and waits a frame. It then asks the current quest progress info to open the detail
 * for the kept ID and destroys the popup. TweenMessageManager shows this kind last in its priority
 * order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class QuestReportableMessage : TweenMessageBase
{
	public struct Info
	{
		public string message;		// メッセージ
		public int questID;		// 押したら開く報告可能クエストのID

		public Info( string _message , int _questID )
		{
			message = _message;
			questID = _questID;
		}
	}

	/// <summary>フェードする時間</summary>
	const float FADE_TIME = 1f;

	/// <summary>表示してる時間</summary>
	const float DISP_TIME = 3.5f;

	/// <summary>メッセージラベル</summary>
	[SerializeField] UnityEngine.UI.Text messageText = null;

	/// <summary>
	/// Quest ID copied from Info in SetMessage and passed to OpenDetail on tap.
	/// </summary>
	int questID;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// メッセージ内容・遷移先設定
	/// </summary>
	public void SetMessage(Info info)
	{
		messageText.text = UGUI.UIUtil.GetModifiedMessage(info.message);
		questID = info.questID;

		SetTimes(FADE_TIME, DISP_TIME);
		Display();
	}

	/// <summary>
	/// ボタン押した時の実行メソッド
	/// </summary>
	protected override IEnumerator OnClickTask()
	{
		// クリック可能か判定
		if (!IsPermit())
		{
			yield break;
		}

		if (UIManager.inst)
		{
			// Loadingは別スクリプトで処理しているので無視して良い
			UIManager.inst.AllUIDelete();
		}

		// The detail is opened one frame after the UI clear rather than in the same frame.
		yield return null;

		// 対応する画面を表示
		SceneManager.questProgressManager.currentQuestProgressInfo.OpenDetail(questID);

		Object.DestroyImmediate(gameObject);
	}

	/// <summary>
	/// 押せるか
	/// </summary>
	public static bool IsPermit()
	{
		//メインUIが非表示だったら押せない
		if (!UIManager.MainUIVisible)
			return false;

		//チュートリアルが表示されていたら押せない
		//ステージ変化中には押せない
		//SCENE_STATE_INITが最初の特殊なシーン状態
		//SCENE_STATE_PVが白ファイターや各種アトラクション
		if (TutorialPagedMessageWindow.IsCreate()
			|| UGUI.PagedMessageWindow.IsCreated()
			|| !SceneManager.inst.NotifyEnable
			|| PlayerController.inst && PlayerController.inst.isDead
			|| UGUI.DungeonController.PvController.m_inst && UGUI.DungeonController.PvController.m_inst.GetPvState() == UGUI.DungeonController.PvController.PvState.Waiting)
			return false;

		//何かに乗っていたら押せない
		//ボード操作用PlayerControllerがinstにあるのでPlayerController.inst.IsBoardingでチェック
		if (PlayerController.inst && PlayerController.inst.IsBoarding)
			return false;

		return true;
	}
}
