/*
 * Static front end for the icons held in GameSystem.inst.menuIconDatas: additions pass through
 * CheckIconDispEnable, a delete of All becomes a full clear, and the CheckCreate methods decide
 * from server type, UI configuration and current field whether particular icons should show.
 * IconClickAction runs what a clicked icon stands for, mostly opening a window or a yes/no dialog.
 * Some cases keep the created GameObject in executeGameObj, and further clicks are ignored while
 * it exists. ReturnHome runs the countdown and map change used by the HomeReturn icon.
 */
using System;
using UnityEngine;
using RescueBoard.Ctrl;

public static class MenuIconExec
{
	#region プロパティ

		/// <summary> 対戦鯖かどうか </summary>
	private static bool isWvW{
		get{ return GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo); }
	}

	private static MenuIconDatas menuIconDatas {
		get { return GameSystem.inst.menuIconDatas; }
	}

	/// <summary>
	/// menuのアイコン用データの操作の実行イベントの発信元のゲームオブジェクト
	/// </summary>
	private static GameObject executeGameObj{
		// Guard for IconClickAction; Unity's bool conversion treats a destroyed object as false,
		// so the guard lifts once that window or dialog is destroyed.
		get; set;
	}

	#endregion
	#region メニューのアイコンに関する操作

	public static void AddIcon( MenuIconDatas.IconKind kind )
	{
		// Kinds refused here are dropped without any event, so listeners never hear of them.
		if (CheckIconDispEnable(kind)) {
			menuIconDatas.AddIcon(kind);
		}
	}

	public static void DeleteIcon( MenuIconDatas.IconKind kind )
	{
		// All is not stored as an icon; it clears every icon and fires onAllIconDelete instead of
		// onIconDelete.
		if (kind == MenuIconDatas.IconKind.All) {
			menuIconDatas.DeleteAllIcon();
		} else {
			menuIconDatas.DeleteIcon(kind);
		}
	}

	public static bool IsExistsIcon( MenuIconDatas.IconKind kind )
	{
		return menuIconDatas.IsExistIcon(kind);
	}

	public static void IconClickAction( MenuIconDatas.IconKind kind, bool forceExec=false )
	{
		// While a guarded object is still alive the click is ignored; forceExec skips this check.
		if (!forceExec && executeGameObj) {
			return;
		}
		switch (kind) {
		case MenuIconDatas.IconKind.Mail:
			// Creates the mail window and records it as the guard when none exists; if one already
			// exists, deletes it instead.
			if (MailNotifyWindow.inst == null) {
				executeGameObj = MailNotifyWindow.Create();
			} else {
				MailNotifyWindow.inst.Delete();
			}
			break;
		case MenuIconDatas.IconKind.Apply:
			CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/ApplyCheckWindow");
			break;
		case MenuIconDatas.IconKind.Achieve:
			AchievementCategoryMenu.Create();
			break;
		case MenuIconDatas.IconKind.FreeGacha:
			PaidShop.PaidShopManager.Create((res) => {}, PaidShop.PaidShopCategory.Pickup, GameSystem.inst.freeGachaNo);
			break;
		case MenuIconDatas.IconKind.Sale:
			PaidShop.PaidShopManager.Create((res) => {}, PaidShop.PaidShopCategory.Pickup, null);
			// One-shot icon: it is removed as soon as the shop opens, and the new sale is then
			// confirmed.
			DeleteIcon(MenuIconDatas.IconKind.Sale);
			CommonApi.ConfirmNewSale();
			break;
		case MenuIconDatas.IconKind.WvWReturn:
			WvWReturnLobbyWindow.Create();
			break;
		case MenuIconDatas.IconKind.WvWCircumstances:
			// The main UI stays hidden until the WvW client calls back when it finishes.
			UIManager.MainUIVisible = false;
			new WvWMenu.UIClient().Start(() => {
				UIManager.MainUIVisible = true;
			});
			break;
		case MenuIconDatas.IconKind.WvWFixedChat:
			WvWFixedChatSelectWindow.Create();
			break;
		case MenuIconDatas.IconKind.LevelUp:
			// Per-player key, e.g. player 42 checks ShowLevelUpIcon_42; its presence is what
			// clears the LevelUp icon, while the status window opens either way.
			string key = "ShowLevelUpIcon_" + NetManager.inst.mainPlayer.playerNo.ToString();
			if ( PlayerPrefs.HasKey(key) ) {
				PlayerPrefs.DeleteKey(key);
				DeleteIcon(MenuIconDatas.IconKind.LevelUp);
			}
			GameObject.Instantiate((GameObject)Resources.Load("ui/StatusWindow/StatusWindowManager"));

			HelpBookManager.m_inst.HelpUpdateMessage((byte) HelpBookManager.HelpUIReleaseCategory.Status);
			break;
		case MenuIconDatas.IconKind.Quest:
			// Nothing happens when menuIconDatas.fieldNo matches no field entry.
			FieldElement fitem = GlobalResources.instance.fieldData.find(menuIconDatas.fieldNo);
			if ( fitem != null ) {
			      //クエストメニューページへ誘導
				YesNoExec exec = YesNoExec.Create((bool res) => {
					// On Yes only: warp to entrance 0 of the field, or to the bare field number
					// without one, then drop the icon and write the Quest_Return key, e.g.
					// Quest_Return_42_7 for player 42 and quest 7; the key is written before
					// fieldNo and questNo are reset because questNo feeds it.
					if ( res == true ) {
						FieldEntranceElement item = GlobalResources.instance.fieldEntranceData.find(menuIconDatas.fieldNo, 0);
						if ( item != null ) {
							GameCommandApi.RequestCommand( "mapchange", item.field_no, item.position_x, item.position_y, item.position_z, item.angle );
						} else {
							GameCommandApi.RequestCommand( "mapchange", menuIconDatas.fieldNo );
						}
						// #2526 [クエストアイコン]「メニューへ誘導」アイコンを解除
						DeleteIcon(MenuIconDatas.IconKind.Quest);
						// #2658 [クエスト]元いた場所へ帰還アイコンの使用判定に新たに変数を持たせる
						PlayerPrefs.SetInt( string.Format("Quest_Return_{0}_{1}", NetManager.inst.mainPlayer.playerNo, menuIconDatas.questNo), 1);
						// データ初期化
						menuIconDatas.fieldNo = 0;
						menuIconDatas.questNo = 0;
					}
				}, StringTable.GetStringTable((StringTable.TableData)2883), string.Format(StringTable.GetStringTable((StringTable.TableData)2884),fitem.field_jname), false);
				exec.SetButtonText(StringTable.GetStringTable((StringTable.TableData)2852),StringTable.GetStringTable((StringTable.TableData)2));
			}
			break;
		case MenuIconDatas.IconKind.GuildRoomEdit:
			// Same steps as MyRoomEdit: open the editor, idle the player, hide the main UI and set
			// SceneManager.invalidGamePlay.
			CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, GuildRoomEdit.UIClient.kResourcePath, false );
			PlayerController.inst.DoIdling();
			UIManager.MainUIVisible = false;
			SceneManager.invalidGamePlay = true;
			break;
		case MenuIconDatas.IconKind.EmotionShortCutOn:
		case MenuIconDatas.IconKind.EmotionShortCutOff:
			// On and Off both toggle the mode, so which icon was clicked does not matter;
			// ShortCutChange(0) runs before the switch either way.
			if(ShortCutManager.m_inst.Mode == ShortcutMode.Emotion){
				ShortCutManager.m_inst.ShortCutChange(0);
				ShortCutManager.m_inst.Mode = ShortcutMode.Normal;
			} else {
				ShortCutManager.m_inst.ShortCutChange(0);
				ShortCutManager.m_inst.Mode = ShortcutMode.Emotion;
				// Only the first switch into emotion mode shows the explanation: the flag is
				// cleared, 1 is persisted so the constructor reads false next session, and the
				// dialog becomes the click guard.
				if(menuIconDatas.isShowEmotionShortcutDesc){
					menuIconDatas.isShowEmotionShortcutDesc = !menuIconDatas.isShowEmotionShortcutDesc;
					PlayerPrefs.SetInt("ShowEmotionShortcutDesc", 1);
					var dialog = UGUI.OkDialog.Create( (res) => {
					}, StringTable.GetStringTable((StringTable.TableData)206), StringTable.GetStringTable((StringTable.TableData)207), UGUI.DialogBase.BackgroundType.BlurButton );
					executeGameObj = dialog.gameObject;
				}
			}
			break;
		case MenuIconDatas.IconKind.TutorialVideo:
			TutorialMovieMenu.Create();
			break;
		case MenuIconDatas.IconKind.HomeReturn:
			// ダイアログ表示
			FieldElement item3 = GlobalResources.instance.fieldData.find( NetManager.inst.homeFieldNo );
			// Without a home field entry, the first value of TUTORIAL_AFTER_HOME is used, or the
			// literal 10002 when that constant is missing; int.Parse throws on a non-numeric
			// value.
			if ( item3 == null ) {
				ConstElement constData = GlobalResources.instance.constData.Find( GameConstants.TUTORIAL_AFTER_HOME );
				// ここ入った場合、チュートリアルマスターのデータが書き換わっているので仕様相違
				int field_no = (constData != null) ? int.Parse(constData.value[0]) : 10002;
				item3 = GlobalResources.instance.fieldData.find( field_no );
			}
			if ( item3 != null ) {
				// The main UI, hidden just below while the dialog is up, is restored on No at once
				// and on Yes only after a running auto guide is stopped and ReturnHome's countdown
				// ends.
				YesNoExec exec = YesNoExec.Create((bool res) => {
					if ( res == true ) {
						if (PlayerController.inst.autoGuideController.IsRunning) // 実行中の自動案内を止める
						{
							PlayerController.inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable((StringTable.TableData)5969));
						}
						ReturnHome( () => {
							UIManager.MainUIVisible = true;
						});
					} else {
						UIManager.MainUIVisible = true;
					}
				}, StringTable.GetStringTable((StringTable.TableData)2198), string.Format(StringTable.GetStringTable((StringTable.TableData)2884),item3.field_jname), false);
				exec.SetButtonText(StringTable.GetStringTable((StringTable.TableData)2457),StringTable.GetStringTable((StringTable.TableData)2) );
				UIManager.MainUIVisible = false;
				UIManager.stickActive = true;
			}
			break;
		case MenuIconDatas.IconKind.QuestAccept:
		case MenuIconDatas.IconKind.QuestReport:
			// Accept and Report open the same quest menu, kept as GameSystem's current window
			// manager.
			GameSystem.inst.nowWindowManager = QuestUtil.CreatePCQuestMenu();
			break;
		case MenuIconDatas.IconKind.MyRoomEdit:
			CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, MyRoomEdit.UIClient.kResourcePath, false ).GetComponent<MyRoomEdit.UIClient>();
			PlayerController.inst.DoIdling();
			UIManager.MainUIVisible = false;
			SceneManager.invalidGamePlay = true;
			break;
		case MenuIconDatas.IconKind.LoginBonus:
			UIManager.MainUIVisible = false;
			// The login bonus display restores the main UI in its callback and acts as the click
			// guard while alive.
			LoginBonusDispExec loginBonusUI = LoginBonusDispExec.Create( () => {
				UIManager.MainUIVisible = true;
			});
			executeGameObj = loginBonusUI.gameObject;
			break;

		// Kinds without a case, namely Description, PortraitChat, All and Return, do nothing on
		// click.
		default:
			break;
		}
	}

	public static void ReturnHome(Action onFinish = null)
	{
		ConstElement interval = GlobalResources.instance.constData.Find( GameConstants.HOME_RETURN_WAIT_SEC );
		// Wait time is the first value of HOME_RETURN_WAIT_SEC, or 5 seconds when the constant is
		// absent.
		int waitTime = (interval!=null) ? int.Parse( interval.value[0] ) : 5;
		CountDownUI.Create( waitTime, StringTable.GetStringTable((StringTable.TableData)2198), StringTable.GetStringTable((StringTable.TableData)5608), StringTable.GetStringTable((StringTable.TableData)2844), (isOK) => {
			// Confirmed: warp to entrance 0 of the home field, or to the bare field number without
			// one. Cancelled: stop any running auto guide. onFinish runs in both cases.
			if( isOK ){ 
				FieldEntranceElement item3 = GlobalResources.instance.fieldEntranceData.find( NetManager.inst.homeFieldNo, 0 );
				if ( item3 != null ) {
					GameCommandApi.RequestCommand( "mapchange", item3.field_no, item3.position_x, item3.position_y, item3.position_z, item3.angle );
				} else {
					GameCommandApi.RequestCommand( "mapchange", NetManager.inst.homeFieldNo );
				}
			} else {
				if (PlayerController.inst.autoGuideController.IsRunning) // 実行中の自動案内を止める
				{
					PlayerController.inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable((StringTable.TableData)5969));
				}
			}

			if( onFinish != null ) {
				onFinish();
			}
		});
	}

	/// <summary>
	/// アイコンの表示＆実行権限の確認
	/// </summary>
	public static bool CheckIconDispEnable( MenuIconDatas.IconKind kind )
	{
		switch (kind) {
		case MenuIconDatas.IconKind.EmotionShortCutOn:
		case MenuIconDatas.IconKind.EmotionShortCutOff:
			// Emotion icons need the config flag and, on a WvW server, ASF mode off; WvW with ASF
			// mode on gives false whatever the config says.
			return (isWvW == false || PlannerSetting.instance.isWvWASFMode == false) && SceneManager.inst.uiConfig.dispEmotionIcon;
		case MenuIconDatas.IconKind.QuestAccept:
		case MenuIconDatas.IconKind.QuestReport:
			// Quest list icons never appear on WvW servers.
			return isWvW == false && SceneManager.inst.uiConfig.dispQuestListIcon;
		default:
			return true;
		}
	}

	/// <summary>
	/// ホーム帰還アイコン作成
	/// </summary>
	public static void CheckCreateHomeReturnIcon()
	{
		if (NetManager.inst == null) {
			return;
		}
		// On WvW worlds the icon is neither added nor deleted, so an existing one stays.
		if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo)) {
			return;
		}

		int currentField = NetManager.inst.channelFieldNo;
		int homeField = NetManager.inst.homeFieldNo;

		// Optional constant; null leaves the decision to the config flag and the current field.
		int? ForceMakingHomeFieldNo = GlobalResources.instance.constData.GetIntValueTry("ForceMakingHome");

		// Delete when the config hides it, when the player is already in the home field (e.g.
		// channel field 10, home 10), or when home is the ForceMakingHome field; otherwise add.
		if (SceneManager.inst.uiConfig.dispHomeReturnIcon == false ||
		    currentField == homeField || 
		    (ForceMakingHomeFieldNo != null && homeField == ForceMakingHomeFieldNo)) {
			DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
		} else {
			AddIcon(MenuIconDatas.IconKind.HomeReturn);
		}
	}

	/// <summary>
	/// クエスト受付アイコン作成
	/// </summary>
	public static void CheckCreateQuestAcceptIcon(FieldElement ele)
	{
		// Deleting first makes the add a real one, so onIconDelete then onIconAdd fire even if the
		// icon was shown; AddIcon may still refuse it, leaving it removed.
		DeleteIcon(MenuIconDatas.IconKind.QuestAccept);
		AddIcon(MenuIconDatas.IconKind.QuestAccept);
	}

	/// <summary>
	/// エモーションのショートカット
	/// 一度行われてブームが起きそうなアクションを使いやすくする
	/// </summary>
	public static void CheckCreateEmotionIcon()
	{
		// Only the Off kind is managed here; AddIcon still applies the WvW checks.
		if(SceneManager.inst.uiConfig.dispEmotionIcon){
			AddIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
		} else {
			DeleteIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
		}
	}
	#endregion
}
