/*
 * Runs the login and map entry coroutine: it resets client state, waits for login downloads, then
 * loops through connection attempts until one succeeds, gives up or hits a fatal server result.
 * Each attempt closes the socket, probes the auth server, sends a field-entry request and polls
 * for the reply with a timeout; the result code picks retry, abort, a stored critical error or the
 * success path. On success the player is rebuilt from server replies, the field is switched,
 * helper coroutines run in parallel, and room controllers, portals and event UI are created. After
 * the loop a critical error shows an alert and logs out, except during GM maintenance. Otherwise
 * the screen fades in, deferred re-entry and tutorials are handled, and the login flags are
 * cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

using Avabel.Common.Settings.Dialog;
using Avabel.AutoGuide;
using UGUI.DungeonController;

public partial class NetManager : MonoBehaviour {

    private IEnumerator StartLoginInternal(PlayerInfo? info, bool isLogin, int requestChannel,
           int mapNo, bool isAvaUpdate, bool isCheckAppVersion, int account_room_no = 0) {

		bool isChangeOrgServer = false;

		// 旧マップの放浪AIが停止していなかった不具合を防ぐ(システムエラーを起こさないように他に載せていたBHTを削除するなどの対策は別のPRにて対応する）#APP-34309
		AutoGuidePlayerController autoGuide = PlayerController.inst ? PlayerController.inst.autoGuideController : null;
		// An auto-hunt still running from the previous map is stopped with an error message before
		// any login step touches the scene.
		if (autoGuide && autoGuide.IsRunning && autoGuide.CurrentAutoType == AutoGuidePlayerController.AutoType.Hunt) {
			autoGuide.StopNodeOnError (StringTable.GetStringTable (StringTable.TableData.StopAutoHunt));
		}

		// ログイン前にアプリの設定情報（バージョン）をチェック
		if (isCheckAppVersion) {
			// Blocks gameplay input while the settings check runs; the flag stays set through the
			// whole login and is cleared only once entry is finished.
			SceneManager.invalidGamePlay = true;
			CommonUtilBase.CreateConnectDialog ();       // 処理待ち中にダイアログ表示

			bool isUpdated = false;
			// The callback reports whether the fetched settings changed; a change means a newer
			// app version was released.
			yield return CommonUtil.CheckAvabelSettingTask ((bool isChanged) => isUpdated = isChanged, true);

			CommonUtilBase.DeleteConnectDialog ();       // 処理待ちが終了したらダイアログを消す

			// 新バージョンがリリースされていたためログアウト処理へ
			if (isUpdated == true) {
				// The login is abandoned entirely and the logout flow takes over, so nothing below
				// runs.
				yield return LogoutStart ();
				yield break;
			}
		}

		// 初回起動時間ロギング処理 StartLoginInternal の初期に処理をおこなう必要がある
		yield return FirstLoginLog (Avabel.Context.Config.LaunchState.BeginLogin);

        // Marks a login as running until the end of this coroutine, where it is reset after the
        // pending portal removals are applied.
        isLoginWorking = true;

        // Stays 0 when no character info is given; that 0 is what the field-entry request carries
        // as the player number.
        int info_PlayerNo = 0;

        // With no info the current main player identity is kept; with info, name and number are
        // replaced before connecting.
        if (info != null) {

            isBalloonOpen = false;

            mainPlayer.playerNo = info.Value.PlayerNo;
            mainPlayer.playerName = info.Value.CharaName;

            info_PlayerNo = info.Value.PlayerNo;
        }

        isLoginProgress = true;
        // Both pending packets are cleared so that only packets arriving during this login are
        // acted on after entry: the field change for re-entry and the PvP notify for the dungeon
        // controller.
        fieldChangePacket = null;       // 再ログイン要求パケットを破棄
		pvpNotifyResponsePacket = null;

        // Raised so asset loading runs fast while the loading screen is up; it is set back to Low
        // after the map is entered.
        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;

        DateTime task_start_time = DateTime.Now;
        isLogined = false;

        // ログイン
        reloginState = ReloginState.Observe;
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;
        UIManager.inst.mainUI.DestroyPvpPanel ();
        UIManager.inst.mainUI.DestroyEventIcon ();
        UIManager.inst.mainUI.DestroyExitButton ();

        isDamageAnnul = false;
        playerCtrl.InitPC();

        GameSystem.inst.statusEffectData.Clear();

        SoundManager.inst.BgmFadeOut(1.5f);

        // ポータルをリセットする
        if (SceneManager.portalManager != null) {
            SceneManager.portalManager.Reset();
        }

        // 時限・ダンジョンなどの情報をリセット
        GameSystem.inst.eventDefinesManager.Reset();

        FadeOutTask();

        if (UIManager.inst) {
            UIManager.inst.mainUI.DestroyGuideFocus();
        }

        NicoEventMenuManager.Delete();
        mapSpcState = new MapSpecialState();

        // Fade-out was started just above; continuing before it ends would show the teardown of
        // the old scene.
        yield return new WaitWhile(()=> UGUI.FadeView.instance.isFadeOut);

        // ローディングのアセットバンドルDL
        GlobalResources globalResources = GlobalResources.instance;

        // ダウンロード情報
        DownloadAssetBundle dlab = SceneManager.dlAssetBundle;

        // A null download object means there is no login download to wait for and the loading
        // window is skipped.
        if (dlab != null) {
            if (!dlab.IsDoneForLogin) {
                CreateLoadingWindow (true);

                int startProgress = dlab.CurrentProgressForLogin;
                // Progress is rescaled from the value seen now up to the display threshold rather
                // than to 100, so the bar reaches full when the download is done. For example, a
                // start of 40 and a threshold of 90 give a span of 50, and a current value of 65
                // shows 0.5.
                float progress = displayPriorityOverThreshold - startProgress;         // DL完了しているのに100%表示にならないから合わせる

                while (!dlab.IsDoneForLogin) {
                    int dlabProg = dlab.CurrentProgressForLogin;

                    float prog = (dlabProg - startProgress) / progress;

                    loadingComponent.SetMainProgress (prog);
                    yield return null;
                }
                DestroyLoadingWindow ();
            }
        }

        // 別のワールドを選択した場合の処理
        if (ChannelSelectWindow.isWorldSelect) {
            // The callback records whether the world switch happened; that flag shows the
            // return-to-original-server message at the very end.
            yield return ChangeWorld ((bool res) => isChangeOrgServer = res, mapNo);
        }

        // Reuses the port of the last successful entry, which the success path stores; 0 means
        // none yet, so the auth probe picks from the whole title host list.
        int? use_connect_port = (last_connect_port != 0) ? last_connect_port : null;
        // Counter for the channel-full retries, which do not count as timeouts and allow five
        // retries.
        int unrelated_err_count = 0;
        int other_err_count = 0;
        const int timeout_retry_max = 3;
        // Starts at 1 and grows on each unanswered field-entry request; with a limit of 3, the
        // loop gives up once three attempts have timed out and the counter reaches 4.
        int timeout_count_plus1 = 1;

        Coroutine pcDisplayCoroutine = null;
        string critical_err_text = null;
        bool isGMMainte = false;
        int full_error_count = 0;
        int idx, end;

		// マップ進入
		bool isRelogin = false;
		// Stays null unless the success path runs; the fade-in code checks for null before reading
		// the camera animation flag.
		FieldElement fldEle = null;

        // Every pass is one full connection attempt; the loop is left by break (success or
        // critical error), continue (retry) or yield break (abort).
        while(true) {
            // タイムアウトのリトライ上限を超えた場合
            if (timeout_retry_max < timeout_count_plus1) {

                // The retry window shows text, waits for the player to close it, then fades and
                // ends the coroutine without logging out or showing the critical error alert.
                CloseSocket ();

                GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow okw = okWindow.AddComponent<OKWindow>();
                okWindow.transform.localPosition = new Vector3(0,0,-650);
                okw.SetText(StringTable.SystemUI2,StringTable.SystemUI1);

                while (okWindow.activeSelf) {
                    yield return null;
                }

                DestroyImmediate (okWindow);
                //メインメニューまで戻る
                DateTime start = DateTime.Now;
                // The fade is started and then the coroutine waits out the remaining part of
                // fadeTime, so the fade finishes before the coroutine returns.
                UGUI.FadeView.instance.FadeIn (fadeTime);
                double elapsed = (DateTime.Now - start).TotalSeconds;
                if (0 < elapsed && elapsed < fadeTime) {
                    yield return new WaitForSeconds (fadeTime - (int)elapsed);
                }
                yield break;
            }

            // Closed before each attempt so every retry starts from a fresh connection.
            CloseSocket ();

			// 通信テスト --------------------------------------------------
			int result = 0;
            bool isGM = false;
			ServerMappingInfoList serverMappingInfoList = ServerInfo.currentServerInfo.serverMappingInfoList;
			// A known port narrows the probe to one host on that port; otherwise every title host
			// is offered.
			HostAndPort[] hostS = (use_connect_port != null) ? new HostAndPort[] { serverMappingInfoList.GetHost (use_connect_port.Value, serverMappingInfoList.GetTitleServerHostRandom ()) }
																  : serverMappingInfoList.GetTitleServerHostArray (true);
			yield return StartAuthInternalNoDialog ((int outResult, bool outIsGM) => { result = outResult; isGM = outIsGM; }, hostS);

			// Only a NoConnection result lets the attempt go on. Any other result stores an error
			// text and leaves the loop, except maintenance for a GM, which continues while keeping
			// the maintenance text for the alert shown after the loop.
			if (result != (int)AuthLoginResult.NoConnection) {

                isGMMainte = (result == (int)AuthLoginResult.MAINTENANCE) && isGM;

                if (result == (int)AuthLoginResult.UPDATE) {
                    critical_err_text = StringTable.SystemUI1;
                } else if (result == (int)AuthLoginResult.MAINTENANCE) {
					critical_err_text = AvabelSetting.Instance.MentenansText;
                } else {
                    critical_err_text = StringTable.SystemUI3;
                }

                if (!isGMMainte)
                    break;
            }
			// 通信テスト終了 ----------------------------------------------

			// ログインのみプロセスマッピングを更新
			if (isLogin) {
				// The process mapping is refetched only on development servers or when the
				// platform data forces it, and only a non-empty reply replaces the current list.
				if (ServerInfo.currentServerInfo.isDevelopServer || ServerInfo.currentServerInfo.semiDevelopServer || AvabelSetting.Instance.GetDataOnPlatform().ForceGetProccessMapping) {
					// 今まで1回しか取得していなかった仕様から、ログインに切り変わるタイミングで取得するよう仕様変更
					yield return ExchangePacket<GetProcessMappingResponse>((obj) => {
						if (obj.infoS.Length > 0) {
							ServerInfo.currentServerInfo.serverMappingInfoList = new ServerMappingInfoList (obj.infoS);
						}
					}, new GetProcessMappingRequest ());
				}
			}

            if (info.HasValue) {
                // Sent only when a character was chosen; the second argument is passed the same
                // way as for the other sends in this login.
                SendPacket (new CharaChangeRequest (info.Value.PlayerNo), true);
            }

			GameCommandApi.RequestCommand ("EnSmartCh");

			// フィールド開始
            MobfieldInResponse mobfieldin = null;
            // This exchange is not waited on here; the loop below polls mobfieldin so a timeout
            // can be applied.
            ExchangePacket<MobfieldInResponse> ((MobfieldInResponse obj)=> mobfieldin = obj, new MobfieldInRequest (true, isLogin, requestChannel, info_PlayerNo, account_room_no));

			float waitStarttime = Time.time;
			// The wait length depends on the attempt count, so each retry can wait a different
			// time.
			float timeout = CalcLoginTimeOutWait (timeout_count_plus1);
			while (mobfieldin == null) {
				if (Time.time - waitStarttime > timeout) {
					break;
				}
				yield return null;
			}

            // A missing reply counts as a timeout and starts the next attempt.
            if (mobfieldin == null) {
                timeout_count_plus1++;
                continue;
            } else if (mobfieldin.inResult == MapApiResult.PUBLIC_CONNECTION_MAX) {             // チャンネル異常
                unrelated_err_count++;
                // Each retry takes the field number and port offered in the reply; the sixth
                // channel-full result falls through to the generic critical error.
                if (unrelated_err_count <= 5) {             // チャンネル切れの場合はタイムアウトカウンターを増やさないでリトライ(５回まで)
                    mapNo = mobfieldin.inFieldNumber;
                    use_connect_port = mobfieldin.inPort;
                    continue;
                }
            } else if (mobfieldin.inResult == MapApiResult.PRIVATE_CONNECTION_MAX && isTitleLogin == true) {    // ランダムログイン失敗
                CloseSocket ();
                DateTime start = DateTime.Now;
                UGUI.FadeView.instance.FadeIn (fadeTime);
                double elapsed = (DateTime.Now - start).TotalSeconds;
                if (0 < elapsed && elapsed < fadeTime) {
                    yield return new WaitForSeconds (fadeTime - (int)elapsed);
                }

                GameObject okWindow = CommonApiBase.CreateUi ("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
                OKWindow okw = okWindow.AddComponent<OKWindow> ();
                okWindow.transform.localPosition = new Vector3 (0, 0, -10);
                okw.SetText ("チャンネル接続失敗",
                             "接続チャンネルがいっぱいです。\nチャンネル選択画面に戻ります。");

                while (okWindow.activeSelf) {
                    yield return null;
                }

                DestroyImmediate (okWindow);
                yield break;
            } else if (mobfieldin.inResult == MapApiResult.PRIVATE_CONNECTION_MAX && isTitleLogin != true) {     // ランダムログイン失敗
                // Away from the title screen, the first full result retries the last selected
                // channel on the last good port, and the second lets the server choose the channel
                // on the port it reported. A third has no case and falls through to the generic
                // critical error.
                full_error_count++;

                switch (full_error_count) {
                    case 1:
                        // 直前に選択したチャンネルにログイン変更
                        requestChannel = channelNo;
                        unrelated_err_count = 0;
                        if (last_connect_port != 0) {
                            use_connect_port = last_connect_port;
                        }

                        continue;

                    case 2:
                        // 指定ポートへ接続
                        requestChannel = 0;
                        unrelated_err_count = 0;
                        if (mobfieldin.inPort != 0) {
                            use_connect_port = mobfieldin.inPort;
                        }

                        continue;
                }
            } else if (mobfieldin.inResult == MapApiResult.TOKEN_NOT_UNIQUE) {
                // Token errors show an alert, then the re-login flow takes over and this coroutine
                // ends.
                DestroyLoadingWindowNow ();
                yield return new WaitForSeconds (fadeTime);
                yield return CommonApiBase.AlertBoxStart (StringTable.GetStringTable (StringTable.TableData.MsgMaintenance));
                yield return ReloginStart ();
                yield break;
            } else if (mobfieldin.inResult == MapApiResult.TOKEN_LIMIT) {
                DestroyLoadingWindowNow ();
                yield return new WaitForSeconds (fadeTime);
                yield return CommonApiBase.AlertBoxStart (StringTable.GetStringTable (StringTable.TableData.TokenLimit));
                yield return ReloginStart ();
                yield break;
            } else if (mobfieldin.inResult == MapApiResult.NOT_FOUND_CHANNEL_GROUP || mobfieldin.inResult == MapApiResult.MOBFIELDIN_FULL) {
                other_err_count++;
                // Waits one second between up to three retries; a fourth failure falls through to
                // the generic critical error.
                if (other_err_count <= 3) {
                    // チャンネル情報が取得できなかったorルーム満員の場合はタイムアウトカウンターを増やさないでリトライ
                    yield return new WaitForSeconds (1);
                    continue;
                }
            } else if (mobfieldin.inResult == MapApiResult.PACKET_RES_OK) {
                channelLoginState = ChannelLoginState.OK;
            }

            // Any result not consumed by a retry or an abort above ends the loop with a critical
            // error text chosen by result code.
            if (mobfieldin.inResult != MapApiResult.PACKET_RES_OK) {
                switch (mobfieldin.inResult) {
                    case MapApiResult.MAINTENANCE:
						// Siege fields get their own maintenance message; mapNo here may already
						// have been replaced by a channel-full retry.
						if(TowerAttackController.CheckSiegeField(mapNo)) {
							critical_err_text = StringTable.GetStringTable(StringTable.TableData.MsgMaintenanceCastle);
						} else {
							critical_err_text = StringTable.GetStringTable(StringTable.TableData.MsgMaintenance);
						}

						break;

                    case MapApiResult.UPDATE_REQUEST:
                        critical_err_text = StringTable.SystemUI6;
                        break;

                    default:
                        critical_err_text = StringTable.SystemUI7;
                        break;
                }
                break;
            } else {
                // ログイン済み
                if (isLogin) {
                    // Notifications stay enabled unless a per-player disable key is stored; with
                    // no character info they are always enabled.
                    SceneManager.inst.NotifyEnable = info != null ? !PlayerPrefs.HasKey (GameConstants.LOGIN_NOTIFY_DISABLE + info.Value.PlayerNo) : true;
                }

                // パッシブ情報
                playerCtrl.InitPassibInfo ();
                playerCtrl.InitBufInfo ();
                playerCtrl.InitServerStatus ();
                playerCtrl.InitFinalStatus ();

                // The radius for receiving nearby objects follows the player's draw distance
                // setting.
                float dist = fieldPlayerManager.GetDrawDist ();
                CommonApi.SetObjRecieveRadius (dist);

                {
                    // The channel number is updated only when the reply carries a world channel.
                    int? world_channel = mobfieldin.in_world_channel;
                    if (world_channel != null) {
                        channelNo = mobfieldin.in_world_channel.Value;
                    }
                }

                // MyRoom編集中マップから他のマップへのログイン時、更新中のデータが残っていがちょーい。
                // そこで、MyRoom編集中以外のマップへのログイン時に強制クリアすることで回避。
                bool isInMyRoom = MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(mobfieldin.inFieldNumber);
                // Pending edit data is cleared whenever the target map is not a MyRoom map.
                if (!isInMyRoom) MyRoomEdit.MyRoomEditManager.GetInstance().Clear();

                // サブバッグ内アイテムの一括処理
                if (isDumpSubbag) {
                    // The flag is cleared only after the dump coroutine finishes, so an exception
                    // there leaves it set.
                    yield return CommonApi.AllDumpInSubbagItem ();
                    isDumpSubbag = false;
                }

                // フェードアウト処理中のチェック
                yield return new WaitWhile(()=> UGUI.FadeView.instance.isFadeOut);

					// The catch block is why no yield appears inside: C# does not allow yield
					// return in a try block that has a catch clause. Any exception here turns into
					// the generic critical error.
					try {
						PlayerCamera.inst.enabled = true;		// リソースロード中も画面を出すために有効にする
						if (info != null) {
							var quality = SceneManager.inst.graphicConfig.GetAvatarQuality (playerCtrl);
							// The avatar load runs alongside the following steps; the coroutine
							// handle is awaited after the loop, before the loading dialog is
							// removed.
							pcDisplayCoroutine = StartCoroutine(AvatarUtil.SetAvatarTask (playerCtrl, info.Value, quality));

							// デフォルトスキル情報設定(武器情報はここで設定が必要なため)
							int category = ItemUtil.GetWeaponCategory(info.Value.EquipWeapon1);
							int leftCategory = ItemUtil.GetLeftWeaponCategory(info.Value.EquipWeapon2);
							int isDual = ItemUtil.GetDualType(info.Value.EquipWeapon1, info.Value.EquipWeapon2);
							playerCtrl.SetDefaultSkill(category, isDual, leftCategory);
						} else {
							// Without character info, the avatar is refreshed only when needed: a
							// fixed avatar type, no avatar yet, or an explicit update request;
							// otherwise only graphics quality is reapplied.
							if (playerCtrl.fixedAvatarType != FieldPlayerController.FixedAvatarType.None) {
								if (playerCtrl.tempAvatarDisplay != null) {
									playerCtrl.GetAvatar.set (playerCtrl.tempAvatarDisplay);
									playerCtrl.tempAvatarDisplay = null;
								}
								pcDisplayCoroutine = AvatarUpdate (playerCtrl);
							} else if (playerCtrl.GetAvatar == null) {
								pcDisplayCoroutine = StartCoroutine(AvatarUtil.SetVariousTask (playerCtrl, 1));
							} else if (isAvaUpdate) {
								pcDisplayCoroutine = AvatarUpdate (playerCtrl);
							} else {
								playerCtrl.UpdateGraphicsQualityByOptionSetting();
							}
						}

                        // シーンをまたぐとAerogelで読み込んだClipが、Maidへ設定され、Destroyされないままとなっているため削除する。
                        playerCtrl.RemoveAllMasterAnimClip();

						// step:1.その他処理
						m_seatNo = mobfieldin.inSeatNumber;
						// The seat number from the reply is copied onto the controller.
						playerCtrl.seatId = m_seatNo;	// プレキャラ生成を早めたので、自分のプレキャラからは自分のシート番号を参照できない。 -> そのための対策

						// スキル情報リクエスト。サーバ側で発行していないと、スキルメニューが開けなくなるため。
						SendPacket (new SkillAdjustStatusRequest (), true);

					} catch (Exception ) {
						critical_err_text = StringTable.SystemUI7;
						break;
					}

                    // キャラクターステータスリクエスト
                    yield return ExchangePacket<ChrStatResponsePacket> (playerCtrl.playerStatus.SetStatus, new ChrStatRequestPacket ());

                    // キャラクターデータリクエスト
                    ChrInfoResponsePacket playerInfo = null;
                    // The trap predicate accepts only the character info reply whose seat number
                    // matches this player's seat.
                    yield return ExchangePacketWithTrap<ChrInfoResponsePacket>((ChrInfoResponsePacket obj) => playerInfo = obj,
                                                                   new ChrInfoRequestPacket (mobfieldin.inSeatNumber),
                                                                   (ChrInfoResponsePacket obj) => obj.inSeatNumber == mobfieldin.inSeatNumber);

                    // The local player identity is overwritten with the server's values, whatever
                    // was taken from the character info earlier.
                    mainPlayer.playerNo = playerInfo.inPlayerNo;
                    mainPlayer.playerName = playerInfo.inCharaName;
                    mainPlayer.guildNo = playerInfo.guild_no.Value;
                    mainPlayer.alliNo = playerInfo.alli_no;
                    mainPlayer.FieldPlayerCtrl.EventstaffType = playerInfo.eventstaff_type;
					playerCtrl.guildName = playerInfo.guild_name;

					// Team type is optional in the reply; when absent the current team type is
					// kept.
					if (playerInfo.teamType != null) {
						mainPlayer.teamType = playerInfo.teamType.Value;
					}

                    UIManager.pvpPanelActive = false;
                    UIManager.chatActive = true;

                    GameSystem.inst.questManager.BeginFullUpdate ();
                    SceneManager.questProgressManager.LoadQuestID (mainPlayer.playerNo);

                    // ギルドルーム先行説明
                    isGuildRoomOpen = false;
                    CommonApi.GuildRoomOpenCheck ();

					//ショップ購入によるステータス補正
					if (AccountInfo.inst.is_charged_course == true) {
						// The shop course effect is started with an empty callback, so its result
						// is not checked here.
						CommonApi.ShopCourseAffectStart ((ServerApiResult) => {});
					}

                    // フィールド情報(マップ切り替えを含む)
                    PvpRoomDetailInfo? roomDetailInfo = null;
                    // Room details are fetched before the field change and passed into it; a null
                    // value later means an ordinary field with no room controller.
                    yield return CommonApi.PvpGetRoomDetailStart (arg1=> roomDetailInfo = arg1 );
                    yield return ChangeField ("SceneField", mobfieldin, roomDetailInfo);
                    {
                        // Coroutines added here start at once and run in parallel with the
                        // following setup; they are all awaited further down, before room
                        // controllers are created.
                        var process = new List<Coroutine> ();

                        // OverheadIconデータ取得(初回のみ取得)
                        if (OverheadPanel.OverheadIconCtrl.isPvPDataLoaded == false) {
                            process.Add (StartCoroutine (OverheadPanel.OverheadIconCtrl.UpdatePvPData ()));
                        }

						// タワー攻撃/攻城戦の状態確認
						process.Add(OverheadPanel.OverheadIconCtrl.UpdateSiegeFortInfo ());

                        // タイトルからのログイン時のみ取得
                        if(isTitleLogin == true) {
                            process.Add (CommonApi.ListingFriend (GameSystem.inst.friendDatas.SetFriendList, false));
                        }

                        // ブラックリストのキャッシュ
                        if (BlackListManager.IsAlreadyGet == false) {
                            process.Add (StartCoroutine(BlackListManager.GetBlackListInfo ()));
                        }

                        //ショートカット設定コルーチン
                        process.Add (StartCoroutine (SettingShortCut (playerInfo.inPlayerNo)));

                        // 開始時の音声をキャッシュ
                        if (info != null) {
                            playerCtrl.playerStatus.charaNo = info.Value.PlayerNo;
                            // The voice download starts without being awaited and is not part of
                            // the awaited list.
                            StartCoroutine (VoiceSoundManager.instance.DownloadVoiceGroup (info.Value.JobNo, (byte)info.Value.SexNo));
                        }
                        VoiceSoundManager.instance.AllUnLoad ();
                        CommonUtilBase.StartCoroutine(EmotionMenuExec.EmotionReleaseCheckTask ());

                        // stampに関するユーザーデータ取得
                        StartCoroutine (StampUserData.GetStampData ());

                        // 使用可能なチュートリアル動画アイコンを設定する
                        SettingTutorialMovieIcon ();

                        // クエスト完了後に取得するクエストアイコンの削除処理
                        if (MenuIconExec.IsExistsIcon (MenuIconDatas.IconKind.Quest) &&
                            PlayerPrefs.HasKey ("Out_Of_Quest_" + mainPlayer.playerNo + "_" + GameSystem.inst.menuIconDatas.questNo)) {
                            MenuIconExec.DeleteIcon (MenuIconDatas.IconKind.Quest);
                        }

						// ACショップの再生回数回復状況がわからないので、アイコンを取得しに行くように再修正 #APP-26053
						if (!AvabelSetting.Instance.GetDataOnPlatform ().IgnoreACShop) {
							CheckFreeGachaRemaining ();
						}

                        // Looked up after ChangeField, so the field number used is the one of the
                        // field just entered.
                        fldEle = GlobalResources.instance.fieldData.find (channelFieldNo);

                        // The callback captures fldEle, so both icon checks use the field found
                        // just above.
                        LoadHomeFieldNo (() => {
                            // ホーム帰還アイコンの表示
                            MenuIconExec.CheckCreateHomeReturnIcon ();

                            // クエスト受注アイコンの表示
                            MenuIconExec.CheckCreateQuestAcceptIcon (fldEle);
                        });

                        // 初期配置
                        if (playerCtrl.playerStatus.hp <= 0 && TutorialManager.inst == null) {
                            // HPが０以下だったら
                            playerCtrl.Kill (true);       // 死んだとして死亡モーション後、帰還ダイアログ表示
                            StartReturnHomePointDialog ();
                        } else {
                            // HPが０以上は蘇生モーション後、待機モーションに
                            playerCtrl.SetStandbyAnimation();
                        }

                        // ログイン成功
                        isLogined = true;

                        // 課金ボーナス状態取得
                        CommonApi.CharSpecialBonusInfoStart ((buffInfo) => playerCtrl.SetLoginBornusBuf (buffInfo));

                        //RewardBoxIcon削除
                        RewardBoxIcon.IconDelete();

                        //WvW強制モーション削除
                        SceneManager.wvwForceObjectManager.Clear();

                        // WvW設定
                        yield return SettingWvW ();

                        // Each stored coroutine is yielded in turn; they were already running, so
                        // the wait lasts about as long as the slowest one.
                        idx = 0;
                        end = process.Count;
                        while (idx < end) {
                            yield return process [idx];
                            idx++;
                        }

                        // タイトル/シーンロード等、キャラが設定された直後は内部のUIがおかしな描画を行うため再描画
                        playerCtrl.LifeBarUpdate (true, true);

                        // ルームデータの生成
                        if (roomDetailInfo != null) {
							// The room mode picks the controller to build; several PvP-style modes
							// share PvController, and the defense modes are created without
							// waiting.
							switch(roomDetailInfo.Value.roomMode) {
							case PvpRoomMode.League:
							case PvpRoomMode.Pvp: 			
								yield return PvController.CreatePvController (roomDetailInfo.Value);
								break;
							case PvpRoomMode.EvolutionDungeon:
								yield return EvolutionDungeonController.Create (roomDetailInfo.Value);
								break;
							case PvpRoomMode.MapQuest:
								yield return QuestMapController.Create (roomDetailInfo.Value);
								break;
							case PvpRoomMode.WorldBossQuest:
								yield return QuestWorldBossMapController.Create (roomDetailInfo.Value);
								break;
							case PvpRoomMode.Officialpvp:
								yield return OfficialPvController.Create (roomDetailInfo.Value);
								break;
							case PvpRoomMode.Challenge:
								yield return CDgnController.Create (roomDetailInfo.Value);
								break;
							case PvpRoomMode.TechnicalBattle:
								yield return TechBattleRoomController.Create (roomDetailInfo.Value);
								break;
							case PvpRoomMode.UserRaid:
								yield return UserRaidMapController.Create (roomDetailInfo.Value);
								break;
                            case PvpRoomMode.Drill:
                                yield return PvController.CreatePvController (roomDetailInfo.Value);
                                break;
                            case PvpRoomMode.RewardDrill:
                                yield return PvController.CreatePvController (roomDetailInfo.Value);
                                break;
							case PvpRoomMode.Defense:
							case PvpRoomMode.TecDefense:
                                DefenseController.Create(roomDetailInfo.Value);
								break;
							}

							// ギルド訪問対策
							if (GuildRoomFarmController.instance != null) {
								if (roomDetailInfo.Value.room_uid == GuildRoomFarmController.instance.room_uid) {
									StartCoroutine (GuildRoomFarmController.instance.MapInTask ());
								} else {
									Destroy (GuildRoomFarmController.instance.gameObject);
								}
							}
						} else {
							if (GuildRoomFarmController.instance != null) {
								Destroy (GuildRoomFarmController.instance.gameObject);
							} else if(TowerAttackController.CheckSiegeField(fldEle.field_no)) {
								// タワー攻撃攻城戦フィールド
								yield return TowerAttackController.Create (arg1=> {} );
							}

                            //非ルールダンジョン
                            bool is_non_rule_map = fldEle.is_non_rule_map;

							// Random dungeons and non-rule maps always get an exit button; other
							// fields may lose an existing one.
							if (fldEle.is_random_dungeon) {
								SceneManager.inst.ReserveMapNamePlateShow(SceneManager.currentField.field_jname, 1.7f);
								UIManager.CreateExitButton();
							} else if (is_non_rule_map) {
                                UIManager.CreateExitButton();
							} else {
								if (UIManager.existExitButton == true) {
									if (fldEle.field_no < instanceDungeonNo || fldEle.field_rule != FieldVsRule.PVRULE) {
										if(is_non_rule_map == false) {
											bool showExitButton = false;
											ConstElement layoutMapVal = GlobalResources.instance.constData.Find ("LayoutMapNo");
											// The exit button is kept on the map named by the
											// LayoutMapNo constant, whose first value is parsed as
											// a field number, and on MyRoom maps in layout mode.
											if (layoutMapVal != null && int.Parse (layoutMapVal.value [0]) == mobfieldin.inFieldNumber) {
												showExitButton = true;
											}

											if (!showExitButton) {
												var inst = MyRoomEdit.MyRoomEditManager.GetInstance ();
												if (inst.IsMyRoom (mobfieldin.inFieldNumber) && inst.is_layout_room) {
													showExitButton = true;
												}
											}

											if (!showExitButton) {
												UIManager.DestroyExitButton ();
											}
										}
									}
								}
							}
						}

						// フィールドイベント
						// キャラダンジョン
						if (CDgnController.m_inst != null) {
							// When the challenge dungeon controller exists, portals from the reply
							// are added as challenge portals; otherwise they are added as normal
							// portals with ids and player positions.
							foreach (var elem in mobfieldin.portalInfoS) {
								portalManager.AddNewChallengePortal (elem.field_no, 0, elem.pos);
							}
						} else {
							foreach (var elem in mobfieldin.portalInfoS) {
								portalManager.AddNewPortal (elem.portal_id, elem.field_no, 0, elem.pos, elem.player_pos);
							}
						}

						// Each event present in the reply sets up its UI and then resets the
						// shortcut bar to page 0 in normal mode.
						if (mobfieldin.ExistNicoTeam) {
                            yield return NicoEventMenuManager.CreateNicoEventMenu();
                            playerCtrl.LifeBarUpdate(true, true);
                            ShortCutManager.m_inst.ShortCutChange(0);
                            ShortCutManager.m_inst.SetNormalMode();
						}

                        if (mobfieldin.ExistEvent201509) {
                            Event201509.EventController.Create();
                            ShortCutManager.m_inst.ShortCutChange(0);
                            ShortCutManager.m_inst.SetNormalMode();
                        }

                        if (mobfieldin.ExistAsfGuildBattle) {
                            AsfGuildBattle.EventController.Create();
                            ShortCutManager.m_inst.ShortCutChange(0);
                            ShortCutManager.m_inst.SetNormalMode();
                        }

                        // PV予約カウントダウンのチェック & 生成
                        if (fldEle.field_rule == FieldVsRule.PVRULE) {
                            CheckPvReserve();
                        } else {
                            if (PvStartTimer.inst != null) {
                                PvStartTimer.inst.Destroy ();
                            }
                        }

                        // ホーム帰還アイコンの表示可否
                        // 表示対象から生成状態の可能性があるため、フラグで削除させる
                        if (!mobfieldin.isEnableHomeReturnIcon) {
                            MenuIconExec.DeleteIcon (MenuIconDatas.IconKind.HomeReturn);
                        }

                        // パーティ情報表示・更新
                        if (PartyManager.inst != null) {
                            PartyManager.inst.GetPartyInfoExec ();
                        }
                        // レベルアップアイコン表示条件判定
                        if (PlayerPrefs.HasKey ("ShowLevelUpIcon_" + mainPlayer.playerNo.ToString ())) {
                            MenuIconExec.AddIcon (MenuIconDatas.IconKind.LevelUp);
                        }

                        // The field object reset is queued instead of run here; the re-entry path
                        // at the end waits until queued async work is done.
                        asyncProcessOrderQueue.Enqueue(SceneManager.fieldObjectManager.ResetFieldObjects(channelFieldNo));

                        // Stored so the next login probes this port first.
                        last_connect_port = hostAndPort.port;

						// お知らせセール確認
						SceneManager.noticeSaleExec.CheckNoticeSale (fldEle);

                    }
                    // ログイン処理終了
                    break;
            }
        }

        // クリティカルエラー処理
        if (critical_err_text != null) {
			DestroyLoadingWindowNow ();
			yield return new WaitForSeconds (fadeTime);
            yield return CommonApiBase.AlertBoxStart (critical_err_text);
            if (isGMMainte == false) {
                yield return LogoutStart ();
                yield break;
            }
        }

        // キャラのアバター切り替え・生成完了待ち
        if (pcDisplayCoroutine != null) {
            // The avatar coroutine started on the success path must finish before the loading
            // dialog is removed.
            yield return pcDisplayCoroutine;
        }

        // ゴールイマジナリーラインが表示されている場合、除去する
        if (GuideArrow.inst != null) {
            GuideArrow.inst.DestroyObject ();
        }
        if (UGUI.PagedMessageWindow.IsCreated ()) {
            UGUI.PagedMessageWindow.DestroyWindow ();
        }

        // MEMO: これ以前のリクエストが正常な動作ではないため、ここでロード画面を外していいる
        if (ConnectingDialogBase.Inst) {
            ConnectingDialogBase.Inst.Destroy();
        }

        UIManager.inst.mainUI.CheckMenuButtonEnable();

        UIManager.inst.mainUI.UpdateSetting(SceneManager.inst.mainUIConfig);

        bool isReviewDisp = false;
        // Whether a review prompt is due is decided now; the page is shown only after fade-in.
        yield return ReviewReminder.CheckReviewTask ((bool result) => {
            isReviewDisp = result;
        }, channelFieldNo);

        GameSystem.inst.loginBonusReceive.StartLoginBonusRequest (isTitleLogin);

        if (SceneManager.noticeSaleExec.isExecNow) {
            yield return new WaitWhile (() => SceneManager.noticeSaleExec.isExecNow);
        }

        // A field change that arrived during login defers to the end: re-entry is set up instead
        // of fading in, unless airplane mode is on.
        if (fieldChangePacket != null && reloginState == ReloginState.Observe && PluginUtil.IsAirplaneModeOn () == false) {
            // 機内モードならば再ログインせずマップインする
            reloginState = ReloginState.WaitInput;
            isRelogin = true;

        } else {
            // フェードイン
            NetManager.inst.InitProgressIndex ();
            NetManager.inst.DestroyLoadingWindowNow ();
            UGUI.FadeView.instance.FadeIn (fadeTime);

			// The field entry camera animation plays once per field; the PlayerPrefs key is
			// written only after a successful play, so a failed setup tries again on the next
			// entry.
			bool camera_anim_use = (fldEle != null) ? 
				fldEle.camera_anim_use : false;

			if(camera_anim_use == true) {
				string keyName = string.Format ("FieldInAnimPlayed_{0}", channelFieldNo);
				camera_anim_use = !PlayerPrefs.HasKey (keyName);

				if (camera_anim_use == true) {
					var attachCamAnim = Camera.main.gameObject.AddComponent<AttachCameraAnimation> ();
					attachCamAnim.Init (fadeTime);

					if (attachCamAnim.IsFailed == false) {
						// カメラアニメーション前からポストエフェクト等が適応されてしまうのを防止
						attachCamAnim.DisplaySetting (false, false);
						attachCamAnim.AdjustAnimationStartPosition ();

						// Playback waits for the fade to become idle so the animation is not
						// hidden behind it.
						yield return new WaitWhile (() => UGUI.FadeView.instance.isIdle == false);

						attachCamAnim.Play ();

						yield return new WaitWhile (() => attachCamAnim.IsPlaying == true);

						attachCamAnim.DisplaySetting (true, true);
						PlayerPrefs.SetInt (keyName, 0);
					}

					attachCamAnim.Dispose ();
				}
			}
        }

        // The main UI is hidden for a fixed delay and the review page, then shown again.
        if (isReviewDisp) {
            UIManager.MainUIVisible = false;
            yield return new WaitForSeconds (1.7f);

            yield return ReviewReminder.ShowReviewPage ();
            UIManager.MainUIVisible = true;
        }

        // The map name plate is skipped on re-entry and on colosseum fields, and shown only when
        // the field has a name.
        if (!isRelogin) {
            FieldElement fieldEle = SceneManager.currentField;
            if (
                !String.IsNullOrEmpty (fieldEle.field_jname) &&
                fieldEle.field_type != FieldType.Colosseum &&
                fieldEle.field_type != FieldType.EventColosseum
              ) {
                SceneManager.inst.ReserveMapNamePlateShow (fieldEle.field_jname, 1.7f);
            }
        }

        // Restores the low background loading priority that was raised at the start of login.
        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.Low;
        if (HelpBookManager.m_inst != null && channelFieldNo != tutorialMapNo) {
            HelpBookManager.m_inst.HelpUpdateMessage((byte)HelpBookManager.HelpUIReleaseCategory.Control);
        }

        GuildManager.m_inst.GuildApplyCheck ();
        GuildManager.m_inst.GetGuildPermmision ();

        // Gameplay input is re-enabled here, together with a short movement send interval.
        SceneManager.invalidGamePlay = false;
        moveSendInterval = 0.1f;
        // TowerAttackController生成後、自身で制御している
        if (TowerAttackController.m_inst != null) TowerAttackController.m_inst.StartInvincible();
        else SpecifiedSecondDamageAnnul (GetInvincibleTime ());

        if (GlobalResources.instance.fieldStatusData.IsAdjustStatusField (channelFieldNo)) {
            UGUI.InformTextWindow.ShowText (StringTable.GetStringTable( StringTable.TableData.StatusShowOff), false, Color.yellow);
        }

        // Cleared before the final checks; isLoginWorking stays set until the pending portal
        // removals are applied.
        isLoginProgress = false;

        //モーションすり抜け防止のためログイン後、瞬時に自身の位置情報を送信
        if(PlayerController.inst.isDead){
            SendMove(PlayerController.inst.transform.position, PlayerController.inst.transform.rotation.eulerAngles);
        }

        bool isLoginOk = true;
        // A false result means the siege game is ending, and the coroutine stops here without the
        // remaining steps.
        yield return SiegeFortRoomCheck ((bool arg1) => isLoginOk = arg1);
        if (isLoginOk == false) {
            // ゲーム切り上げ演出中
            yield break;
        }

        if (isChangeOrgServer) {
            yield return ChannelSelectWindow.ReturnOriginServerMsg ();
        }

        // Jump時
        if (JobNPCJampManager.IsJump) {
            // One of the two job NPC flows is started: the follow-up to a jump in progress, or a
            // check for starting a new jump on this field.
            StartCoroutine (JobNPCJampManager.JumpAfter ());
        }
        // Jump開始
        else {
            StartCoroutine (JobNPCJampManager.CheckJumpNPC (channelFieldNo, playerCtrl.playerStatus));
        }
        SceneManager.questProgressManager.ReservationQuestProgressCheck (1.5f, QuestProgressManager.RESERVE_TYPE.DEFAULT);

        // Portal ids queued for removal during login are applied now that the portal manager has
        // been filled, then the queue is emptied.
        foreach (var id in deletePortalId) {
            portalManager.RemoveFromPortalId (id);
        }
        deletePortalId.Clear ();
        isLoginWorking = false;
        // The room authority player number is reset to 0 after each login.
        instRoomAuthorityPlayerNo = 0;

        // チャット履歴取得
        if (lastChatHistoryNo != 0) {
            yield return CommonApi.GetRecentChatLog ((ServerApiResult obj) => {}, lastChatHistoryNo);
        }

        // リソースDLリリース待ち
        DownloadAssetBundle download_asset_bundle = SceneManager.dlAssetBundle;
        bool is_first_login_load = false;
        if (download_asset_bundle != null) {
            is_first_login_load = download_asset_bundle.IsFirstLoginLoad;
        }
        // On a first-login download, remaining effects are loaded in the background with an empty
        // error callback.
        if (is_first_login_load) {
            EffectManager.BackgroundLoadAfterLoadEffectStart ((string error_message) => {}, null);
        }

		// 初回起動時間ロギング処理 StartLoginInternal の終了までに処理をおこなう必要がある
		yield return FirstLoginLog (Avabel.Context.Config.LaunchState.Finish);

        // PvP通知の反映
        if (pvpNotifyResponsePacket != null) {
            if (GameSystem.inst.dungeonController != null) {
                GameSystem.inst.dungeonController.ResponseNotify (pvpNotifyResponsePacket.type);
            }
        }

        // 初回チュートリアルを生成
        if (TutorialFlowManager.IsGeneratable (channelFieldNo)) {
            TutorialFlowManager.Create ();
        }

        // 再ログイン
        if (isRelogin) {
            if (fieldChangePacket != null) {
                yield return new WaitWhile (() => isDuringAsyncProcessing);
                NetManager.inst.InitProgressIndex();
                NetManager.inst.DestroyLoadingWindowNow ();
                StartChangeField (fieldChangePacket);
            }
        }

        // フィールド入った直後と前回のログアウト時にクリエイトされた物をブロードキャストで受け取った際のメッセージ
        SceneManager.npcManager.CreateFirstLoginMessage();

		// クリアターゲットを検出
		yield return TutorialClearAchieve.CheckTutorialClearAchieve (mainPlayer.playerNo);

		// The pickup event list is created only when none exists and the current field allows it.
		if(!PickupEventListExec.Instance && PickupEventListExec.IsCreateField()) {
			PickupEventListExec.Create ();
		}
    }
}
