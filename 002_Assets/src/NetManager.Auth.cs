/*
 * Handles several network-side client tasks: checking on a siege field whether the player's
 * alliance owns that field's fort, looking up a remaining free gacha, loading shortcut and skill
 * boost data, reporting first-launch login progress, and authenticating against title servers. All
 * StartAuth overloads funnel into one method that fills in the host list and chooses either a
 * retrying dialog loop or a single attempt. The single attempt rate-limits itself through
 * lastAuthTryTime and, on success, stores the socket plus the account's ban and terms fields.
 * FirstLoginLog wraps StartAuth and EndAuth around most of the log lines it sends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
	#region 攻城落城監視用のコルーチン
	/// <summary>
	/// 所属結社が現在のフィールドの砦を所有しているかを確認し、所有していない場合はダイアログを開いて自分の拠点に転送します。
	/// </summary>
	Coroutine SiegeFortRoomCheck(Action<bool> dest)
	{
		return StartCoroutine(SiegeFortRoomCheckInternal(dest));
	}



	IEnumerator SiegeFortRoomCheckInternal(Action<bool> dest)
	{
		// A null callback becomes a no-op so every later exit can call dest without checking.
		if (dest == null) { dest = res => { }; }

		SiegeFortsElement siegeFortsElement = GlobalResources.instance.siegeFortsData.FindFort(channelFieldNo);
		// A field with no fort entry is not a siege field, so the player may stay.
		if (siegeFortsElement == null)
		{
			dest(true); yield break;
		}

		SiegeFortSimpleInfo? fortInfo = null;
		// fortInfo stays null when the server listing has no entry with this fort_no, and that
		// case also lets the player stay.
		yield return CommonApi.FortInfoListingStart(res => {
			var index = Array.FindIndex(res, item => item.fort_no == siegeFortsElement.fort_no);
			if (index >= 0)
			{
				fortInfo = res[index];
			}
		});
		if (!fortInfo.HasValue) { dest(true); yield break; }

		int alliNo = 0;
		yield return CommonApi.SiegeGetAllianceInfo(arg1 => {
			alliNo = arg1.alli_no;
		}, 0);
		// An alliance number of zero or less, including when the callback never sets it, counts as
		// not owning the fort.
		if (alliNo > 0)
		{
			if (alliNo == fortInfo.Value.owner_allience_no)
			{
				dest(true);
				yield break;
			}
		}

		// dest(false) is reported before the dialog opens, and the map change only happens once
		// the OK callback runs.
		dest(false);
		OkWindowExec.Create(res => 
		{
			// Uses entrance index 0 of the home field; without it the map change is sent with the
			// field number alone.
			var entrance = GlobalResources.instance.fieldEntranceData.find(homeFieldNo, 0);
			if (entrance != null)
			{
				GameCommandApi.RequestCommand("mapchange", new object[] { inst.homeFieldNo, entrance.position_x, entrance.position_y, entrance.position_z });
			}
			else
			{
				GameCommandApi.RequestCommand("mapchange", new object[] { inst.homeFieldNo });
			}
		}, StringTable.GetStringTable(StringTable.TableData.Empire6_UI_011), string.Format(StringTable.GetStringTable(StringTable.TableData.Empire6_UI_012), siegeFortsElement.fort_name));
	}
	#endregion

	void CheckFreeGachaRemaining()
	{
		// Skips the request when the check is already flagged done or notifications are disabled.
		if (GameSystem.inst.freeGachaChecked || !SceneManager.inst.NotifyEnable)
		{
			return;
		}
		StartCoroutine(PaidShop.PaidShopUtil.GetGachaList(this.OnGachaListReceived, "free", string.Empty, 1, this));
	}

	void OnGachaListReceived(PaidShop.GachaInfo[] infos, bool isSuccess)
	{
		if (!isSuccess || infos == null) return;
		// Only the first returned entry is used; freeGachaNo becomes 0 when nothing is left,
		// otherwise it takes that gacha id and the menu icon is added.
		if (infos.Length <= 0 || infos[0].free_remaining <= 0)
		{
			GameSystem.inst.freeGachaNo = 0;
		}
		else
		{
			GameSystem.inst.freeGachaNo = infos[0].gacha_id;
			MenuIconExec.AddIcon(MenuIconDatas.IconKind.FreeGacha);
		}
	}

#region  utils
	IEnumerator SettingShortCut(int playerNo)
	{
		//バフ情報リセット
		playerCtrl.ResetSkillBoostInfo();

		bool isLoadSkillBoost = false;
		bool isLoadShortCut = false;

		// Both loads run side by side, and the WaitUntil below resumes only after both completion
		// callbacks have fired.
		StartCoroutine(playerCtrl.LoadSkillBoost(() => isLoadSkillBoost = true));
		StartCoroutine(ShortCutManager.m_inst.LoadShortCut(() => isLoadShortCut = true, playerNo));

		WaitUntil wait = new WaitUntil( () => isLoadSkillBoost && isLoadShortCut );
		yield return wait;

		// Runs after the wait because it reads isSkillBoost, which LoadSkillBoost sets.
		ShortCutManager.m_inst.InformSkillBoost(playerCtrl.isSkillBoost);

		yield return CommonApi.UpdateShortcutPageMax(idx => { }, this);
    }

	void FadeOutTask()
	{
		UGUI.FadeView.instance.SetColor(Color.black, false);
		UGUI.FadeView.instance.FadeOut(fadeTime);
	}

	public IEnumerator FirstLoginLog(Avabel.Context.Config.LaunchState state)
	{
		//初回起動時以外ならスルー
		if (!Avabel.Context.Config.application.isFirstLaunch)
		{
			yield break;
		}
		// The launch state is stored in PlayerPrefs as its int value under loginStateReporterKey.
		int intState = (int)state;
		switch (state)
		{
			case Avabel.Context.Config.LaunchState.FinishLoading:
				PlayerPrefs.SetInt(loginStateReporterKey, intState);
				CommonApi.SendClientLog("loginstatus,FinishLoading," + StringTable.languageType.ToString() + "," + UnityEngine.Application.platform.ToString() + "," + SystemInfo.deviceModel.ToString());
				break;
			case Avabel.Context.Config.LaunchState.TitleDisp:
				PlayerPrefs.SetInt(loginStateReporterKey, intState);
				// Authenticates through the retrying dialog loop, sends the log, then EndAuth
				// closes the socket.
				yield return this.StartAuth();
				CommonApi.SendClientLog("loginstatus,TitleDisp");
				EndAuth();
				break;
			case Avabel.Context.Config.LaunchState.BeginCharMake:
				PlayerPrefs.SetInt(loginStateReporterKey, intState);
				yield return this.StartAuth();
				CommonApi.SendClientLog("loginstatus,BeginCharMake");
				EndAuth();
				break;
			case Avabel.Context.Config.LaunchState.ClickLogin:
				PlayerPrefs.SetInt(loginStateReporterKey, intState);
				yield return this.StartAuth();
				CommonApi.SendClientLog("loginstatus,ClickLogin");
				EndAuth();
				break;
			case Avabel.Context.Config.LaunchState.BeginLogin:
				PlayerPrefs.SetInt(loginStateReporterKey, intState);
				yield return this.StartAuth();
				CommonApi.SendClientLog("loginstatus,BeginLogin");
				EndAuth();
				break;
			case Avabel.Context.Config.LaunchState.Finish:
				PlayerPrefs.SetInt(loginStateReporterKey, intState);
				CommonApi.SendClientLog("loginstatus,Successed");
				break;
		}
		yield break;
	}

	#endregion


	public Coroutine StartAuth()
	{
		return this.StartAuth(null, null, false);
	}

	public Coroutine StartAuth(Action<int, bool> dest)
	{
		return this.StartAuth(dest, null, false);
	}

	public Coroutine StartAuth(Action<int, bool> dest, HostAndPort candidacyHost)
	{
		return this.StartAuth(dest, new HostAndPort[] { candidacyHost }, false);
	}

	public Coroutine StartAuth(Action<int, bool> dest, HostAndPort[] candidacyHosts, bool isNoDialog)
	{
		if (candidacyHosts == null)
		{
			// With no hosts given, the title server hosts from the current server info are tried.
			candidacyHosts = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
		}

		if (isNoDialog)
		{
			return StartCoroutine(StartAuthInternalNoDialog(dest, candidacyHosts));
		}
		else
		{
			return StartCoroutine(StartAuthInternal(dest, candidacyHosts));
		}
	}

	IEnumerator StartAuthInternal(Action<int, bool> dest, HostAndPort[] trying_hostS)
	{
		if (dest == null) { dest = (res, gm) => { }; }
		int authResult = 0;
		bool isGmFlag = false;

		while (true)
		{
			yield return StartAuthInternalNoDialog((result, isGm) => { authResult = result; isGmFlag = isGm; }, trying_hostS);
			// Result 16 ends the loop. Any other result shows a retry box: 3 shows the maintenance
			// text, negatives show SystemUI1, and the rest show SystemUI3.
			if (authResult == 16)
			{
				break;
			}

			string message = StringTable.SystemUI3;
			if (authResult == 3)
			{
				message = AvabelSetting.Instance.MentenansText;
			}
			else if (authResult < 0)
			{
				message = StringTable.SystemUI1;
			}

			yield return CommonApiBase.MessageBoxTask(null, string.Empty, message, StringTable.RetryUI1, true, GameSystemBase.UIRoot.gameObject, null, true);
			// A GM account hitting result 3 leaves after the dialog and receives 3. Otherwise the
			// state is reset and authentication is tried again.
			if (isGmFlag && authResult == 3)
			{
				break;
			}
			authResult = 0;
			isGmFlag = false;
		}

		dest(authResult, isGmFlag);
	}

	IEnumerator StartAuthInternalNoDialog(Action<int, bool> dest, HostAndPort[] candidacyHosts)
	{
		if (dest == null) { dest = (res, gm) => { }; }

		// A stamp at least 60 seconds old is dropped. For example, an attempt started at 100s
		// blocks a call at 130s with the overload code, but a call at 161s clears it and tries
		// again.
		if (lastAuthTryTime.HasValue && (Time.time - lastAuthTryTime.Value) >= 60f)
		{
			lastAuthTryTime = null;
		}

		if (lastAuthTryTime != null)
		{
			dest(AvabelSetting.Instance.GetDataOnPlatform().NeoAuthLoginOverloadErrorCode, false);
			yield break;
		}
		// An open socket is reported as 16 without connecting again.
		if (socketWapper != null)
		{
			dest(16, false);
			yield break;
		}
		// The stamp is set before the request and cleared in its callback, so a call made while it
		// is in flight gets the overload code.
		lastAuthTryTime = Time.time;
		yield return CommonApi.AuthLoginTask((AuthResponse authResult, TcpSocketWrapper socket) => {
			lastAuthTryTime = null;
			if (authResult == null || socket == null)
			{
				// On failure only result 3 passes through with its GM flag; every other failure is
				// reported as 4097.
				if (authResult != null && authResult.inResult == 3)
				{
					dest(3, authResult.gmFlag);
				}
				else
				{
					dest(4097, false);
				}
			}
			else 
			{
				this.socketWapper = socket;
				banLv = authResult.inBanLevelNo;
				isBanAccountMove = authResult.isBanAccountMove;
				banLostHour = authResult.banLostHour;
				banTradeLostHour = authResult.banTradeLostHour;
				banStartTime = authResult.banStartTime;
				dispBanLv = authResult.banLevel;
				isInspection = authResult.isInspection;

				//規約時間の更新
				hostAndPort = socket.ConnectToHost;
				DateTime dt;
				// An unparsable creation time leaves firstBootDateTime unchanged.
				if (DateTime.TryParse(authResult.accountCreateTime, out dt))
				{
					this.firstBootDateTime = dt;
				}
				this.termAgreeTime = authResult.tosAgreeTime;

				dest(authResult.inResult, authResult.gmFlag);
			}
		}, accinfo, candidacyHosts, 10f, this);
	}

	public void EndAuth()
	{
		// Closing the socket lets a later StartAuthInternalNoDialog connect again instead of
		// returning 16.
		CloseSocket();
	}

	public Coroutine StartLogin(PlayerInfo? info, bool isLogin, int channel, int mapNo)
	{
		// Login from this entry point always passes isAvaUpdate as false.
		return this.StartCoroutine(this.StartLoginInternal(info, isLogin, channel, mapNo, false));
	}

	IEnumerator StartLoginInternal(PlayerInfo? info, bool isLogin, int requestChannel, int mapNo, bool isAvaUpdate, int character_room_no = 0)
	{
		// Forwards to the fuller overload with false inserted before the room number.
		return StartLoginInternal(info, isLogin, requestChannel, mapNo, isAvaUpdate, false, character_room_no);
	}
}
