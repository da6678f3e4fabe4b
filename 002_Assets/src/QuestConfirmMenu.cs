/*
 * Confirmation dialog for accepting or stopping one quest. Create loads the window prefab, and the
 * caller must then call InitInfo, which stores the quest, bag, equipment, achievement and clear
 * data that later steps read, and fills the labels for the chosen ConfirmType. The OK button, or
 * StartTask_OkButton, runs ClickOkButton. It sends the accept or stop request, reports the outcome
 * through the SuspendRes callback, then takes a follow-up path: a boss instance map, a
 * collect-quest finish window, a map-transfer prompt, or WindowSubmitClose. Cancel and the back
 * key without an open transfer prompt go through WindowCancelClose, which reopens or closes the
 * parent quest menus before destroying this window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestConfirmMenu : UiPanelControl
{
    /// <summary>
    /// Picks the labels, the server request and the follow-up steps: ACCEPT takes a quest, STOP
    /// abandons one.
    /// </summary>
    public enum ConfirmType
    {
        ACCEPT = 0,
        STOP
    };

    /// <summary>
    /// UI関連のラベル
    /// </summary>
    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_questInfoLabel;

    [SerializeField]
    private UILabel m_confirmInfoLabel;

    [SerializeField]
    private UILabel m_okButtonLabel;

    [SerializeField]
    private UILabel m_cancelButtonLabel;

    /// <summary>
    /// Starts as a no-op, so ClickOkButton can invoke it without a null check. It receives true
    /// after a successful server reply and false after a failed one.
    /// </summary>
    private Action<bool> m_suspendRes = (_res) => { };
    private ConfirmType m_confirmType;

    /// <summary>
    /// 親ウインドウから引き受ける情報クラス
    /// </summary>
    private QuestElement m_questElement;
    
    /// <summary>
    /// Passed through to the quest summary text and to the finish window.
    /// </summary>
    private QuestUtilInfo.OrderCategory m_category;
    
    private RoutineCampaignElement campaignElement { get; set; }
    
    /// <summary>
    /// Nullable accept state, only forwarded to QuestUtil.ConvertQuestSimpleString when the summary
    /// text is generated.
    /// </summary>
    private QuestAcceptInfo? m_acceptQuestInfo;
    private InventoryListResponsePacket.Bag[] m_bag;
    private EquipListResponsePacket m_eqinfo;
    /// <summary>
    /// Achievement values used for the summary text and for collect-quest progress.
    /// </summary>
    private int[] m_achieve = null;
    /// <summary>
    /// Cleared-quest list read by CheckUnlockQuestClear. When it is null, a transfer map that has
    /// transport entries counts as locked.
    /// </summary>
    private QuestClearInfo[] m_questClearInfo;
    /// <summary>
    /// When true, submit and cancel act on QuestOrderCategoryMenu as a whole instead of reopening
    /// the detail and list menus.
    /// </summary>
    private bool m_closeAllWhenFinished = false;
    /// <summary>
    /// Holds the map-transfer yes/no dialog while it is open. When it is non-null, OnBackKey routes
    /// the back key to it.
    /// </summary>
    YesNoExec dialog = null;
    /// <summary>
    /// OnBackKey sets this before forwarding the key to the dialog. If the dialog's "no" callback
    /// then runs, it skips its own WindowSubmitClose, because OnBackKey calls that itself right
    /// after.
    /// </summary>
    bool isBackKey = false;



    // クエストチュートリアル受託時
    // OKボタン押下方向に指のガイドを出す.
    GameObject tutorialGuideFingerObject;

    /// <summary>
    /// Write-only hook for the callback that ClickOkButton invokes with the server outcome.
    /// </summary>
    public Action<bool> SuspendRes { set { m_suspendRes = value; } }

    /// <summary>
    /// Instantiates the prefab under the UI root. InitInfo must follow before the labels and quest
    /// data are usable.
    /// </summary>
    public static QuestConfirmMenu Create()
    {
        GameObject obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestConfirmWindow" );
        return obj.GetComponent<QuestConfirmMenu>();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Only the cancel label is fixed here; the title, message and OK label depend on the
        // ConfirmType passed to InitInfo. Focus uses the parents of both button labels, so both
        // labels must be assigned in the prefab.
        m_cancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CANCEL );
        SetFocus();
    }
    /// <summary>
    /// クエストガイド矢印生成
    /// </summary>
    void CreateTutorialGuideFinger()
    {
        // Reads m_questElement, so it is only called from InitInfo after that field is stored. The
        // finger is parented to the OK button's object at a fixed offset.
        if (m_questElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId)
        {
            tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(96, -48, -100),this.m_okButtonLabel.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// クエストガイド矢印削除
    /// </summary>
    void DestroyTutorialGuideFinger()
    {
        // Unity's object truth test also treats a destroyed finger as absent. Clearing the field
        // makes later calls do nothing.
        if (tutorialGuideFingerObject)
        {
            Destroy(tutorialGuideFingerObject);
            tutorialGuideFingerObject = null;
        }
    }
    /// <summary>
    /// 情報入力＆初期化処理
    /// </summary>
    /// <param name="_confirmType"></param>
    /// <param name="_questElement"></param>
    /// <param name="_category"></param>
    /// <param name="_acceptQuestInfo"></param>
    /// <param name="_bag"></param>
    /// <param name="_eqinfo"></param>
    /// <param name="_achieve"></param>
    /// <param name="_questClearInfo"></param>
    /// <param name="_closeAllWhenFinished"></param>
    public void InitInfo( QuestConfirmMenu.ConfirmType _confirmType, QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _category, 
        QuestAcceptInfo? _acceptQuestInfo, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, 
        int[] _achieve, QuestClearInfo[] _questClearInfo, bool _closeAllWhenFinished = false )
    {
        // Passes string.Empty as the quest text so the full overload generates the summary itself.
        this.InitInfo( _confirmType, _questElement, _campaignElement, _category, _acceptQuestInfo, _bag, _eqinfo, string.Empty, _achieve, _questClearInfo, _closeAllWhenFinished);
    }
    /// <summary>
    /// 情報入力＆初期化処理
    /// </summary>
    /// <param name="_confirmType"></param>
    /// <param name="_questElement"></param>
    /// <param name="_category"></param>
    /// <param name="_acceptQuestInfo"></param>
    /// <param name="_bag"></param>
    /// <param name="_eqinfo"></param>
    /// <param name="_quest_text"></param>
    /// <param name="_achieve"></param>
    /// <param name="_questClearInfo"></param>
    /// <param name="_closeAllWhenFinished"></param>
    public void InitInfo(
        QuestConfirmMenu.ConfirmType _confirmType, 
        QuestElement _questElement,
        RoutineCampaignElement _campaignElement,
        QuestUtilInfo.OrderCategory _category, 
        QuestAcceptInfo? _acceptQuestInfo, 
        InventoryListResponsePacket.Bag[] _bag, 
        EquipListResponsePacket _eqinfo,
        string _quest_text, 
        int[] _achieve, 
        QuestClearInfo[] _questClearInfo, 
        bool _closeAllWhenFinished = false )
    {
        m_confirmType = _confirmType;
        m_questElement = _questElement;
        m_category = _category;
        m_acceptQuestInfo = _acceptQuestInfo;
        m_bag = _bag;
        m_eqinfo = _eqinfo;
        m_achieve = _achieve;
        m_questClearInfo = _questClearInfo;
        this.campaignElement = _campaignElement;
        m_closeAllWhenFinished = _closeAllWhenFinished;
        
        // An empty text makes the summary come from the stored quest data; any other text is shown
        // as given.
        if ( _quest_text == string.Empty )
        {
            m_questInfoLabel.text = QuestUtil.ConvertQuestSimpleString( m_questElement, m_category, m_acceptQuestInfo, m_bag, m_eqinfo, null, m_achieve );
        }
        else
        {
            m_questInfoLabel.text = _quest_text;
        }
        
        if ( _confirmType == QuestConfirmMenu.ConfirmType.ACCEPT )
        {
            m_titleLabel.text = StringTable.GetStringTable( StringTable.TableData.KUESU_16 );
            m_confirmInfoLabel.text = StringTable.GetStringTable( StringTable.TableData.KUESU_17 );

            // The two checks run in order and each replaces the message. A quest that is both
            // item-use and special-defeat ends up showing only the boss caution above the accept
            // prompt.
            if ( _questElement.isItemUseQuest )
            {
                m_confirmInfoLabel.text = string.Format( StringTable.GetStringTable( StringTable.TableData.KUESU_62 ), QuestUtil.ConvertQuestTrigItemString( _questElement ) ) + "\n";
                m_confirmInfoLabel.text += StringTable.GetStringTable( StringTable.TableData.KUESU_17 );
            }

            if ( _questElement.isSpecialDefeatKind )
            {
                m_confirmInfoLabel.text = StringTable.GetStringTable( StringTable.TableData.CAUTION_CHALLENGE_BOSS ) + "\n";
                m_confirmInfoLabel.text += StringTable.GetStringTable( StringTable.TableData.KUESU_17 );
            }

            m_okButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.KUESU_68 );
            
            // クエストチュートリアルならガイド矢印を表示する
            CreateTutorialGuideFinger();
        }
        else if ( _confirmType == QuestConfirmMenu.ConfirmType.STOP )
        {
            // STOP only sets the title, message and OK label; no tutorial finger is created.
            m_titleLabel.text = StringTable.GetStringTable( StringTable.TableData.KUESU_59 );
            m_confirmInfoLabel.text = StringTable.GetStringTable( StringTable.TableData.KUESU_61 );
            m_okButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.KUESU_66 );
        }
    }


    /// <summary>
    /// ウインドウ非表示処理.
    /// </summary>
    public void WindowOFF()
    {
        CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );
    }

    /// <summary>
    /// 決定確認ウィンドウから戻る.
    /// </summary>
    private void WindowCancelClose()
    {
        // With m_closeAllWhenFinished the whole order-category menu closes; otherwise the detail
        // and list menus are shown again. This window is destroyed either way.
        if ( m_closeAllWhenFinished )
        {
            QuestOrderCategoryMenu.instance.WindowClose();
        }
        else
        {
            QuestDetailMenu.instance.WindowON();
            QuestListMenu.instance.WindowON();
        }
        WindowClose();
    }

    /// <summary>
    /// 決定確認ウィンドウから決定処理に移る
    /// </summary>
    private void WindowSubmitClose()
    {
        // With m_closeAllWhenFinished the order-category menu refreshes after closing. Otherwise
        // the order-category and list menus are reactivated, the list moves to its category
        // position and the order menu reinitializes for the accept or stop result. This window is
        // destroyed in both cases.
        if ( m_closeAllWhenFinished )
        {
            QuestOrderCategoryMenu.instance.InfoUpdateAfterWindowClose();
        }
        else
        {
            QuestOrderCategoryMenu.instance.gameObject.SetActive( true );
            QuestListMenu.instance.gameObject.SetActive( true );
            QuestListMenu.instance.MoveOrderCategoryPos();
            if ( m_confirmType == ConfirmType.ACCEPT )
            {
                QuestOrderCategoryMenu.instance.InitStartAfterAccept();
            }
            else if ( m_confirmType == ConfirmType.STOP )
            {
                QuestOrderCategoryMenu.instance.InitStartAfterStop();
            }
        }
        WindowClose();
    }

    /// <summary>
    /// ウインドウを閉じる
    /// </summary>
    void WindowClose()
    {
        // Removes the tutorial finger before the window object is destroyed.
        DestroyTutorialGuideFinger();
        Destroy( this.gameObject );
    }

    /// <summary>
    /// 子供がクリックされた時の処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick( GameObject component )
    {
        StartCoroutine( OnClickTask( component ) );
    }

    /// <summary>
    /// クリックされた時の処理のコルーチンタスク
    /// </summary>
    /// <param name="component">クリックされた対象のゲームオブジェクト</param>
    /// <returns></returns>
    private IEnumerator OnClickTask( GameObject component )
    {
        // The OK case waits for the whole ClickOkButton flow inside this coroutine; other button
        // names are ignored.
        switch ( component.name )
        {
            // 中止ボタン:ウインドウをアンロードする
            case "CancelButton":
                WindowCancelClose();
                break;

            // 決定ボタン:決定処理を行う
            case "OKButton":
                yield return ClickOkButton();
                break;
        }
        yield return null;
    }

    /// <summary>
    /// 戻るキーの処理
    /// </summary>
    public override void OnBackKey()
    {
        // With the transfer dialog open, the back key counts as declining the transfer and
        // finishes through WindowSubmitClose; otherwise it acts like Cancel.
        if ( dialog != null )
        {
            isBackKey = true;
            dialog.OnBackKey();
            dialog = null;
            WindowSubmitClose();
        }
        else
        {
            WindowCancelClose();
        }
    }

    /// <summary>
    /// UIフォーカス情報設定.
    /// </summary>
    private void SetFocus()
    {
        // Cursor focus covers OK, then Cancel.
        List<GameObject> tmpList = new List<GameObject>();
        tmpList.Add( this.m_okButtonLabel.transform.parent.gameObject );
        tmpList.Add( this.m_cancelButtonLabel.transform.parent.gameObject );

        UIFocusableComponent.CreateAndSetFocus( tmpList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
    }

    private IEnumerator MakeEnterInstanceMap()
    {
        // The window is hidden first, and result is true only for GAMEAPIRESULT_OK. On failure,
        // WindowSubmitClose runs. On success the window stays hidden and is not destroyed here.
        WindowOFF();

        bool result = false;
        yield return QuestUtil.MakeInstanceMap(
            _result =>
            {
                result = _result == ServerApiResult.GAMEAPIRESULT_OK;
            }, m_questElement);

        if (result == false)
        {
            WindowSubmitClose();
        }
    }
   
    /// <summary>
    /// 決定確認ウィンドウで、「決定」ボタンが押された時の処理
    /// </summary>
    private IEnumerator ClickOkButton()
    {
        // With no quest set, nothing happens and the window stays visible. Otherwise the buttons
        // are hidden, and a connect dialog covers the request. res starts as UNKNOWN, so an
        // unassigned result takes the error path.
        if (m_questElement == null)
        {
            yield break;
        }

        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);

        CommonUtilBase.CreateConnectDialog();
        
        var res = ServerApiResult.UNKNOWN;
        yield return QuestTransmission( _res => {res = _res;} );
          
        CommonUtilBase.DeleteConnectDialog();

        // Waits roughly one frame's duration after the connect dialog is removed.
        yield return new WaitForSeconds( Time.deltaTime );
        
        // On failure, the error box's OK later runs WindowSubmitClose, and the callback gets
        // false.
        if ( res != ServerApiResult.GAMEAPIRESULT_OK )
        {
            ErrorMessageDisp( res );
            m_suspendRes.Invoke( false );
        }
        else
        {
            m_suspendRes.Invoke( true );

            // Stopping drops the quest from local progress and from the new-accept marks, then
            // rebuilds the guide lines under a connect dialog.
            if ( m_confirmType == ConfirmType.STOP )
            {
                SceneManager.questProgressManager.RemoveAcceptQuest( m_questElement.quest_id );
                QuestUtil.DeleteNewAcceptQuest( m_questElement.quest_id );
            
                GameSystem.inst.guideLineManager.ClearCache();
                GameSystem.inst.guideLineManager.Reset();

                CommonUtilBase.CreateConnectDialog();
                yield return GameSystem.inst.guideLineManager.CheckGuideLineCreate();
                CommonUtilBase.DeleteConnectDialog();
            }

            if (m_confirmType == ConfirmType.ACCEPT)
            {
                // 受注処理
                yield return QuestAcceptTask();

                // 討伐クエスト
                if ( m_questElement.isSpecialDefeatKind )
                {
                    yield return MakeEnterInstanceMap();
                    yield break;
                }
            }

            // isCondition is true when collect progress has reached 100, and isClear when the
            // player also chose the first button. With both true, the finish window opens with the
            // current summary and this window closes. With progress reached but declined,
            // WindowSubmitClose runs. With progress not reached, the flow falls through to the
            // transfer check.
            if ( m_questElement.isCollectKind )
            {
                bool isClear = false;
                bool isCondition = false;
                yield return CommonUtilBase.StartCoroutine( CheckCollectQuestClear( ( ok, condition ) => { isClear = ok; isCondition = condition; } ) );
                if ( isClear )
                {
                    // クエスト終了ボタンへ
                    var finishWindow = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestFinishWindow" );
                    var questFinishMenu = finishWindow.GetComponent<QuestFinishMenu>();
                    questFinishMenu.InitStart( m_questElement, campaignElement, m_category, m_bag, m_eqinfo, m_questInfoLabel.text, false, m_closeAllWhenFinished );
                    WindowClose();
                    yield break;
                }
                if ( isCondition )
                {
                    WindowSubmitClose();
                    yield break;
                }
            }

            // Transfer is offered only for non-STOP confirms whose transfer map differs from the
            // current channel field. For example, a transferMap of 5 while the channel field is 5
            // goes straight to WindowSubmitClose.
            if( m_confirmType != ConfirmType.STOP && m_questElement.HasTransferMap && m_questElement.transferMap != NetManager.inst.channelFieldNo )
            {
                CheckTransferExec();
            }
            else
            {
                WindowSubmitClose();
            }
        }
        yield break;
    }

    /// <summary>
    /// クエスト受注処理送信.
    /// </summary>
    /// <returns></returns>
    private IEnumerator QuestTransmission( Action<ServerApiResult> res )
    {
        // result stays UNKNOWN if the confirm type matches neither case, which sends ClickOkButton
        // down the error path. For STOP, SuspendQuest runs after the request returns, whatever the
        // reply.
        var result = ServerApiResult.UNKNOWN;

        if ( m_confirmType == ConfirmType.ACCEPT )
        {
            yield return CommonApi.QuestAcceptStart( _res => { result = (ServerApiResult)_res; }, m_questElement.quest_id );
        }
        else if ( m_confirmType == ConfirmType.STOP )
        {
            yield return CommonApi.QuestStopStart( _res => { result = (ServerApiResult)_res; }, m_questElement.quest_id );
            SceneManager.questProgressManager.SuspendQuest( m_questElement.quest_id );
        }

        res?.Invoke( result );
        yield break;
    }

    /// <summary>
    /// エラー時に出すエラーダイアログを出すメソッド
    /// </summary>
    private void ErrorMessageDisp( ServerApiResult _result )
    {
        // The message defaults to KUESU_XX and is replaced only for the listed ACCEPT results.
        // STOP keeps the default message under the stop title. Closing the message box runs
        // WindowSubmitClose.
        CommonUtilBase.SetChildActiveRecursively( this.gameObject, false );
        
        string title = string.Empty;
        string msg = StringTable.GetStringTable( StringTable.TableData.KUESU_XX );
        
        if ( m_confirmType == ConfirmType.ACCEPT )
        {
            title = StringTable.GetStringTable( StringTable.TableData.KUESU_16 );
            
            if ( _result == ServerApiResult.COMP_QUEST_ID_NOT_FOUND )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.KUESU_13 );
            }
            else if ( _result == ServerApiResult.REQ_LEVEL_NOT_SATISFY )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.KUESU_14 );
            }
            else if ( _result == ServerApiResult.DUPULICATED_QUEST )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.KUESU_15 );
            }
            else if ( _result == ServerApiResult.QUEST_PARTNER_ERROR )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.KUESU_18 );
            }
            else if ( _result == ServerApiResult.SUPER_EVOLUTION_NOT_SATISFY )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.SUPER_EVOLUTION_NOT_SATISFY1 );
            }
            else if ( _result == ServerApiResult.EVOLUTION_LEVEL_NOT_SATISFY )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.EVOLUTION_LEVEL_NOT_SATISFY3 );
            }
            else if( _result == ServerApiResult.QUEST_COMP_COUNT_OVER )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.QUEST_COMP_COUNT_OVER2 );
            }
            else if( _result == ServerApiResult.ROUTINE_CAMPAIGN_COMPLETED )
            {
                msg = StringTable.GetStringTable( StringTable.TableData.ROUTINE_CAMPAIGN_COMPLETED );
            }
        }
        else if ( m_confirmType == ConfirmType.STOP )
        {
            title = StringTable.GetStringTable( StringTable.TableData.KUESU_59 );
        }
        OkWindowExec.Create( ( _ret ) => { WindowSubmitClose(); }, title, msg );
    }
    private void CheckTransferExec()
    {
        // A locked map, or one missing from fieldData, goes straight to WindowSubmitClose. "Yes"
        // requests a mapchange to entrance 0 of the map with its position and angle, or to the
        // bare map ID if there is no such entrance; this window is not closed on that branch. "No"
        // closes through WindowSubmitClose unless the back key triggered it.
        if ( !CheckUnlockQuestClear( m_questElement.transferMap ) )
        {
            WindowSubmitClose();
            return;
        }
        //経由地があった時の処理
        FieldElement pFieldData = GlobalResources.instance.fieldData.find( m_questElement.transferMap );
        if ( pFieldData != null )
        {
            dialog = YesNoExec.Create(
                res =>
                {
                    if ( res )
                    {
                        // Map移動bootでmain頭からにする為に
                        FieldEntranceElement entranceParam =
                            GlobalResources.instance.fieldEntranceData.find( m_questElement.transferMap, 0 );

                        if ( entranceParam != null )
                        {
                            GameCommandApi.RequestCommand( "mapchange", entranceParam.field_no, entranceParam.position_x, entranceParam.position_y, entranceParam.position_z, entranceParam.angle );
                        }
                        else
                        {
                            GameCommandApi.RequestCommand( "mapchange", m_questElement.transferMap );
                        }
                    }
                    else
                    {
                        if ( isBackKey == false )
                        {
                            WindowSubmitClose();
                        }
                        isBackKey = false;
                    }
                }, StringTable.GetStringTable( StringTable.TableData.KUESU_26 ), string.Format( StringTable.GetStringTable( StringTable.TableData.KUESU_27 ), pFieldData.field_jname ), false );
            dialog.SetButtonText( StringTable.GetStringTable( StringTable.TableData.MSG_YES ), StringTable.GetStringTable( StringTable.TableData.MSG_NO ) );
        }
        else
        {
            WindowSubmitClose();
        }
    }

    /// <summary>
    /// A map with no transport entry returns true, and a null clear list returns false. An entry
    /// without unlock quests returns true at once. For an entry requiring quests 10 and 20 with
    /// only 10 cleared, the first check gives true and the second false, so the result is false.
    /// </summary>
    private bool CheckUnlockQuestClear( int transferMap )
    {
        var targetFields = GlobalResources.instance.mainTowerTransportData.elements.Where( m => m.mapId == transferMap );
        if ( !targetFields.Any() )
        {
            return true;
        }
        if ( m_questClearInfo == null )
        {
            return false;
        }

        bool success = false;
        foreach( var targetField in targetFields )
        { 
            if ( targetField.unlock_quest_id1 <= 0 && targetField.unlock_quest_id2 <= 0 )
            {
                return true;
            }
            if( targetField.unlock_quest_id1 > 0 )
            {
                success = m_questClearInfo.Any( m => m.quest_id == targetField.unlock_quest_id1 );
            }
            if ( targetField.unlock_quest_id2 > 0 && success )
            {
                success = m_questClearInfo.Any( m => m.quest_id == targetField.unlock_quest_id2 );
            }
        }
        return success;
    }

    /// <summary>
    /// コレクッションクエストのクリアチェック
    /// </summary>
    private IEnumerator CheckCollectQuestClear( Action<bool, bool> res )
    {
        // Fetches the accepted-quest list, and the matching entry's progress of 100 or more sets
        // result. If the goal is not reached, it reports (false, false) without a prompt.
        // Otherwise it shows a scrolling yes/no window listing the target items, waits until that
        // window is destroyed, then reports (choice, true).
        bool result = false;
        
        List<QuestAcceptInfo> questAcceptInfo = new List<QuestAcceptInfo>();
        QuestElement AcceptQuest = null;

        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.QuestAcceptListStart(
            _obj =>
            {
                questAcceptInfo.AddRange( _obj.infoS );
                if (questAcceptInfo.Count == 0)
                {
                    return;
                }

                for ( int i = 0; i < questAcceptInfo.Count; i++ )
                {
                    if ( m_questElement.quest_id != questAcceptInfo[i].quest_id )
                    {
                        continue;
                    }

                    AcceptQuest = GlobalResources.instance.questData.find( questAcceptInfo[i].quest_id );
                    if ( QuestUtil.GetQuestProgress( AcceptQuest, questAcceptInfo[i], m_bag, m_eqinfo, m_achieve ) >= 100 )
                    {
                        result = true;
                    }
                    break;
                }
            } );
        CommonUtilBase.DeleteConnectDialog();

        if ( !result )
        {
            res.Invoke( false, result );
            yield break;
        }

        bool isOK = false;
        YesNoWindowWithFrame wnd = YesNoWindowWithFrame.CreateWihtScroll( ( ok ) => { isOK = ok; } );
        wnd.TitleLabel.text = m_titleLabel.text;
        wnd.Msg.pivot = UIWidget.Pivot.Center;
        wnd.SetMsgLabel( m_titleLabel.text, StringTable.GetStringTable( StringTable.TableData.KUESU_57 ), GetTargetItemText( AcceptQuest ), string.Empty );
        wnd.SetButtonLabel( StringTable.GetStringTable( StringTable.TableData.WEB_COLLECT_QUEST ), StringTable.GetStringTable( StringTable.TableData.WEB_CONTINUE_QUEST ) );
        // Unity's null check turns false once the window object is destroyed, which ends the wait.
        while ( wnd )
        {
            yield return null;
        }

        res.Invoke( isOK, result );
        yield break;
    }

    /// <summary>
    /// The text comes from m_questElement, m_bag and m_eqinfo, under the item-name heading.
    /// </summary>
    private string GetTargetItemText( QuestElement quest )
    {
        return StringTable.GetStringTable( StringTable.TableData.CAMPAIGN_ITEM_NAME_LABEL ) + "\n" + QuestUtil.GetCollectItemText( m_questElement, m_bag, m_eqinfo );
    }

    /// <summary>
    /// 決定確認ウィンドウで、「決定」ボタンが押された時のタスクを開始します。
    /// </summary>
    /// <returns></returns>
    public Coroutine StartTask_OkButton()
    {
        // Lets other code run the same OK flow without a click and wait on the returned Coroutine.
        return this.StartCoroutine( ClickOkButton() );
    }
    
    /// <summary>
    /// クエストの受注.
    /// </summary>
    private IEnumerator QuestAcceptTask()
    {
        // Marks the quest as newly accepted, plays the order sound and shows any accept popup. It
        // then refetches the accept list and, for quests outside the ACCOUNT category, loads the
        // matching server entry into the progress manager.
        QuestUtil.AddNewAcceptQuest(m_questElement.quest_id);
        UISoundManager.PlaySound(UISoundManager.SoundType.QuestOrder);

        QuestUtil.CheckQuestAcceptPopUp( m_questElement );

        yield return CommonApi.QuestAcceptListStart(
            _obj =>
            {
                foreach ( var info in _obj.infoS )
                {
                    if ( m_questElement.quest_id != info.quest_id )
                    {
                        continue;
                    }
            
                    if ( m_questElement.category != (byte)QuestElement.QUEST_CATEGORY_TYPE.ACCOUNT )
                    {
                        SceneManager.questProgressManager.SetQuestData( m_questElement, info, m_bag, m_eqinfo );
                    }
                }
            } );
    }
}
