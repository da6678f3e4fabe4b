/*
 * Runs the lifetime of the options screen as one GameObject. Create spawns it and starts
 * Initialize, which loads a ConfigSetting behind a connect dialog, wires the setting's button
 * events, looks up an optional help book and opens the main window. Each click handler starts one
 * coroutine, and the shared isBusy flag makes every handler drop clicks while a task or the
 * initial load runs. Closing goes through CloseTask: it may ask about relogin, then saves and
 * pushes the new values into the running game, waits for the window to vanish and calls
 * destAction. Last, it destroys this object, and OnDestroy disposes the setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Config.Window;

namespace Config
{
public class ConfigEditManager : MonoBehaviour
{
    /// <summary>
    /// Main window, null until Initialize finishes; it is tested with Unity's object truth check,
    /// so a destroyed window also counts as gone.
    /// </summary>
    private ConfigWindow_Main windowMain  { get; set; }
    /// <summary>
    /// Loaded and saved settings, created once per manager and disposed in OnDestroy.
    /// </summary>
    private ConfigSetting     setting     { get; set; }
    /// <summary>
    /// Help entry found through the content invite table; it stays null when no enabled invite
    /// exists, which hides the help button and makes HelpbookTask do nothing.
    /// </summary>
    private HelpBookElement   helpBookElement { get; set; }
    /// <summary>
    /// Callback run once by CloseTask, after the window is gone and before this object is
    /// destroyed.
    /// </summary>
    private Action            destAction { get; set; }
    /// <summary>
    /// True when opened from the title screen; CloseTask then skips the relogin question and the
    /// server requests.
    /// </summary>
    private bool              fromTitle { get; set; }
    /// <summary>
    /// Gate read by every OnClick handler; each task sets it while it runs, so only one task runs
    /// at a time.
    /// </summary>
    private bool              isBusy  { get; set; }

    /// <summary>
    /// Returns at once, before the settings are loaded; the window appears only when the Initialize
    /// coroutine reaches CreateWindow.
    /// </summary>
    public static ConfigEditManager Create( Action destAction, bool fromTitle )
    {
        var instance = new GameObject( "ConfigEditManager" ).AddComponent<ConfigEditManager>();
        instance.StartCoroutine( instance.Initialize( destAction, fromTitle ) );
        return instance;
    }

    private void OnDestroy()
    {
        // setting is still null if this object is destroyed before Initialize has created it.
        if ( setting != null ) setting.Dispose();
    }

    private IEnumerator Initialize( Action destAction, bool fromTitle )
    {
        // Stays true through the load, so no click can start a task before the setting and window
        // exist.
        isBusy = true;

        this.destAction = destAction;
        this.fromTitle = fromTitle;

        CommonUtilBase.CreateConnectDialog();

        // Loadだけはシーン復帰時にもDictionaryを再構成したいので最初に作る。それ故に不用意に大掛かりな設定にしてはならない
        setting = new ConfigSetting( fromTitle );

        yield return setting.Load();

        // UI操作を受け取る準備
        setting.onClickClearCache.AddListener( OnClickClearCache );
        setting.onClickDefault.AddListener( OnClickDefault );
        setting.onClickPadDefault.AddListener( OnClickPadReset );
        setting.onClickPadEdit.AddListener( OnClickPadEdit );

        // 操作説明コンテンツ導線を生成する
        var contentInvite = GlobalResources.instance.contentInviteData.Find( UiWindowNameEnum.OptionSelectWindow );
        // Find may return null, and a found invite that is disabled also leaves helpBookElement
        // null.
        if ( contentInvite != null && contentInvite.Value.isEnable )
        {
            helpBookElement = GlobalResources.instance.helpBookData.find( contentInvite.Value.help_book_id );
        }

        CommonUtilBase.DeleteConnectDialog();

        // The window is built only after the help lookup, because CreateWindow reads
        // helpBookElement to enable the help button.
        CreateWindow();
        isBusy = false;
    }

    /// <summary>
    /// save is true for the close button and false for the back key; isBusy is never cleared here
    /// because the object is destroyed at the end.
    /// </summary>
    private IEnumerator CloseTask( bool save )
    {
        isBusy = true;
        var relogin = false;

        // セッションを残したままなのでセッションを切るかの確認をする
        if ( !fromTitle && save && setting.IsNeedRelogin() )
        {
            // res is true when the user chooses to relogin, and the wait below ends once the
            // dialog object no longer exists.
            var dialog = UGUI.YesNoDialog.Create( res => relogin = res,
                                                  StringTable.GetStringTable( StringTable.TableData.CONFIG_LABEL_RELOGIN_QUESTION ),
                                                  StringTable.GetStringTable( StringTable.TableData.CONFIG_LABEL_RELOGIN_QUESTION_DETAIL ),
                                                  UGUI.DialogBase.BackgroundType.Tint );

            // relogin フラグが返ってくるまで待機
            yield return new WaitWhile( () => dialog );

            if ( !relogin )
            {
                // 再ログインしないからせっかくの再ログインに必要な設定値を元に戻す
                setting.RevertReloginSetting();
            }
        }

        // ウィンドウを消して連打防止
        DestroyWindow();

        // This runs after the revert above, so a declined relogin saves the old relogin values
        // together with every other change.
        if ( save )
        {
            CommonUtilBase.CreateConnectDialog();

            yield return setting.Save();

            // After Save the new values are pushed into each running system in turn: UI config
            // listeners, chat presets, shortcut page counts, menu icons, pet info, party bar,
            // sounds, guide lines and screen resolution.
            SceneManager.inst.mainUIConfig.onUpdate.Invoke( SceneManager.inst.mainUIConfig );
            GameSystem.inst.fixedChatMessageList.LoadAllSettings();
            ShortCutManager.m_inst.NormalShortCutPageMax = setting.controlConfig.skillShortcutPage;
            ShortCutManager.m_inst.EmoShortCutPageMax = setting.controlConfig.emotionShortcutPage;
            MenuIconExec.CheckCreateEmotionIcon();
            MenuIconExec.CheckCreateHomeReturnIcon();
            MenuIconExec.CheckCreateQuestAcceptIcon( null );
            SceneManager.opcManager.UpdatePetInfo();
            PlayerController.inst.UpdatePetInfo();
            PartyManager.inst.SetPartyBarEnable( SceneManager.inst.uiConfig.dispPartyRecruitPanel );
            // This step is itself a coroutine, so the updates after it run only once the sounds
            // have loaded.
            yield return SceneManager.uiSoundManager.LoadSystem2DSound();
            GameSystem.inst.guideLineManager.SettingOptionFlag( SceneManager.inst.uiConfig.dispGuideLine );
            ScreenResolution.SetResolution( SceneManager.inst.graphicConfig.screenSize );

            if ( !fromTitle )
            {
                // 通知とオブジェクト受信リクエストはサーバーに送る
                CommonApi.SetReceptionModePushNotifications( response => { }, (short)setting.notifyConfig.userPushNotify );
                CommonApi.SetObjRecieveRadius( FieldPlayerManager.inst.GetDrawDist() );
            }
            CommonUtilBase.DeleteConnectDialog();
        }

        // DestroyWindow only asked the window to close; this waits until its object is actually
        // destroyed before moving on.
        if ( windowMain )
        {
            yield return new WaitWhile( () => windowMain );
        }

        if ( relogin )
        {
            // 再ログアウトすれば再ログインシーケンスを1週分飛ばせる
            NetManager.inst.ReloginStart();
        }

        // Runs in both the save and the cancel path, after any relogin has been started.
        destAction();

        // destAction()とSceneManager.sceneAssist.Load()の前後問題を起こさないために１フレーム待つ
        yield return null;
        // Destroying the object triggers OnDestroy, which disposes the setting.
        Destroy( gameObject );
    }

    private IEnumerator HelpbookTask()
    {
        // Returns before touching isBusy, so a missing help book leaves the screen usable.
        if ( helpBookElement == null ) yield break;

        isBusy = true;

        // The result callback is ignored; only the window's lifetime matters for the wait below.
        var window = HelpContentExec.Create( ( res ) => { }, helpBookElement );

        yield return new WaitWhile( () => window );

        isBusy = false;
    }

    /// <summary>
    /// Asks for confirmation and, on yes, resets the settings through setting.Default behind a
    /// connect dialog; isBusy is cleared on both answers.
    /// </summary>
    private IEnumerator DefaultTask()
    {
        isBusy = true;
        var isOk = false;

        var dialog = UGUI.YesNoDialog.Create( res => isOk = res,
                                              StringTable.GetStringTable( StringTable.TableData.CONFIG_LABEL_DEFAULT_RESET ),
                                              StringTable.GetStringTable( StringTable.TableData.CONFIG_LABEL_DEFAULT_RESET_DETAIL ),
                                              UGUI.DialogBase.BackgroundType.Tint );

        // isOk フラグが返ってくるまで待機
        yield return new WaitWhile( () => dialog );

        if ( isOk )
        {
            CommonUtilBase.CreateConnectDialog();

            yield return setting.Default();

            CommonUtilBase.DeleteConnectDialog();
        }
        isBusy = false;
    }

    private IEnumerator CacheClearTask()
    {
        isBusy = true;
        var isOk = false;

        var dialog = UGUI.YesNoDialog.Create( res => isOk = res,
                                              StringTable.GetStringTable( StringTable.TableData.CONFIG_LABEL_CLEAR_CACHE ),
                                              UGUI.DialogBase.BackgroundType.Tint );

        // isOk フラグが返ってくるまで待機
        yield return new WaitWhile( () => dialog );

        // On yes the cache is deleted and the app quits, so isBusy is left true and no further
        // click is handled.
        if ( isOk )
        {
            yield return CommonUtil.AppQuitAfterCacheDelete();
            yield break;
        }
        isBusy = false;
    }

    /// <summary>
    /// Shows a waiting dialog, polls the pad every frame until a mappable button is pressed or the
    /// dialog is closed, then swaps the axis mapping and refreshes the pad page.
    /// </summary>
    private IEnumerator PadEditTask( PadInput.Axes editAxis )
    {
        isBusy = true;

        // コントローラーのボタンを入力認識を待つことを知らせるダイアログ
        var dialog = UGUI.OkDialog.Create( null,
                                           StringTable.GetStringTable( StringTable.TableData.CONFIG_PAD_EDIT_DIALOG_TITLE ),
                                           string.Format( StringTable.GetStringTable( StringTable.TableData.CONFIG_PAD_EDIT_DIALOG_DESCR_EDITAXIS ), PadInput.GetAxisName( editAxis ) ) + "\n" +
                                           StringTable.GetStringTable( StringTable.TableData.CONFIG_PAD_EDIT_DIALOG_DESCR_PUSHBUTTON ) + PadController.inst.ButtonID2SymbolString( PadInput.Axes2ButtonID( editAxis ) ),
                                           StringTable.GetStringTable( StringTable.TableData.CONFIG_PAD_EDIT_DIALOG_TITLE_CANCEL ),
                                           UGUI.DialogBase.BackgroundType.Tint, UGUI.CanvasManager.Layer.Dialog );
        // Polling starts one frame after the dialog appears.
        yield return null;

        // コントローラの何かボタンを押して決定してくるかキャンセルボタンを押してスタンバイ終了
        ControllerButtons   desideButton = (ControllerButtons)( -1 );
        ControllerAnalogTriggers desideTrigger = (ControllerAnalogTriggers)( -1 );
        while ( true )
        {
            var id = PadController.inst.firstInputButtonID;
            // While an ID is pressed the dialog is not checked, so a press that
            // ButtonID2Controller cannot map keeps the loop waiting even if the dialog was closed
            // in the same frame.
            if ( id >= 0 )
            {
                if ( PadController.inst.ButtonID2Controller( id, out desideButton, out desideTrigger ) )
                {
                    break;
                }
            }
            else if ( !dialog )
            {
                break;
            }
            yield return null;
        }

        // Closes the dialog when the loop ended on a button press; on cancel it is already gone.
        if ( dialog ) Destroy( dialog.gameObject );

        // Axesに割り当てられた元の値を交換先の値に割り当てなければならない
        var changeButton     = (ControllerButtons)( -1 );
        var changeAxis       = (PadInput.Axes)( -1 );
        // Only an actual choice swaps mappings; a cancel leaves the map untouched.
        if ( desideButton >= 0 || desideTrigger >= 0 )
        {
            PadInput.ExchangeAxesMap( editAxis, desideButton, desideTrigger, out changeAxis, out changeButton );
        }

        // 表示更新
        Array.ForEach( setting.padEditPage.elements, ele => ele.ValueUpdate() );
        yield return null;

        isBusy = false;
    }

    private IEnumerator PadDefaultTask()
    {
        isBusy = true;
        var isOk = false;

        var dialog = UGUI.YesNoDialog.Create( res => isOk = res,
                                              StringTable.GetStringTable( StringTable.TableData.CONFIG_PAD_RESET_DIALOG_TITLE ),
                                              StringTable.GetStringTable( StringTable.TableData.CONFIG_PAD_RESET_DIALOG_DESCR ),
                                              UGUI.DialogBase.BackgroundType.Tint );

        // isOk フラグが返ってくるまで待機
        yield return new WaitWhile( () => dialog );

        if ( isOk )
        {
            PadInput.SetDefaultWithSave();
            // Every pad row rereads its value so the page shows the restored map.
            Array.ForEach( setting.padEditPage.elements, ele => ele.ValueUpdate() );
        }
        isBusy = false;
    }

    private void CreateWindow()
    {
        // Keeps a second window from being created while one exists.
        if ( windowMain ) return;

        windowMain = ConfigWindow_Main.Create();
        windowMain.SetInfo( setting.data );
        windowMain.closeButton.onClick.AddListener( OnClickClose );
        windowMain.onClickBackKey.AddListener( OnClickCancel );
        windowMain.onClickHelp.AddListener( OnClickHelpbook );
        windowMain.SetHelpbookActive( helpBookElement != null );  // ヘルプボタンの有効無効
    }

    private void DestroyWindow()
    {
        // Listeners are removed before Close, so clicks on the closing window no longer reach this
        // manager.
        if ( !windowMain ) return;
        windowMain.closeButton.onClick.RemoveListener( OnClickClose );
        windowMain.onClickBackKey.RemoveListener( OnClickCancel );
        windowMain.onClickHelp.RemoveListener( OnClickHelpbook );
        windowMain.Close();
    }

    private void OnClickClose()
    {
        // Every handler below uses the same check; a click while any task runs is dropped, not
        // queued.
        if ( isBusy ) return;

        StartCoroutine( CloseTask( true ) );
    }

    private void OnClickCancel()
    {
        if ( isBusy ) return;

        StartCoroutine( CloseTask( false ) );
    }

    private void OnClickHelpbook()
    {
        if ( isBusy ) return;

        StartCoroutine( HelpbookTask() );
    }

    private void OnClickDefault()
    {
        if ( isBusy ) return;

        StartCoroutine( DefaultTask() );
    }

    private void OnClickClearCache()
    {
        if ( isBusy ) return;

        StartCoroutine( CacheClearTask() );
    }

    private void OnClickPadEdit( PadInput.Axes axis )
    {
        if ( isBusy ) return;

        StartCoroutine( PadEditTask( axis ) );
    }

    private void OnClickPadReset()
    {
        if ( isBusy ) return;

        StartCoroutine( PadDefaultTask() );
    }
}
}
