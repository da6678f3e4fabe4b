/*
 * Accepts a quest straight away and then takes the player to its next step. Create instantiates
 * the prefab and fills the quest, campaign and close-mode fields before Start runs. Start loads
 * bag, equipment and cleared-achievement data, sends the accept request, and on success flags the
 * quest as newly accepted and shows a notice. It then branches: special-defeat quests offer to
 * enter an instance map, collect quests that are not event collect quests are checked for
 * completion, and other quests become the tracked quest. Finally it may offer a map transfer, and
 * CloseWindow restores the quest menus and destroys this object.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クエストの開始と進捗更新を同時に行う際に使用する
/// </summary>
public class QuestAutoAcceptMng : MonoBehaviour {
	
	private QuestElement m_AcceptQuest;	// 開始クエスト
	private InventoryListResponsePacket.Bag[] m_Bag;	// かばん内情報
	private EquipListResponsePacket m_EqInfo;		// 装備情報
	private int[] m_Achieve;

	// 終了した場合に報酬一覧も閉じる
	private bool m_closeAllWhenFinished;

	private RoutineCampaignElement campaignElement {
		get;
		set;
	}

	/// <summary>
	/// Fields are assigned right after instantiation, before Unity calls Start on the new object.
	/// </summary>
	public static GameObject Create( QuestElement acceptQuest, RoutineCampaignElement _campaignElement, bool _closeAllWhenFinished = false ) {

		var obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestAutoAcceptMng" );
		var mng = obj.GetComponent<QuestAutoAcceptMng>();

		mng.m_AcceptQuest = acceptQuest;
		mng.campaignElement = _campaignElement;
		mng.m_closeAllWhenFinished = _closeAllWhenFinished;

		return mng.gameObject;
	}

	IEnumerator Start() {
		CommonUtilBase.CreateConnectDialog();

		// かばん内情報取得
		yield return GetInfo();

		// クエストを受注
		ServerApiResult _result = ServerApiResult.GAMEAPIRESULT_OK;
		// _result starts as OK, but any value other than QUEST_ACCEPT_SUCCESS closes the window,
		// including that default if the callback never runs.
		yield return CommonApi.QuestAcceptStart( (int _res)=>{
			_result = (ServerApiResult)_res;
		}, this.m_AcceptQuest.quest_id, true);

		CommonUtilBase.DeleteConnectDialog();

		// ダイアログが開かれるまでの待ち時間付与
		yield return new WaitForSeconds(Time.deltaTime);

		// 想定外の値、サーバー通信エラーの場合ウィンドウを閉じる
		if (_result != ServerApiResult.QUEST_ACCEPT_SUCCESS) {
			// Nothing further runs after a failed accept.
			CloseWindow();
			yield break;
		}

		// The quest is looked up again in global data; its id and name are used for the new flag
		// and the notice.
		QuestElement ele = GlobalResources.instance.questData.find(m_AcceptQuest.quest_id);

		// DLG：クエスト受注確認画面
		// 新規受注フラグ追加
		QuestUtil.AddNewAcceptQuest (ele.quest_id);

		var wnd = OkWindowExec.Create((bool res) => {},
				StringTable.GetStringTable(StringTable.TableData.SYSTEM_AUTO_APPLY_TITLE),
				String.Format(StringTable.GetStringTable(StringTable.TableData.SYSTEM_RECEPTION_MSG2), ele.quest_name));

		// Uses Unity object truthiness, so the loop ends once the notice window is destroyed.
		while(wnd) {
			yield return null;
		}

		// 特殊討伐か
		if( this.m_AcceptQuest.isSpecialDefeatKind )
		{
			bool result = false;
			YesNoExec ynw = YesNoExec.Create((bool res) => {
				result = res;
			},StringTable.GetStringTable(StringTable.TableData.SYSTEM_EB_APPLY_TITLE),
				StringTable.GetStringTable(StringTable.TableData.SYSTEM_EB_APPLY_MESSAGE));
			ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SYSTEM_YES),
			                  StringTable.GetStringTable(StringTable.TableData.SYSTEM_NO));
			// Waits until the dialog is destroyed; result stays false unless the player answered
			// yes.
			while(ynw != null) {
				yield return null;
			}
			if (result) { 
				// multi or sole
				yield return this.MakeEnterInstanceMap(ele);
			}
			else
			{
				this.CloseWindow();
			}

			// The special-defeat path skips the transfer offer and the final CloseWindow; after a
			// successful instance-map entry this object is left in place.
			yield break;
		}

		// 今回進捗を更新するクエストが収集系か？
		if (m_AcceptQuest.isCollectKind && !m_AcceptQuest.isEventColQuest) {
			
			// クエストの見直し
			bool isClear = false;
			bool isCondition = false;
			yield return CheckCollectQuestClear( (bool ok, bool condition)=>{
				// isClear is true only when progress is at least 100 and the player chose to
				// progress now; condition is true whenever progress is at least 100.
				isClear = ok;
				isCondition = condition;
			});

			// 指定の収集依頼を持っているので進捗ウィンドウ表示
			if( isClear ) {
				// This object is destroyed without CloseWindow, so the quest menus are not
				// reopened here; the finish menu takes over.
				QuestFinishMenu menu = QuestFinishMenu.Create();
				menu.InitStart( 
					m_AcceptQuest, 
					this.campaignElement,
					QuestUtilInfo.OrderCategory.NO_ORDER,	// どこからでも受注できてしまうため、参照元のリストではなく内部で新たに探す 
					m_Bag, 
					m_EqInfo, 
					m_AcceptQuest.quest_name,                         
					false, 
					this.m_closeAllWhenFinished );

				// 進捗画面へ移行するのでこの画面は削除
				Destroy(this.gameObject);
				yield break;
			}

			// 条件付き収集依頼の場合、条件を満たしていなければウィンドウを閉じる
			if (isCondition) {
				// Reached when the quest is complete but the player chose to progress later; the
				// transfer offer is skipped.
				CloseWindow();
				yield break;
			}
		}
		else {
			List<QuestAcceptInfo> questAcceptInfo = new List<QuestAcceptInfo>();

			CommonUtilBase.CreateConnectDialog();
			// Only the accepted entry whose id matches becomes the tracked quest; if none matches,
			// nothing is tracked.
			yield return CommonApi.QuestAcceptListStart( (QuestAcceptListResponse _obj) => {
				questAcceptInfo.AddRange(_obj.infoS);

				if( questAcceptInfo.Count == 0 ) {
					return;
				}

				for( int i = 0; i < questAcceptInfo.Count; i ++ ) {

					if( m_AcceptQuest.quest_id != questAcceptInfo[ i ].quest_id ) {
						continue;
					}

                    SceneManager.questProgressManager.SetQuestData (m_AcceptQuest, questAcceptInfo[i], m_Bag, m_EqInfo, null, false);
                
					break;
				}
			});
			CommonUtilBase.DeleteConnectDialog();
		}

		// 受注先にマップ移動可能ならば移動確認画面を表示
		if( m_AcceptQuest.HasTransferMap && m_AcceptQuest.transferMap != NetManager.inst.channelFieldNo ) {
			// Offered only when the quest has a transfer map that differs from the current channel
			// field.
			yield return CheckTransferExec();
		}

		CloseWindow();
	}

	/// <summary>
	/// ウィンドウを閉じる処理
	/// </summary>
	private void CloseWindow()
	{
		// In close-all mode the category menu only refreshes; otherwise both menus are reactivated
		// and the category menu restarts after finishing.
		if( m_closeAllWhenFinished ) {
			QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
		} else {
			// 報酬一覧は親子関係ないので、改めて開く
			QuestOrderCategoryMenu.instance.gameObject.SetActive( true );
			QuestListMenu.instance.gameObject.SetActive( true );
			QuestListMenu.instance.MoveOrderCategoryPos();
			QuestOrderCategoryMenu.instance.InitStartAfterFinish();
		}

		Destroy( this.gameObject );
	}

	private IEnumerator MakeEnterInstanceMap(QuestElement ele) {
		// マルチ or ソロ へマップ移動

		bool result = false;
		// Success means the server answered QUEST_ACCEPT_SUCCESS; any other result closes the
		// window.
		yield return QuestUtil.MakeInstanceMap( (ServerApiResult _result)=>{
			result = (_result == ServerApiResult.QUEST_ACCEPT_SUCCESS);
		}, ele);
		
		if (!result) {
			CloseWindow();
		}
	}

	private IEnumerator CheckCollectQuestClear( Action<bool, bool> res ) {

		bool result = false;
		List<QuestAcceptInfo> questAcceptInfo = new List<QuestAcceptInfo>();

		// 所持情報が取れず、クリアしているかどうか不明なため、チェックをかける
		CommonUtilBase.CreateConnectDialog();
		// Index of the accepted entry that matches this quest, reused by the SetQuestData calls
		// below.
		var qaiIndex = -1;
		yield return CommonApi.QuestAcceptListStart( (QuestAcceptListResponse _obj) => {
			questAcceptInfo.AddRange(_obj.infoS);
			
			if( questAcceptInfo.Count == 0 ) {
				return;
			}
			
			for( int i = 0; i < questAcceptInfo.Count; i ++ ) {
				
				if( m_AcceptQuest.quest_id != questAcceptInfo[ i ].quest_id ) {
					continue;
				}
				qaiIndex = i;
				
				// 進捗が100以上ならクリア済み
				if( QuestUtil.GetQuestProgress( m_AcceptQuest, questAcceptInfo[ i ], m_Bag, m_EqInfo, m_Achieve ) >= 100 ) {
					// Progress of at least 100 means every collect target is already held.
					result = true;
				}
				
				break;
			}
		} );
		CommonUtilBase.DeleteConnectDialog();

		// クエストをクリアしているか？
		if( !result ) {
            // Not complete: the quest becomes tracked and the caller gets (false, false).
            SceneManager.questProgressManager.SetQuestData(m_AcceptQuest, questAcceptInfo[qaiIndex], m_Bag, m_EqInfo, null, false);
			res( false, result );
			yield break;
		}

		// 所持数がたりていたアラートを表示
		bool isOK = false;
		// Complete: the player picks progress now or later. Later tracks the quest instead, and
		// the caller receives (choice, true).
		var wnd = YesNoWindowWithFrame.CreateWihtScroll((bool ok)=>{
			isOK = ok;
			if(!isOK){
				SceneManager.questProgressManager.SetQuestData(m_AcceptQuest, questAcceptInfo[qaiIndex], m_Bag, m_EqInfo, null, false);
			}
		});
		wnd.Msg.pivot = UIWidget.Pivot.Center;
		wnd.SetMsgLabel(StringTable.GetStringTable( StringTable.TableData.ST_ID_EB_INFO_TITLE01 ),
			StringTable.GetStringTable( StringTable.TableData.SYSTEM_QUEST_MATERIAL_CLEAR_MESSAGE ),
			this.GetTargetItemText(this.m_AcceptQuest),
			string.Empty
		);
		wnd.SetButtonLabel(
			StringTable.GetStringTable(StringTable.TableData.ST_QUEST_NOW_PROGRESS),
			StringTable.GetStringTable(StringTable.TableData.ST_QUEST_LATER_PROGRESS));
		while(wnd) {
			yield return null;
		}
		
		res( isOK, result );
	}

	/// <summary>
	/// 納品に必要なアイテムを取得
	/// </summary>
	/// <returns>収集に必要な各アイテム情報</returns>
	/// <param name="quest">依頼情報</param>
	private string GetTargetItemText(QuestElement quest)
	{
		// A heading line followed by the collect-item text built from the current bag and
		// equipment.
		return StringTable.GetStringTable (StringTable.TableData.SYSTEM_EB_INFO_TITLE_ITEM)+"\n"+
			QuestUtil.GetCollectItemText(m_AcceptQuest, m_Bag, m_EqInfo);
	}

	IEnumerator GetInfo() {
		// かばん情報取得
		yield return QuestOrderCategoryMenu.instance.GetBagInfo( ( arg ) => { m_Bag = arg; } );
		EquipListResponsePacket eqInfo = QuestOrderCategoryMenu.instance.EqInfo;

		// 装備情報取得
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) => {
			m_EqInfo = obj;
		}, new EquipListRequestPacket());

		// クエスト情報取得
		yield return  CommonApi.AchieveGetClearListStart((int[] dst) => {
			m_Achieve = dst;
		});
	}

	IEnumerator CheckTransferExec() {
		// If the field is not found, the dialog is skipped and the coroutine ends at once.
		FieldElement ele = GlobalResources.instance.fieldData.find( m_AcceptQuest.transferMap );
		
		// フィールド名が無効な場合は通過
		if( ele != null ) {
			
			YesNoExec dialog = YesNoExec.Create((bool res)=>{
				if( res ){
					// Looks up entrance 0 of the target field; if it exists, the map change uses
					// its position and angle, otherwise only the field number is sent.
					var element = GlobalResources.instance.fieldEntranceData.find(m_AcceptQuest.transferMap, 0);
					if(element != null){
						GameCommandApi.RequestCommand("mapchange",
						                              element.field_no,
						                              element.position_x,
						                              element.position_y,
						                              element.position_z,
						                              element.angle);
					}else{
						GameCommandApi.RequestCommand("mapchange",
													  m_AcceptQuest.transferMap);
					}
				}
			},StringTable.GetStringTable(StringTable.TableData.ST_ACCEPT_MAP_CHANGE_TITLE),
				string.Format(StringTable.GetStringTable(StringTable.TableData.ST_ACCEPT_MAP_CHANGE_DESCRIPTION), ele.field_jname), false);
			dialog.SetButtonText(StringTable.GetStringTable(StringTable.TableData.SYSTEM_GENERAL_OK), StringTable.GetStringTable(StringTable.TableData.SYSTEM_GENERAL_CANCEL));
			
			// Waits until the dialog is destroyed before returning to Start, which then closes the
			// window.
			while( dialog ) {
				yield return null;
			}
		}
	}
}
