/*
 * Plays, one after another, the login notices held by GameSystem.inst.loginBonusReceive: comeback
 * dialogs, an extra-login message, then the daily and cumulative bonus windows. Each window is
 * waited on until it closes. After that it removes the login-bonus menu icon, clears the stored
 * info, invokes the callback and destroys its own GameObject. Create is the only entry point;
 * Start runs as a coroutine once the component is added.
 */
using System;
using System.Collections;
using UGUI;


public class LoginBonusDispExec : UnityEngine.MonoBehaviour
{
	//リクエストを発行するクラスを参照しています
	private LoginBonusReceive receive { get { return GameSystem.inst.loginBonusReceive; } }

	//カムバックシーケンス内でチェック来ていれば取子に使用
	private bool isComeBackChecked { get { return receive.isComeBackChecked; } }
	public ComeBackCheckResponsePacket[] comebacks { get { return receive.comebacks; } }
	public ExtraLoginBonusResponsePacket extraLoginResponse { get { return receive.extraLoginResponse; } }
	public LoginBonusGetResponsePacket loginBonusResponse { get { return receive.loginBonusResponse; } }

	// 終了通知処理
	private Action resultAction { set; get; }

	/// <summary>
	/// Creates a new GameObject named after this class; resultAction may be null.
	/// </summary>
	public static LoginBonusDispExec Create(Action resultAction = null)
	{
		var gameObject = new UnityEngine.GameObject(nameof(LoginBonusDispExec));
		var exec = gameObject.AddComponent<LoginBonusDispExec>();
		exec.resultAction = resultAction;
		return exec;
	}

	private IEnumerator Start()
	{
		if (isComeBackChecked)
		{
			if (comebacks != null)
			{
				for (int i = 0; i < comebacks.Length; i++)
				{
					var window = UGUI.OkDialog.Create(null, string.Empty, comebacks[i].message, UGUI.DialogBase.BackgroundType.TintButton);
					// A destroyed Unity object tests false, so the loop yields until the dialog is
					// closed.
					while (window)
					{
						yield return null;
					}
				}
			}
		}
		// Shown only when the result is NotZero and the message is non-empty.
		if (extraLoginResponse != null && extraLoginResponse.result == ServerApiResult.NotZero && !string.IsNullOrEmpty(extraLoginResponse.message))
		{
			var window = UGUI.OkDialog.Create(null, string.Empty, extraLoginResponse.message, UGUI.DialogBase.BackgroundType.TintButton);
			while (window)
			{
				yield return null;
			}
		}
		if (loginBonusResponse != null)
		{
			if (loginBonusResponse.dailyLoginBonusInfo.isGetBonus)
			{
				var continueWindow = NotifyLoginContinueWindow.Create(loginBonusResponse);

				//開かれている間は待機する
				while (continueWindow)
				{
					yield return null;
				}
			}
			if (loginBonusResponse.totalLoginBonusInfo.isGetBonus)
			{
				var totalWindow = NotifyLoginTotalWindow.Create(loginBonusResponse);

				//開かれている間は待機する
				while (totalWindow)
				{
					yield return null;
				}
			}
		}

		//機能終了通知
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);
		// Cleared only after every window has been shown, since the windows read these responses.
		receive.ClearLoginBonusInfo();
		resultAction?.Invoke();
		Destroy(gameObject);
	}
}
