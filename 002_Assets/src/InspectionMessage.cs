/*
 * Shows a timed notice of a value changing from an old to a new amount; tapping it only closes it.
 * TweenMessageManager builds the Info, drops unchanged pairs and passes into SetMessage the
 * display time it read from constant data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InspectionMessage : TweenMessageBase
{
	public struct Info
	{
		/// <summary>
		/// Both values are formatted for display by CommonUtil.GetTextOfMoneyAmount.
		/// </summary>
		public int oldIndex;	// 以前個数A
		public int newIndex;	// 直近個数B

		public Info( int in_old , int in_new )
		{
			oldIndex = in_old;
			newIndex = in_new;
		}
	}

	/// <summary>フェードする時間</summary>
	const float FADE_TIME = 1f;

	[UnityEngine.SerializeField] UnityEngine.UI.Text oldIndexText = null;
	[UnityEngine.SerializeField] UnityEngine.UI.Text newIndexText = null;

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
	public void SetMessage(Info info , float dispTime)
	{
		oldIndexText.text = CommonUtil.GetTextOfMoneyAmount( info.oldIndex, false );
		newIndexText.text = CommonUtil.GetTextOfMoneyAmount( info.newIndex, false );

		// Display time comes from the caller, unlike the fixed DISP_TIME of the other popups.
		SetTimes( FADE_TIME , dispTime );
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

		// Unlike the other popups, no UI is cleared and no screen is opened; Destroy removes the
		// object at the end of the frame, after which the manager's wait loop ends.
		Object.Destroy(gameObject);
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
