/*
 * Shows a short notification whose tap action depends on its TYPE. SetMessage stores the type,
 * fills the label and starts a two-second display. OnClickTask checks IsPermit, clears all UI,
 * waits a frame, opens the screen for the type and destroys the popup. TweenMessageManager queues
 * these Info values, drops some duplicates and shows this kind ahead of the other notification
 * kinds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UGUI.DungeonController;

public class ApplyMessage : TweenMessageBase
{
	/// <summary>
	/// Selects the tap action in OnClickTask; NONE, QUEST and WvW have no case there, so tapping
	/// them only clears the UI and closes the popup.
	/// </summary>
	public enum TYPE
	{
		NONE,
		APPLY,
		HELP,
		MAIL,
		QUEST,
		GM_MAIL,
		WvW,
	}

	public struct Info
	{
		public string message;	// メッセージ
		public TYPE type;		// ボタン・SE指定

		public Info( string _message , TYPE _type )
		{
			message = _message;
			type = _type;
		}
	}

	/// <summary>フェードする時間</summary>
	const float FADE_TIME = 1f;

	/// <summary>表示してる時間</summary>
	const float DISP_TIME = 2f;

	/// <summary>メッセージラベル</summary>
	[SerializeField] UnityEngine.UI.Text messageText = null;

	TYPE type;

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
	public void SetMessage( Info info )
	{
		messageText.text = UGUI.UIUtil.GetModifiedMessage(info.message);
		type = info.type;

		SetTimes( FADE_TIME , DISP_TIME );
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

		if( UIManager.inst )
		{
			// Loadingは別スクリプトで処理しているので無視して良い
			UIManager.inst.AllUIDelete();
		}

		yield return null;

		switch (type)
		{
		case TYPE.APPLY:
			ApplyCheckExec.Create();
			break;
		case TYPE.HELP:
			if( HelpBookManager.m_inst ) HelpBookManager.m_inst.Create();
			break;
		case TYPE.MAIL:
			{
				MailMenuWindow.Create(
					delegate( GameConstants.WindowResult res )
					{
					}
				);
				// Clears the friend mail flag once the mail menu is open; the shared mail menu
				// icon is removed only when no notify flag remains set.
				MailNotifyWindow.SetNotifyFlag( MailNotifyWindow.NotifyType.Friend , false );
				if ( MailNotifyWindow.GetNotifyTrueCount() <= 0 )
				{
					MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Mail );
				}
			}
			break;
		case TYPE.GM_MAIL:
			{
				NoticeMailMenuWindow.Create(
					delegate( GameConstants.WindowResult res )
					{
					}
				);
				
				// Same as the MAIL case but for the GM flag, so the mail icon stays while the
				// friend flag is still set.
				MailNotifyWindow.SetNotifyFlag( MailNotifyWindow.NotifyType.GM , false );
				if ( MailNotifyWindow.GetNotifyTrueCount() <= 0 )
				{
					MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Mail );
				}
			}
			break;
		}

		Object.DestroyImmediate(gameObject);
	}

	/// <summary>
	/// 押せるか
	/// </summary>
	public static bool IsPermit()
	{
		//チュートリアルが表示されていたら押せない
		//ステージ変化中には押せない
		//SCENE_STATE_INITが最初の特殊なシーン状態
		//SCENE_STATE_PVが白ファイターや各種アトラクション
		if (TutorialPagedMessageWindow.IsCreate()
			|| UGUI.PagedMessageWindow.IsCreated()
			|| !SceneManager.inst.NotifyEnable
			|| PlayerController.inst && PlayerController.inst.isDead
			|| PvController.m_inst && PvController.m_inst.GetPvState() == PvController.PvState.Waiting)
			return false;

		//何かに乗っていたら押せない
		//ボード操作用PlayerControllerがinstにあるのでPlayerController.inst.IsBoardingでチェック
		if (PlayerController.inst && PlayerController.inst.IsBoarding)
			return false;

		// Reached without any UIManager.MainUIVisible check, unlike the other popups, so this kind
		// can still be shown while the main UI is hidden.
		return true;
	}
}
