/*
 * Runs the login-time server checks as one coroutine: a comeback check once per instance, an extra
 * login bonus check on title login only, then the login bonus fetch. Each callback stores its
 * packet only when there is something to show. Afterwards the menu icon and the arrival popup are
 * updated.
 */
using System.Collections;

public class LoginBonusReceive 
{
	//カムバックチェックが終貸しているかを判断する
	public bool isComeBackChecked { get; private set; } = false;

	public ComeBackCheckResponsePacket[] comebacks { get; private set; }
	public ExtraLoginBonusResponsePacket extraLoginResponse { get; private set; }
	public LoginBonusGetResponsePacket loginBonusResponse { get; private set; }

	/// <summary>
	/// ログイン時に呼ばれるリクエスト発行処理
	/// </summary>
	public void StartLoginBonusRequest(bool isTitleLogin)
	{
		CommonUtilBase.StartCoroutine(StartLoginBonusRequestInternal(isTitleLogin));
	}

	private IEnumerator StartLoginBonusRequestInternal(bool isTitleLogin)
	{
		//アイコン消しておく
		MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);


		// Only the callbacks in this run set it, and it drives the popup alone.
		bool isReceived = false;

		//ゲーム起動中に初でのチェックならカムバックチェックを行う
		if (!isComeBackChecked)
		{
			yield return CommonApi.ComeBackChecks((ComeBackCheckResponsePacket[] dst) => {
				bool hasData = true;

				//配送物が1つでも受け取れた場合はtrue
				if (dst != null && dst.Length > 0)
				{
					comebacks = dst;
					isReceived |= hasData;
				}
			});
			// Set even when nothing came back, so later runs skip the comeback check.
			isComeBackChecked = true;
		}

		if (isTitleLogin)
		{
			yield return CommonApi.ExtraLoginBonusCheck((ExtraLoginBonusResponsePacket res) => {
				bool hasData = true;

				//ログイン成功＋テキストが入っている場合はポップアップを発行するようにする
				if (res != null && res.result == ServerApiResult.NotZero && !string.IsNullOrEmpty(res.message))
				{
					extraLoginResponse = res;
					isReceived |= hasData;
				}
			}, 2.0f);

		}
		yield return CommonApi.LoginBonusGetStart((LoginBonusGetResponsePacket response) => {
			bool hasData = true;

			//受け取れる場合はデータを登録する
			if (response != null)
			{
				// Kept only if the daily or the total bonus can be received.
				if (response.dailyLoginBonusInfo.isGetBonus || response.totalLoginBonusInfo.isGetBonus)
				{
					loginBonusResponse = response;
					isReceived |= hasData;
				}
			}

		}, 3.0f);

		// Checks the stored fields, so packets left from an earlier run that were never cleared
		// still show the icon.
		if (comebacks != null || extraLoginResponse != null || loginBonusResponse != null)
		{
			//取得可能のプレゼント（?）を表示
			MenuIconExec.AddIcon(MenuIconDatas.IconKind.LoginBonus);
		}

		//受け取っていたら
		if (isReceived)
		{
			//割り込みポップアップで「新規配送が追加されました」ポップアップを表示
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.INFO_NEW_DELIVERY), false);
			PlayerController.inst.AddEffectStock(PlayerController.EffectType.RareDrop);
		}
	}

	// 現在参照しているログインボーナスの情報をきれいにする
	public void ClearLoginBonusInfo()
	{
		comebacks = null;
		extraLoginResponse = null;
		loginBonusResponse = null;
	}
}
