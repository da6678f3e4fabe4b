/*
 * Opens main-menu windows by kind and reports whether each kind may be offered. CreateUIManager
 * first drops the request if the player is dead, a login is in progress, the main menu is
 * inactive, or GameSystem.inst.nowWindowManager already holds a window. That slot holds one window
 * at a time: each case that builds a window stores its root GameObject there, and that blocks the
 * next request. Many cases hide the main UI through UIManager.MainUIVisible and pass a close
 * callback that shows it again. GetEnable is a separate per-kind check based on field, PvP, league
 * and server conditions.
 */
using System;
using System.Linq;
using Config;
using UnityEngine;
using MobBook;
using UGUI.DungeonController;

public static class MainMenuExec
{
	/// <summary>
	/// STATUS is pinned to 0 and the rest count up in declaration order, so LOG_OUT is 20 and All
	/// is 34. Inserting or moving a member renumbers every member after it, which matters wherever
	/// these values are kept as integers.
	/// </summary>
	public enum UIManagerKind
	{
		STATUS = 0,     // シングルステータスウィンドウ
		PROFILE,        // プロフィールウィンドウ
		SKILL,          // スキルウィンドウ
		EMOTION,        // 感情表現ウィンドウ
		CHAT_LOG,       // チャットログウィンドウ
		EQUIP,          // 装備アイテムウィンドウ
		AVATAR,         // アバターウィンドウ
		ITEM_BAG,       // バッグウィンドウ
		BORNUS,         // ログインボーナスウィンドウ
		FRIEND,         // フレンドウィンドウ
		BLACK_LIST,     // ブラックリストウィンドウ
		MAIL,           // メールウィンドウ
		PARTY,          // パーティウィンドウ
		GUILD,          // ギルドウィンドウ
		CONFIG,         // コンフィグウィンドウ
		CHANNEL,        // チャンネル変更ウィンドウ
		HELP_BOOK,      // ヘルプブックウィンドウ
		APPLY,          // 申請確認ウィンドウ
		ACHIEVE,        // 実績ウィンドウ
		QUEST,          // クエストウィンドウ
		LOG_OUT,        // ログアウト
		MYPAGE,         // マイページ.
		WEB_SHOP,       // ウェブショップ.
		SHOP_MAIL_BOX,  // ウェブショップメール.
		STATUS_EFFECT,	// ステータス効果表示ウィンドウ
		MANAGEMENT_MAIL,// 管理ウィンドウ

		INFORMATION,	//お知らせ
		COLLECT_BOOK,	//捕獲図鑑
		PET_COLLECTS,	//ペットコレクション
		MONSTER_COLLECTS, // モンスター図鑑
	  CASE_SELECT,      // ケース選択
    PRESET_CHAT_EDIT, // プリセットチャット編集
    PARTY_ACCEPT,
	PARTY_JOIN,

		All				// 全部
	}

