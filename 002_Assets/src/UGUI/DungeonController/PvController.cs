/*
 * Runs the client side of one arena match room, from its waiting phase through the fight to the
 * result screen and the exit. A static coroutine builds the single controller from the server's
 * room details, and the base class then drives per-state handlers that keep the timer, the score
 * labels and the start and exit buttons in step. Server notifications switch between these states,
 * and fresh room details from the server are re-filtered so that team indexes stay consistent.
 * Rule data can impose a fixed avatar or shortcut set on a team, and ranks are recomputed from
 * kills, scores or deaths whenever the result labels or the result windows need them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UGUI.DungeonController {
	/// <summary>キャラ闘技場のコントローラー</summary>
	public class PvController : DungeonControllerSuperClass {
		/// <summary>戦況UI</summary>
		private const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";
		/// <summary>
		/// Prefab used instead of the normal count panel, but only when a spectator watches the
		/// event match that isEvent201502PvP detects.
		/// </summary>
		private const string Event201502PrefabPath = "UGUI/DungeonController/CountObject_Event201502PvP";
		/// <summary>ルーム種別</summary>
		public override RoomType roomType { get { return RoomType.PvGv; } }

		/// <summary>自分のチーム</summary>
		private int myTeam = 0;
		/// <summary>戦況UI</summary>
		protected PvpCountPanel countPanel { get; set; }
		/// <summary>
		/// Both result labels read through countPanel, so they are only usable after CountUICreate
		/// has built the panel.
		/// </summary>
		private UnityEngine.UI.Text redResultCountLabel { get { return countPanel.redResultCountLabel; } }
		/// <summary>
		/// In the rank/score rule group this label shows the local team's kill count or score, not
		/// the blue team's value.
		/// </summary>
		private UnityEngine.UI.Text blueResultCountLabel { get { return countPanel.blueResultCountLabel; } }
		/// <summary>時間表示UI</summary>
		protected override UnityEngine.UI.Text countLabel { get { return this.countPanel.countLabel; } }
		/// <summary>時間表示UIのゲームオブジェクト</summary>
		protected override GameObject countObj { get { return countPanel ? countPanel.gameObject : null; } }
		/// <summary>観戦しているか</summary>
		private bool m_IsWatching = false;
		/// <summary>班のメンバーを表示するか</summary>
		protected override bool isMemberDisp { get { return false; } }
		/// <summary>戦況UI</summary>
		protected PvpCountPanel_Event201502 eventCountPanel { get; set; }
		/// <summary>
		/// These name labels exist only on the event panel, so they are valid only while
		/// eventCountPanel was the panel that got created.
		/// </summary>
		private UnityEngine.UI.Text redResultNameLabel { get { return eventCountPanel.redResultNameLabel; } }
		private UnityEngine.UI.Text blueResultNameLabel { get { return eventCountPanel.blueResultNameLabel; } }

		/// <summary>
		/// Rank per team type, rebuilt by RankUpdate; GetMyGuildRank looks the local team up here.
		/// </summary>
		private CompactDictionary<GameConstants.TeamType, int> teamRank;
		/// <summary>
		/// Same ranks as teamRank, paired with the team info; ResultDisp sorts this list by rank
		/// before it opens a result window.
		/// </summary>
		private List<TeamRank> TeamRankList;
		/// <summary>
		/// Set in Awake and cleared in OnDestroy; CreatePvController does nothing while it is set,
		/// which keeps a single controller alive.
		/// </summary>
		public static PvController m_inst;

		/// <summary>
		/// Spawn centre passed to the random map change in ExitExec when the player returns to the
		/// reception field.
		/// </summary>
		public static readonly Vector3 PV_RETURN_CENTER_POS = new Vector3(-20f, 0.2f, 0f);

		/// <summary>
		/// Name colours can change in every state except Create and ExitWait, the two states that
		/// IsGamePlaying rejects.
		/// </summary>
		public override bool enableNameColorChange { get { return IsGamePlaying(); } }
		public override bool isWatching { get { return m_IsWatching; } }
		public override byte returnEntranceNo { get { return 5; } }

		/// <summary>ルールデータ</summary>
		public PvRuleElement ruleElement { get; private set; }

		/// <summary>
		/// Matches only when the configured id is positive and equals the room's master id, so an
		/// absent or zero constant turns the event mode off.
		/// </summary>
		public bool isEvent201502PvP {
			get { return event201502_pvp_id > 0 && event201502_pvp_id == myRoomDetailInfo.any_master_id; }
		}

		public bool isLeagueMode {
			get { return myRoomDetailInfo.roomMode == PvpRoomMode.League; }
		}

		public PvState GetPvState() { return this.state; }

		/// <summary>有効？</summary>
		public static bool isEnable { get { return stb_is_enable; } }
		/// <summary>
		/// Static mirror of the controller's lifetime: Awake sets it and OnDestroy clears it.
		/// </summary>
		private static bool stb_is_enable = false;

		/// <summary>
		/// Read from the constant table in Awake; it stays 0 when the constant is missing.
		/// </summary>
		private int event201502_pvp_id = 0;

		/// <summary>部屋情報</summary>
		public PvpRoomDetailInfo GetMyPvpRoomDetailInfo() { return myRoomDetailInfo; }

		/// <summary>
		/// Every state except Create and ExitWait counts as playing, so the idle Non state also
		/// returns true.
		/// </summary>
		public bool IsGamePlaying() {
			if (this.state == PvState.Non
			 || this.state == PvState.Stundby
			 || this.state == PvState.Waiting
			 || this.state == PvState.Playing
			 || this.state == PvState.End) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Narrower than IsGamePlaying: only the fight itself and its ending count.
		/// </summary>
		public bool IsGameFighting() {
			if (this.state == PvState.Playing
			 || this.state == PvState.End) {
				return true;
			}
			return false;
		}

		public FieldVsRule GetRoomRule() {
			return myRoomDetailInfo.rule;
		}

		/// <summary>
		/// Indexes refer to the filtered team array that RoomTeamInfoSetUp leaves, so the same team
		/// type can move to a new index after the Empty team is removed; returns -1 for a team that
		/// is not in the room.
		/// </summary>
		public override int GetTeamIndex(GameConstants.TeamType teamType) {
			for (int i = 0; i < myRoomDetailInfo.teamInfoS.Length; i++) {
				if (myRoomDetailInfo.teamInfoS[i].team_type == teamType) {
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Leaders are only recognised under the BattleRoyal rule; every other rule, and any
		/// unknown team, gives false.
		/// </summary>
		public bool IsTeamLeader(int in_playerNo, GameConstants.TeamType teamType) {
			if(myRoomDetailInfo.rule != FieldVsRule.BattleRoyal) {
				return false;
			}

			int	teamIndex = GetTeamIndex(teamType);
			if( teamIndex >= 0 
				&& myRoomDetailInfo.teamInfoS[teamIndex].leader_character_no == in_playerNo) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fetches the local player's guild number first and only then counts, so the callback
		/// receives true when this guild's players already fill the room's join limit.
		/// </summary>
		public static IEnumerator IsGuildMemberJoinCount(Action<bool> result, PvpRoomDetailInfo roomInfo) {
			int myGuildNo = 0;
			yield return CommonApi.GetGuildInfoStart((info, members) => {
				myGuildNo = info.guild_no;
			});

			int membercount = GetGuildMemberCount(myGuildNo, roomInfo);

			if (membercount >= roomInfo.maximum_join) {
				result(true);
			}
			else {
				result(false);
			}
		}

		/// <summary>
		/// Counts every player whose team belongs to the given guild; if several teams share that
		/// guild number, the players of each of those teams are added.
		/// </summary>
		private static int GetGuildMemberCount(int guildNo, PvpRoomDetailInfo roomInfo) {
			int membercount = 0;
			foreach (PvpRoomTeamInfo tinfo in roomInfo.teamInfoS) {
				if (tinfo.guild_no != guildNo) {
					continue;
				}
				foreach (PvpRoomPalyerInfo pinfo in roomInfo.playerInfoS) {
					if (tinfo.team_type == pinfo.team_type) {
						membercount++;
					}
				}
			}
			return membercount;
		}

		/// <summary>
		/// Adding the component runs Awake at once, so m_inst and the watch flag are set before the
		/// room data is copied in here; the team list is filtered before myTeam is looked up so
		/// that the index matches the filtered array.
		/// </summary>
		public static IEnumerator CreatePvController(PvpRoomDetailInfo in_roomDetailInfo) {
			if (m_inst != null)
				yield break;

			PvpRoomDetailInfo detailInfo = in_roomDetailInfo;

			GameObject go = new GameObject("PvController");
			PvController controller = go.AddComponent<PvController>();
			if (controller == null)
				yield break;

			controller.myRoomDetailInfo = in_roomDetailInfo;
			controller.beforeRoomPlayerInfoS = in_roomDetailInfo.playerInfoS;
			controller.RoomTeamInfoSetUp(ref controller.myRoomDetailInfo);
			controller.myTeam = controller.GetTeamIndex(PlayerController.inst.fieldPlayer.teamType);
			controller.ruleElement = GlobalResources.instance.pvRuleData.find(detailInfo.any_master_id);
			// A positive wait time starts the lobby countdown; otherwise the fight begins at once,
			// the fixed avatar and shortcut rules are applied first, and damage is turned back on.
			if (detailInfo.waitTime_sec > 0) {
				controller.SetCountTime(Time.unscaledTime, detailInfo.waitTime_sec);
				controller.state = PvState.Waiting;
			} else {
				yield return controller.SetFixedSettingTask();
				if (controller.isFixedAvatarRules) {
					SceneManager.opcManager.Reset();
				}
				// This branch only runs when waitTime_sec is zero or less, so the sum adds nothing
				// to the duration unless that value is negative.
				controller.SetCountTime(Time.unscaledTime, detailInfo.duration_sec + detailInfo.waitTime_sec);
				controller.state = PvState.Playing;
				NetManager.inst.isDamageAnnul = false;
			}
			SceneManager.opcManager.UpdateLifeBarPanel(true, true);
		}

		/// <summary>
		/// A player with no team (Empty) has joined as a spectator, which also locks the quick
		/// slots and the base bombs for them.
		/// </summary>
		protected override void Awake() {
			base.Awake();
			m_inst = this;
			this.teamRank = new CompactDictionary<GameConstants.TeamType, int>();
			this.TeamRankList = new List<TeamRank>();
			if (PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.Empty) {
				m_IsWatching = true;
				//観戦に入った時にクイックスロット・拠点爆弾の使用を制限
				ShortCutManager.m_inst.IsPvpWatching = true;
			}
			// Widens the range in which other objects are received for the arena; OnDestroy puts
			// back the normal draw distance.
			CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);
			stb_is_enable = true;
			var element = GlobalResources.instance.constData.Find(GameConstants.EVENT201502_PVP_ID);
			if (element != null) {
				event201502_pvp_id = int.Parse(element.value[0]);
			}
		}

		protected override void Start() {
			UIManager.CreateExitButton(OnExitButtonClick);
		}

		/// <summary>
		/// A ranking room is handed over to another controller, and this one removes its UI and
		/// destroys itself before any base update happens.
		/// </summary>
		protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info) {
			if (in_info.roomMode == PvpRoomMode.RANKING_PVP) {
				//ランキングPVPには行かないのでリターン
				CommonUtilBase.StartCoroutine(UserRaidMapController.Create(in_info));
				CountUIDelete();
				UIManager.DestroyExitButton();
				if (leagueChanceGameObj != null) {
					GameObject.DestroyImmediate(leagueChanceGameObj);
				}
				GameObject.Destroy(base.gameObject);
				return;
			}
				

			//情報更新
			base.RoomInfoUpdate(in_info);
			// Server data can include the Empty team again, so each update filters it out and
			// re-points winTeamIndex.
			RoomTeamInfoSetUp(ref myRoomDetailInfo);

			// While the 5-second start countdown runs, its timer is kept; resetting it here would
			// overwrite the value that ResponseNotify set.
			if (this.state == PvState.Waiting) {
				if (!enableCountDownEffect) {
					SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
				}
			} else if (this.state == PvState.Playing) {
				CountUICreate();
				SetCountTime(Time.unscaledTime,
					myRoomDetailInfo.duration_sec + myRoomDetailInfo.waitTime_sec);
				// Guild and royale style rules show the local team's rank next to its kills or
				// score; every other rule shows the two team scores against the rule_option limit.
				switch (myRoomDetailInfo.rule) {
					case FieldVsRule.GvG:
					case FieldVsRule.GvG512:
					case FieldVsRule.GvG1024:
					case FieldVsRule.GUILD_BTL_ROYAL:
					case FieldVsRule.FRE_FIGHT:
					case FieldVsRule.Subjugation:
						// Players see their own rank; spectators see team scores only in the event
						// match or in a guild room.
						if (m_IsWatching == false) {
							RankUpdate();
							if (FieldVsRuleExtensions.IsBattleRoyale(myRoomDetailInfo.rule)) {
								/* チーム戦結果に撃破数を表示する代わりにスコアを表示 */
								BtlRoyalResultCountSet(
									GetMyGuildRank(),
									myRoomDetailInfo.teamInfoS.Length,
									     myRoomDetailInfo.teamInfoS[myTeam].score
								);
							} else {
								ResultCountSet(
									GetMyGuildRank(),
									myRoomDetailInfo.teamInfoS.Length,
									     myRoomDetailInfo.teamInfoS[myTeam].all_kill_count,
									myRoomDetailInfo.rule_option
								);
							}
						} else {
							if (this.isEvent201502PvP) {
								RankUpdate();
								Event201502DamagePointFreeResultCountSet();
							}
							if (myRoomDetailInfo.roomMode == PvpRoomMode.GUILD_PVP) {
								redResultCountLabel.text = myRoomDetailInfo.teamInfoS[0].score.ToString();
								blueResultCountLabel.text = myRoomDetailInfo.teamInfoS[1].score.ToString();
							}
						}
						break;
					default:
						// Three arguments pick the per-team overload, so team 0's score goes to
						// the red label and team 1's score goes to the blue label.
						ResultCountSet( 0, myRoomDetailInfo.teamInfoS[0].score, myRoomDetailInfo.rule_option );
						ResultCountSet( 1, myRoomDetailInfo.teamInfoS[1].score, myRoomDetailInfo.rule_option );
						break;
				}
			}
		}

		/// <summary>
		/// Damage stays switched off for as long as the room is waiting.
		/// </summary>
		protected override void WaitingStateExec() {
			if (NetManager.inst.isDamageAnnul == false) {
				NetManager.inst.isDamageAnnul = true;
			}
			// In guild rooms only spectators get an exit button during the wait, and a
			// participant's button is removed; in other rooms anyone alive gets one, and the
			// start-button check runs until the countdown begins.
			if (myRoomDetailInfo.roomMode == PvpRoomMode.GUILD_PVP) {
				if (!this.m_IsWatching && this.createdExitButton) {
					UIManager.DestroyExitButton();
				} else if (this.m_IsWatching == true && !this.createdExitButton && !PlayerController.inst.isDead) {
					UIManager.CreateExitButton(OnExitButtonClick);
				}
			} else {
				if (!createdExitButton && !PlayerController.inst.isDead) {
					UIManager.CreateExitButton(OnExitButtonClick);
				}
				if (enableCountDownEffect == false) {
					MemberCountCheck();
				}
			}
			CountUICreate();
			int timer = GetCountTime();
			// When the wait timer runs out, the state drops to Non and the avatars of other
			// players are reset under fixed-avatar rules.
			if (timer < 0) {
				CountUIDelete();
				state = PvState.Non;
				if (isFixedAvatarRules) {
					SceneManager.opcManager.Reset();
				}
			} else {
				//時間表示
				this.countLabel.text = GetCountTimeMinutesText(timer, false);
			}
			if (enableCountDownEffect) {
				CountDownEffectExec();
			}
		}

		/// <summary>
		/// StundbyExec sets the state to Non before its first wait, so this handler is not picked
		/// again during that second.
		/// </summary>
		protected override void StundbyStateExec() {
			StartCoroutine(StundbyExec());
		}

		protected override void PlayingStateExec() {
			// In the event match and in guild rooms, only spectators may leave during the fight.
			if (this.isEvent201502PvP || myRoomDetailInfo.roomMode == PvpRoomMode.GUILD_PVP) {
				if (!this.m_IsWatching && this.createdExitButton) {
					UIManager.DestroyExitButton();
				} else if (this.m_IsWatching == true && !this.createdExitButton && !PlayerController.inst.isDead) {
					UIManager.CreateExitButton(OnExitButtonClick);
				}
			} else {
				if (!createdExitButton && !PlayerController.inst.isDead) {
					UIManager.CreateExitButton(OnExitButtonClick);
				}
			}
			// A missing panel means the fight began without RoomInfoUpdate building it, so it is
			// built here and fresh room details are requested to fill the labels.
			if (countObj == null) {
				//自分で時間などを描画
				CountUICreate();
				myTeam = GetTeamIndex(PlayerController.inst.fieldPlayer.teamType);
				//情報更新の確認
				CommonApi.PvpGetRoomDetailStart((dst) => {
					if (dst != null) {
						RoomInfoUpdate((PvpRoomDetailInfo)dst);
					}
				});
			}

			int timer = GetCountTime();
			if (timer < 0) {
				CountUIDelete();
			} else {
				//時間表示
				this.countLabel.text = GetCountTimeMinutesText(timer, false);
			}
			// The league bonus-game icon is attached to the count panel once, when the room
			// reports that the bonus game is active.
			if (myRoomDetailInfo.roomMode == PvpRoomMode.League && myRoomDetailInfo.league_change_game && this.leagueChanceGameObj == null) {
				ChanceGameIconCreate();
			}
		}

		protected override void EndStateExec() {
			state = PvState.Non;
		}

		/// <summary>チーム人数チェック</summary>
		private void MemberCountCheck() {
			// Non-guild rules need a full room (players at maximum_join or more); guild rules need
			// at least 2 teams and 10 players. In both cases only the first listed player, treated
			// as the room owner, gets the start button.
			if(!FieldVsRuleExtensions.IsGvG(myRoomDetailInfo.rule)) {
				if (startButton == null
				 && myRoomDetailInfo.maximum_join <= myRoomDetailInfo.playerInfoS.Length
				 && myRoomDetailInfo.playerInfoS[0].character_no == PlayerController.inst.fieldPlayer.playerNo) {

					InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_7)
						+ "\n" + StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_8), true);
					//対戦開始できる旨を表示
					StartButtonCreate();
				}
				else if (startButton != null
					&& myRoomDetailInfo.maximum_join > myRoomDetailInfo.playerInfoS.Length) {

					GameObject.DestroyImmediate(startButton);
				}
			}
			else {
				if (startButton == null 
					&& myRoomDetailInfo.teamInfoS.Length >= 2
					&& myRoomDetailInfo.playerInfoS.Length >= 10
					&& myRoomDetailInfo.playerInfoS[0].character_no == PlayerController.inst.fieldPlayer.playerNo) {
					
					InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_7)
											  + "\n" + StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_8), true);
					//対戦開始できる旨を表示
					StartButtonCreate();
				}
				else if (startButton != null) {
					if (myRoomDetailInfo.teamInfoS.Length < 2
						|| myRoomDetailInfo.playerInfoS.Length < 10) { 
						GameObject.DestroyImmediate(startButton);
					}
				}
			}
		}

		/// <summary>参加したメンバーを取得する</summary>
		protected override void MemberEntryCheck() {
			// Needs the previous player list; players whose character number is absent from it are
			// treated as new arrivals and announced in chat.
			if (beforeRoomPlayerInfoS == null) {
				return;
			}
			foreach (PvpRoomPalyerInfo playerInfo in myRoomDetailInfo.playerInfoS) {
				bool flag = false;
				foreach (PvpRoomPalyerInfo beforePlayerInfo in beforeRoomPlayerInfoS) {
					if (playerInfo.character_no == beforePlayerInfo.character_no) {
						flag = true;
						break;
					}
				}
				// state playing時にログが表示される。
				if (flag == false) {
					// Messages with a team colour are used only during a fight under a two-team
					// rule; a player who is not on the first team is counted as team 1.
					if ((state != PvState.Playing) 
						|| FieldVsRuleExtensions.IsGvG(myRoomDetailInfo.rule) 
						|| FieldVsRuleExtensions.IsBattleRoyale(myRoomDetailInfo.rule)) {
						PlayerAccessLogCreate(playerInfo.name, true);
					} else {
						int team = (playerInfo.team_type == myRoomDetailInfo.teamInfoS[0].team_type) ? 0 : 1;
						PlayerAccessLogCreate(playerInfo.name, team, true);
					}
				}
			}
		}


		/// <summary>
		/// Stop: the room was left, so attack collisions are cleared and the room is re-checked.
		/// Finish: results are shown. StateChange: the start was cancelled and the room is re-read.
		/// CountDownStart: a 5-second start countdown begins. Any other notification cancels and
		/// exits.
		/// </summary>
		public override void ResponseNotify(PvpNotifyType in_type) {
			if (in_type == PvpNotifyType.PvpNotifyType_Stop) {
				// ルーム抜け
				PlayerController.inst.attackCollisionManager.Dispose();
				GameSystem.inst.attackCollisionManager.Dispose();
				foreach (FieldPlayerController opc in OPCManager.inst) {
					opc.attackCollisionManager.Dispose();
				}
				StartCoroutine(RoomRemove());
				if (leagueCountDownGameObjS != null) {
					for (int page = 0; page < leagueCountDownGameObjS.Length; page++) {
						if (leagueCountDownGameObjS[page] != null) {
							GameObject.Destroy(leagueCountDownGameObjS[page]);
							leagueCountDownGameObjS[page] = null;
						}
					}
				}
				enableCountDownEffect = false;
			} else if (in_type == PvpNotifyType.PvpNotifyType_Finish) {
				// 時間切れ
				state = PvState.End;
				StartCoroutine(ResultDisp());
			} else if (in_type == PvpNotifyType.PvpNotifyType_StateChange) {
				// キャンセル（プレイヤーがいないため）
				InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_9), false);
				CommonApi.PvpGetRoomDetailStart((dst) => {
					if (dst != null) {
						RoomInfoUpdate((PvpRoomDetailInfo)dst);
					}
				});
			} else if (in_type == PvpNotifyType.PvpNotifyType_CountDownStart) {
				enableCountDownEffect = true;
				if (startButton != null) {
					GameObject.Destroy(startButton);
					startButton = null;
				}
				SetCountTime(Time.unscaledTime, 5);
			} else {
				StartCoroutine(PvCancel());
			}
		}

		/// <summary>
		/// The one-second pause before the battle start UI; the fixed settings are applied only
		/// after the state has become Playing.
		/// </summary>
		private IEnumerator StundbyExec() {
			//状態をNon
			state = PvState.Non;
			//少し待つ
			yield return new WaitForSeconds(1.0f);
			BattleStartUICreate();
			//状態をPlaying
			state = PvState.Playing;
			NetManager.inst.isDamageAnnul = false;
			prevInfoTime = DateTime.Now;
			yield return SetFixedSettingTask();
		}

		/// <summary>
		/// Asks the server whether the room can go on after someone left. Outside guild rules at
		/// least 2 players must remain (0 in guild rooms, or in a league room with
		/// league_leaving_game_set); under guild rules the team count is compared with the same
		/// limit. If the room cannot go on, a message is shown and the player exits after 3
		/// seconds.
		/// </summary>
		private IEnumerator RoomRemove() {
			this.state = PvState.Non;
			CountUIDelete();
			if (this.createdExitButton) {
				UIManager.DestroyExitButton();
			}

			bool isContinue = false;

			//規定の人数を下回っていなければ脱退の確認をしてプレイループを繰り返す
			yield return CommonApi.PvpGetRoomDetailStart((info) => {
				int limit = myRoomDetailInfo.roomMode == PvpRoomMode.GUILD_PVP ? 0 : 2;
				if (info != null && myRoomDetailInfo.roomMode == PvpRoomMode.League) {
					limit = info.Value.league_leaving_game_set ? 0 : limit;
				}
				if (FieldVsRuleExtensions.IsGvG(myRoomDetailInfo.rule) == false) {
					if (info != null) {
						if (info.Value.playerInfoS.Length >= limit) {
							state = PvState.Stundby;
							beforeRoomPlayerInfoS = myRoomDetailInfo.playerInfoS;
							myRoomDetailInfo = (PvpRoomDetailInfo)info;
							RoomTeamInfoSetUp(ref myRoomDetailInfo);
							isContinue = true;
						}
					}
				} else {
					// Under guild rules the room data and the Stundby state are taken over
					// whenever the server answers, even when the team count is too low to
					// continue.
					if (info != null) {
						state = PvState.Stundby;
						beforeRoomPlayerInfoS = myRoomDetailInfo.playerInfoS;
						myRoomDetailInfo = (PvpRoomDetailInfo)info;
						RoomTeamInfoSetUp(ref myRoomDetailInfo);
						if(myRoomDetailInfo.teamInfoS.Length >= limit) {
							isContinue = true;;
						}
					}
				}
			});
			if (isContinue) {
				yield break;
			}
			InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_11), false);
			yield return new WaitForSeconds(3.0f);

			//終了
			ExitExec();
		}

		private IEnumerator PvCancel() {
			InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_10), false);
			yield return new WaitForSeconds(3.0f);

			//終了
			ExitExec();
		}

		/// <summary>
		/// Blocks play input and damage, waits, and then fetches the final room state so the result
		/// window shows the server's last scores, not the live values.
		/// </summary>
		private IEnumerator ResultDisp() {
			//バトルが終了したのでUIを全て消す,アラートも消す
			this.CountUIDelete();
			if (createdExitButton) {
				UIManager.DestroyExitButton();
			}
			if (this.leagueChanceGameObj != null) {
				GameObject.DestroyImmediate(leagueChanceGameObj);
			}
			SceneManager.invalidGamePlay = true;
			NetManager.inst.isDamageAnnul = true;
			PlayerController.inst.DoIdling();
			yield return new WaitForSeconds(RESULTDISP_WAIT_TIME);
			UIManager.inst.AllUIDelete();
			UIManager.MainUIVisible = false;
			//最終部屋情報を取得
			yield return CommonApi.PvpGetRoomDetailStart(info => {
				if (info != null) {
					myRoomDetailInfo = info.Value;
				}
			});
			RoomTeamInfoSetUp(ref myRoomDetailInfo);
			{ //結果表示
				GameObject obj;
				// League rooms, rooms with neither guild nor royale rules, and all other rules
				// each use their own result window; ranked windows receive TeamRankList sorted so
				// that rank 1 comes first.
				if(myRoomDetailInfo.roomMode == PvpRoomMode.League) {
					RankUpdate();
					this.TeamRankList.Sort((info1, info2) => { return info1.rank - info2.rank; });
					if (PlayerController.inst.fieldPlayer.teamType != GameConstants.TeamType.Empty) {
						obj = LeagueBattleResultDetail.Create(TeamRankList.ToArray(), myRoomDetailInfo).gameObject;
					} else {
						obj = LeagueBattleInspectResultWindow.Create(TeamRankList.ToArray(), myRoomDetailInfo).gameObject;
					}
				} else if (FieldVsRuleExtensions.IsGvG(myRoomDetailInfo.rule) == false 
							&& FieldVsRuleExtensions.IsBattleRoyale(myRoomDetailInfo.rule) == false) {
					if (m_IsWatching == false) {
						obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/PvController/PvResultWindow");
						PvResult resWindow = obj.GetComponent<PvResult>();
						StartCoroutine(resWindow.SetInfo(myRoomDetailInfo, myTeam));
					} else {
						obj = PvResultDetail.Create(arg1 => { }, myRoomDetailInfo).gameObject;
					}
				} else {
					this.RankUpdate();
					this.TeamRankList.Sort((info1, info2) => { return info1.rank - info2.rank; });

					if (FieldVsRuleExtensions.IsGvG(myRoomDetailInfo.rule)) {
						if (myRoomDetailInfo.rule == FieldVsRule.Subjugation) {
							obj = GvgResultDetail.CreateRankingGvG(TeamRankList.ToArray()).gameObject;
						} else {
							obj = GvgResultDetail.Create(TeamRankList.ToArray()).gameObject;
						}
					}

					else {
						// FRE_FIGHT asks the royale result window for its reverse mode.
						bool reversMode = myRoomDetailInfo.rule == FieldVsRule.FRE_FIGHT;
						obj = PvBtlRoyalResultDetail.Create(TeamRankList.ToArray(), myRoomDetailInfo, reversMode).gameObject;
					}
				}
				dispTime = Time.unscaledTime;
				// Waits until the window is closed (the destroyed object then counts as false) or
				// until RESULT_DISP_TIME passes, and then exits.
				while (obj) {
					if (Time.unscaledTime > dispTime + RESULT_DISP_TIME) {
						break;
					}
					yield return null;
				}
			}
			NetManager.inst.isDamageAnnul = false;
			SceneManager.invalidGamePlay = false;
			ExitExec();
		}

		/// <summary>
		/// Builds the panel only once while it exists; in the event branch the same instance is
		/// stored as both countPanel and eventCountPanel, which makes the name labels usable.
		/// </summary>
		protected override void CountUICreate() {
			if (countPanel) {
				return;
			}
			if (this.isEvent201502PvP && this.m_IsWatching) {
				countPanel = this.eventCountPanel = UIUtil.CreateUI<PvpCountPanel_Event201502>(
					Event201502PrefabPath, null);
			} else {
				countPanel = UIUtil.CreateUI<PvpCountPanel>(CountPrefabPath, null);
			}
			UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
		}

		/// <summary>
		/// Clearing countPanel lets CountUICreate build a new panel later, and it also makes
		/// countObj null, which closes any open yes/no dialog.
		/// </summary>
		protected override void CountUIDelete() {
			if (countObj) {
				GameObject.Destroy(countObj);
				countPanel = null;
			}
		}

		/// <summary>
		/// The button is placed just to the right of the count panel, so it needs that panel to
		/// exist.
		/// </summary>
		protected override void StartButtonCreate() {
			if (this.countObj == null) {
				return;
			}
			startButton = UIUtil.CreateUI("UGUI/DungeonController/GameStartButton", null);
			UIManager.inst.mainUI.RegistPvpPanel(startButton.gameObject);
			startButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0);
			startButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnStartButtonClick);
			startButton.GetComponentInChildren<UnityEngine.UI.Text>().text = StringTable.GetStringTable(StringTable.TableData.I_TEXT_12);
		}

		/// <summary>
		/// Only in league rooms and only with a count panel; the icon is parented under the panel
		/// at a fixed offset below it.
		/// </summary>
		private void ChanceGameIconCreate() {
			if(myRoomDetailInfo.roomMode != PvpRoomMode.League) {
				return;
			}
			if(countObj == null) {return;}
			leagueChanceGameObj = LeagueChanceGameIcon.Create();
			leagueChanceGameObj.transform.parent = countObj.transform;
			leagueChanceGameObj.transform.localPosition = new Vector3(0.0f, -95.0f, 0.0f);
		}

		/// <summary>
		/// A leaving player gets the leave message; an arriving player gets the message for team 0
		/// or the one for any other team.
		/// </summary>
		private void PlayerAccessLogCreate(string name, int team, bool access) {
			string str = string.Empty;
			str += !access ? string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_5), name)
				: (team == 0 ? string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_6), name)
				: string.Format(StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_12), name));
			Chat.AddSystemMessage(str);
		}

		/// <summary>
		/// Limits at or above this value are shown as the infinity sign instead of a number.
		/// </summary>
		const int INFINITY_KILL_NUM = 1000000;

		/// <summary>
		/// For example, with score 3 and maxScore 1000000 the label reads 3/∞; with maxScore 10 it
		/// reads 3/10. Subjugation and AUG_DMG_OCT_HP show only the score.
		/// </summary>
		private void ResultCountSet(int in_team, int score, int maxScore) {
			string maxScoreText = maxScore >= INFINITY_KILL_NUM ? "∞" : maxScore.ToString();
			string scoreText = null;
			if( FieldVsRuleExtensions.IsSubjugation( myRoomDetailInfo.rule ) 
				|| myRoomDetailInfo.rule == FieldVsRule.AUG_DMG_OCT_HP) {
				scoreText = score.ToString();
			} else {
				scoreText = score + "/" + maxScoreText;
			}
			if (in_team == 0) {
				redResultCountLabel.text = scoreText;
			} else {
				blueResultCountLabel.text = scoreText;
			}
		}

		/// <summary>
		/// For example, rank 2 of 4 guilds with 15 kills and a limit of 30 shows 2/4 on the red
		/// label and 15/30 on the blue one.
		/// </summary>
		private void ResultCountSet(int numRank, int guildMax, int guildKillCount, int maxScore) {
			redResultCountLabel.text = numRank + "/" + guildMax;
			string maxScoreText = maxScore >= INFINITY_KILL_NUM ? "∞" : maxScore.ToString();
			blueResultCountLabel.text = guildKillCount + "/" + maxScoreText;
		}

		private void BtlRoyalResultCountSet(int numRank, int teamMax, int score) {
			redResultCountLabel.text = numRank + "/" + teamMax;
			blueResultCountLabel.text = score.ToString();
		}

		public string RedResultName { get { return this.redResultName; } }
		public string BlueResultName { get { return this.blueResultName; } }

		private string redResultName = string.Empty;
		private string blueResultName = string.Empty;
		/// <summary>
		/// For each side the shown name is the first room player on that team, or else the first
		/// other field player on it, or else the last name shown, so the label does not go blank
		/// when that player briefly vanishes from the lists.
		/// </summary>
		private void Event201502DamagePointFreeResultCountSet() {
			if (isEvent201502PvP == false) {
				return;
			}

			var ofcs = SceneManager.opcManager.GetOPCList();

			redResultCountLabel.text = "<color=#ff8080>" + myRoomDetailInfo.teamInfoS[0].score.ToString() + "</color>";
			string backupName = this.redResultName;
			this.redResultName = string.Empty;
			int index = Array.FindIndex(myRoomDetailInfo.playerInfoS, (_info) => {
				return _info.team_type == myRoomDetailInfo.teamInfoS[0].team_type;
			});
			if (index >= 0) {
				this.redResultName = myRoomDetailInfo.playerInfoS[index].name;
			}
			if (this.redResultName == string.Empty) {
				foreach (var _ofc in ofcs) {
					if (_ofc.fieldPlayer.teamType == myRoomDetailInfo.teamInfoS[0].team_type) {
						this.redResultName = _ofc.fieldPlayer.playerName;
						break;
					}
				}
			}
			if (backupName != string.Empty && this.redResultName == string.Empty) {
				this.redResultName = backupName;
			}
			redResultNameLabel.text = "<color=#ff8080>" + this.redResultName + "</color>";

			blueResultCountLabel.text = "<color=#8080ff>" + myRoomDetailInfo.teamInfoS[1].score.ToString() + "</color>";
			backupName = this.blueResultName;
			this.blueResultName = string.Empty;
			index = Array.FindIndex(myRoomDetailInfo.playerInfoS, (_info) => {
				return _info.team_type == myRoomDetailInfo.teamInfoS[1].team_type;
			});
			if (index >= 0) {
				this.blueResultName = myRoomDetailInfo.playerInfoS[index].name;
			}
			if (this.blueResultName == string.Empty) {
				foreach (var _ofc in ofcs) {
					if (_ofc.fieldPlayer.teamType == myRoomDetailInfo.teamInfoS[1].team_type) {
						this.blueResultName = _ofc.fieldPlayer.playerName;
						break;
					}
				}
			}
			if (backupName != string.Empty && this.blueResultName == string.Empty) {
				this.blueResultName = backupName;
			}
			blueResultNameLabel.text = "<color=#8080ff>" + this.blueResultName + "</color>";
		}

		/// <summary>
		/// One entry for each distinct score; same_score_cnt counts the extra teams that share it,
		/// so a score held by a single team has 0.
		/// </summary>
		private struct scoreRankInfo {
			public int score;
			public int rank;
			public int same_score_cnt;
		}

		/// <summary>
		/// League guild rules rank by score and give tied teams the same rank, placed at the end of
		/// their tie group. Every other rule counts, for each team, the rivals that beat it.
		/// </summary>
		private void RankUpdate() {
			teamRank.Clear();
			TeamRankList.Clear();
			int winTeam = myRoomDetailInfo.winTeamIndex;
			if (myRoomDetailInfo.roomMode == PvpRoomMode.League &&
				(myRoomDetailInfo.rule == FieldVsRule.GvG ||
				myRoomDetailInfo.rule == FieldVsRule.GvG1024 ||
				myRoomDetailInfo.rule == FieldVsRule.Subjugation)) {

				//スコアを基に同スコアの順位を算出
				List<scoreRankInfo> scoreRank = new List<scoreRankInfo>();
				foreach (PvpRoomTeamInfo teamInfo in myRoomDetailInfo.teamInfoS) {
					int index = scoreRank.FindIndex(obj => (obj.score == teamInfo.score));
					if (index >= 0) {
						scoreRankInfo info = scoreRank[index];
						info.same_score_cnt++;
						scoreRank[index] = info;
					} else {
						scoreRankInfo info = new scoreRankInfo();
						info.score = teamInfo.score;
						info.same_score_cnt = 0;
						info.rank = 0;
						scoreRank.Add(info);
					}
				}
				// Sorted highest score first. For example, scores 100, 100 and 50 give the entries
				// (100, extra 1) and (50, extra 0); ranks become 0+1+1 = 2 for both 100s and 2+0+1
				// = 3 for the 50.
				scoreRank.Sort((obj1, obj2) => {
					return obj2.score - obj1.score;
				});
				//算出した同スコアの情報を基に順位を追加
				int baseLank = 0;
				for (int i = 0; i < scoreRank.Count; i++) {
					scoreRankInfo onInfo = scoreRank[i];
					onInfo.rank = baseLank + onInfo.same_score_cnt + 1;
					scoreRank[i] = onInfo;
					baseLank = onInfo.rank;
				}
				//作成した情報から全対を辞書に格納
				foreach (PvpRoomTeamInfo teamInfo in myRoomDetailInfo.teamInfoS) {
					int index = scoreRank.FindIndex(obj => (obj.score == teamInfo.score));
					int rank = myRoomDetailInfo.teamInfoS.Length;
					if (index >= 0) {
						rank = scoreRank[index].rank;
					}
					teamRank.Add(teamInfo.team_type, rank);
					TeamRankList.Add(new TeamRank(rank, teamInfo));
				}
			} else {

				// A team starts at rank 1 and drops one place for each rival with more kills (or,
				// under royale rules, more score), with equal kills or score and fewer deaths, or
				// that is the winner. For example, A has 5 kills and 4 deaths, B has 5 kills and 2
				// deaths, and C has 3 kills: A ends at rank 2.
				foreach (PvpRoomTeamInfo myTeamInfo in myRoomDetailInfo.teamInfoS) {
					int wincnt = 1;
					for (int onTeamCount = 0; onTeamCount < myRoomDetailInfo.teamInfoS.Length; onTeamCount++) {
						PvpRoomTeamInfo onTeamInfo = myRoomDetailInfo.teamInfoS[onTeamCount];
						if (myTeamInfo.team_type == onTeamInfo.team_type) {
							continue;
						}
						//バトルロイヤルは撃破数でなく、スコアで順位を判別
						if (FieldVsRuleExtensions.IsBattleRoyale(myRoomDetailInfo.rule)) {
							if (myTeamInfo.score < onTeamInfo.score
								|| ((myTeamInfo.score == onTeamInfo.score) && myTeamInfo.all_dead_count > onTeamInfo.all_dead_count)
								|| onTeamCount == winTeam) {
								wincnt++;
							}
						} else {
							if (myTeamInfo.all_kill_count < onTeamInfo.all_kill_count
								|| ((myTeamInfo.all_kill_count == onTeamInfo.all_kill_count) && myTeamInfo.all_dead_count > onTeamInfo.all_dead_count)
								|| onTeamCount == winTeam) {
								wincnt++;
							}
						}
					}
					teamRank.Add(myTeamInfo.team_type, wincnt);
					TeamRankList.Add(new TeamRank(wincnt, myTeamInfo));
				}
			}
		}

		/// <summary>
		/// Uses the ranks from the last RankUpdate call, so RankUpdate must run first.
		/// </summary>
		private int GetMyGuildRank() {
			return teamRank[PlayerController.inst.fieldPlayer.teamType];
		}

		/// <summary>
		/// Removes the Empty team and keeps winTeamIndex on the same team. For example, teams
		/// [Empty, Red, Blue] with winner index 2 become [Red, Blue] with index 1; an out-of-range
		/// winner index is left unchanged.
		/// </summary>
		private void RoomTeamInfoSetUp(ref PvpRoomDetailInfo roomInfo) {
			//勝者のチームを取得
			GameConstants.TeamType wintype = GameConstants.TeamType.Empty;
			int winindex = roomInfo.winTeamIndex;
			if (0 <= winindex && winindex < roomInfo.teamInfoS.Length) {
				wintype = roomInfo.teamInfoS[winindex].team_type;
			}

			//None(0)チームの情報を削除
			List<PvpRoomTeamInfo> tinfos = new List<PvpRoomTeamInfo>(roomInfo.teamInfoS);
			tinfos.RemoveAll(info => (info.team_type == GameConstants.TeamType.Empty));
			roomInfo.teamInfoS = tinfos.ToArray();

			//勝者の情報を再設定
			if(wintype != GameConstants.TeamType.Empty) {
				for (int i = 0; i < roomInfo.teamInfoS.Length; i++) {
					if (wintype == roomInfo.teamInfoS[i].team_type) {
						roomInfo.winTeamIndex = i;
						break;
					}
				}
			}
		}

		/// <summary>
		/// The answer is passed on through res; the dialog is destroyed if the count panel
		/// disappears while it is open, for example when the match ends.
		/// </summary>
		protected override IEnumerator StartButtonExec(Action<bool> res) {
			GameObject obj = GuildManager.CreateYesNoWindow(
						delegate (bool flag) { res(flag); },
						StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_13),
						StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_14),
						GameConstants.UI_ROOT_PATH);

			while (obj) {
				if (!countObj) {
					GameObject.DestroyImmediate(obj);
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Follows the same pattern as the start dialog, so an exit prompt does not outlive the
		/// room's UI.
		/// </summary>
		protected override IEnumerator ExitButtonExec(Action<bool> res) {
			GameObject obj = GuildManager.CreateYesNoWindow(
						delegate (bool flag) { res(flag); },
						StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_15),
						StringTable.GetStringTable(StringTable.TableData.PVP_TEXT_16),
						GameConstants.UI_ROOT_PATH);

			while (obj) {
				if (!countObj) {
					GameObject.DestroyImmediate(obj);
					break;
				}
				yield return null;
			}
		}

		/// <summary>キャラ闘技場 戦闘中のみ キャラ達のダメージ判定を一定時間無効にするコマンド用</summary>
		public void StartInvincible() {
			// Works only during the fight; the duration is 5 seconds unless the constant table
			// gives a non-empty value.
			if (this.GetPvState() != PvState.Playing) {
				return;
			}

			int time = 5;
			ConstElement element = GlobalResources.instance.constData.Find(GameConstants.PV_INVINCIBLE_TIME);
			if (element != null && element.value[0] != String.Empty) {
				time = int.Parse(element.value[0]);
			}
			//ダメージを受けないフラグ ダメージ算出で見ている。
			NetManager.inst.SpecifiedSecondDamageAnnul( time );
		}

		/// <summary>
		/// Players who entered from the reception field go back to it around PV_RETURN_CENTER_POS;
		/// others use the base exit. Damage is switched back on in both cases.
		/// </summary>
		protected override void ExitExec() {
			if (NetManager.inst.LastEnteredFieldNo == FieldSpecialInfo.SystemFieldPvpReception.fieldId) {
				CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId,
					PV_RETURN_CENTER_POS);
			} else {
				base.ExitExec();
			}
			NetManager.inst.isDamageAnnul = false;
		}

		/// <summary>
		/// Undoes what Awake set: the spectator lock on shortcuts, the receive radius, and both
		/// static markers.
		/// </summary>
		private void OnDestroy() {
			if (m_IsWatching == true) {
				ShortCutManager.m_inst.IsPvpWatching = false;
			}
			CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());
			stb_is_enable = false;
			m_inst = null;
		}

		/// <summary>
		/// A rank paired with a team snapshot; the result windows receive these as an array.
		/// </summary>
		public struct TeamRank {
			public int rank;
			public PvpRoomTeamInfo teamInfo;
			public TeamRank(int in_rank, PvpRoomTeamInfo in_teamInfo) {
				this.rank = in_rank;
				this.teamInfo = in_teamInfo;
			}
		}

		/// <summary>
		/// The base class picks the per-state handler from this value; Non is the idle state that
		/// RoomRemove and the waiting timeout fall back to.
		/// </summary>
		public enum PvState {
			Non = 0,
			Create = 1,
			Waiting = 2,
			Stundby = 3,
			Playing = 4,
			End = 5,
			ExitWait = 6,
		}

		/// <summary>
		/// Uses only the seconds part of the remaining time: at 3, 2 and 1 seconds it builds each
		/// effect once (slots 2, 1, 0), and at 0 or below the first listed player starts the match
		/// once.
		/// </summary>
		private void CountDownEffectExec() {
			int timer = GetCountTime();
			if (enableCountDownEffect) {
				if (leagueCountDownGameObjS == null) {
					leagueCountDownGameObjS = new GameObject[3];
				}
				TimeSpan span = TimeSpan.FromSeconds(timer);
				if (span.Seconds <= 0) {
					//0秒をマスターなら進行
					if (countDownForceStart == false
						&& myRoomDetailInfo.playerInfoS[0].character_no == PlayerController.inst.fieldPlayer.playerNo) {
						countDownForceStart = true;
						StartCoroutine(PvpForceStart());
					}
				} else if(span.Seconds <= 1) {
					if(leagueCountDownGameObjS[0] == null) {
						leagueCountDownGameObjS[0] = UIUtil.CreateUI("UGUI/CountdownEffect/pvp_f_1", CanvasManager.Layer.Notify);
					}
				} else if(span.Seconds <= 2) {
					if(leagueCountDownGameObjS[1] == null) {
						leagueCountDownGameObjS[1] = UIUtil.CreateUI("UGUI/CountdownEffect/pvp_f_2", CanvasManager.Layer.Notify);
					}
				} else if(span.Seconds <= 3) {
					if(leagueCountDownGameObjS[2] == null) {
						leagueCountDownGameObjS[2] = UIUtil.CreateUI("UGUI/CountdownEffect/pvp_f_3", CanvasManager.Layer.Notify);
					}
				}
			}
		}

		/// <summary>
		/// True when either team is forced to play as a monster.
		/// </summary>
		public bool isMonsterAvatarRules {
			get { return ruleElement != null && (ruleElement.team1playerType == PvRuleElement.PlayerType.Monster || ruleElement.team2playerType == PvRuleElement.PlayerType.Monster); }
		}
		public bool isFixedAvatarRules {
			get { return ruleElement != null && (ruleElement.team1playerType != PvRuleElement.PlayerType.None || ruleElement.team2playerType != PvRuleElement.PlayerType.None); }
		}
		/// <summary>
		/// Team index 0 uses the first team's rule values and index 1 the second's; any other
		/// index, including -1 for an unknown team, gets no fixed avatar.
		/// </summary>
		public bool IsUseFixedAvatar(GameConstants.TeamType teamType) {
			if (ruleElement == null) {
				return false;
			}

			// 待機時間が指定されていたら（シェルンの魔獣関連システムのように）リソースを独自に動的に取得するためfalse
			if (myRoomDetailInfo.waitTime_sec > 0) {
				return false;
			}

			int myTeam = GetTeamIndex(teamType);
			switch (myTeam) {
				case 0: return ruleElement.team1playerType != PvRuleElement.PlayerType.None;
				case 1: return ruleElement.team2playerType != PvRuleElement.PlayerType.None;
			}
			return false;
		}
		/// <summary>
		/// Picks the target's own team entry from the rule, so each player receives the avatar of
		/// the side it is on.
		/// </summary>
		public IEnumerator LoadFixedAvatar(FieldPlayerController targetPlayer) {
			if (ruleElement == null) {
				yield break;
			}

			int teamIndex = GetTeamIndex(targetPlayer.fieldPlayer.teamType);
			switch (teamIndex) {
				case 0: yield return LoadFixedAvatarInternal(targetPlayer, ruleElement.team1playerType, ruleElement.team1PlayerTypeId); break;
				case 1: yield return LoadFixedAvatarInternal(targetPlayer, ruleElement.team2playerType, ruleElement.team2PlayerTypeId); break;
			}
		}
		/// <summary>
		/// Looks up the avatar or monster and removes the player's pet before swapping the look; a
		/// missing entry leaves the player unchanged.
		/// </summary>
		private IEnumerator LoadFixedAvatarInternal(FieldPlayerController targetPlayer, PvRuleElement.PlayerType type, int id) {
			if (targetPlayer == false) {
				yield break;
			}

			switch (type) {
				case PvRuleElement.PlayerType.Avatar: // じゅつしさん固定
				{
					AvatarsElement element = GlobalResources.instance.avatarsData.Find(id);
					if (element == null) {
						yield break;
					}
					element.avatarDisplay.SetFromIds();
					if (targetPlayer.PetCtrl) {
						targetPlayer.PetCtrl.Delete();
					}
					yield return AvatarUtil.SetFixedAvatarTask(element, targetPlayer);
				}
				break;

				case PvRuleElement.PlayerType.Monster: // モンスター固定
				{
					Monster element = GlobalResources.instance.monsterData.find(id);
					if (element == null) {
						yield break;
					}
					if (targetPlayer.PetCtrl) {
						targetPlayer.PetCtrl.Delete();
					}
					yield return AvatarUtil.SetMonsterAvatarTask(targetPlayer, element);
				}
				break;
			}
		}

		/// <summary>
		/// True when either team has a fixed shortcut set.
		/// </summary>
		public bool isFixedShortcutRules {
			get { return ruleElement != null && (ruleElement.team1ShortcutNo != 0 || ruleElement.team2ShortcutNo != 0); }
		}
		public bool IsUseFixedShortcut(GameConstants.TeamType teamType) {
			if (ruleElement == null) {
				return false;
			}

			// 待機時間が指定されていたら（シェルンの魔獣関連システムのように）リソースを独自に動的に取得するためfalse
			if (myRoomDetailInfo.waitTime_sec > 0) {
				return false;
			}

			int myTeam = GetTeamIndex(teamType);
			switch (myTeam) {
				case 0: return ruleElement.team1ShortcutNo != 0;
				case 1: return ruleElement.team2ShortcutNo != 0;
			}
			return false;
		}
		/// <summary>
		/// Uses the stored local team index, not the rule's teams, because shortcuts are applied
		/// only to the local player.
		/// </summary>
		private IEnumerator LoadFixedShortcut(PvRuleElement element) {
			if (element == null) {
				yield break;
			}

			int teamIndex = myTeam;
			switch (teamIndex) {
				case 0: yield return LoadFixedShortcutInternal(element.team1ShortcutNo); break;
				case 1: yield return LoadFixedShortcutInternal(element.team2ShortcutNo); break;
			}
		}
		/// <summary>
		/// Ids of zero or below mean no fixed set. Open UI is closed and the inventory is fetched
		/// before the shortcuts are set, and they are not saved.
		/// </summary>
		private IEnumerator LoadFixedShortcutInternal(int fixedShortcutId) {
			if (fixedShortcutId <= 0) {
				yield break;
			}

			FixedShortcutElement[] elements = GlobalResources.instance.fixedShortcutData.Find(fixedShortcutId);
			if (elements == null) {
				yield break;
			}

			UIManager.inst.AllUIDelete();
			InventoryListResponsePacket inventoryListResPacket = null;
			yield return CommonApi.GetInventoryItemListStart(obj => { inventoryListResPacket = obj; });
			ShortCutManager.m_inst.SetShortcutDataWithoutSave(elements, inventoryListResPacket.inBag);
			UIManager.inst.mainUI.CheckMenuButtonEnable();
		}

		/// <summary>
		/// Runs at most once for each controller, and only if the local team has a fixed avatar or
		/// a fixed shortcut set; play input is blocked while the two load steps run.
		/// </summary>
		private IEnumerator SetFixedSettingTask() {
			if (doneSetFixedSetting) {
				yield break;
			}

			GameConstants.TeamType teamType = PlayerController.inst.fieldPlayer.teamType;
			if (IsUseFixedAvatar(teamType) == false
			 && IsUseFixedShortcut(teamType) == false) {
				yield break;
			}

			doneSetFixedSetting = true;

			SceneManager.invalidGamePlay = true;

			PlayerController.inst.DoIdling();

			yield return LoadFixedAvatar(PlayerController.inst);
			yield return LoadFixedShortcut(ruleElement);

			SceneManager.invalidGamePlay = false;
		}

		/// <summary>
		/// Set by the CountDownStart notification; while it is set, the wait timer and the start
		/// button are left untouched.
		/// </summary>
		private bool enableCountDownEffect = false;
		/// <summary>
		/// Makes sure the first listed player starts the forced start only once when the countdown
		/// reaches zero.
		/// </summary>
		private bool countDownForceStart = false;
		private GameObject leagueChanceGameObj;
		/// <summary>
		/// Three slots for the 1, 2 and 3 second effects; ResponseNotify destroys any of them that
		/// remain when the room is left.
		/// </summary>
		private GameObject[] leagueCountDownGameObjS;

		/// <summary>
		/// Guard for SetFixedSettingTask, which can be reached both from CreatePvController and
		/// from StundbyExec.
		/// </summary>
		private bool doneSetFixedSetting = false;
	}
}
