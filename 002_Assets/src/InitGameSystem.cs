/*
 * Runs the app's startup as one long Unity coroutine. It downloads remote settings, checks the
 * client and server versions, logs in through the platform SDK and the auth service, and queries
 * several startup web APIs. It then loads language, data and asset resources and waits for the
 * game system scene and UI before flagging completion. Start drives every step in order, while
 * helper coroutines report back through callbacks or the shared fields err_text and timeoutWebApi.
 * Progress is a weighted sum of fixed steps, per-resource fractions and the game system's own
 * counters, which updateProgress pushes to the logo scene's loading window. Failures mostly show
 * an official-site dialog that either loops for a retry or sends the user to the store, and
 * several paths quit the app outright.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using UGUI;
using UnityEngine;

/// <summary>
/// Unity runs the Start coroutine automatically. Other components read IsDoneInit and charaCount
/// and set AllowShowDialog, which most of this class's dialogs wait for before opening.
/// </summary>
public class InitGameSystem : MonoBehaviour
{
    /// <summary>
    /// The numeric values are what users see in error dialogs. Callers cast the member to int, call
    /// ToString and pass the result as err_code, so renumbering a member changes the code that is
    /// shown.
    /// </summary>
    public enum InitErrorCode
    {
        registerUUID = 20, // 端末情報取得に失敗
        reviewInformation = 21, // レビュー情報取得に失敗
        registerReviewUser = 22, // レビューユーザー登録に失敗
        gameMaintenance = 23, // ゲームメンテナンス情報取得に失敗
        openBrowser = 24, // ブラウザ起動情報取得に失敗
        displayTitle = 25, // ブラウザ表示タイトル情報取得に失敗
        androidTvUserReg = 26, // AndroidTV向けユーザー登録に失敗
        loadAvabelSetting = 30, // AvabelSetting.xml取得に失敗
        loadXlsDatRevisionInfo = 31, // XlsDatRevisionInfo.txt取得に失敗
        loadMultilingual = 32, // multilingual.zip取得に失敗
        loadDatZip = 33, // dat.zip取得に失敗
        loadSysmotionStandby = 34, // cm_standby.zip取得に失敗
        loadSystemEffect = 35, // sysEffectDataBuilder.zip取得に失敗
        loadSpriteAtlas = 36, // spriteatlases.zip取得に失敗
        loadTitleAnim = 37, // titleanimation.zip取得に失敗
        initAssetBundleManager = 40, // AssetBundleManager 読み込みに失敗
        loadRevisionInfo = 41, // revision info 取得に失敗
        loadCommonAssetBundle = 42, // common AssetBundle 取得に失敗
        loadRevisionInfoFromZip = 43, // revision zip 取得に失敗
        readRevisionInfoFromText = 44, // revision info 解析に失敗
        loadSysmotion = 50, // sysmotion 取得に失敗
        avabelSettingDefErr = 60, // AvabelSetting.xml 定義エラー
    }

    /// <summary>
    /// Fixed weight of the coarse startup steps in the updateProgress denominator. Start finally
    /// sets subtask_count to this value, so the step share reads as complete at the end.
    /// </summary>
    private int subtask_num = 28;

    /// <summary>
    /// Incremented by SubtaskCountUp after coarse steps of Start; it is paired with subtask_num in
    /// the progress fraction.
    /// </summary>
    private int subtask_count = 0;

    /// <summary>
    /// Weight of language-file loading in the main bar. LoadMultiLanguage scales the loader's
    /// fraction by it, so a fraction of 0.5 contributes 15 of these 30 units.
    /// </summary>
    private readonly float multilingual_task_num = 30.0f;
    private float multilingual_task_count = 0f;

    /// <summary>
    /// Weight of the dat zip load. LoadSystemData sets sys_dat_task_count to the fraction times 20,
    /// so 0.25 gives 5.
    /// </summary>
    private readonly float sys_dat_task_num = 20.0f;
    private float sys_dat_task_count = 0f;

    /// <summary>
    /// Weight of the standby motion download; Start multiplies the loader's fraction by these 5
    /// units.
    /// </summary>
    private readonly float sys_motion_task_num = 5.0f;
    private float sys_motion_task_count = 0f;

    /// <summary>
    /// Shared error slot written by the asset bundle manager start, the sprite atlas loader
    /// callback and the system effect loader. Start checks it after the asset bundle setup and
    /// again after awaiting the atlas task.
    /// </summary>
    private string err_text;

    /// <summary>
    /// Cached once in Start from CommonUtil.IsPubPlayer. When it is false, the maintenance,
    /// open-browser, display-title and course-info requests are skipped.
    /// </summary>
    private bool isPubPlayer;

    /// <summary>
    /// Set when IgnoreWebApiOnTimeout is on and a request error counts as a timeout. Once it is
    /// true, each later startup web API check returns early, and the course info lookup is replaced
    /// by marking the course as charged.
    /// </summary>
    private bool timeoutWebApi;

    /// <summary>
    /// Static memory figures that Start puts into the Android client log after the party server
    /// auth begins; the code here only reads them.
    /// </summary>
    public static int usedMemAtAppStart = 0;
    public static int freeMemAtAppStart = 0;

    /// <summary>
    /// 起動完了（シーン遷移最終処理開始）
    /// </summary>
    public bool IsDoneInit { get; private set; }

    /// <summary>
    /// 確認ダイアログ表示の許可
    /// </summary>
    public bool AllowShowDialog { get; set; }

    /// <summary>
    /// 登録キャラの数
    /// </summary>
    public int? charaCount { get; private set; }

    // Use this for initialization
    IEnumerator Start()
    {
        // Keeps the screen awake when the saved sleep-stop option is enabled, with the config
        // default used when nothing is saved; otherwise the OS sleep setting applies.
        Screen.sleepTimeout = CommonApi.LoadSleepStop(Config.EtcConfig.defaultEnableSleepStop) ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;

        UGUI.CanvasManager.instance.UpdateCanvasSize();
        // Keeping this object alive lets the coroutine continue while SceneInitGameSystem and
        // later scenes load.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
        // High background priority speeds async loading during boot; it is set back to Low once
        // all startup steps have finished.
        Application.backgroundLoadingPriority = ThreadPriority.High;

        DateTime time = DateTime.Now;

        // The receiver's GameObject later hosts the PermissionControl and CheckNavigationBar
        // components.
        var pluginReceiver = PluginReceiver.Create();

        isPubPlayer = CommonUtil.IsPubPlayer;

        // Set early because VersionCheck parses it and CheckReviewInfo compares the server's
        // review version against it.
        GameSystem.appliVersion = PluginUtil.GetVersionName();

        if (Caching.ready)
        {
        }

        // Loads the system wording first, so the StringTable texts used by error dialogs exist
        // before any download can fail.
        StringTable.SystemWordingDataLoad();

        // Each SubtaskCountUp and updateProgress pair advances the main bar by one subtask unit
        // and resets the sub bar.
        SubtaskCountUp();
        updateProgress();

        // 通信インジケータ
        GameLogoScene.Instance.LoadingWindow.SetNetIndicatorView(true);


        //==========================================================================
        // AvabelSetting.xml 取得
        while (true)
        {
            // Both settings downloads run on every pass. The loop exits only when both succeed;
            // otherwise a retry dialog is shown and both files are downloaded again.
            bool isSuccess = false;
            string wwwError = null;
            string xmlLoadErr = null;
            yield return CommonUtil.DownloadAvabelSettingXml((success, err_www, err_load) =>
            {
                isSuccess = success;
                if (!success)
                {
                    wwwError = err_www;
                    xmlLoadErr = err_load;
                }
            }, this);
            yield return CommonUtil.DownloadPlannerSettingXml((success, err_www, err_load) =>
            {
                // The second result is ANDed in, so either failure fails the pass. Its error
                // strings are appended to those left by the first download.
                isSuccess &= success;
                if (!success)
                {
                    wwwError += err_www;
                    xmlLoadErr += err_load;
                }
            }, this);

            if (!isSuccess)
            {
                string errCode = string.Empty;
                string errMsg = string.Empty;
                // When both kinds of error are present, the XML definition check comes second and
                // wins, so the dialog shows code 60 rather than 30.
                if (!string.IsNullOrEmpty(wwwError))
                {
                    errCode = ((int)InitErrorCode.loadAvabelSetting).ToString();
                    errMsg = wwwError;
                }
                if (!string.IsNullOrEmpty(xmlLoadErr))
                {
                    errCode = ((int)InitErrorCode.avabelSettingDefErr).ToString();
                    errMsg = xmlLoadErr;
                }
                // With retry enabled, choosing retry returns here and continue repeats both
                // downloads; the other button opens the store, or quits on Android TV.
                yield return ShowOfficialSiteDialog(StringTable.SystemUI12, errCode, errMsg, true);
                continue;
            }
            break;
        }
        // Read only after the settings download succeeded; currentServerInfo is used again later
        // for the proxy host and the resource URLs.
        NetManager.originServerGroupNo = ServerInfo.currentServerInfo.serverGroupNo;

        // Removes every PlayerPrefs key that the platform settings list for deletion. A null list
        // is skipped, and keys that are not present are ignored.
        var ppDelKeys = AvabelSetting.Instance.GetDataOnPlatform().PlayerPrefsDelKey;
        if (ppDelKeys != null)
        {
            foreach (var playerPrefsKey in ppDelKeys)
            {
                if (PlayerPrefs.HasKey(playerPrefsKey))
                {
                    PlayerPrefs.DeleteKey(playerPrefsKey);
                }
            }
        }


        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // 緊急メンテナンス告知
        if (AvabelSetting.Instance.EmergencyExist)
        {
            // Emergency notice: show the text, open the platform URL if one is set, then quit. The
            // yield break keeps the rest of startup from running while the app closes.
            yield return this.ShowDialog(AvabelSetting.Instance.EmergencyText);
            // 公式サイトに飛ばしてアプリを終了
            if (!string.IsNullOrEmpty(AvabelSetting.Instance.EmergencyUrlOnPlatform))
            {
                CommonUtil.SpawnBrowser(AvabelSetting.Instance.EmergencyUrlOnPlatform);
            }
            Application.Quit();
            yield break;
        }


        //==========================================================================
        // ネットサービス汎用お知らせのログインページ表示
        {
            // A non-empty notice is shown once as an informational box, and startup carries on
            // after it is closed.
            var noticeMessage = AvabelSetting.Instance.GetDataOnPlatform().NoticeMessage;
            if (!string.IsNullOrEmpty(noticeMessage))
            {
                yield return new WaitWhile(() => { return !this.AllowShowDialog; }); //プログレスバー表示中に被らないように
                
                // The box is parented to the scene object named UI Root (2D), and that object's
                // UIRoot component runs the message box coroutine.
                var parentObj = GameObject.Find("UI Root (2D)");
                var root = parentObj.GetComponent<UIRoot>();
                string text = StringTable.SystemUI53;
                yield return root.StartCoroutine(CommonApi.MessageBoxTask(
                delegate
                {
                }
                , text
                , noticeMessage
                , true
                , parentObj
                ));

                // Note: お知らせ文言はサーバからの返却文字列そのままを表示。
                //       SMART申請にあたり日本語のみの文言表示を要求されたため。
            }
        }


        //==========================================================================
        // キャッシュ有効期限
        if (0 <= AvabelSetting.Instance.CachingExpirationDelayDay && AvabelSetting.Instance.CachingExpirationDelayDay <= 150)
        {
            // Converts days to seconds at 86400 per day, so a setting of 30 gives 2,592,000
            // seconds. Values outside 0 to 150 leave Unity's current expiration unchanged.
            Caching.expirationDelay = 86400 * AvabelSetting.Instance.CachingExpirationDelayDay;
        }


        //==========================================================================
        // バージョンチェック
        PlayerPrefs.SetInt("CacheClean", 0);
        // Deletes the asset save folder under persistentDataPath recursively. Any exception, such
        // as the folder not existing, is swallowed.
        try
        {
            string url = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH;
            Directory.Delete(url, true);
        }
        catch
        {
        }
        {
            // Clears the asset bundle cache when the Unity major version differs from the one
            // saved on the previous run. For example, a saved 5.6.2 and a current 2017.1.0 give
            // majors 5 and 2017, so the cache is cleaned. A current major that fails to parse
            // stays 0.
            int curVersion = 0;
            string curVersionString = Application.unityVersion;
            string[] curVersionSplits = curVersionString.Split('.');
            int.TryParse(curVersionSplits[0], out curVersion);

            int prevVersion = 0;
            string prevVersionString = PlayerPrefs.GetString("UnityVersion");
            string[] prevVersionSplits = prevVersionString.Split('.');

            bool clean = false;

            // A saved value with fewer than two dot-separated parts, as when no version was stored
            // yet, forces a clean. So does a saved major that is not numeric.
            if (prevVersionSplits.Length >= 2)
            {
                if (!int.TryParse(prevVersionSplits[0], out prevVersion))
                {
                    clean = true;
                }
            }
            else
            {
                clean = true;
            }

            if (!clean && curVersion != prevVersion)
            {
                clean = true;
            }

            if (clean)
            {
                AssetBundleManager.CleanCache();
            }
        }
        // The current version is saved only after the comparison, so the next launch compares
        // against this one.
        PlayerPrefs.SetString("UnityVersion", Application.unityVersion);
        // Passing this instance makes VersionCheck wait for AllowShowDialog before prompting. An
        // outdated client is sent to an update page and the app quits inside that call.
        yield return VersionCheck(this);

        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // Android6.0でのパーミッション申請
        {
            // PermissionControl handles the permission request. The wait relies on Unity's object
            // truthiness, so it ends once that component has been destroyed.
            PermissionControl pc = pluginReceiver.gameObject.AddComponent<PermissionControl>();
            yield return new WaitWhile(() => { return pc; });
        }

        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // 認証機能初期化
        this.gameObject.AddComponent<NetManager>();

        // Read now for the GameSetup KPI call further down.
        var kpi_game_host = ServerInfo.currentServerInfo.ProxyGameServerHostPort;

        // core_dll初期化
        yield return Avabel.Context.AsbAuthService.Initialize(Avabel.CommonUtil.ToCountyCodeForGarnorexAuth(StringTable.languageType), Avabel.CommonUtil.ToLanguageTypeForGarnorexAuth(StringTable.languageType));


        #region スマートフォーン端末でSDKの処理といべんと同じ対応

        // Repeats the SDK login until it reports Success. There is no retry limit and no dialog,
        // so a persistent SDK failure keeps startup in this loop.
        while (true)
        {
            // SDKでログインしてIDを取得
            var sdkErrorCode = (NorvelinSDK.ErrorCode)byte.MaxValue;
            string sdkPlatformName = string.Empty;
            string sdkUserId = string.Empty;
            string sdkToken = string.Empty;
            NorvelinSDK.getInstance().Login((errorCode, platformName, userid, token) =>
            {
                sdkPlatformName = platformName;
                sdkErrorCode = errorCode;
                sdkUserId = userid;
                sdkToken = token;
            });

            // byte.MaxValue cast to the error enum is a sentinel for "no callback yet". This wait
            // polls each frame until the login callback overwrites it.
            yield return new WaitWhile(() => sdkErrorCode == (NorvelinSDK.ErrorCode)byte.MaxValue);
            if (sdkErrorCode != NorvelinSDK.ErrorCode.Success)
            {
                continue;
            }

            // The auth key joins the platform name and user id with an underscore, so platform P
            // and user 42 give P_42; the SDK token becomes the auth token.
            Avabel.Services.asbAuthService.AuthKey = sdkPlatformName + "_" + sdkUserId;
            Avabel.Services.asbAuthService.AuthToken = sdkToken;
            break;
        }

        bool isAuthSuccess = false;
        int authTryCount = 0;
        // The auth service login is attempted at most five times. After the fifth failure, startup
        // continues with isAuthSuccess still false.
        do
        {
            yield return Avabel.Context.AsbAuthService.Login((result, isFaile) =>
            {
                if (isFaile)
                {
                    return;
                }
                isAuthSuccess = true;
            });
            authTryCount++;

            if (authTryCount >= 5)
            {
                break;
            }
        }
        while (!isAuthSuccess);


        bool isInherit = false;

        // The inheriting flag is forced on before the second login. When that login succeeds, it
        // copies the service's id and token into both the current account and the default account
        // fields.
        if (!Avabel.Context.Config.application.isInheriting)
        {
            Avabel.Context.Config.application.isInheriting = true;
        }

        // 引き継ぎユーザを初期化
        yield return Avabel.Context.AsbAuthService.Login((string code, bool isFaile) =>
        {
            // On failure the callback returns early, and AccountInfo keeps whatever id and token
            // it already held.
            if (isFaile)
            {
                return;
            }
            
            AccountInfo.inst.unique_id       = AccountInfo.default_garnorex_id    = Avabel.Context.AsbAuthService.garnorexID;
            AccountInfo.inst.token           = AccountInfo.default_garnorex_token = Avabel.Context.AsbAuthService.garnorexToken;
        });
        #endregion
        
        SubtaskCountUp();
        updateProgress();

        // xignくんを初期化
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android only. It passes the default account id set by the login above, so it must
            // run after that login.
            XignCode.Instance.SetUserInfoToXigncode(AccountInfo.default_garnorex_id);
        }

        // smartbeat初期化
        if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreSmartBeat)
        {
            // Stageに依存してしまうので、Stageに関係なくsmartbeatの利用ができれば良いのですが、今はできません。
        }

        SubtaskCountUp();
        updateProgress();


        bool isGM = false;
        // The GameSetup KPI call reports a GM flag; isGM later lets a GM pass the maintenance
        // gate.
        yield return CommonApi.KpiCallTask(
            (bool gmFlag) =>
            {
                isGM = gmFlag;
            },
            KpiEventRequest.KpiType.GameSetup,
            kpi_game_host
        );

        SubtaskCountUp();
        updateProgress();


        // Built once and reused for every startup web API request below and for the registration
        // web view.
        string webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();


        //==========================================================================
        // レビュー情報要求
        yield return CheckReviewInfo(webApiReqParam);
        SubtaskCountUp();
        updateProgress();


        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // ゲームメンテナンス情報要求
        {
            bool is_game_maintenance = false;
            // CheckMaintenanceState reports false when it is skipped or times out. The local
            // settings flag is then ORed in, so either source can trigger maintenance.
            yield return CheckMaintenanceState(
                (bool isMaintenance) =>
                {
                    is_game_maintenance = isMaintenance;
                },
                webApiReqParam
            );
            is_game_maintenance |= AvabelSetting.Instance.MentenansExist;
            // Maintenance blocks everyone except GMs: show the text, open the maintenance URL,
            // quit and stop the coroutine.
            if (is_game_maintenance && !isGM)
            {
                yield return ShowDialog(AvabelSetting.Instance.MentenansText);
                CommonUtil.SpawnBrowser(AvabelSetting.Instance.MentenansUrlOnPlatform);
                Application.Quit();
                yield break;
            }
        }
        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // ブラウザ起動情報要求
        yield return CheckOpenBrowser(webApiReqParam);
        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // 表示対象タイトル情報要求
        yield return CheckDispTitle(webApiReqParam);
        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // メモリ空容量チェック
        CheckFreeMemorySpace();
        SubtaskCountUp();
        updateProgress();

        // 追加DL設定
        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(true);
        // Starts the asset bundle manager against the resource server. An error string lands in
        // err_text and is shown without retry, after which startup continues.
        yield return CommonApi.InitAssetBundleManagerStart(
            delegate(string obj)
            {
                err_text = obj;
            }
            , ServerInfo.currentServerInfo.ResourceServerUrl
        );

        SubtaskCountUp();
        updateProgress();
        if (err_text != null)
        {
            yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.initAssetBundleManager).ToString(), err_text, false);
        }
        // Started without waiting, like the sprite atlas task below. The atlas task runs alongside
        // the revision, language and data loads and is awaited later.
        StartCoroutine(GameLogoScene.Instance.OepningMovieLoadTask());
        // An AtlasResourcesLoader must already exist in a loaded scene, because its coroutine is
        // started directly on the result.
        AtlasResourcesLoader atlas_loader = UnityEngine.Object.FindObjectOfType<AtlasResourcesLoader>();
        Coroutine atlasLoadTask = StartCoroutine(atlas_loader.LoadSpriteAtlasTask(delegate(string arg1)
        {
            err_text = arg1;
        }));
        // Revision info, the language zip and the dat zip load one after another, and each keeps
        // retrying through a dialog until it succeeds.
        yield return this.DownloadSystemDatRevisionInfo();
        SubtaskCountUp();
        updateProgress();
        yield return this.LoadMultiLanguage();
        SubtaskCountUp();
        updateProgress();
        yield return this.LoadSystemData();
        // The sub progress bar shown for these resource loads is hidden once the dat load ends.
        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(false);
        SubtaskCountUp();
        updateProgress();
        yield return CommonApi.UpdateServerMappingTask();
        SubtaskCountUp();
        updateProgress();
        // Loads only the cm_standby motion, and the callback feeds sys_motion_task_count, so a
        // fraction of 0.4 gives 2 of the 5 units. A failure leaves a path in pathDownloadFailure,
        // which is shown once without retry.
        yield return GlobalResourceLoader.LoadSysmotions(new string[]
        {
			"cm_standby"
        }, delegate(float prog)
        {
            sys_motion_task_count = prog * this.sys_motion_task_num;
            updateProgress();
        }, true);
        if (GlobalResourceLoader.pathDownloadFailure != null)
        {
            yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadSysmotionStandby).ToString(), GlobalResourceLoader.pathDownloadFailure, false);
        }
        SubtaskCountUp();
        updateProgress();

        // Creates the persistent DownloadAssetBundle holder and publishes it through
        // SceneManager.dlAssetBundle.
        GameObject obj2 = new GameObject("DownloadAssetBundle");
        SceneManager.dlAssetBundle = obj2.AddComponent<DownloadAssetBundle>();
        DontDestroyOnLoad(obj2);
        SubtaskCountUp();
        updateProgress();
        // The NetManager added for authentication is removed and its static instance cleared
        // before the game system scene loads.
        UnityEngine.Object.Destroy(gameObject.GetComponent<NetManager>());
        NetManager.inst = null;
        // Waits until the atlas coroutine started earlier has finished. After that, err_text
        // carries its error, if any.
        yield return atlasLoadTask;
        if (!string.IsNullOrEmpty(err_text))
        {
            yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadSpriteAtlas).ToString(), err_text, false);
        }


        //==========================================================================
        // ゲームシステムの初期化
        SubtaskCountUp();
        updateProgress();

        {
            // Loads SceneInitGameSystem additively. With activation allowed, the yield resumes
            // after the scene has loaded and activated.
            var async = Application.LoadLevelAdditiveAsync("SceneInitGameSystem");
            async.allowSceneActivation = true;
            yield return async;
        }

        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // ゲームシステムの初期化待ち
        int gsProg = 0;
        // Polls each frame until the game system reports that it is done, recomputing the bar only
        // when currentProgress rises.
        while (!GameSystem.isInitFinished)
        {
            if (gsProg < GameSystem.currentProgress)
            {
                gsProg = GameSystem.currentProgress;
                updateProgress();
            }
            yield return null;
        }


        //==========================================================================
        // UIシステムの初期化
        yield return UIManager.inst.CreateMainUI();

        SubtaskCountUp();
        updateProgress();
        

        //==========================================================================
        // UI 2D サウンドの初期化
        yield return SceneManager.uiSoundManager.LoadSystem2DSound();

        // System effects load next. Their error goes into err_text but does not stop startup.
        yield return EffectManager.LoadSystemEffectStart(
            delegate(string obj)
            {
                err_text = obj;
            }
        );

        if (err_text != null)
        {
        }

        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // コース情報取得
        if (isPubPlayer && !AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform && !AvabelSetting.Instance.GetDataOnPlatform().IgnoreStartupCourseInfoWebApi && !timeoutWebApi)
        {
            // Course info is fetched only for pub players, and only when startup APIs and the
            // course lookup are not disabled and no timeout was recorded. Every other case marks
            // the account as on the charged course.
            yield return MyPageCourseInfo.UpdateCourseInfo(
                (bool success) =>
                {
                }
                , this
            );
        }
        else
        {
            AccountInfo.inst.is_charged_course = true;
        }

        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // PartyServerに接続
        yield return NetManager.inst.StartAuth();


        // ！！ ここからはパーティーに登録が必要な処理 ！！


        if (Application.platform == RuntimePlatform.Android)
        {
            // The log line has the form meminfo,free,used; for example, 800 free and 1200 used
            // give meminfo,800,1200.
            string message = "meminfo," + freeMemAtAppStart + "," + usedMemAtAppStart;
            CommonApi.SendClientLog(message);
        }
        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // ゲームサーバー時刻同期
        yield return SceneManager.serverTimeManager.UpdateSeverTimeChace();


        //==========================================================================
        // 前世アカウント情報取得 iOS only
        if (Application.platform == RuntimePlatform.IPhonePlayer && PluginUtil.GetAppliName().Equals(GameConstants.iPhoneAppName))
        {
            string garnorexAuthId = PluginUtil.GetOldGarnorexID();
            if (!string.IsNullOrEmpty(garnorexAuthId))
            {
                yield return CommonApi.GetPrelifeBonusStart(
                    delegate(ServerApiResult result)
                    {
                    },
                    garnorexAuthId
                );
            }
        }
        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // パーティーサーバー管理機能の初期化
        if (null == PlayerController.inst)
        {
            // PlayerController.inst may not be set yet. The helper polls each frame until it is,
            // so Init below runs on an existing instance.
            yield return wait_for_init_playerctrl();
        }
        PlayerController.inst.Init();

        // One GameObject carries PartyManager together with the friend, help book, guild and
        // achievement managers.
        GameObject partyObj = new GameObject("PartyManager", typeof(PartyManager));
        partyObj.AddComponent<FriendManager>();
        partyObj.AddComponent<HelpBookManager>();
        partyObj.AddComponent<GuildManager>();
        partyObj.AddComponent<AchievementManager>();

        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // GC呼ぶ
        GC.Collect();

        SubtaskCountUp();
        updateProgress();
        

        //==========================================================================
        // KPIサーバに起動成功を通知
        yield return CommonUtil.StartCoroutine(CommonApi.KpiCallTaskNoAuth(KpiEventRequest.KpiType.TitleSetup));

        SubtaskCountUp();
        updateProgress();


        //==========================================================================
        // ゲームシステムウェイト
        if (!GameSystem.isInitFinished)
        {
            // A second guard in case game system init is still unfinished; the wait keeps
            // refreshing the progress bar.
            yield return wait_for_init_scene();
        }


        //==========================================================================
        // ゲームシステム起動完了
        subtask_count = subtask_num;
        // subtask_count was just forced to subtask_num, so the step term contributes its full
        // weight to this final update.
        updateProgress();
        Application.backgroundLoadingPriority = ThreadPriority.Low;

        GameLogoScene.Instance.LoadingWindow.SetSubProgressView(false);
        GameLogoScene.Instance.LoadingWindow.SetNetIndicatorView(false);


        // Requests the character list. The packet is stored statically for CharacterSelectWindow,
        // and charaCount changes from null to the reported count only when the response arrives.
        yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>(
            (ChrListResponsePacket obj) =>
            {
                CharacterSelectWindow.m_ChrListResPacket = obj;
                this.charaCount = obj.inChrNum;
            },
            new ChrListRequestPacket()
        );

        //==========================================================================
        // サーバーバージョンチェック
        yield return ServerVersionCheck();


        //==========================================================================
        // アプリ起動確認
        yield return NetManager.inst.FirstLoginLog(Avabel.Context.Config.LaunchState.FinishLoading);


        //==========================================================================
        // 遷移前最後にCheckNavigationBarと同じ処理をして誤タップを防ぐ
        pluginReceiver.gameObject.AddComponent<CheckNavigationBar>();


        // Ends the party server auth session only after the login log is sent. IsDoneInit is set
        // right after this and marks the start of the final scene transition.
        NetManager.inst.EndAuth();
        //==========================================================================
        // InitGameSystemの完了
        IsDoneInit = true;

        // トラッキング送信
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", GameConstants.WebAPIDistributionCode);

        // The tracking account uses the unique id written by the second auth login and the account
        // type reported by the SDK.
        TDGAAccount account = TDGAAccount.SetAccount(AccountInfo.inst.unique_id);
        account.SetAccountType(NorvelinSDK.getInstance().AccountType);

        yield break;
    }

    /// <summary>
    /// Advances the coarse step counter and resets the loading window's sub progress to zero. It
    /// does not redraw the main bar, so callers follow it with updateProgress.
    /// </summary>
    private void SubtaskCountUp()
    {
        subtask_count++;
        if (GameLogoScene.Instance != null)
        {
            GameLogoScene.Instance.LoadingWindow.SetSubProgress(0);
        }
    }

    /// <summary>
    /// The main bar fraction is the sum of all progress counters over the sum of their weights. For
    /// example, 10 steps done, the language fully loaded, and every other term and game system
    /// total at zero give (10+30)/(28+30+20+5) = 40/83, about 0.48. Nothing happens while
    /// GameLogoScene.Instance is null.
    /// </summary>
    public void updateProgress()
    {
        if (GameLogoScene.Instance != null)
        {
            float curr = subtask_count + GameSystem.currentProgress + multilingual_task_count + sys_dat_task_count + sys_motion_task_count + GameSystem.currentShaderProgress;
            float total = subtask_num + GameSystem.totalProgress + multilingual_task_num + sys_dat_task_num + sys_motion_task_num + GameSystem.totalShaderProgress;

            float p = curr / total;
            GameLogoScene.Instance.LoadingWindow.SetMainProgress(p);
        }
    }

    /// <summary>
    /// Shows the terms of service to users without an agreement time, then reports the agreement. A
    /// null termAgreeTime on NetManager.inst means the auth data has not arrived yet; an empty one
    /// means the user has not agreed.
    /// </summary>
    private IEnumerator DisplayTermsOfService()
    {
        // Restarts auth until termAgreeTime is filled in, and each failed login shows a retry box
        // before the next attempt.
        while (NetManager.inst.termAgreeTime == null)
        {
            NetManager.inst.EndAuth();
            yield return NetManager.inst.StartAuth();
            if (!NetManager.inst.isAuthLogin)
            {
                yield return CommonApi.MessageBoxTask(null, string.Empty, StringTable.SystemUI1, StringTable.RetryUI1, true, GameSystem.UIRoot.gameObject);
            }
        }

        bool isNeedDispTermsOfService = string.IsNullOrEmpty(NetManager.inst.termAgreeTime);

        // An existing agreement time ends the flow after closing the auth session.
        if (!isNeedDispTermsOfService)
        {
            NetManager.inst.EndAuth();
            yield break;
        }

        var obj = new GameObject();
        TermManager tm = obj.AddComponent<TermManager>();
        yield return tm.Init();

        // TermManager.Calc runs once per frame until the user agrees.
        while (!tm.isAgree)
        {
            tm.Calc();
            yield return null;
        }

        Destroy(tm.gameObject);

        if (!NetManager.inst.isAuthLogin)
        {
            yield return NetManager.inst.StartAuth();
        }

        // Login is retried behind a message box until it succeeds, because the agreement report
        // needs an authenticated session.
        while (!NetManager.inst.isAuthLogin)
        {
            yield return CommonApi.MessageBoxTask(null, string.Empty, StringTable.SystemUI1, StringTable.RetryUI1, true, GameSystem.UIRoot.gameObject);
            yield return NetManager.inst.StartAuth();
        }

        ServerApiResult result = ServerApiResult.SYSTEM_ERROR;
        yield return CommonApi.TermsAgreeReportStart(
            delegate(TosAgreeResponsePacket dest)
            {
                result = dest.result;
            }
        );

        // A result other than GAMEAPIRESULT_OK shows an error, quits, and then waits forever, so
        // the coroutine never reaches EndAuth or returns to its caller.
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            yield return CommonApi.MessageBoxTask(null, string.Empty, StringTable.SystemUI1 + "\n" + StringTable.SystemUI5, null, true, GameSystem.UIRoot.gameObject);
            Application.Quit();
            yield return new WaitWhile(() => true);
        }
        NetManager.inst.EndAuth();
    }
    
    /// <summary>
    /// 公式サイトへ誘導するダイアログを表示する(通信系初期化APIのエラー時用)
    /// </summary>
    private IEnumerator ShowOfficialSiteDialog(string msg, string err_code, string err_text, bool useRetry)
    {
        // Waits frame by frame until AllowShowDialog is set, so this dialog never opens before the
        // loading UI permits it.
        while (!AllowShowDialog)
        {
            yield return null;
        }
        yield return OfficialSiteDialogTask(msg, err_code, err_text, useRetry);
    }

    /// <summary>
    /// Builds the text as the message followed by a bracketed error label and code; message M,
    /// label L and code 33 give M(L33). With useRetry, a yes/no dialog either returns to the
    /// caller's retry loop or takes the store action; without it, a single-button box always takes
    /// the store action before returning. The store action opens GameConstants.MarketURL, or quits
    /// on Android TV, where the OK label also differs. A one-second wait ends the task.
    /// </summary>
    public static IEnumerator OfficialSiteDialogTask(string msg, string err_code, string err_text, bool useRetry)
    {
        string text = msg + "(" + StringTable.SystemUI39 + err_code + ")";

        // Needs a UI Root (2D) object with a MonoBehaviour to host the dialog coroutine, since
        // this static method has no instance of its own.
        var parentObj = GameObject.Find("UI Root (2D)").GetComponent<MonoBehaviour>();
        string okBtnText = StringTable.SystemUI32;

        if (GameSystem.IsAndroidTVPlatform())
        {
            okBtnText = StringTable.SystemUI51;
        }

        if (useRetry)
        {
            yield return parentObj.StartCoroutine(CommonApi.YesNoDialogTask(
                delegate(bool result)
                {
                    if (result)
                    {
                        if (GameSystem.IsAndroidTVPlatform())
                        {
                            Application.Quit();
                        }
                        else
                        {
                            CommonUtil.SpawnBrowser(GameConstants.MarketURL);
                        }
                    }
                }
                , StringTable.SystemUI4
                , text
                , okBtnText
                , StringTable.RetryUI1
                , true
                , parentObj.gameObject
            ));
        }
        else
        {
            yield return parentObj.StartCoroutine(CommonApi.MessageBoxTask(
                    delegate
                    {
                        if (GameSystem.IsAndroidTVPlatform())
                        {
                            Application.Quit();
                        }
                        else
                        {
                            CommonUtil.SpawnBrowser(GameConstants.MarketURL);
                        }
                    }
                    , StringTable.SystemUI4
                    , text
                    , okBtnText
                    , true
                    , parentObj.gameObject
                ));
        }
        yield return new WaitForSeconds(1f);
    }
    
    /// <summary>
    /// ゲーム終了が必要なダイアログを表示する
    /// </summary>
    private IEnumerator ShowErrorDialog(string msg, string err_text)
    {
        // After AllowShowDialog is set, shows a box reading SystemUI4, a blank line, the message
        // and then SystemUI5, and quits the app when the box is closed.
        while (!AllowShowDialog)
        {
            yield return null;
        }
        string text = StringTable.SystemUI4 + "\n\n" + msg;
        text += "\n" + StringTable.SystemUI5;
        GameObject parentObj = GameObject.Find("UI Root (2D)");

        yield return CommonApi.MessageBoxTask(
            delegate()
            {
                Application.Quit();
            }
            , string.Empty
            , text
            , true
            , parentObj
        );
    }

    /// <summary>
    /// 確認が必要なダイアログを表示する
    /// </summary>
    private IEnumerator ShowDialog(string msg)
    {
        // Used for the emergency and maintenance notices. It waits for AllowShowDialog, shows the
        // message with an empty callback and returns once the box closes, leaving the quit to the
        // caller.
        while (!AllowShowDialog)
        {
            yield return null;
        }
        GameObject parentObj = GameObject.Find("UI Root (2D)");
        yield return CommonApi.MessageBoxTask(
            delegate()
            {
            }
            , string.Empty
            , msg
            , true
            , parentObj
        );
    }
    
    /// <summary>
    /// Yields one frame at a time until PlayerController.inst is set, with no timeout.
    /// </summary>
    public IEnumerator wait_for_init_playerctrl()
    {
        while (null == PlayerController.inst)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Like the wait loop in Start, but refreshes the progress bar on every frame until
    /// GameSystem.isInitFinished.
    /// </summary>
    public IEnumerator wait_for_init_scene()
    {
        while (!GameSystem.isInitFinished)
        {
            updateProgress();
            yield return null;
        }
    }

    /// <summary>
    /// Overload for callers without an InitGameSystem. With null, VersionCheck shows its dialogs
    /// without waiting for AllowShowDialog.
    /// </summary>
    public static IEnumerator VersionCheck()
    {
        return VersionCheck(null);
    }

    public static IEnumerator VersionCheck(
        InitGameSystem initGameSystem)
    {
        // App version parts that are not parsed stay int.MinValue, and parsing stops at the first
        // failure. A malformed app version therefore compares as lower than any required version.
        int nowMajor = int.MinValue;
        int nowMinor = int.MinValue;
        int nowRevision = int.MinValue;
        int nowDevRevision = int.MinValue;

        string[] nowVersionSplits = GameSystem.appliVersion.Split('.');
        try
        {
            nowMajor = int.Parse(nowVersionSplits[0]);
            nowMinor = int.Parse(nowVersionSplits[1]);
            nowRevision = int.Parse(nowVersionSplits[2]);
            if (nowVersionSplits.Length >= 4)
            {
                nowDevRevision = int.Parse(nowVersionSplits[3]);
            }
        }
        catch (Exception)
        {
        }

        // Required parts default to int.MaxValue. If the setting cannot be parsed, a normal app
        // version never reaches it and the update prompt is shown.
        int major = int.MaxValue;
        int minor = int.MaxValue;
        int revision = int.MaxValue;

        string[] versionSplits = AvabelSetting.Instance.NewClientVersionOnPlatform.Split('.');
        try
        {
            major = int.Parse(versionSplits[0]);
            minor = int.Parse(versionSplits[1]);
            revision = int.Parse(versionSplits[2]);
        }
        catch (Exception)
        {
        }

        AvabelSetting.Data data = AvabelSetting.Instance.GetDataOnPlatform();
        XmlSerializer xmlData = new XmlSerializer(typeof(AvabelSetting.Data));
        StringWriter stringWriter = new StringWriter();
        xmlData.Serialize(stringWriter, data);

        // 表示用バージョン情報
        string versionMsg = null;


        // Development builds and development servers skip the check entirely.
        if (GameSystem.DevelopFlag || GameSystem.isDevelopServer)
        {
            yield break;
        }



        //InstallApkで権限が足りないエラーを回避するため、一時ファイルを消しておく
        InstallApk.clearTemporaryFile();


        // Compares major, then minor, then revision, and the app counts as current when its
        // revision is equal or higher. For example, app 1.4.2 against required 1.4.3 fails at the
        // revision step, while 1.5.0 passes at the minor step. The fourth app part is parsed but
        // not compared.
        bool isUpper = false;

        //バージョンの判定
        if (nowMajor > major)
        {
            isUpper = true;
        }
        else if (nowMajor == major)
        {
            if (nowMinor > minor)
            {
                isUpper = true;
            }
            else if (nowMinor == minor)
            {
                if (nowRevision >= revision)
                {
                    isUpper = true;
                }
            }
        }
        if (!isUpper)
        {
            // Waits for AllowShowDialog only when an instance was passed.
            while (null != initGameSystem && !initGameSystem.AllowShowDialog)
            {
                yield return null;
            }

            // With this platform flag and an APK URL, the new build is downloaded in-app: a
            // notice, the download, a second notice, then the market page and quit.
            if (GameSystem.IsOnesCompanyPlatform && AvabelSetting.Instance.ApkUrlOnPlatform != null)
            {
                GameObject parentObj = GameObject.Find("UI Root (2D)");
                UIRoot root = parentObj.GetComponent<UIRoot>();
                string text = StringTable.SystemUI25;
                yield return root.StartCoroutine(CommonApi.MessageBoxTask(
                    delegate
                    {
                    }
                    , string.Empty
                    , text
                    , true
                    , parentObj
                ));

                //ダウンロードを開始
                GameObject obj = new GameObject("InstallAPK");

                var installApk = obj.AddComponent<InstallApk>();
                var ienum = installApk.startVersionUp(AvabelSetting.Instance.ApkUrlOnPlatform);
                // The installer coroutine is stepped by hand so each yielded value can drive the
                // main progress bar, with one frame per step.
                while (ienum.MoveNext())
                {
                    if (GameLogoScene.Instance != null)
                    {
                        float prog = (float)ienum.Current;
                        GameLogoScene.Instance.LoadingWindow.SetMainProgress(prog);
                    }
                    yield return null;
                }

                text = StringTable.SystemUI37;
                yield return root.StartCoroutine(CommonApi.MessageBoxTask(
                    delegate
                    {
                    }
                    , string.Empty
                    , text
                    , true
                    , parentObj
                ));

                //マーケットにアクセスして、ゲームを終了
                CommonUtil.SpawnBrowser(AvabelSetting.Instance.MarketUrlOnPlatform);
                Application.Quit();
                yield break;
            }
            else
            {
                // Otherwise only the update notice is shown, and the code falls through to the
                // browser-and-quit steps below.
                GameObject parentObj = GameObject.Find("UI Root (2D)");
                {
                    UIRoot root = parentObj.GetComponent<UIRoot>();
                    {
                        string text = StringTable.SystemUI24;
                        yield return root.StartCoroutine(CommonApi.MessageBoxTask(
                            delegate
                            {
                            }
                            , string.Empty
                            , text
                            , true
                            , parentObj
                        ));
                    }
                }
            }

            //ブラウザで移動＆アプリ終了
            CommonUtil.SpawnBrowser(AvabelSetting.Instance.VersionupUrlOnPlatform);
            // Reached only on the notice-only path; after opening the version-up URL the app quits
            // and this coroutine ends.
            Application.Quit();
            yield break;
        }
    }
    
    private void CheckFreeMemorySpace()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key. A non-zero chat alpha means the options
        // were already set, so the memory check runs only when the value is missing or zero.
        byte optionChatAlphaValue = (byte)PlayerPrefs.GetInt("OptionChatAlpha");
        if(optionChatAlphaValue != 0) {
            // 既に設定済み
            return;
        }

        // The plugin's heap figure is reduced to megabytes, so 314,572,800 bytes gives 300, and
        // that figure is compared to the platform threshold on Android only.
        // NeedForceOptionSetting forces the low setting on any platform.
        long availableMemory = PluginUtil.GetHeapAvailableSize();
        if ((Application.platform == RuntimePlatform.Android && availableMemory / 1024 / 1024 < AvabelSetting.Instance.GetDataOnPlatform().FreeMemorySpaceThreshold)
            || AvabelSetting.Instance.NeedForceOptionSetting)
        {
            var gConf = new Config.GraphicConfig();
            // The low graphics setting is applied, saved and announced at most once, guarded by
            // forceLowApplied.
            if (!gConf.forceLowApplied)
            {
                gConf.SetForceLowSetting();
                gConf.Save();
                UGUI.InformTextWindow.ShowText(StringTable.SystemUI23, false);
            }
        }
    }

    /// <summary>
    /// レビュー中状態を設定する
    /// </summary>
    private IEnumerator CheckReviewInfo(string webApiRequestParam)
    {
        bool is_under_review = false;

        // Review info is skipped when startup APIs are disabled, when a timeout was recorded, and
        // on every platform except iPhone.
        if (AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform || timeoutWebApi)
        {
            // WebAPI起動をiOSレビュー申請用に一時停止
            yield break;
        }


        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            //iOS以外は省略
            yield break;
        }

        string review_version = null;
        while (true)
        {
            string wwwText = null;
            string wwwError = null;
            // The timeout is 10 seconds when timeouts are tolerated and 20 otherwise; each startup
            // web API helper makes the same choice.
            float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20.0f;
            yield return WWWUtil.WebAPIRequestTask(
                    (text, error, status) =>
                    {
                        wwwText = text;
                        wwwError = error;
                    }
                    , GameConstants.WebAPIHttpHost
                    , "/ignition/reviewinformation/"
                    , webApiRequestParam
                    , this
                    , 3
                    , timeoutTime
                    , true
                    , false
            );
            // With IgnoreWebApiOnTimeout set, a timeout error records timeoutWebApi and leaves the
            // loop, keeping the not-under-review default. Other errors fall through to the retry
            // dialog.
            if (null != wwwError && AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
            {
                timeoutWebApi = CommonUtil.HasTimeoutError(wwwError);
                if (timeoutWebApi)
                {
                    break;
                }
            }
            // The response counts as failed when the text is missing, an error is set, or either
            // JSON field is absent.
            bool isFailed = wwwText == null || wwwError != null;
            JSONObject is_under_review_json = null;
            JSONObject review_version_json = null;
            if (!isFailed)
            {
                JSONObject json = new JSONObject(wwwText);
                is_under_review_json = json.GetField("is_under_review");
                review_version_json = json.GetField("review_version");
                isFailed = is_under_review_json == null || review_version_json == null;
            }
            if (isFailed)
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.reviewInformation).ToString(), wwwError, true);
                continue;
            }
            is_under_review = is_under_review_json.b;
            review_version = review_version_json.str;
            break;
        }

        // Review mode applies only when the server's review version equals the app version, such
        // as 2.3.0 on both. The global flag is only set to true here, never cleared.
        is_under_review &= review_version == GameSystem.appliVersion;
        if (is_under_review)
        {
            GameSystem.isUnderReview = is_under_review;
        }
    }

    /// <summary>
    /// ゲームのメンテナンス状態を確認する
    /// </summary>
    private IEnumerator CheckMaintenanceState(Action<bool> result, string webApiRequestParam)
    {
        bool is_game_maintenance = false;

        //開発サーバー、通信なしビルド、ゲーム開始時APIのコース情報の取得の有効化でのみ動作
        if (AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform || timeoutWebApi || !isPubPlayer)
        {
            // Skipped cases still call the callback with false, so Start's local maintenance flag
            // always receives a value.
            result(false);
            yield break;
        }

        // メンテナンス情報取得
        while (true)
        {
            string wwwText = null;
            string wwwError = null;
            float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20.0f;
            yield return WWWUtil.WebAPIRequestTask(
                    (text, error, status) =>
                    {
                        wwwText = text;
                        wwwError = error;
                    }
                    , GameConstants.WebAPIHttpHost
                    , "/ignition/gamemaintenance/"
                    , webApiRequestParam
                    , this
                    , 3
                    , timeoutTime
                    , true
                    , false
            );
            // When timeouts are tolerated, any request error ends the loop with timeoutWebApi set,
            // and the callback then reports no maintenance.
            if (null != wwwError && AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
            {
                timeoutWebApi = CommonUtil.HasTimeoutError(wwwError);
                timeoutWebApi = true;
                if (timeoutWebApi)
                {
                    break;
                }
            }
            // A missing body, a set error or a missing is_game_maintenance field shows the retry
            // dialog and repeats the request.
            bool isFailed = wwwText == null || wwwError != null;
            JSONObject is_game_maintenance_json = null;
            if (!isFailed)
            {
                JSONObject json = new JSONObject(wwwText);
                is_game_maintenance_json = json.GetField("is_game_maintenance");
                isFailed = is_game_maintenance_json == null;
            }
            if (isFailed)
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.gameMaintenance).ToString(), wwwError, true);
                continue;
            }
            is_game_maintenance = is_game_maintenance_json.b;
            break;
        }

        result(is_game_maintenance);
    }

    /// <summary>
    /// ユーザー登録したユーザーのブラウザを起動するかどうか
    /// </summary>
    private IEnumerator CheckOpenBrowser(string webApiRequestParam)
    {
        //開発サーバー、通信なしビルド、ゲーム開始時APIのコース情報の取得の有効化でのみ動作
        if (AvabelSetting.Instance.IgnoreFirstOpenBrowserOnPlatform || timeoutWebApi || !isPubPlayer)
        {
            yield break;
        }

        // Android TV registers the user instead of opening a browser. The loop ends on a recorded
        // timeout or on an accepted result code.
        if (GameSystem.IsAndroidTVPlatform())
        {
            while (true)
            {
                string wwwText = null;
                string wwwError = null;
                float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20.0f;
                yield return WWWUtil.WebAPIRequestTask(
                        (text, error, status) =>
                        {
                            wwwText = text;
                            wwwError = error;
                        }
                        , GameConstants.WebAPIHttpHost
                        , "/ignition/androidtv_userregister/"
                        , webApiRequestParam
                        , this
                        , 3
                        , timeoutTime
                        , true
                        , false
                );
                if (null != wwwError && AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
                {
                    timeoutWebApi = CommonUtil.HasTimeoutError(wwwError);
                    if (timeoutWebApi)
                    {
                        break;
                    }
                }
                bool isFailed = wwwText == null || wwwError != null;
                JSONObject result_code_json = null;
                if (!isFailed)
                {
                    JSONObject json = new JSONObject(wwwText);
                    result_code_json = json.GetField("result_code");
                    isFailed = result_code_json == null;
                }
                if (isFailed)
                {
                    yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.androidTvUserReg).ToString(), wwwError, true);
                    continue;
                }

                // 査定中の値。
                var res_success = "00000";
                var res_registered = "10001";
                var result = result_code_json.str;

                // Only the codes 00000 and 10001 end the loop. Any other code is shown in the
                // retry dialog as the error text, and the request repeats.
                if (result == res_success || result == res_registered)
                {
                    break;
                }
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.androidTvUserReg).ToString(), result, true);
            }
        }
        else //スマフォ版はブラウザを起動
        {
            while (true)
            {
                string wwwText = null;
                string wwwError = null;
                float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20.0f;
                yield return WWWUtil.WebAPIRequestTask(
                        (text, error, status) =>
                        {
                            wwwText = text;
                            wwwError = error;
                        }
                        , GameConstants.WebAPIHttpHost
                        , "/ignition/openbrowser/"
                        , webApiRequestParam
                        , this
                        , 3
                        , timeoutTime
                        , true
                        , false
                );
                if (null != wwwError && AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
                {
                    timeoutWebApi = CommonUtil.HasTimeoutError(wwwError);
                    if (timeoutWebApi)
                    {
                        break;
                    }
                }
                // Both is_open_browser and open_browser_parameter must be present; otherwise the
                // retry dialog is shown and the request repeats.
                bool isFailed = wwwText == null || wwwError != null;
                JSONObject is_open_browser_json = null;
                JSONObject open_browser_parameter_json = null;
                if (!isFailed)
                {
                    JSONObject json = new JSONObject(wwwText);
                    is_open_browser_json = json.GetField("is_open_browser");
                    open_browser_parameter_json = json.GetField("open_browser_parameter");
                    isFailed = is_open_browser_json == null || open_browser_parameter_json == null;
                }
                if (isFailed)
                {
                    yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.openBrowser).ToString(), wwwError, true);
                    continue;
                }
                bool is_open_browser = is_open_browser_json.b;
                string open_browser_parameter = open_browser_parameter_json.str;
                // When the server asks for it, the parameter is URL-escaped, passed as op to the
                // register page on the web API host, and the app quits. A false answer simply ends
                // the check.
                if (is_open_browser)
                {
                    open_browser_parameter = WWW.EscapeURL(open_browser_parameter);
                    CommonUtil.SpawnBrowser("http://" + GameConstants.WebAPIHttpHost + "/register/?op=" + open_browser_parameter);
                    Application.Quit();
                    yield break;
                }
                break;
            }
        }
    }

    /// <summary>
    /// ユーザー登録したユーザーの情報を表示するかどうか
    /// </summary>
    private IEnumerator CheckDispTitle(string webApiRequestParam)
    {
        //開発サーバー、通信なしビルド、ゲーム開始時APIのコース情報の取得の有効化でのみ動作
        if (AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform || timeoutWebApi || !isPubPlayer)
        {
            yield break;
        }

        // Loops until the server says the title may be shown. Each false answer opens the free
        // registration page in a web view and asks again once that view closes.
        bool is_display_title = false;
        do
        {
            string wwwText = null;
            string wwwError = null;
            float timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10.0f : 20.0f;
            yield return WWWUtil.WebAPIRequestTask(
                    (text, error, status) =>
                    {
                        wwwText = text;
                        wwwError = error;
                    }
                    , GameConstants.WebAPIHttpHost
                    , "/ignition/displaytitle/"
                    , webApiRequestParam
                    , this
                    , 3
                    , timeoutTime
                    , true
                    , false
            );
            if (null != wwwError && AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
            {
                timeoutWebApi = CommonUtil.HasTimeoutError(wwwError);
                if (timeoutWebApi)
                {
                    // A recorded timeout leaves the do-while at once and skips the registration
                    // page.
                    break;
                }
            }
            bool isFailed = wwwText == null || wwwError != null;
            JSONObject is_display_title_json = null;
            if (!isFailed)
            {
                JSONObject json = new JSONObject(wwwText);
                is_display_title_json = json.GetField("is_display_title");
                isFailed = is_display_title_json == null;
            }
            if (isFailed)
            {
                // A failure shows the retry dialog, and because is_display_title is still false,
                // the request repeats.
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, ((int)InitErrorCode.displayTitle).ToString(), wwwError, true);
            }
            else
            {
                is_display_title = is_display_title_json.b;
                if (!is_display_title)
                {
                    string regUrl = "http://" + GameConstants.WebAPIHttpHost + "/register/free/";
                    var webViewShopWin = PaidShop.PaidShopWebViewWindow.CreateAndOpenWebView(regUrl, webApiRequestParam, CanvasManager.Layer.Dialog);
                    // Polls each frame until the web view window reports that it has closed.
                    while (webViewShopWin.IsOpenWebView)
                    {
                        yield return null;
                    }
                }
            }
        }
        while (!is_display_title);
    }

    /// <summary>
    /// .datのリビジョン情報を取得する
    /// </summary>
    private IEnumerator DownloadSystemDatRevisionInfo()
    {
        while (true)
        {
            string wwwText = null;
            string wwwError = null;
            // Fetched with a no-cache header and a 30-second timeout; an error or an empty body
            // triggers the retry dialog.
            string datZipURL = ServerInfo.currentServerInfo.ResourceServerXmlUrl + "XlsDatRevisionInfo.txt";
            yield return WWWUtil.LoadWWW(
                (error, text) =>
                {
                    wwwError = error;
                    wwwText = text;
                }
                , datZipURL
                , new byte[1]
                , new Dictionary<string, string> { { "Cache-Control", "no-cache" } }
                , 30f
            );
            if (wwwError != null || string.IsNullOrEmpty(wwwText))
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadXlsDatRevisionInfo).ToString(), wwwError, true);
                continue;
            }
            using (TextReader tReader = new StringReader(wwwText))
            {
                // Only the first line, trimmed, is kept as the dat date info. A non-empty body
                // guarantees that ReadLine returns a line.
                var reportDateLine = tReader.ReadLine().Trim();
                GlobalResources.XlsDatDateInfo = reportDateLine;
            }
            break;
        }
    }

    /// <summary>
    /// 言語ファイルのロード
    /// </summary>
    private IEnumerator LoadMultiLanguage()
    {

        //パス作製
        string zip_name = StringTable.GetLanguageZipName();
        // The cache file is named after the localized zip, so x.zip becomes x.zip.cache in
        // temporaryCachePath, and the MD5 file sits next to the remote zip.
        string remoteUrl = ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name;
        string cachePath = Application.temporaryCachePath + "/" + zip_name + ".cache";
        string md5Url = remoteUrl + ".md5";


        //キャッシュ確認
        bool updateFile = false;
        // CheckUpdate reports through its callback whether an update is required. If not, the
        // cached bytes are used, and a failed cache load leaves zipBytes null, so the zip is
        // downloaded anyway.
        yield return StartCoroutine(CacheUtil.CheckUpdate(md5Url, cachePath, (bool updateRequired) => { updateFile = updateRequired; })); // ハッシュ確認
        byte[] zipBytes = null;
        bool isFromWWW = false;

        bool noCaching = false;     // 常にキャッシュしないデータだった

        if (!updateFile)
        {
            byte[] bytesData;
            if (CacheUtil.Load(cachePath, out bytesData)) // キャッシュ読み込み
            {
                zipBytes = bytesData;
            }
            yield return null;
        }
        else
        {
            zipBytes = null;
        }


        while (true)
        {
            //キャッシュしてなければダウンロード
            if (zipBytes == null)
            {

                byte[] wwwBytes = null;
                string wwwError = null;
                yield return WWWUtil.LoadWWW(
                    (error, bytes) =>
                    {
                        wwwError = error;
                        wwwBytes = bytes;
                    }
                    , remoteUrl
                    , new byte[1]
                    , new Dictionary<string, string> { { "Cache-Control", "no-cache" } }
                    , 30f
                );
                // A 404 for the localized zip falls back to multilingual.zip. That data is flagged
                // noCaching, so it is not saved under the localized cache path, which was built
                // before zip_name changed.
                if (wwwError != null || wwwBytes == null)
                {
                    // 404エラーなら、古い言語ファイル。
                    if (wwwError != null)
                    {
                        if (CommonUtil.WwwHasHttpError404(wwwError))
                        {
                            zip_name = "multilingual.zip";
                            wwwError = null;
                            wwwBytes = null;
                            yield return WWWUtil.LoadWWW(
                                (error, bytes) =>
                                {
                                    // こちらから取得したデータはキャッシュ対象外とする
                                    noCaching = true;
                                    wwwError = error;
                                    wwwBytes = bytes;
                                }
                                , ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name
                                , new byte[1]
                                , new Dictionary<string, string> { { "Cache-Control", "no-cache" } }
                                , 30f
                            );
                        }
                    }
                    // Any remaining error shows the retry dialog; continue then restarts from the
                    // localized download, because zipBytes is still null.
                    if (wwwError != null || wwwBytes == null)
                    {
                        yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadMultilingual).ToString(), wwwError, true);
                        continue;
                    }
                }
                zipBytes = wwwBytes;
                isFromWWW = true;
            }

            //zip展開＆ファイル抽出
            using (MemoryStream mStream = new MemoryStream(zipBytes))
            using (ZipFile zip = new ZipFile(mStream))
            {
                // The zip is read from memory and handed to the loader, whose fraction drives
                // multilingual_task_count. Both streams are disposed after the loader finishes.
                // Only a fresh download that is not flagged noCaching is then written to the
                // cache.
                yield return GlobalResourceLoader.LoadMultilingualData(
                    datBundle: null,
                    zip: zip,
                    this,
                    delegate (float prog)
                    {
                        multilingual_task_count = prog * multilingual_task_num;
                        updateProgress();
                    }
                );
            }
            //キャッシュ保存
            if (isFromWWW && !noCaching && CacheUtil.Save(cachePath, zipBytes)) // キャッシュ書き込み
            {

            }
            // The loop repeats only on a download failure and ends after one extraction.
            break;
        } //ネットワーク扱えなかった時用。
    }

    /// <summary>
    /// .datのロード
    /// </summary>
    private IEnumerator LoadSystemData()
    {

        //パス作製
        string zip_name = ServerInfo.currentServerInfo.datFileName;
        // Uses the same cache scheme as the language zip, keyed by the server's dat file name.
        string datFileUrl = ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name;
        string cachePath = Application.temporaryCachePath + "/" + zip_name + ".cache";
        string md5Url = datFileUrl + ".md5";

        //キャッシュ確認
        bool updateFile = false;
        yield return StartCoroutine(CacheUtil.CheckUpdate(md5Url, cachePath, (bool updateRequired) => { updateFile = updateRequired; })); // ハッシュ確認
        
        byte[] zipBytes = null;
        bool isFromWWW = false;
        if (!updateFile)
        {
            byte[] bytesData;
            if (CacheUtil.Load(cachePath, out bytesData)) // キャッシュ読み込み
            {
                zipBytes = bytesData;
            }
            yield return null;
        }
        else
        {
            zipBytes = null;
        }

        while (true)
        {
            //キャッシュしてなければダウンロード
            if (zipBytes == null)
            {
                byte[] wwwBytes = null;
                string wwwError = null;

                // Up to three download attempts run without a dialog, and an error, a null body or
                // an empty body each count as a failure. Only after the third failure does the
                // retry dialog appear.
                int _nretry = 0;
                while (_nretry < 3)
                {
                    yield return WWWUtil.LoadWWW(
                            (error, bytes) =>
                            {
                                wwwError = error;
                                wwwBytes = bytes;
                            }
                            , datFileUrl
                            , new byte[1]
                            , new Dictionary<string, string> { { "Cache-Control", "no-cache" } }
                            , 30f
                        );
                    if (wwwError == null && wwwBytes != null && 0 < wwwBytes.Length)
                    {
                        break;
                    }
                    _nretry++;
                }

                if (wwwError != null || wwwBytes == null || (wwwBytes != null && wwwBytes.Length == 0))
                {
                    yield return ShowOfficialSiteDialog(StringTable.SystemUI12, ((int)InitErrorCode.loadDatZip).ToString(), wwwError, true);
                    continue;
                }
                zipBytes = wwwBytes;
                isFromWWW = true;
            }

            //zip展開＆ファイル抽出
            using (MemoryStream mStream = new MemoryStream(zipBytes))
            using (ZipFile zip = new ZipFile(mStream))
            {
                // The loader's fraction is scaled to the 20 dat units. The cache is written after
                // extraction, and only for downloaded bytes.
                yield return GlobalResourceLoader.LoadSystemData(
                        datBundle: null
                        , zip: zip
                        , delegate (float prog)
                        {
                            sys_dat_task_count = prog * sys_dat_task_num;
                            updateProgress();
                        }
                    );
            }
            //キャッシュ保存
            if (isFromWWW && CacheUtil.Save(cachePath, zipBytes)) // キャッシュ書き込み
            {

            }
            break;
        } //ネットワーク扱えなかった時用。
    }

    public static IEnumerator ServerVersionCheck()
    {
        //バージョンテーブルの定義
        TextAsset textAsset = (TextAsset)Resources.Load("data/ServerSetting");

        XmlDocument pDocument = new XmlDocument();

        try
        {
            pDocument.LoadXml(textAsset.text);

            XmlNode pNodeVersion = pDocument.SelectSingleNode("ServerSetting/Version");

            GameSystem.clientcompatibleServerVersion = pNodeVersion.InnerText;
        }
        catch (Exception)
        {
            GameSystem.clientcompatibleServerVersion = "0.0.0.0";
        }


        //サーババージョンチェック
        GameSystem.serverVersion = null;
        // serverVersion is cleared first, so a failed fetch leaves it null.
        yield return CommonUtil.StartCoroutine(CommonApi.GetServerVersionInfo((version) => { GameSystem.serverVersion = version; }));

        System.Version checkServerVersion = null;
        System.Version embeddedServerVersion = null;
        try
        {
            checkServerVersion = new System.Version(GameSystem.serverVersion);
            embeddedServerVersion = new System.Version(GameSystem.clientcompatibleServerVersion);
        }
        catch (Exception)
        {
            checkServerVersion = new System.Version(GameSystem.clientcompatibleServerVersion);
            embeddedServerVersion = new System.Version(GameSystem.clientcompatibleServerVersion);
        }

        GameSystem.isOldVerServer = checkServerVersion < embeddedServerVersion;

        yield return null;
    }
}