	public static void CreateUIManager(UIManagerKind in_kind)
	{
		// These conditions are checked first, so nothing opens while the player is dead or login
		// work is running, whatever the kind.
		if (PlayerController.inst.IsDead || NetManager.inst.isLoginWorking)
		{
			return;
		}

		// Unity's bool conversion treats a null or destroyed GameObject as false, so only a live
		// window blocks. LOG_OUT skips this check, so the logout dialog can open over an existing
		// window and then replace it in the slot.
		if (in_kind != UIManagerKind.LOG_OUT && GameSystem.inst.nowWindowManager)
		{
			return;
		}
		//メインメニュー表示条件以外では表示されないように
		if (!UIManager.mainMenuActive)
		{
			return;
		}

		// Kinds with no case here, such as MYPAGE and All, pass the guards and then do nothing.
		switch(in_kind)
		{
			case UIManagerKind.STATUS:
				GameSystem.inst.nowWindowManager = (GameObject)GameObject.Instantiate(Resources.Load("ui/StatusWindow/StatusWindowManager"));
				HelpBookManager.m_inst.HelpUpdateMessage(4);
				break;

			case UIManagerKind.PROFILE:
				GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("UI Root (2D)", "ui/Profile/ProfileWindow");
				break;

			case UIManagerKind.SKILL:
				GameSystem.inst.nowWindowManager = (GameObject)GameObject.Instantiate(Resources.Load("ui/SkillWindow/SkillWindowManager"));
				HelpBookManager.m_inst.HelpUpdateMessage(5);
				break;

			case UIManagerKind.EMOTION:
				GameSystem.inst.nowWindowManager = EmotionMenuExec.Create(res => { }).gameObject;
				break;

			case UIManagerKind.CHAT_LOG:
				GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChatWindow/DetailChatWindow");
				break;

			case UIManagerKind.EQUIP:
				HelpBookManager.m_inst.HelpUpdateMessage(2);
          GameSystem.inst.nowWindowManager = EquipSetManager.Create(EquipSetManager.UI_TYPE.EQUIP);
          break;

			case UIManagerKind.AVATAR:
          GameSystem.inst.nowWindowManager = EquipSetManager.Create(EquipSetManager.UI_TYPE.AVATAR);
          break;

			case UIManagerKind.ITEM_BAG:
				GameSystem.inst.nowWindowManager = (GameObject)GameObject.Instantiate(Resources.Load("ui/ItemBag/ItemBagManager"));
				break;

			case UIManagerKind.BORNUS:
				GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("UI Root (2D)", "ui/LoginBonus/LoginBonus");
				break;
			
			case UIManagerKind.FRIEND:
				// If the friend window flag is already set, nothing is created and the slot keeps
				// its previous value.
				if (!FriendManager.m_inst.windowOpenFlag)
				{
					FriendManager.m_inst.Create();
					GameSystem.inst.nowWindowManager = FriendManager.m_inst.friendMenu.gameObject;
					HelpBookManager.m_inst.HelpUpdateMessage(8);
				}
				break;

			case UIManagerKind.BLACK_LIST:
				GameSystem.inst.nowWindowManager = (GameObject)GameObject.Instantiate(Resources.Load("ui/BlackList/BlackListManager"));
				// The loaded prefab must carry a BlackListManager component, because OpenMain is
				// called on it straight after instantiation.
				GameSystem.inst.nowWindowManager.GetComponent<BlackListManager>().OpenMain();
				break;

			case UIManagerKind.MAIL:
				GameSystem.inst.nowWindowManager = MailMenuWindow.Create(res => { }).gameObject;
				break;
			
			case UIManagerKind.PARTY:
				GameSystem.inst.nowWindowManager = PartyWindowManager.Create();
				HelpBookManager.m_inst.HelpUpdateMessage(7);
				break;

			case UIManagerKind.PARTY_ACCEPT:
				GameSystem.inst.nowWindowManager = PartyEasyAcceptManager.Create();
				break;
			
			case UIManagerKind.PARTY_JOIN:
				GameSystem.inst.nowWindowManager = PartyEasyJoinManager.Create();
				break;


			case UIManagerKind.GUILD:
				GameSystem.inst.nowWindowManager = GuildManager.m_inst.GuildMenuCreate();
				HelpBookManager.m_inst.HelpUpdateMessage(9);
				break;

			case UIManagerKind.CONFIG:
				//メインUIを一時的に非表示に
				UIManager.MainUIVisible = false;
				// The main UI is hidden before the window is built. The callback passed in is what
				// shows it again when the config window reports back.
				GameSystem.inst.nowWindowManager = ConfigEditManager.Create(()=>{
					//メインUIの表示状態を元に戻す
					UIManager.MainUIVisible = true;
				}, false).gameObject;
				break;

			case UIManagerKind.CHANNEL:
				GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChannelSelect/ChannelSelectWindow");
				// IsInGame is set after creation, so the channel window is already instantiated
				// with the flag unset.
				GameSystem.inst.nowWindowManager.GetComponent<ChannelSelectWindow>().IsInGame = true;
				break;

			case UIManagerKind.HELP_BOOK:
				// The URL is the first value of the constant entry, or an empty string when the
				// constant table has no such entry.
				var constHelpBookUrl = GlobalResources.instance.constData.Find(GameConstants.HELP_BOOK_INDEX_URL);
				var helpBookUrl = constHelpBookUrl != null ? constHelpBookUrl.value[0] : string.Empty;
				// Unlike the other cases, the main UI is hidden only after Create returns, and the
				// close callback turns it back on.
				var helpBookInstance = HelpContentExec.Create(res => {
					//メインUIを有効に
					UIManager.MainUIVisible = true;
				}, helpBookUrl);
				//メインUIを一時的に非表示に
				UIManager.MainUIVisible = false;
				break;

			case UIManagerKind.APPLY:
				GameSystem.inst.nowWindowManager = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/ApplyCheckWindow");
				break;

			case UIManagerKind.ACHIEVE:
				GameSystem.inst.nowWindowManager = AchievementCategoryMenu.Create().gameObject;
				break;

			case UIManagerKind.QUEST:
				GameSystem.inst.nowWindowManager = QuestUtil.CreatePCQuestMenu();
				break;

			case UIManagerKind.LOG_OUT:
				//メインUIを一時的に非表示に
				UIManager.MainUIVisible = false;
				// The callback restores the main UI only when the result is false (cancel). On
				// confirm it returns without changing anything, so the main UI stays hidden.
				GameSystem.inst.nowWindowManager = CommonApi.CreateLogoutDialog(result => {
					// ダイアログが"キャンセル"だったらメインUIを有効に
					if (result == false) {
						UIManager.MainUIVisible = true;
							return;
					}
				}).gameObject;

				break;

			case UIManagerKind.WEB_SHOP:
				// When the platform setting's IgnoreACShop is true, nothing is created and the
				// slot is left unchanged.
				if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
				{
					GameSystem.inst.nowWindowManager = PaidShop.PaidShopManager.Create(res => { },
						PaidShop.PaidShopCategory.Pickup).gameObject;
				}
				break;

			case UIManagerKind.SHOP_MAIL_BOX:
				// Create can return null. The slot is filled and the main UI hidden only when a
				// window was actually made.
				var shopBoxWindow = ShopBoxWindow.Create();
				if(shopBoxWindow != null )
				{
					GameSystem.inst.nowWindowManager = shopBoxWindow.gameObject;
					UIManager.MainUIVisible = false;
				}
				break;
						
			case UIManagerKind.STATUS_EFFECT:
				//メインUIを一時的に非表示に
				UIManager.MainUIVisible = false;

				GameSystem.inst.nowWindowManager = MyPageStatusEffectWindow.Create(res => {
					//メインUIを有効に
					UIManager.MainUIVisible = true;
				}).gameObject;

				break;

			case UIManagerKind.MANAGEMENT_MAIL:
				GameSystem.inst.nowWindowManager = NoticeMailMenuWindow.Create(res => { }).gameObject;
				break;
			
			case UIManagerKind.INFORMATION:
				//メインUIを一時的に非表示に
				UIManager.MainUIVisible = false;

				var obj = PaidShop.PaidShopWebViewWindow.OpenInformationWebView();

				GameSystem.inst.nowWindowManager = obj.gameObject;
				
				// resultAction is assigned after the window is created and stored, and it puts the
				// main UI back when the web view reports a result.
				obj.resultAction = () => {
					//メインUIを有効に
					UIManager.MainUIVisible = true;
				};

				break;

			case UIManagerKind.COLLECT_BOOK:
				// Passes the current player's charaNo and a null second argument.
				GameSystem.inst.nowWindowManager = CollectBookMenuManager.Create(PlayerController.inst.playerStatus.charaNo, null).gameObject;
				break;

			case UIManagerKind.PET_COLLECTS:
				GameSystem.inst.nowWindowManager = PetCollectionMenu.Create().gameObject;
				break;

			case UIManagerKind.MONSTER_COLLECTS:
				//メインUIを一時的に非表示に
				UIManager.MainUIVisible = false;
				var mobBookWindow = new MobBook.UIClient();
				// The monster book is run through a client object rather than stored in the slot.
				// The main UI comes back only through the callback given to Start.
				mobBookWindow.Start(()=>{
					//メインUIを有効に
					UIManager.MainUIVisible = true;
				});

				break;
			case UIManagerKind.CASE_SELECT:
				//メインUIを一時的に非表示に
				UIManager.MainUIVisible = false;
				GameSystem.inst.nowWindowManager = CaseSelectMenu.CreateMainMenu(() =>
				{
					//メインUIを有効に
					UIManager.MainUIVisible = true;
				}).gameObject;
				break;
          
			case UIManagerKind.PRESET_CHAT_EDIT:
				UIManager.MainUIVisible = false;
				// Same hide-then-restore pattern as CASE_SELECT: the main UI is hidden first and
				// shown again by the window's callback.
				GameSystem.inst.nowWindowManager =
					OptionChatSettingInputWindow.Create(() => { UIManager.MainUIVisible = true; })
						.gameObject;
				break;
		}
	}

