/*
 * Runs the flow for shortening a furniture build with a shortening item, buying any shortfall
 * first. CreateExecObj makes a host object with a fresh FurnitureBuildManager, and StartExec loads
 * the item definition plus the bag and warehouse lists, then opens the shortening menu. When the
 * chosen count fits the number owned, a shortening request is sent; otherwise a purchase window
 * for the shortfall opens, and after a purchase the item is claimed from mail before the same
 * request is sent. Each path that ends the flow calls the callback given at creation and destroys
 * this object, and OnDestroy removes the menu windows it opened. The request uses
 * manager.selectSlotIdx, so SetSelectFurnitureBuildInfo must run before the use button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom {
	public class FurnitureBuildExec : MonoBehaviour {
		/// <summary>
		/// Completion callback, called when the menu is backed out of, after a use or purchase
		/// request, or when initialisation fails.
		/// </summary>
		System.Action			dst;
		FurnitureBuildManager	manager;

		FurnitureBuildShorteningMenu	shorteningMenu;
		const string					ShorteningMenuPrefasPath = "ui/MyRoom/FurnitureBuild/FurnitureBuildShorteningMenu";
		
		GuildRoomField.ACShopDirectPurchaseWindow	shorteningItemBuyMenu;
		
		//　生成部分
		public static FurnitureBuildExec CreateExecObj( System.Action res ) {
			// Creates a bare GameObject to host the coroutines, so destroying that object ends the
			// whole flow.
			GameObject	obj = new GameObject();
			FurnitureBuildExec exec = obj.AddComponent<FurnitureBuildExec>();
			exec.dst = res;
			exec.manager = new FurnitureBuildManager();
			return exec;
		}
		//処理開始
		public Coroutine StartExec() {
			// The returned Coroutine lets the caller wait, but only until the menu is shown, not
			// until the flow ends.
			return StartCoroutine( Exec() );
		}
		//処理
		IEnumerator Exec() {
			// Starts false so that a callback that never fires counts as failure.
			bool	initResult = false;
			yield return InitManager( (complete) => { initResult = complete; } );
			if( initResult == false ) {
				manager = null;
				dst();
				yield break;
			}

			CreateShorteningExec();
		}
		//	マネージャーの初期化
		IEnumerator InitManager( System.Action<bool> result ) {
			// Without the configured item number, InitManager reports failure and Exec calls the
			// callback without opening the menu.
			var	itemNo = GlobalResources.instance.constData.GetIntValueTry( GameConstants.MY_ROOM_SHORTENING_ITEM );
			if( itemNo.HasValue == false ) {
				result( false );
				yield break;
			}
			ItemElement	ShorteningItem = GlobalResources.instance.itemData.find( itemNo.Value );
			manager.shorteningItemInfo = ShorteningItem;
			// The connect dialog covers only the inventory fetch.
			CommonUtilBase.CreateConnectDialog();
			yield return UpdateInventryInfo();
			CommonUtilBase.DeleteConnectDialog();
			result( true );
		}
		//	インベントリ情報の更新
		IEnumerator UpdateInventryInfo() {
			//	バッグの在庫情報を確認
			bool	isUpdateBagEnd = false;
			bool	isUpdateWarehouseEnd = false;
			// Bag and warehouse requests run together, and each callback sets its own flag.
			CommonApi.ListupBagStart( ( bagInfo, cap ) => {
				manager.bagList.AddRange( bagInfo );
				isUpdateBagEnd = true;
			} );
			//	倉庫の在庫情報を確認
			CommonApi.ListupGarageStart( ( warehouseInfo, cap ) => {
				manager.warehouseList.AddRange( warehouseInfo );
				isUpdateWarehouseEnd = true;
			} );
			// Waits until both lists have arrived; the lists are appended to rather than replaced,
			// and this runs once per manager.
			while( isUpdateBagEnd == false || isUpdateWarehouseEnd == false ) {
				yield return null;
			}
		}

		//　短縮部分
		//	短縮メニューの生成
		void CreateShorteningExec() {
			shorteningMenu = CreateShorteningMenu();
			SetShorteningMenuText( shorteningMenu );
			SetShorteningMenuExec( shorteningMenu );
			//	設定可能最大使用数
			var	maxItemNum = manager.GetAvailableShorteningItemNum();
			// The count starts at its maximum; if the manager reports 3, the counter, its limit
			// and the label all start at 3.
			shorteningMenu.countMaxValue = maxItemNum;
			shorteningMenu.countNowValue = maxItemNum;
			shorteningMenu.useNumLabelText = maxItemNum.ToString();
		}

		//	短縮メニューの生成
		FurnitureBuildShorteningMenu CreateShorteningMenu() {
			GameObject obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, ShorteningMenuPrefasPath );
			return obj.GetComponent<FurnitureBuildShorteningMenu>();
		}
		
		//	選択したモノの製作情報を書き換える
		public void SetSelectFurnitureBuildInfo( ref int slotIdx, ref System.DateTime finishTime ) {
			// Copies the values only; the ref parameters are not written back.
			manager.selectSlotIdx = slotIdx;
			manager.selectFinishTime = finishTime;
		}
		//	メニューの文字列を設定
		void SetShorteningMenuText(FurnitureBuildShorteningMenu menu) {
			menu.titleLabelText = StringTable.GetStringTable(StringTable.TableData.FTime_Button_halve);
			string ItemName = manager.shorteningItemInfo.jpName;
			menu.msgLabelText = string.Format( StringTable.GetStringTable( StringTable.TableData.FBuidShortening_Message ), ItemName );
			menu.beforNameLabelText = ItemName;
			menu.afterNameLabelText = ItemName;
			menu.possessionTextLabelText = StringTable.GetStringTable( StringTable.TableData.FBuidShortening_HaveItemText );
			// Shows the count owned; the use handler compares against this same count to decide
			// whether to buy.
			menu.possessionNumLabelText = manager.GetPossessionShorteningItemNum().ToString();
			menu.useTextLabelText = StringTable.GetStringTable( StringTable.TableData.FBuidShortening_UseItemText );
			menu.useNumLabelText = string.Empty;
			menu.beforTimeLabelText = string.Empty;
			menu.afterTimeLabelText = string.Empty;
			
			menu.useButtonLabelText = StringTable.GetStringTable( StringTable.TableData.FBuidShortening_Execute_Button );
			menu.cancelButtonLabelText = StringTable.GetStringTable( StringTable.TableData.messageWindow_backKey_cacel );
		}
		//	メニューの実行関数を設定
		void SetShorteningMenuExec( FurnitureBuildShorteningMenu menu ) {
			menu.ClickBackExec = ShorteningMenuClickBack;
			menu.ClickBackKey = ShorteningMenuClickBackKey;
			menu.ClickUseExec = ShorteningMenuClickUse;
			menu.CountUpdateExec = ShorteningMenuUpdateCountNum;
			menu.updateExec = ShorteningMenuUpdateDispTime;
		}
		//	メニューの実行関数を設定
		void ResetShorteningMenuExec( FurnitureBuildShorteningMenu menu ) {
			// Detaching the handlers stops further clicks and per-frame updates from reaching this
			// object while a request or purchase is in progress.
			menu.ClickBackExec = null;
			menu.ClickBackKey = null;
			menu.ClickUseExec = null;
			menu.CountUpdateExec = null;
			menu.updateExec = null;
		}
		//	バックボタンが押された
		void ShorteningMenuClickBack() {
			// Handlers are detached before the callback and destroy; OnDestroy then removes the
			// menu itself.
			ResetShorteningMenuExec( shorteningMenu );
			dst();
			Destroy( gameObject );
		}
		//	androidバックキー動作
		void ShorteningMenuClickBackKey() {
			ShorteningMenuClickBack();
		}
		//	使用ボタンが押された
		void ShorteningMenuClickUse() {
			// Detached first, so a second click cannot start a second request; declining the
			// purchase reattaches them.
			ResetShorteningMenuExec( shorteningMenu );
			int	possessionItemNum = manager.GetPossessionShorteningItemNum();
			// A count equal to the number owned needs no purchase; owning 2 and choosing 2 sends
			// the request directly.
			if( shorteningMenu.countNowValue <= possessionItemNum ) {
				//　所持数より少なかったら使うだけ
				StartCoroutine( useShorteningItem() );
				return;
			}
			//　所持数を超えたら足りない分を買いに行く
			manager.buyUseShorteningAmount = shorteningMenu.countNowValue - possessionItemNum;
			// Owning 2 and choosing 5 stores 3 as the amount to buy and opens the purchase window
			// for 3, with the menu hidden until it answers.
			shorteningItemBuyMenu = GuildRoomField.ACShopDirectPurchaseWindow.Create( ( res ) => { ACShopShorteningExec( res == GameConstants.WindowResult.YES ); }
																					, IndividualWebItemBuyDialog.ProductSituationCodeType.furniture_create
																					, manager.shorteningItemInfo.itemNo
																					, shorteningMenu.countNowValue - possessionItemNum
																					);
			shorteningMenu.gameObject.SetActive( false );
		}
		//	使用数を更新
		void ShorteningMenuUpdateCountNum( int count ) {
			// Records the chosen count in the manager as well as the label, since the manager
			// supplies the after-use time.
			shorteningMenu.useNumLabelText = count.ToString();
			manager.SetUseShorteningNum( count );
		}
		//	時間を更新
		void ShorteningMenuUpdateDispTime() {
			// Runs per frame through the menu's updateExec and shows the remaining time before and
			// after the shortening.
			System.TimeSpan remTime = manager.remainingTime;
			//　マイナスじゃなければ制作中
			if( remTime.TotalSeconds > 0 ) {
				//　残り時間更新
				shorteningMenu.beforTimeLabelText = CommonApi.GetRestTimeText( remTime, false );
				// The after-use time is clamped at zero, so a build the chosen items would finish
				// early shows zero rather than a negative time.
				var used = manager.usedRemainingTime - System.DateTime.Now;
				if( used.TotalSeconds <= 0 ) {
					used = new System.TimeSpan(0);
				}
				shorteningMenu.afterTimeLabelText = CommonApi.GetRestTimeText( used, false );
			} else {
				//　完成済みにする
				var zeroTime = new System.TimeSpan(0);
				shorteningMenu.afterTimeLabelText = shorteningMenu.beforTimeLabelText = CommonApi.GetRestTimeText( zeroTime, false );
				//　使用ボタンを押せないようにする
				shorteningMenu.useButtonColliderEnable = false;
				shorteningMenu.useButtonTextColor = UnityEngine.Color.gray;
				shorteningMenu.useButtonColor = UnityEngine.Color.gray;
				// Once the build has finished, the use button is disabled and greyed out, and
				// clearing updateExec stops these per-frame updates.
				shorteningMenu.updateExec = null;
			}
		}
		//	短縮依頼の送信
		IEnumerator TransferShorteningExec( System.Action<ServerApiResult> dst ) {
			// Stays Error if the response callback never runs; the request carries the slot, the
			// item number and the count chosen in the menu.
			ServerApiResult res_result = ServerApiResult.Error;
			yield return NetManager.inst.ExchangePacket<MyRoomFurnitureBuildShorteningResponsePacket>(
				( res ) => {
					//　通信結果取得
					res_result = res.Result;
				}
				, new MyRoomFurnitureBuildShorteningRequestPacket( manager.selectSlotIdx, manager.shorteningItemInfo.itemNo, shorteningMenu.countNowValue )
			);
			dst( res_result );
		}
		//	短縮アイテムの受け取り
		IEnumerator DrawerShorteningItemShopBox( System.Action<bool> dst ) {
			List<MailInfo>		mailList = new List<MailInfo>();
			MailInfo?			mailInfo = null;
			//	メールを確認し目的のメール情報を取得
			yield return CommonApi.MailLoadListStart( ( res ) => { mailList.AddRange( res ); }, MailGroup.FurnitureShortening );
			// Takes the first mail in the furniture-shortening group that has attachments and
			// whose attached item matches the shortening item.
			for( int i = 0; i < mailList.Count; i++ ) {
				if( mailList[ i ].appended_item_count > 0 ) {
					if( mailList[ i ].appended_item_no == manager.shorteningItemInfo.itemNo ) {
						mailInfo = mailList[ i ];
						break;
					}
				}
			}
			// With no matching mail, the caller closes the connect dialog and stops without
			// calling the callback.
			if( mailInfo == null ) {
				//　メールが無かった
				dst( false );
				yield break;
			}
			//	メールの受け取り
			yield return CommonApi.MailGainItemStart( ( res ) => { }, MailGroup.FurnitureShortening, mailInfo.Value.mail_no, manager.buyUseShorteningAmount );
			dst( true );
		}

		//　アプリ内課金処理
		//	短縮アイテムの購入処理
		void ACShopShorteningExec( bool isBuy ) {
			if( isBuy == true ) {
				GuildRoomField.ShorteningItemBuyResultWindow	window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemBuyResultWindow.kResourcePath, false ).GetComponent<GuildRoomField.ShorteningItemBuyResultWindow>();
				window.SetCommodity( shorteningItemBuyMenu.product_name, shorteningItemBuyMenu.product_stack, shorteningItemBuyMenu.product_buy_amount, manager.shorteningItemInfo.itemNo );
				// Purchased quantity is stack times units bought, such as a stack of 5 bought once
				// giving 5, shown next to the shortfall to be used.
				window.SetAmount( shorteningItemBuyMenu.product_stack * shorteningItemBuyMenu.product_buy_amount, manager.buyUseShorteningAmount );
				// Claiming and using start only after the result window calls back.
				window.callback = () => { StartCoroutine( buyShorteningItemExec() ); };
			} else {
				// Declining restores the hidden menu and the handlers detached when use was
				// pressed, so the player can choose again.
				shorteningMenu.gameObject.SetActive( true );
				SetShorteningMenuExec( shorteningMenu );
			}
		}
		//	短縮アイテムの利用
		IEnumerator useShorteningItem() {
			CommonUtilBase.CreateConnectDialog();
			ServerApiResult		res_result = ServerApiResult.GAMEAPIRESULT_OK;
			yield return TransferShorteningExec( ( result ) => { res_result = result; } );
			CommonUtilBase.DeleteConnectDialog();
			//　通信結果確認
			if( res_result != ServerApiResult.GAMEAPIRESULT_OK ) {
				// The error dialog is shown without waiting for it, and the callback and destroy
				// follow at once.
				yield return ErrorDialogDisp( res_result );
			}
			dst();
			Destroy( this.gameObject );
			yield break;
		}
		//	短縮アイテムの購入実行
		IEnumerator buyShorteningItemExec() {
			bool	isOK = false;
			
			//	購入したら短縮アイテムを届けてもらう必要があるのでそのアイテムを探して受け取る
			CommonUtilBase.CreateConnectDialog();
			// Claiming and the request share one connect dialog, which closes on each path out.
			yield return DrawerShorteningItemShopBox( ( res ) => { isOK = res; } );
			if( isOK == false ) {
				CommonUtilBase.DeleteConnectDialog();
				//　メール取得できずになんかエラー起きてる
				yield break;
			}
			//	購入アイテムの取得に成功
			manager.buyUseShorteningAmount = 0;
			// The shortfall is reset to zero only after the claim succeeds.
			ServerApiResult		res_result = ServerApiResult.GAMEAPIRESULT_OK;
			//	短縮アイテムの利用
			yield return TransferShorteningExec(	// アイテム利用
				( res ) => { res_result = res; }	//　結果受け取り
			);
			CommonUtilBase.DeleteConnectDialog();
			//　通信結果確認
			if( res_result != ServerApiResult.GAMEAPIRESULT_OK ) {
				yield return ErrorDialogDisp( res_result );
			}
			dst();
			Destroy( this.gameObject );
			yield break;
		}
		//	使用したときにエラーが起きたときのためにエラーダイアログを表示しておく
		IEnumerator ErrorDialogDisp( ServerApiResult result ) {
			// The same connection-failure text is shown whatever the result code.
			string	msg = string.Empty;
	    	//	ネットの接続を確認してほしいな
		    msg = StringTable.GetStringTable( StringTable.TableData.Download_Sample_Failue_Download );
			OkWindowExec	errEnd = OkWindowExec.Create(( _ ) => {}, StringTable.GetStringTable( StringTable.TableData.ConnectFailed_Title ), msg );
			yield break;
		}

		/// <summary>
		/// The menu and purchase windows are separate UI objects, so they are destroyed here
		/// together with this object.
		/// </summary>
		void OnDestroy() {
			manager = null;
			if( shorteningMenu != null ) {
				Destroy( shorteningMenu.gameObject );
			}
			if( shorteningItemBuyMenu != null ) {
				Destroy( shorteningItemBuyMenu.gameObject );
			}
		}
	}
}
