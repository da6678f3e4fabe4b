/*
 * Shows a paged board of rescue rooms fetched from the server and lets the player act on one of
 * them. Awake creates the window, fills its labels and wires the close, update, bar-click and
 * page-change handlers. Start builds a fixed set of reusable bars and then runs the first refresh.
 * A refresh fetches the relief list, keeps only the entries that qualify, resets to page 1 and
 * fills the bars. The doProcess flag stops refreshes from overlapping. Clicking a bar hides the
 * board and opens a three-way dialog: show the creator's profile, start the rescue, or go back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RescueBoard.UI;

namespace RescueBoard.Ctrl {

	public class RescueBoardController : MonoBehaviour {

		/// <summary>
		/// クローズコールバック
		/// </summary>
		public event Action OnClose = () => { };

		/// <summary>
		/// ウィンドウ
		/// </summary>
		private RescueBoardWindow boardWindow;

		/// <summary>
		/// 表示項目数
		/// </summary>
		static readonly int BAR_MAX		= 10;

		/// <summary>
		/// 救助状態一覧バーリスト
		/// </summary>
		private List<RescueInfoBar>	rescueInfoBarList		= new List<RescueInfoBar>();

		/// <summary>
		/// 処理中
		/// </summary>
		private bool doProcess;

		/// <summary>
		/// 救助情報リスト
		/// </summary>
		private List<ReliefListResponsePacket.ReliefInfo> rescuePacketList = new List<ReliefListResponsePacket.ReliefInfo>();

		/// <summary>
		/// 作る
		/// </summary>
		/// <returns></returns>
		public static RescueBoardController Create( Action onClose ) {
			// AddComponent runs Awake on the new object before the assignment below, so the window
			// already exists when Create returns. The assignment replaces the no-op default
			// instead of adding to it.
			var obj = new GameObject();
			var ctrl = obj.AddComponent<RescueBoardController>();
			ctrl.OnClose = onClose;
			return ctrl;
		}

		/// <summary>
		/// 生成通知
		/// </summary>
		void Awake() {
			// ガワの生成・設定
			boardWindow = RescueBoardWindow.Create();
			SettingText();

			// 通知設定
			boardWindow.OnCloseButtonClick += Close;
			// Any click while a refresh is running returns at once through the doProcess check.
			boardWindow.OnUpdateButtonClick += () => StartCoroutine( RefreshRescueInfoList() );
			boardWindow.ScrollBarPanel.BarClickFunc = OnBarClick;
			// A page change only redraws bars from the cached rescuePacketList without a new
			// fetch. The page argument is ignored, and the page is read from BarPageCtrl instead.
			boardWindow.BarPageCtrl.UpdateFunc = ( int page ) => { StartCoroutine( UpdateBarList() ); };
		}

		/// <summary>
		/// 起動通知
		/// </summary>
		IEnumerator Start() {
			// The bars must exist before the refresh, because UpdateBarList indexes
			// rescueInfoBarList from 0 to BAR_MAX-1.
			CreateSelectBar();
			yield return RefreshRescueInfoList();
		}

		/// <summary>
		/// 文字設定
		/// </summary>
		void SettingText() {
			boardWindow.TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.SosRescueState );
			boardWindow.UpdateButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SosRescueBoardInfoButtonLabel );
			boardWindow.CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CLOSE_BTN );
			boardWindow.TitleRescueInfo.RoomNameLabel.text = StringTable.GetStringTable( StringTable.TableData.SosRescueBoardInfoRoomName );
			boardWindow.TitleRescueInfo.NumLabel.text = StringTable.GetStringTable( StringTable.TableData.SosRescueBoardInfoNum );
			boardWindow.TitleRescueInfo.RoomCreateNameLabel.text = StringTable.GetStringTable( StringTable.TableData.SosRescueBoardRoomCretor );
		}

		/// <summary>
		/// クローズ処理
		/// </summary>
		void Close() {
			// The callback runs before the window and this controller are destroyed.
			OnClose();
			if ( boardWindow ) {
				Destroy( boardWindow.gameObject );
			}
			Destroy( gameObject );
		}

		/// <summary>
		/// 救助状態一覧表示用のバー作成
		/// </summary>
		void CreateSelectBar() {
			var panel = boardWindow.ScrollBarPanel;
			// The ten bars are made once and start hidden. Each page reuses the same bars instead
			// of creating new ones.
			var prefab = ( GameObject )Resources.Load( "ui/RescueBoard/RescueInfoBar" );
			for ( int idx = 0; idx < BAR_MAX; idx++ ) {
				var bar = CommonApiBase.CreatePreUI( prefab, panel.BarRoot.transform ).GetComponent<RescueInfoBar>();
				panel.AddBar( bar.gameObject );
				bar.gameObject.SetActive( false );
				rescueInfoBarList.Add( bar );
			}
			panel.BarRoot.Reposition();
		}

		/// <summary>
		/// 救助状態一覧の更新
		/// </summary>
		IEnumerator RefreshRescueInfoList() {
			// 二重処理禁止
			if ( doProcess ) {
				// A second caller does not wait for the running refresh; it simply ends.
				yield break;
			}

			// 処理開始
			doProcess = true;

			// 救助状態一覧取得
			yield return GetRescueInfoList();

			// 一覧バーの更新
			yield return UpdateBarList();

			// フォーカス再作成
			boardWindow.SetFocusComponent();

			// 処理終了
			doProcess = false;
		}

		/// <summary>
		/// 救助状態一覧取得
		/// </summary>
		IEnumerator GetRescueInfoList() {
			// The list is cleared first so entries from an earlier fetch cannot mix with the new
			// response.
			rescuePacketList.Clear();
			CommonUtilBase.CreateConnectDialog();
			yield return NetManager.inst.ExchangePacket<ReliefListResponsePacket>( ( ReliefListResponsePacket list ) => {
				if( list.infoS.Length > 0 ) {
					for( int idx = 0; idx < list.infoS.Length; idx++ ) {
						var packet = list.infoS[idx];
						// 救助されていないものは載せない
						if( packet.currentJoin <= 0 ) {
							continue;
						}
						// 受注していないクエストは載せない
						var questManager = GameSystem.inst.questManager;
						if( !questManager.ContainsClearedQuest( packet.questNo ) && !questManager.ContainsAcceptedQuest( packet.questNo ) ) {
							continue;
						}
						// ここまで来たら表示対象
						rescuePacketList.Add( list.infoS[idx] );
					}
				}
			}, new ReliefListRequestPacket(), 10f );
			CommonUtilBase.DeleteConnectDialog();

			// ページ計算
			var barPage = boardWindow.BarPageCtrl;
			barPage.CalcMaxPage( rescuePacketList.Count, BAR_MAX );
			// Each fetch returns the view to page 1, whatever page was shown before.
			barPage.NowPage = 1;
		}

		/// <summary>
		/// 救助状態一覧バーの更新
		/// </summary>
		IEnumerator UpdateBarList() {
			// This gives the first list index for the current page. For example, if NowPageAsIdx
			// is 2, index starts at 20. With 23 kept entries, bars 0 to 2 show entries 20 to 22
			// and bars 3 to 9 are hidden.
			int index = boardWindow.BarPageCtrl.NowPageAsIdx * BAR_MAX;
			for( int barIdx = 0; barIdx < BAR_MAX; barIdx++ ) {
				// 座標が正常なら取れる
				if( index < rescuePacketList.Count ) {
					var info	= rescueInfoBarList[barIdx];
					var packet	= rescuePacketList[index];
					// Index records the entry's position in rescuePacketList so CheckDoRescue can
					// find the packet later. It stays valid only until the next fetch clears the
					// list.
					info.Index	= index;
					// クエスト情報
					var ele = GlobalResources.instance.questData.find( packet.questNo );
					if( info ) {
						info.RoomNameLabel.text = ele.quest_name;
					}
					// 救助人数
					info.NumLabel.text = string.Format( "{0}/{1}", packet.currentJoin, packet.maxJoin );
					// 救助者名
					yield return CommonApi.GetCharacterProfileStart(
						( GetCharacterProfileRespons.CharacterProfileInfo dst ) => {
							info.RoomCreateNameLabel.text = dst.character_name;
						}, packet.createCharacterNo );
					rescueInfoBarList[barIdx].gameObject.SetActive( true );	//表示
				}
				else {
					rescueInfoBarList[barIdx].gameObject.SetActive( false );	//非表示
				}
				index++;
			}
			// Reposition runs after all the visibility changes so the layout matches the bars now
			// shown.
			boardWindow.ScrollBarPanel.BarRoot.Reposition();
			boardWindow.ScrollBarPanel.ScrollReset();
		}

		/// <summary>
		/// バークリック時処理
		/// </summary>
		void OnBarClick( GameObject obj ) {
			var info = obj.GetComponent<RescueInfoBar>();
			StartCoroutine( CheckDoRescue( info ) );
		}

		/// <summary>
		/// 救助状態一覧バークリック時処理
		/// </summary>
		IEnumerator CheckDoRescue( RescueInfoBar rescueinfo ) {

			// ボードを隠す
			boardWindow.gameObject.SetActive( false );

			// YesNoWindow出す
			sbyte nextAction = 0;
			// nextAction stays 0 unless the dialog callback writes a result. That result picks the
			// branch below: 2 shows details, 1 starts the rescue, and anything else returns to the
			// board.
			var yesNoUi = YesNoWindowWithButton.Create( ( sbyte result ) => nextAction = result );
			yesNoUi.SetMsgLabel(
				StringTable.GetStringTable( StringTable.TableData.SosRescueBoardConfirmFirstLabel ),
				string.Format(
					StringTable.GetStringTable( StringTable.TableData.SosRescueBoardConfirmSecondLabel ),
					rescueinfo.RoomCreateNameLabel.text,
					rescueinfo.RoomNameLabel.text
				) );
			yesNoUi.SetButtonLabel(
				StringTable.GetStringTable( StringTable.TableData.SosRescueBoardButtonLabelDetail ),
				StringTable.GetStringTable( StringTable.TableData.COMMON_YES ),
				StringTable.GetStringTable( StringTable.TableData.COMMON_NO )
			);

			// 消えるまで待つ
			yield return new WaitWhile( () => yesNoUi );

			switch( nextAction ) {
				// 救助者詳細表示
				case 2:
					FriendProfileExec.Create(
						( FriendManager.Result result ) => {
							// Leaving the profile view with Back or Close restarts the
							// confirmation for the same bar. The board stays hidden during the
							// profile view.
							if( result == FriendManager.Result.Back || result == FriendManager.Result.Close ) {
								StartCoroutine( CheckDoRescue( rescueinfo ) );
							}
						},
						rescuePacketList[rescueinfo.Index].createCharacterNo
					);
					break;

				// 救助実行
				case 1:
					// The board stays hidden here; StartRescueProcess shows it again only when the
					// rescue does not succeed.
					StartCoroutine( StartRescueProcess( rescuePacketList[rescueinfo.Index] ) );
					break;

				case 0:
				default:
					boardWindow.gameObject.SetActive( true );
					yield break;
			}
		}

		/// <summary>
		/// 救助実行の通信
		/// </summary>
		IEnumerator StartRescueProcess( ReliefListResponsePacket.ReliefInfo info ) {
			// 救助の結果(応答が無ければ救助しない)
			var apiResult = ServerApiResult.Update;
			CommonUtilBase.CreateConnectDialog();
			CommonUtilBase.DeleteConnectDialog();
			yield return NetManager.inst.ExchangePacket<ReliefMoveMapResponsePacket>(
				( ReliefMoveMapResponsePacket response ) => { apiResult = response.Result; },
				new ReliefMoveMapRequestPacket( info.crossFieldNo, info.baseFieldNo, info.portNo, info.room_uid ), 10f );

			// 救助中なら
			if( apiResult == ServerApiResult.GAMEAPIRESULT_OK ) {
			}
			else {
				// 救助者がいない旨出して戻る
				var okWindow = OkWindowExec.Create(
					( bool result ) => {
					}, StringTable.GetStringTable(StringTable.TableData.SosRescueBoardTitle), StringTable.GetStringTable(StringTable.TableData.SosCantRescueOkWindowLabel)
				);
				// The board reappears only after the OK window has been destroyed. On success the
				// board is left hidden.
				yield return new WaitWhile( () => okWindow );
				boardWindow.gameObject.SetActive( true );
			}
			yield return null;
		}
	}
}