	/// <summary>
	/// Returns true for any kind without a case, such as PARTY, CONFIG, HELP_BOOK or LOG_OUT.
	/// </summary>
	public static bool GetEnable(UIManagerKind menuKind)
	{
		switch(menuKind)
		{
			// These kinds are refused on a fixed-shortcut field, or when a PvP controller exists
			// and either of its fixed-avatar or fixed-shortcut rules is on. Otherwise they are
			// allowed.
			case UIManagerKind.STATUS:
			case UIManagerKind.PROFILE:
			case UIManagerKind.SKILL:
			case UIManagerKind.EMOTION:
			case UIManagerKind.CHAT_LOG:
			case UIManagerKind.BORNUS:
				//フィールドの仕様上メニューにアクセスさせたくない場合
				if (SceneManager.isFixedShortcutField) { return false; }
				//PVPの仕様上メニューにアクセスさせたくない場合
				if (PvController.m_inst && (PvController.m_inst.isFixedAvatarRules || PvController.m_inst.isFixedShortcutRules)) { return false; }
				return true;
			// After the same two blocks, case select is allowed when either the crystal case check
			// or the element case check passes, and refused when neither does.
			case MainMenuExec.UIManagerKind.CASE_SELECT:
				//フィールドの仕様上メニューにアクセスさせたくない場合
				if (SceneManager.isFixedShortcutField) { return false; }
				//PVPの仕様上メニューにアクセスさせたくない場合
				if (PvController.m_inst && (PvController.m_inst.isFixedAvatarRules || PvController.m_inst.isFixedShortcutRules)) { return false; }

				//クリスタルケース登録チェック
				if (CrystalCaseUtil.CrystalCaseEnableCheck()) { return true; }

				// エレメントケースのチェック
				if (ElementCaseUtil.ElementCaseEnableCheck()) { return true; }

				return false;

			case UIManagerKind.EQUIP:
			case UIManagerKind.AVATAR:
			case UIManagerKind.ITEM_BAG:
				//フィールドの仕様上メニューにアクセスさせたくない場合
				if (SceneManager.isFixedShortcutField) { return false; }

				//PVPの仕様上メニューにアクセスさせたくない場合
				if (PvController.m_inst && (PvController.m_inst.isFixedAvatarRules || PvController.m_inst.isFixedShortcutRules)) { return false; }

				//革命まで、指定時間以降はリーグ期間のため表示しない
				if (PvController.m_inst && PvController.m_inst.isLeagueMode &&
				    SceneManager.serverTimeManager &&
				    SceneManager.serverTimeManager.SeverTime >= LeagueUtil.GetLeagueMatchingV2Date())
				{
					return false;
				}

				return true;
			// All of these share one rule: they are refused when the current server group counts
			// as WvW.
			case UIManagerKind.FRIEND:
			case UIManagerKind.BLACK_LIST:
			case UIManagerKind.GUILD:
			case UIManagerKind.ACHIEVE:
			case UIManagerKind.QUEST:
			case UIManagerKind.SHOP_MAIL_BOX:
			case UIManagerKind.MANAGEMENT_MAIL:
			case UIManagerKind.COLLECT_BOOK:
			case UIManagerKind.PET_COLLECTS:
			case UIManagerKind.MONSTER_COLLECTS:
				//WVWフィールドの場合は使えない（遷移してFMRマスタがなくエラーになるのを回避するため）
				return !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo);

			// Same rule as the group above, kept as a separate case.
			case UIManagerKind.MAIL:
				//WVWフィールドの場合は使えない（遷移してFMRマスタがなくエラーになるのを回避するため）
				return !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo);

			case UIManagerKind.CHANNEL:
				//指定条件下で、起動できないチャンネルメニュー
				bool disableMenu =
					30000 <=
					NetManager.inst.channelFieldNo || //プロモードフィールド
					TowerAttackController.m_inst != null || //タワーフィールド
					TowerAttackController.CheckAfterSiegeField(NetManager.inst.channelFieldNo) || //解放戦後フィールド
					(
						GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) &&
						GlobalResources.instance.wvwFieldData.IsLobbyField(NetManager.inst.channelFieldNo) == false
					) ||
					(
						SceneManager.currentField != null //フィールド情報がある
						&& (SceneManager.currentField.field_rule ==
						FieldVsRule.Cooperation // 協力タワー識別
						|| SceneManager.currentField.add_attr.Contains("no_relogin")) //リログ非対応?
					) ||
					GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager !=
					null; // ギルド建設画面でマップ選択解除処理形でエディットマネージャ破棄済みならトラブルになるため、

				return !disableMenu;
			default:
				return true;
		}
	}
}
