/*
 * Drives a paid shop screen in Unity. It shows a loading gauge and runs a fixed chain of coroutine
 * steps: maintenance check, authentication, gem balances, revision checks, gacha and product
 * lists, and billing start-up. It then creates the shop window, the detail window and the gacha
 * direction, and wires their UnityEvents to its handlers. Each user action becomes a coroutine
 * that usually raises isBusy, talks to the server through PaidShopUtil or CommonApi, refreshes
 * gemData and the UI, and then lowers isBusy; most handlers ignore clicks while it is set.
 * Revision strings fetched at startup decide whether the XML gacha cache is reused and whether the
 * image cache folder is wiped, and Close writes them back into that cache. A failing startup step,
 * or a failed gem refresh later, ends in an error dialog and Close, which restores the main UI,
 * reports CANCEL to the caller and destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml.Serialization;
using System.Text;

namespace PaidShop
{
/// <summary>
/// Meant to be built through Create, so that the callback and opening page are set before Start
/// runs. All shop state lives in the private properties below. StartTask fills them step by step,
/// and the later coroutines read them.
/// </summary>
public class PaidShopManager : MonoBehaviour
{
    // ウィンドウ
    PaidShopWindow window { get; set; }

    // 詳細ウィンドウ
    PaidShopDetailWindow detailWindow { get; set; }

    // ガチャ演出
    GachaDirection.GachaDirection direction { get; set; }

    // 画像キャッシュマネージャ
    PaidShopImageManager imageManager { get; set; }

    // ローディングウィンドウ
    UGUI.LoadingWindow loadingGauge { get; set; }

    // ビジー
    bool isBusy { get; set; }

    // ページ起動時間
    DateTime shopStartTime { get; set; }

    // WEB上の最新ガチャ情報リビジョン
    string webGachaRevision { get; set; }

    // WEB上の最新画像キャッシュリビジョン
    string imageRevision { get; set; }

    // 画像キャッシュを削除し直すか
    bool imageRefresh { get; set; }

    // サーバーから読み込んだガチャデータ
    ShopData shopData { get; set; }

    // サーバーから読み込んだアイテムデータ
    List<ProductData> productDatas { get; set; }

    // 所持コイン表示用データ
    GemData gemData { get; set; }

    // アバタープレビュー情報
    AvatarPreviewPack previewPack { get; set; }

    // カテゴリID（辞書化）
    CompactDictionary<string, GachaCategory> categoryDict { get; set; }

    // 外からわたされたリザルトコールバック関数
    Action<GameConstants.WindowResult> resultAction { get; set; }

    // 最初に開くカテゴリページ
    PaidShopCategory defaultCategory { get; set; }

    // 最初に選択状態にするガチャID
    int? defaultProductId { get; set; }

    // 無料ガチャ情報
    FreeGachaRemainData freeGachaRemainData { get; set; }

    // 最後に回したガチャの情報
    GachaSpinData lastSpinGacha { get; set; }

    // 初期化終了フラグ
    bool isBuillingInitialized { get; set; }

    //===========================================================================
    private enum InitResult
    {
        /// <summary>
        /// The numeric value of each failure member is shown to the user as [code:N] by
        /// InitFailCloseTask. For example, Fail_GetGem shows [code:5], so inserting or reordering
        /// members changes the codes users see.
        /// </summary>
        Okay,                   // 成功
        Maintenance,            // メンテナンス中
        Fail,                   // エラー終了
        Fail_CreateDirectory,   // 画像キャッシュ用ディレクトリ作成失敗
        Fail_GetMaintenance,    // メンテナンス情報読み込み失敗
        Fail_GetGem,            // GEM情報読み込み失敗
        Fail_GetGachaVersion,   // ガチャ情報リビジョン情報読み込み失敗
        Fail_GetImageVersion,   // 画像キャッシュリビジョン情報取得失敗
        Fail_GetGachaInfo,      // ガチャ情報読み込み失敗
        Fail_GetProductInfo,    // アイテム情報読み込み失敗
        Fail_DeleteCache,       // 期限切れキャッシュの削除に失敗
        Fail_InitBilling,       // 課金処理初期化に失敗
    }


    //===========================================================================
    // 開く
    public static PaidShopManager Create(Action<GameConstants.WindowResult> result = null, PaidShopCategory defaultCategory = PaidShopCategory.Pickup, int? defaultProductId = null)
    {
        // Unity runs Awake inside AddComponent but defers Start to a later frame, so the three
        // values set below are already in place when StartTask reads them.
        GameObject obj = new GameObject("PaidShopManager");
        var manager = obj.AddComponent<PaidShopManager>();
        manager.defaultCategory = defaultCategory;
        manager.defaultProductId = defaultProductId;
        manager.resultAction = result;
        return manager;
    }

    //---------------------------------------------------------------------------
    // 開始時処理
    void Awake()
    {
        // The flag stays raised for the shop's whole lifetime; OnDestroy clears it.
        NetManager.inst.isAcShopReading = true;

        if (NetManager.inst.isLogin)
        {
            // The main UI is hidden only when logged in; Close restores it under the same
            // condition.
            UIManager.MainUIVisible = false;
        }

        // The image manager sits on this same GameObject, so it is destroyed together with the
        // shop. Its loading state reaches the frame area through OnLoadStateChanged.
        imageManager = gameObject.AddComponent<PaidShopImageManager>();
        imageManager.onLoadStateChanged.AddListener(OnLoadStateChanged);
        // This is a placeholder pack. StartTask_GetAuthedInfo replaces it before the detail window
        // and the direction are given a pack.
        previewPack = new AvatarPreviewPack();
    }

    //---------------------------------------------------------------------------
    // 初期化開始
    IEnumerator Start()
    {
        // Declaring Start as IEnumerator makes Unity run it as a coroutine, so the whole startup
        // sequence can span many frames and network waits.
        yield return StartTask();
    }

    //---------------------------------------------------------------------------
    // 破棄時
    void OnDestroy()
    {
        NetManager.inst.isAcShopReading = false;
        // Cleanup mirrors Close, so destroying the object by any route still detaches listeners
        // and removes the child windows. When Close already ran, its nulled references make these
        // checks skip.
        UnregistEvent();

        if (window)
        {
            Destroy(window.gameObject);
            window = null;
        }

        if (direction)
        {
            Destroy(direction.gameObject);
            direction = null;
        }

        if (loadingGauge)
        {
            Destroy(loadingGauge.gameObject);
            loadingGauge = null;
        }

        // Billing is closed here only if the accounting step ran and neither CloseTask nor
        // OnClickKill cleared the flag after starting their own billing shutdown.
        if (isBuillingInitialized)
        {
            BillingUtil.CloseBilling();
        }
    }

    //===========================================================================
    // 開始タスク
    IEnumerator StartTask()
    {
        // ローディング表示
        loadingGauge = UGUI.LoadingWindow.Create();
        loadingGauge.ChangeACShopLoadMode();

        // 初期化ステップ
        List<Func<Action<InitResult>, IEnumerator>> initTasks = new List<Func<Action<InitResult>, IEnumerator>>();
        initTasks.Add(StartTask_CreateDirectory);       // ディレクトリ生成
        initTasks.Add(StartTask_GetWebState);           // WEBの状態取得
        initTasks.Add(StartTask_GetAuthedInfo);         // セッション取得
        initTasks.Add(StartTask_GetGemInfo);            // GEM情報取得
        initTasks.Add(StartTask_GetGachaRevision);      // ガチャ状態取得
        initTasks.Add(StartTask_GetGachaInfo);          // ガチャ取得
        initTasks.Add(StartTask_DeleteImage);           // 古い画像を削除
        initTasks.Add(StartTask_WaitResourceLoad);      // サウンド・ムービーのロード完了待ち
        initTasks.Add(StartTask_Accounting);            // Accounting

        // 処理
        for (int i = 0; i < initTasks.Count; i++)
        {
            // The gauge shows finished steps out of nine. It reads 0 before the first step, 1/9 ≈
            // 0.11 before the second, and 8/9 ≈ 0.89 before accounting; after the loop it reads 1.
            float progress = i / (float)initTasks.Count;
            loadingGauge.SetMainProgress(progress);

            // The default is Fail, so a step that ends without calling its callback counts as a
            // failure.
            InitResult result = InitResult.Fail;
            // Steps run strictly in list order, and the order matters. Revisions must exist before
            // InitGachaInfo compares them with the cache. InitGachaInfo sets the imageRefresh flag
            // that StartTask_DeleteImage reads. The auth step sets shopStartTime, which is used to
            // expire cached entries.
            yield return initTasks[i](res => result = res);
            switch (result)
            {
            case InitResult.Okay:
                break;

            // エラー処理
            default:
                // The failure dialog runs as its own coroutine and StartTask stops here, so no
                // shop window is built. The loading gauge stays until Close destroys it.
                StartCoroutine(InitFailCloseTask(result));
                yield break;
            }
        }

        // 終了
        loadingGauge.SetMainProgress(1f);
        // One frame lets the gauge draw at full progress before it is destroyed.
        yield return null;
        Destroy(loadingGauge.gameObject);

        // ウィンドウ生成
        window = PaidShopWindow.Create();
        window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData.PaidShop_Title));
        window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Close);
        window.frameArea.SetGemEnable(true, AvabelSetting.Instance.GetDataOnPlatform().EnableGachaTicket);
        window.frameArea.SetGem(gemData.gem, gemData.ticket);
        window.frameArea.SetLoadingState(imageManager.isLoading);
        // Reaching this point means every step reported Okay, so gemData, shopData, productDatas
        // and imageManager are all filled.
        window.SetInfo(imageManager, shopData.gachaList, productDatas, freeGachaRemainData);

        // 詳細ウィンドウ生成
        detailWindow = PaidShopDetailWindow.Create(window.detailArea.transform, previewPack);
        // The detail window and the direction read the manager's busy flag live through this
        // delegate, so they see every later change.
        detailWindow.isManagerBusy = () => isBusy;
        detailWindow.gameObject.SetActive(false);

        // ガチャ演出生成
        direction = GachaDirection.GachaDirection.Create(gemData, previewPack, new[] { UGUI.UIExtension.CanvasGroup(window) });
        direction.isManagerBusy = () => isBusy;
        // The resource preload runs in the background and is not awaited.
        StartCoroutine(direction.StartPreloadResource());

        // 終了待ち
        yield return null;

        // イベント登録
        RegistEvent();

        // パラメータに従ったカテゴリページを開く
        window.SwitchPage(defaultCategory, immediate: true);
        // The product id is an optional preselection passed to Create; without it, only the
        // category page opens.
        if (defaultProductId.HasValue)
        {
            window.SelectProduct(defaultProductId.Value);
        }
        yield break;
    }

    //---------------------------------------------------------------------------
    // ディレクトリ生成タスク
    IEnumerator StartTask_CreateDirectory(Action<InitResult> resultAction)
    {
        // The value starts as the failure code, and only a try block that completes turns it into
        // Okay.
        InitResult result = InitResult.Fail_CreateDirectory;
        try
        {
            // This creates the folder that holds the XML gacha cache; Directory.CreateDirectory
            // does nothing when the folder already exists.
            string path = Path.GetDirectoryName(PaidShopUtil.gachaInfoDatasCachePath);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            result = InitResult.Okay;
        }
        catch
        {
            result = InitResult.Fail_CreateDirectory;
        }

        resultAction(result);
        yield break;
    }

    //---------------------------------------------------------------------------
    // WEBの状態取得タスク
    IEnumerator StartTask_GetWebState(Action<InitResult> resultAction)
    {
        string error = null;
        bool isMaintenance = true;
        yield return PaidShopUtil.GetIsACShopMaintenance((isMainte,errorMsg) =>
            {
                // The callback can fire after this component is destroyed, and Unity's bool check
                // skips the writes then. In that case the defaults (no error, maintenance true)
                // make the step report Maintenance.
                if (this)
                {
                    error = errorMsg;
                    isMaintenance = isMainte;
                }
            }, this);

        // A network error takes precedence over the maintenance flag.
        if (error != null)
        {
            resultAction(InitResult.Fail_GetMaintenance);
            yield break;
        }

        if (isMaintenance)
        {
            resultAction(InitResult.Maintenance);
            yield break;
        }

        resultAction(InitResult.Okay);
    }

    //---------------------------------------------------------------------------
    // セッション取得タスク
    IEnumerator StartTask_GetAuthedInfo(Action<InitResult> resultAction)
    {
        // ページの起動時間を仮に端末時刻で設定する
        shopStartTime = DateTime.Now;

        // 認証していない場合は認証を行い、キャラ情報も取得する
        bool needLogin = !NetManager.inst.isAuthLogin;
        // When not yet authenticated, this step authenticates and later fetches the character list
        // itself. Both happen only on this path, and EndAuth closes it.
        if (needLogin)
        {
            yield return NetManager.inst.StartAuth();
        }

        // サーバー時刻でshopStartTimeを最新化する
        {
            // Server time overwrites the device-time fallback, but only if the callback reaches a
            // live component.
            yield return CommonApi.GetServerTimeOnLocale(t =>
                {
                    if (this)
                    {
                        shopStartTime = t;
                    }
                });
        }

        PlayerInfo[] playerInfos = null;
        if (needLogin)
        {
            yield return CommonApi.GetMyCharaDetailList(dst =>
                {
                    if (this)
                    {
                        playerInfos = dst;
                    }
                });
        }
        // playerInfos stays null when the user was already authenticated, so in that case the pack
        // is built without a freshly fetched character list.
        previewPack = ShopPreview.ShopPreviewWindow.CreateAvatarPreviewPack(playerInfos);
        if (needLogin)
        {
            NetManager.inst.EndAuth();
        }

        // This step reports Okay in every case; it does not look at any result of the auth or time
        // calls.
        resultAction(InitResult.Okay);
    }

    //---------------------------------------------------------------------------
    // GEM情報の取得タスク
    IEnumerator StartTask_GetGemInfo(Action<InitResult> resultAction)
    {
        bool result = false;
        // A new GemData must exist before UpdateCoinInfo writes balances into it.
        gemData = new GemData();
        // Only the success flag is taken from the callback; the balances themselves land in
        // gemData.
        yield return UpdateCoinInfo((int gem, int ticket, bool res) => result = res);

        if (result)
        {
            resultAction(InitResult.Okay);
        }
        else
        {
            resultAction(InitResult.Fail_GetGem);
        }
    }

    //---------------------------------------------------------------------------
    // ガチャリビジョン取得タスク
    IEnumerator StartTask_GetGachaRevision(Action<InitResult> resultAction)
    {
        bool isSuccess = false;
        // The revision is stored even when the call fails, but a failure stops the chain at this
        // step.
        yield return PaidShopUtil.GetShopRevision((string rev, bool success) =>
                {
                    webGachaRevision = rev;
                    isSuccess = success;
                });

        if (!isSuccess)
        {
            resultAction(InitResult.Fail_GetGachaVersion);
            yield break;
        }

        isSuccess = false;
        // The image revision is requested only after the data revision succeeded. Both values feed
        // the cache decision in InitGachaInfo and are saved by Close.
        yield return PaidShopUtil.GetShopImageRevision((string rev, bool success) =>
                {
                    imageRevision = rev;
                    isSuccess = success;
                });
        if (!isSuccess)
        {
            resultAction(InitResult.Fail_GetImageVersion);
            yield break;
        }
        resultAction(InitResult.Okay);
    }

    //---------------------------------------------------------------------------
    // ガチャ情報取得タスク
    IEnumerator StartTask_GetGachaInfo(Action<InitResult> resultAction)
    {
        bool result = false;

        // InitGachaInfo fills shopData and freeGachaRemainData; the product list is requested only
        // if that succeeded.
        yield return InitGachaInfo((bool arg1) => result = arg1);
        if (!result)
        {
            resultAction(InitResult.Fail_GetGachaInfo);
            yield break;
        }

        yield return InitItemInfo((bool arg1) => result = arg1);
        if (!result)
        {
            resultAction(InitResult.Fail_GetProductInfo);
            yield break;
        }

        resultAction(InitResult.Okay);
    }

    //---------------------------------------------------------------------------
    // 画像削除タスク
    IEnumerator StartTask_DeleteImage(Action<InitResult> resultAction)
    {
        // InitGachaInfo set imageRefresh when the cached image revision differed from the
        // server's; otherwise the image cache is kept as is.
        if (!imageRefresh)
        {
            resultAction(InitResult.Okay);
            yield break;
        }

        if (Directory.Exists(PaidShopUtil.imageCacheRootPath))
        {
            try
            {
                // The recursive delete removes the whole image cache folder and everything under
                // it.
                Directory.Delete(PaidShopUtil.imageCacheRootPath, true);
            }
            catch (System.Exception e) {
                // 削除に失敗してもエラーにすると起動できなくなるので、エラーにはしない
                // エラーログは吐いておく
                Debug.LogError("[PaidShop]画像ディレクトリ削除失敗\n" + e);
            }
        }

        resultAction(InitResult.Okay);
    }

    //---------------------------------------------------------------------------
    // 課金タスク
    IEnumerator StartTask_Accounting(Action<InitResult> resultAction)
    {
        // 初期化
        bool isSuccess = false;
        // The flag is set right after initialization whether or not it succeeded, so OnDestroy
        // calls CloseBilling even after a failed init.
        yield return BillingUtil.InitBilling(isSuc => isSuccess = isSuc, GameSystem.inst);
        isBuillingInitialized = true;

        // 初期化に成功
        if (isSuccess)
        {
            // 未消費レシート処理
            if (BillingUtil.ExistUnpaidReceipt())
            {
                // レシートの消費
                yield return PaidShopUtil.ConsumeReceiptTask();

                // レシートを消費したのでGEM数を更新
                // 更新に失敗した場合はエラーにして終了
                bool getCoinOk = false;
                // Consuming receipts can change balances, so gems are fetched again; if that
                // refetch fails, startup aborts with Fail_GetGem.
                yield return UpdateCoinInfo((gem, ticket, okay) => getCoinOk = okay);
                if (!getCoinOk)
                {
                    resultAction(InitResult.Fail_GetGem);
                    yield break;
                }
            }

            // 成功
            resultAction(InitResult.Okay);
        }
        // 初期化に失敗
        else
        {
            resultAction(InitResult.Fail_InitBilling);
        }
    }

    //---------------------------------------------------------------------------
    // リソース準備終了確認処理
    IEnumerator StartTask_WaitResourceLoad(Action<InitResult> resultAction)
    {
        // This polls every frame until the system-motion bundle reports done, and it has no time
        // limit.
        yield return new WaitWhile(() => {
            return !SceneManager.dlAssetBundle.IsDoneLoadSysmotion;
        });
        resultAction(InitResult.Okay);
    }

    //===========================================================================
    // イベント登録処理
    void RegistEvent()
    {
        // OnClickKill and OnClickAddGem are each wired to two event sources, and UnregistEvent
        // must remove exactly the same set.
        if (window)
        {
            window.frameArea.onClickAddGem.AddListener(OnClickAddGem);
            window.frameArea.onClickClose.AddListener(OnClickClose);
            window.categoryArea.onClickHelp.AddListener(OnClickHelp);

            window.onSelect.AddListener(OnClickIconSelect);
        }

        if (detailWindow)
        {
            detailWindow.onClickGacha.AddListener(OnClickSpinGacha);
            detailWindow.onClickProduct.AddListener(OnClickPurchseProduct);
            detailWindow.onClickKill.AddListener(OnClickKill);
            detailWindow.onClickNext.AddListener(OnClickNext);
            detailWindow.onClickPrev.AddListener(OnClickPrev);
        }

        if (direction)
        {
            direction.onClickOneMore.AddListener(OnClickDirectionOneMore);
            direction.onClickClose.AddListener(OnClickDirectionClose);
            direction.onClickKill.AddListener(OnClickKill);
            direction.onClickAddGem.AddListener(OnClickAddGem);
        }
    }

    //---------------------------------------------------------------------------
    // イベント解除処理
    void UnregistEvent()
    {
        // Close and OnDestroy both call this. The checks let it run when startup failed before the
        // windows existed, and removing a listener that is already gone leaves a UnityEvent
        // unchanged.
        if (window)
        {
            window.frameArea.onClickAddGem.RemoveListener(OnClickAddGem);
            window.frameArea.onClickClose.RemoveListener(OnClickClose);
            window.categoryArea.onClickHelp.RemoveListener(OnClickHelp);

            window.onSelect.RemoveListener(OnClickIconSelect);
        }

        if (detailWindow)
        {
            detailWindow.onClickGacha.RemoveListener(OnClickSpinGacha);
            detailWindow.onClickProduct.RemoveListener(OnClickPurchseProduct);
            detailWindow.onClickKill.RemoveListener(OnClickKill);
            detailWindow.onClickNext.RemoveListener(OnClickNext);
            detailWindow.onClickPrev.RemoveListener(OnClickPrev);
        }

        if (direction)
        {
            direction.onClickOneMore.RemoveListener(OnClickDirectionOneMore);
            direction.onClickClose.RemoveListener(OnClickDirectionClose);
            direction.onClickKill.RemoveListener(OnClickKill);
            direction.onClickAddGem.RemoveListener(OnClickAddGem);
        }
    }

    void OnClickIconSelect(IconType type, GachaDetailInfo gachaInfo, ProductData productInfo)
    {
        // The click is ignored while a manager task runs, or while a detail view has made the main
        // window non-interactive.
        if (isBusy) return;
        if (!window.interactable) return;

        switch (type)
        {
            // Gacha and free gacha share one detail flow. WebView, Cource and Direct open web
            // pages instead of the detail window and keep isBusy raised until those pages close.
            case IconType.Gacha: StartCoroutine(GachaSelectTask(type, gachaInfo)); break;
            case IconType.FreeGacha: StartCoroutine(GachaSelectTask(type, gachaInfo)); break;
            case IconType.Item: StartCoroutine(ProductSelectTask(type, productInfo)); break;
            case IconType.WebView: StartCoroutine(WebViewSelectTask(type, gachaInfo)); break;
            case IconType.Cource: StartCoroutine(CourceSelectTask(type, productInfo)); break;
            case IconType.Direct: StartCoroutine(DirectPurchaseSelectTask(type, productInfo)); break;
        }
    }

    // GEM追加ページを開く
    void OnClickAddGem()
    {
        if (isBusy) return;
        StartCoroutine(AddGemTask());
    }

    // 閉じる
    void OnClickClose()
    {
        // The close button does nothing during a gacha direction. When the detail window is open
        // and idle, the button acts as Back and closes only the detail window.
        if (isBusy || direction.isDirectioning) return;

        // 詳細ウィンドウ閉じる
        if (!detailWindow.isBusy && detailWindow.gameObject.activeSelf)
        {
            StartCoroutine(CloseDetailTask());
            return;
        }

        // ウィンドウ閉じる
        if (!window.interactable) return;
        // The shop itself closes only when the main window is interactive, and CloseTask asks for
        // confirmation first.
        StartCoroutine(CloseTask());
    }

    // 強制終了
    void OnClickKill()
    {
        // Kill bypasses both isBusy and confirmation. Billing shutdown runs through CommonUtilBase
        // instead of this component because Close destroys this GameObject at once, which would
        // stop a coroutine started on it. Clearing the flag keeps OnDestroy from closing billing a
        // second time.
        CommonUtilBase.StartCoroutine(CloseBillingTask());
        isBuillingInitialized = false;
        Close();
    }

    // ヘルプページを開く
    void OnClickHelp()
    {
        if (isBusy) return;
        if (!window.interactable) return;
        StartCoroutine(HelpTask());
    }

    // ガチャを回す
    void OnClickSpinGacha(GachaSpinData data)
    {
        // A busy detail window also blocks spins, so clicks during its transitions are dropped.
        if (isBusy || detailWindow.isBusy) return;
        StartCoroutine(SpinGachaTask(data));
    }

    // 商品を買う
    void OnClickPurchseProduct(ProductData data, int num)
    {
        if (isBusy || detailWindow.isBusy) return;
        StartCoroutine(BuyItemTask(data, num));
    }

    // 演出でもう一回（コンティニュー）
    void OnClickDirectionOneMore()
    {
        if (isBusy) return;
        // lastSpinGacha is set by a successful spin and cleared when the direction closes, so "one
        // more" repeats that same set as a continue.
        if (lastSpinGacha != null)
        {
            StartCoroutine(SpinGachaTask(lastSpinGacha, isContinue: true));
        }
    }

    // 演出で閉じる
    void OnClickDirectionClose()
    {
        if (isBusy) return;
        lastSpinGacha = null;
        StartCoroutine(direction.EndDirectionTask());
    }

    void OnLoadStateChanged(bool isLoading)
    {
        if (window)
        {
            // The image manager can report before the window exists; the check drops those early
            // updates.
            window.frameArea.SetLoadingState(isLoading);
        }
    }

    void OnClickNext()
    {
        // While anything is busy the step is not queued; the detail window only refreshes its
        // bounds.
        if (isBusy || detailWindow.isBusy)
        {
            detailWindow.UpdateBounds();
            return;
        }
        // The window supplies the neighbouring product id; ReselectTask handles a missing id.
        StartCoroutine(ReselectTask(window.GetNextProduct()));
    }
    void OnClickPrev()
    {
        if (isBusy || detailWindow.isBusy)
        {
            detailWindow.UpdateBounds();
            return;
        }
        StartCoroutine(ReselectTask(window.GetPrevProduct()));
    }

    // ガチャ詳細情報を開く
    IEnumerator GachaSelectTask(IconType type, GachaDetailInfo info)
    {
        // The main window stays non-interactive while a detail is shown; CloseDetailTask or
        // ReselectTask turns it back on.
        window.interactable = false;
        window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData.PaidShop_DetailTitle));
        window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Back);
        bool gemOk = true;
        // The ticket balance is shown only if the platform enables tickets and at least one set of
        // this gacha accepts them.
        bool ticketOk = AvabelSetting.Instance.GetDataOnPlatform().EnableGachaTicket;
        if (ticketOk)
        {
            ticketOk = Array.Find(info.gacha_set, (GachaSet set) => set.is_ticket_available) != null;
        }
        window.frameArea.SetGemEnable(gemOk, ticketOk);

        // 情報の再取得（箱ガチャと価格変動ガチャのみ）
        if (info.box_flg || info.switch_prices)
        {
            // Only box gachas and price-switching gachas are refetched before display, under a
            // connect dialog. Box gachas get fresh stock and claimed prizes. Price-switching
            // gachas get new sets, and the list's prices are refreshed.
            CommonUtilBase.CreateConnectDialog();
            if (info.box_flg)
            {
                yield return BoxGachaInfoUpdate(null, info);
            }
            if (info.switch_prices)
            {
                yield return GachaSetUpdate(null, info);
                window.UpdatePrice();
            }
            CommonUtilBase.DeleteConnectDialog();
        }

        // 詳細ガチャ情報ウィンドウ表示
        StartCoroutine(detailWindow.OpenTask());
        // The open animation is started, not awaited, so the info is filled in while it plays.
        // After one frame the layout is recomputed with the new content.
        detailWindow.SetGachaInfo(imageManager, info);
        yield return null;
        detailWindow.UpdateLayout();
        yield break;
    }

    // アイテム詳細情報を開く
    IEnumerator ProductSelectTask(IconType type, ProductData info)
    {
        window.interactable = false;
        window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData.PaidShop_DetailTitle));
        window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Back);
        // Products hide the ticket balance.
        window.frameArea.SetGemEnable(true, ticketEnable: false);

        // 詳細ガチャ情報ウィンドウ表示
        StartCoroutine(detailWindow.OpenTask());
        detailWindow.SetProductInfo(imageManager, info);
        yield return null;
        detailWindow.UpdateLayout();
        yield break;
    }

    IEnumerator WebViewSelectTask(IconType type, GachaDetailInfo info)
    {
        isBusy = true;
        // The page address is the first line of explain1; with a two-line value, only the text
        // before the newline is used.
        string uri = info.explain1.Split('\n')[0];

        // WEBビュー起動
        var webViewShopWindow = PaidShopWebViewWindow.LoginWebShop(uri, UGUI.CanvasManager.Layer.Dialog);
        // Unity treats a destroyed window object as false, so this loop waits frame by frame until
        // the user closes the web page.
        while(webViewShopWindow)
        {
            yield return null;
        }

        // 所持コイン更新
        bool getCoinOk = false;
        CommonUtilBase.CreateConnectDialog();
        // Balances are fetched again because purchases on the web page can change them. On failure
        // the shop closes, and isBusy stays set until then.
        yield return UpdateCoinInfo((gem, ticket, okay) => getCoinOk = okay);
        CommonUtilBase.DeleteConnectDialog();
        if (!getCoinOk)
        {
            StartCoroutine(InitFailCloseTask(InitResult.Fail_GetGem));
            yield break;
        }

        isBusy = false;
    }

    // コース管理へ
    IEnumerator CourceSelectTask(IconType type, ProductData info)
    {
        isBusy = true;

        // WEBビュー起動
        var webViewShopWindow = PaidShopWebViewWindow.LoginWebShop("/payment/course/", UGUI.CanvasManager.Layer.Dialog);
        while(webViewShopWindow)
        {
            yield return null;
        }

        // コース情報取得
        CommonUtilBase.CreateConnectDialog();
        bool isCourseChanged = false;
        // Course info is refreshed only outside the editor. The server is notified only when the
        // course changed and the user is logged in.
        if (!Application.isEditor)
        {
            yield return CommonUtilBase.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo(obj => isCourseChanged = obj, GameSystem.inst));

            // サーバーに更新通知
            if (isCourseChanged && NetManager.inst.isLogin)
            {
                // The notification's result is ignored.
                yield return CommonApi.ShopCourseAffectStart(obj => { });
            }
        }
        CommonUtilBase.DeleteConnectDialog();

        isBusy = false;
        yield break;
    }

    // クレジットカードでの購入
    IEnumerator DirectPurchaseSelectTask(IconType type, ProductData info)
    {
        isBusy = true;

        // WEBビュー起動
        var webViewShopWindow = PaidShopWebViewWindow.LoginWebShop("/payment/direct/", UGUI.CanvasManager.Layer.Dialog);
        while(webViewShopWindow)
        {
            yield return null;
        }

        // コース情報取得
        CommonUtilBase.CreateConnectDialog();
        bool isCourseChanged = false;
        if (!Application.isEditor)
        {
            yield return CommonUtilBase.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo(obj => isCourseChanged = obj, GameSystem.inst));

            // サーバーに更新通知
            if (isCourseChanged && NetManager.inst.isLogin)
            {
                yield return CommonApi.ShopCourseAffectStart(obj => { });
            }
        }

        // 所持コイン更新
        bool getCoinOk = false;
        // Direct purchases also refetch balances. The connect dialog opened for course info stays
        // up across both requests and is removed before the result is checked.
        yield return UpdateCoinInfo((gem, ticket, okay) => getCoinOk = okay);
        CommonUtilBase.DeleteConnectDialog();
        if (!getCoinOk)
        {
            StartCoroutine(InitFailCloseTask(InitResult.Fail_GetGem));
            yield break;
        }

        isBusy = false;
        yield break;
    }

    // 詳細ガチャ情報を閉じる（ウィンドウ表示側の処理）
    IEnumerator CloseDetailTask()
    {
        // This restores the top-level title, the Close button and the ticket visibility that the
        // select tasks changed.
        window.frameArea.SetTitle(StringTable.GetStringTable(StringTable.TableData.PaidShop_Title));
        window.frameArea.SetBackButton(PaidShopFrameArea.ButtonType.Close);
        window.frameArea.SetGemEnable(true, AvabelSetting.Instance.GetDataOnPlatform().EnableGachaTicket);

        yield return detailWindow.CloseTask();
        // Info is released only after the close animation has finished.
        detailWindow.ReleaseInfo(imageManager);
        window.interactable = true;
    }

    // 詳細表示を閉じて、アイコンを再選択する
    IEnumerator ReselectTask(int? productId)
    {
        if (!productId.HasValue)
        {
            detailWindow.UpdateBounds();
            yield break;
        }

        var icon = window.GetProductIcon(productId.Value);
        // For icons that use the detail view, the detail stays open and only its info is released
        // before the new one loads. Web-page icons close the detail first. Either way the main
        // window becomes interactive, so the click below passes OnClickIconSelect's interactable
        // check.
        if (icon && (icon.type != IconType.Cource && icon.type != IconType.WebView && icon.type != IconType.Direct))
        {
            detailWindow.ReleaseInfo(imageManager);
            window.interactable = true;
        }
        else
        {
            yield return CloseDetailTask();
        }
        // Reselection is done by firing the icon's own onClick event with the icon itself.
        icon.onClick.Invoke(icon);
        yield break;
    }

    // ガチャスピンの実行処理
    IEnumerator SpinGachaTask(GachaSpinData spinData, bool isContinue = false)
    {
        isBusy = true;

        // 当りアバター表示用画像を読み込んでいなければ読み込む
        if (spinData.info.gacha_prize == null || spinData.info.gacha_prize.Length < spinData.info.gacha_prize_count)
        {
            // Prize data is fetched when the array is missing or shorter than gacha_prize_count.
            // For example, 3 loaded entries against a count of 10 triggers a detailed fetch.
            CommonUtilBase.CreateConnectDialog();
            yield return PaidShopUtil.GetGachaPrizeList((list, res) =>
            {
                spinData.info.gacha_prize = list;
            }, spinData.info.gacha_id, 0, isDetail: true, monoBehaviour: this);
            CommonUtilBase.DeleteConnectDialog();
        }

        // 実行確認
        string code = string.Empty;
        string spinTypeText = string.Empty;
        // Free spins skip the balance check and the confirmation. Ticket spins compare the ticket
        // count with set.price. Any other spin type falls to default, which checks gems for the
        // set's expense type.
        switch (spinData.type)
        {
            case SpinType.Free:
                code = "gacha_daily_free";
                break;

            default:
                // GEM不足確認
                AfterBuyGemResult remainGem = PaidShopUtil.GetAfterBuyGem(spinData.set.coin_expense_type, spinData.set.price, gemData);
                // On a gem shortage, isBusy is released before the gem dialog starts, because that
                // dialog raises the flag itself.
                if (!remainGem.isEnough)
                {
                    isBusy = false;
                    StartCoroutine(AddGemTaskWithConfirmDialog(spinData.set.coin_expense_type, remainGem));
                    yield break;
                }

                code = "gacha_purchase";
                spinTypeText = StringTable.GetStringTable(StringTable.TableData.Gacha_Purchase);
                break;

            case SpinType.Ticket:
                // With 2 tickets and a price of 3, the shortage dialog appears and the task stops
                // without contacting the server.
                if (gemData.ticket < spinData.set.price)
                {
                    var dialog = UGUI.OkDialog.Create(null, StringTable.GetStringTable(StringTable.TableData.Gacha_ErrorTitle), StringTable.GetStringTable(StringTable.TableData.Gacha_TicketShortage), UGUI.DialogBase.BackgroundType.Tint);
                    yield return new WaitWhile(() => dialog);
                    isBusy = false;
                    yield break;
                }

                code = "gacha_point_use";
                spinTypeText = StringTable.GetStringTable(StringTable.TableData.Gacha_TicketUse);
                break;
        }

        // コスト確認
        if (spinData.type != SpinType.Free)
        {
            // The confirmation text is built as: the gacha name, a cost line from price and stack,
            // a blank line, the total, paid and free gems, then the expense-type note.
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(spinData.info.name);
            builder.AppendLineFormat(StringTable.GetStringTable(StringTable.TableData.Gacha_ConfirmFormat)
                , StringTable.GetStringTable(StringTable.TableData.Gacha_GemUse)   // ジェム使用
                , spinData.set.price
                , spinTypeText  // ガチャ
                , spinData.set.stack
                , StringTable.GetStringTable(StringTable.TableData.Common_Times)   // 回
            );
            builder.AppendLine();
            builder.AppendLineFormat(StringTable.GetStringTable(StringTable.TableData.Gacha_OwnedGemFormat)
                , gemData.gem, gemData.paidGem, gemData.freeGem);
            builder.AppendLine(PaidShopUtil.GetCoinExpenseTypeText(spinData.set.coin_expense_type_id));

            bool result = false;
            var dialog = UGUI.YesNoDialog.Create(
                res => result = res,
                StringTable.GetStringTable(StringTable.TableData.Gacha_ConfirmTitle),
                builder.ToString(),
                UGUI.DialogBase.BackgroundType.Tint
                );
            // WaitWhile on the dialog waits until Unity destroys it; the dialog's callback has set
            // result by then.
            yield return new WaitWhile(() => dialog);
            if (!result)
            {
                isBusy = false;
                yield break;
            }
        }

        // 実行
        CommonUtilBase.CreateConnectDialog();
        // The sound plays before the purchase request. The connect dialog stays up until the
        // outcome below has been handled.
        UISoundManager.PlaySound(UISoundManager.SoundType.Gacha);
        GachaPurchaseInfo resultInfo = null;
        yield return PaidShopUtil.PurchaseExec(
                res => resultInfo = res,
                spinData.info.gacha_id,
                spinData.set,
                code,
                this);

        // 割引再取得
        if (spinData.info.switch_prices)
        {
            // Price-switching gachas are refetched after every attempt, successful or not, and
            // both price displays refresh.
            yield return GachaSetUpdate(null, spinData.info);
            window.UpdatePrice();
            detailWindow.UpdatePrice();
        }

        // リザルト
        string failReasonText = string.Empty;
        // The outcome code returned here decides which of the branches below runs.
        GachaPurchaseInfo.PurchaseResult p_res = resultInfo.GetPurchaseResult();
        bool isMoveAddGemPage = false;
        switch (p_res)
        {
            // 購入成功
            case GachaPurchaseInfo.PurchaseResult.PurchaseOk:
                {
                    // 所持コイン更新
                    {
                        bool getCoinOk = false;
                        // A successful spin always refetches balances; if that fails, the shop
                        // closes.
                        yield return UpdateCoinInfo((gem, ticket, okay) => getCoinOk = okay);
                        if (!getCoinOk)
                        {
                            CommonUtilBase.DeleteConnectDialog();
                            StartCoroutine(InitFailCloseTask(InitResult.Fail_GetGem));
                            yield break;
                        }
                    }

                    bool continueOk = true;
                    // 箱ガチャの場合、数量更新
                    if (spinData.info.box_flg)
                    {
                        int closeCount = 0;
                        yield return BoxGachaInfoUpdate(count => closeCount = count, spinData.info);
                        // A continue needs enough unclaimed prizes for another set. With 10
                        // prizes, 7 claimed and a stack of 3, the check gives 3 >= 3, so a
                        // continue is allowed; with a stack of 5 it is not.
                        continueOk = spinData.info.gacha_prize_count - closeCount >= spinData.set.stack;
                    }

                    if (spinData.type == SpinType.Free)
                    {
                        // The free spin's set is the last entry of gacha_set. Its availability
                        // follows the remaining count after the decrement.
                        freeGachaRemainData.remainCount--;
                        spinData.info.gacha_set[spinData.info.gacha_set.Length - 1].is_purchase_available = freeGachaRemainData.isRemaining;
                        detailWindow.UpdatePrice();
                        // Free spins and price-switching spins never offer "one more".
                        continueOk = false;
                    }
                    else if (spinData.info.switch_prices)
                    {
                        continueOk = false;
                    }

                    lastSpinGacha = spinData;
                    detailWindow.UpdateTag();

                    GachaDirection.GachaDirection.DispData d_res = default(GachaDirection.GachaDirection.DispData);
                    d_res.continueOk = continueOk;
                    d_res.gemOk = true;
                    // Gem and ticket display in the direction follows the same rule used when the
                    // detail opened.
                    d_res.ticketOk = AvabelSetting.Instance.GetDataOnPlatform().EnableGachaTicket;
                    if (d_res.ticketOk)
                    {
                        d_res.ticketOk = Array.Find(spinData.info.gacha_set, (GachaSet set) => set.is_ticket_available) != null;
                    }
                    // レアが入っていなければムービー表示をスキップする
                    d_res.skipMovie = (spinData.info.gacha_prize_count <= 1) || !spinData.info.isRareExist;

                    // skipMovie above is true when the gacha has at most one prize or no rare
                    // prize. A continue first waits for the previous direction to settle, while a
                    // first spin starts directly.
                    if (isContinue) {
                        // ループ時はディレイを入れる（先のガシャ玉リリースが表演出開始の行為が被るため）
                        yield return direction.SleepDirectionTask();
                        direction.StartContinueDirection(resultInfo, d_res);
                    } else {
                        direction.StartDirection(resultInfo, d_res);
                    }
                }
                break;

            // 購入失敗
            case GachaPurchaseInfo.PurchaseResult.PointShortage:    // コイン（ジェム）不足
                // No message is shown for a gem shortage; once isBusy drops, the gem dialog opens
                // instead.
                isMoveAddGemPage = true;
                break;

            case GachaPurchaseInfo.PurchaseResult.FreeGachaNot:     // 無料ガチャが引けません
                failReasonText = StringTable.GetStringTable(StringTable.TableData.Gacha_FreeGachaNot);
                break;

            case GachaPurchaseInfo.PurchaseResult.PurchaseLimitOver:// 購入制限エラー
                failReasonText = StringTable.GetStringTable(StringTable.TableData.Gacha_PurchaseLimitOver);
                break;

            case GachaPurchaseInfo.PurchaseResult.IpAddressBlocked: // IPアドレスブロック
                failReasonText = StringTable.GetStringTable(StringTable.TableData.Gacha_IpAddressBlocked);
                break;

            case GachaPurchaseInfo.PurchaseResult.SaleNot:          // 販売対象になっていない
            case GachaPurchaseInfo.PurchaseResult.GachaTicketNot:   // チケットを持っていない
            case GachaPurchaseInfo.PurchaseResult.GachaTicketShortage:  // チケットが不足している
            case GachaPurchaseInfo.PurchaseResult.FreeGachaNonExecutable:   // 無料ガチャが引けない
            case GachaPurchaseInfo.PurchaseResult.GetProductImpossible:     // 戦利品のアイテムが取得できない
            default:
                failReasonText = StringTable.GetStringTable(StringTable.TableData.Gacha_PurchaseFailed);
                break;
        }

        // 無料ガチャ失敗時は無料ガチャ数を更新（不正操作の防止）
        if (spinData.type == SpinType.Free && failReasonText != string.Empty)
        {
            // After a failed free spin, the server's remaining count replaces the local one, and
            // the free set's availability and the detail price follow it.
            yield return GachaSetUpdate(null, spinData.info);
            freeGachaRemainData.remainCount = spinData.info.free_remaining;
            spinData.info.gacha_set[spinData.info.gacha_set.Length - 1].is_purchase_available = freeGachaRemainData.isRemaining;
            detailWindow.UpdatePrice();
        }
        CommonUtilBase.DeleteConnectDialog();

        // The error dialog appears only after the connect dialog has been removed.
        if (failReasonText != string.Empty)
        {
            var dialog = UGUI.OkDialog.Create(null, StringTable.GetStringTable(StringTable.TableData.Gacha_ErrorTitle), failReasonText, UGUI.DialogBase.BackgroundType.Tint);
            yield return new WaitWhile(() => dialog);
        }
        isBusy = false;

        // ジェム不足の場合はダイアログ呼び出し
        if (isMoveAddGemPage)
        {
            // Passing null makes the gem dialog show 0 as the missing amount, because no local
            // shortfall was computed.
            StartCoroutine(AddGemTaskWithConfirmDialog(spinData.set.coin_expense_type, null));
        }
        yield break;
    }

    // アイテム購入の実行処理
    IEnumerator BuyItemTask(ProductData data, int num)
    {
        // コスト確認
        AfterBuyGemResult gemResult = PaidShopUtil.GetAfterBuyGem(data.coin_expense_type, data.price * num, gemData);
        // The shortage check uses the total cost: price 100 and num 3 checks 300. It runs before
        // isBusy is raised because the gem dialog manages the flag itself.
        if (!gemResult.isEnough)
        {
            StartCoroutine(AddGemTaskWithConfirmDialog(data.coin_expense_type, gemResult));
            yield break;
        }
        isBusy = true;

        // アイテム情報取得
        ItemElement ele = GlobalResources.instance.itemData.find(data.game_id);
        string itemName = null;
        // Packs, and items not found in the local item table, use the product's own name; all
        // other items use jpName from the table.
        if (ele == null || data.product_type == "pack")
        {
            itemName = data.name;
        }
        else
        {
            itemName = ele.jpName;
        }

        // 購入意志確認
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(itemName);
        builder.AppendLineFormat(StringTable.GetStringTable(StringTable.TableData.Gacha_ConfirmFormat)
            , StringTable.GetStringTable(StringTable.TableData.Common_Cost)   // 費用
            , data.price * num
            , StringTable.GetStringTable(StringTable.TableData.Gacha_Purchase)   // 購入
            , num
            , StringTable.GetStringTable(StringTable.TableData.Common_Pieces)    // 個
        );
        builder.AppendLine();
        builder.AppendLineFormat(StringTable.GetStringTable(StringTable.TableData.Gacha_OwnedGemFormat)
            , gemData.gem, gemData.paidGem, gemData.freeGem);
        builder.AppendLine(PaidShopUtil.GetCoinExpenseTypeText(data.coin_expense_type_id));

        bool result = false;
        var dialog = UGUI.YesNoDialog.Create(
            _result => result = _result,
            StringTable.GetStringTable(StringTable.TableData.Gacha_ConfirmTitle),
            builder.ToString(),
            UGUI.DialogBase.BackgroundType.Tint
            );
        yield return new WaitWhile(() => dialog);
        if (!result)
        {
            isBusy = false;
            yield break;
        }

        // 実行
        ProductPurchaseInfo code = null;
        // The purchase request runs without a connect dialog; code holds the server's answer.
        yield return PaidShopUtil.PurchaseExec(dst => code = dst, data, num, this);

        // 応答処理
        string text = string.Empty;
        bool isMoveAddGemPage = false;
        switch (code.GetPurchaseResult())
        {
            case ProductPurchaseInfo.PurchaseResult.PurchaseOk:
                UISoundManager.PlaySound(UISoundManager.SoundType.Buy);
                {
                    var okDialog = UGUI.OkDialogWithItem.Create(null, StringTable.GetStringTable(StringTable.TableData.Item_PurchaseTitle), StringTable.GetStringTable(StringTable.TableData.Item_PurchaseComplete), UGUI.DialogBase.BackgroundType.Tint);
                    string spriteName = null;
                    // The icon path comes from the item table and stays null for items not found
                    // there.
                    if (ele != null)
                    {
                        spriteName = ele.iconPath;
                    }
                    okDialog.SetItem(spriteName, itemName, num);
                    yield return new WaitWhile(() => okDialog);
                }
                break;

            case ProductPurchaseInfo.PurchaseResult.SaleNot:
                text = StringTable.GetStringTable(StringTable.TableData.Item_SaleNot);
                break;

            case ProductPurchaseInfo.PurchaseResult.PurchaseLimitOver:
                text = StringTable.GetStringTable(StringTable.TableData.Item_PurchaseLimitOver);
                break;

            case ProductPurchaseInfo.PurchaseResult.PointShortage:
                text = StringTable.GetStringTable(StringTable.TableData.Item_PointShortage);
                isMoveAddGemPage = true;
                break;

            default:
                text = StringTable.GetStringTable(StringTable.TableData.Item_PurchaseFailed);
                break;
        }

        // Each non-success outcome sets text and shows one error dialog.
        if (!string.IsNullOrEmpty(text))
        {
            var okDialog = UGUI.OkDialog.Create(null, StringTable.GetStringTable(StringTable.TableData.Item_PurchaseTitle), text, UGUI.DialogBase.BackgroundType.Tint);
            yield return new WaitWhile(() => okDialog);
        }

        // ジェム数を再取得する
        bool getCoinOk = false;
        CommonUtilBase.CreateConnectDialog();
        // Balances are fetched again after every confirmed attempt, successful or not. After a
        // PointShortage, the gem dialog opens only once that refresh succeeds.
        yield return UpdateCoinInfo((gem, ticket, okay) => getCoinOk = okay);
        CommonUtilBase.DeleteConnectDialog();
        if (!getCoinOk)
        {
            StartCoroutine(InitFailCloseTask(InitResult.Fail_GetGem));
            yield break;
        }

        isBusy = false;
        if (isMoveAddGemPage)
        {
            StartCoroutine(AddGemTaskWithConfirmDialog(data.coin_expense_type, null));
        }
        yield break;
    }

    // ヘルプページを開く処理
    IEnumerator HelpTask()
    {
        isBusy = true;
        // The help page address depends on the category tab currently open.
        PaidShopWebViewWindow webview = PaidShopWebViewWindow.LoginWebShop(PaidShopUtil.GetHelpUrl(window.currentCategory), UGUI.CanvasManager.Layer.Dialog);
        yield return new WaitWhile(() => webview);
        isBusy = false;
        yield break;
    }

    // ウィンドウを閉じる
    IEnumerator CloseTask()
    {
        isBusy = true;

        // 本当にいいですか？
        bool result = false;
        var dialog = UGUI.YesNoDialog.Create(
                res => result = res,
                StringTable.GetStringTable(StringTable.TableData.PaidShop_CloseTitle),
                StringTable.GetStringTable(StringTable.TableData.PaidShop_CloseConfirm),
                UGUI.DialogBase.BackgroundType.Tint
                );
        yield return new WaitWhile(() => dialog);

        // On yes, billing shutdown is awaited before Close destroys this object, and the flag is
        // cleared so OnDestroy does not close billing again. On no, only isBusy is released.
        if (result)
        {
            CommonUtilBase.CreateConnectDialog();
            yield return CommonUtilBase.StartCoroutine(CloseBillingTask());
            isBuillingInitialized = false;
            CommonUtilBase.DeleteConnectDialog();

            Close();
            yield break;
        }

        isBusy = false;
        yield break;
    }

    // 初期化失敗時の強制閉じ。理由を表示して、OKクリックまで待つ。
    IEnumerator InitFailCloseTask(InitResult reason)
    {
        // isBusy is never lowered here, because Close destroys the object after the dialog.
        isBusy = true;
        string title;
        string message;
        switch (reason)
        {
            // Maintenance gets its own title and message without a code; every other reason shares
            // the common error text followed by its number.
            case InitResult.Maintenance:
                title = StringTable.GetStringTable(StringTable.TableData.PaidShop_MaintenanceTitle);
                message = StringTable.GetStringTable(StringTable.TableData.PaidShop_MaintenanceMessage);
                break;

            case InitResult.Fail:
            default:
                title = StringTable.GetStringTable(StringTable.TableData.Common_ErrorTitle);
                message = StringTable.GetStringTable(StringTable.TableData.Common_ErrorMessage)
                        + string.Format("\n[code:{0}]", (int)reason);
                break;
        }

        var dialog = UGUI.OkDialog.Create(null, title, message, UGUI.DialogBase.BackgroundType.Tint);
        yield return new WaitWhile(() => dialog);
        // Close runs after OK, whether or not startup had finished.
        Close();
        yield break;
    }

    void Close()
    {
        // 有効期間が切れていたら、サイドメニューのアイコン削除
        if (freeGachaRemainData != null && !freeGachaRemainData.isRemaining)
        {
            // The side-menu free gacha icon is removed only when free gacha data was loaded and no
            // free spins remain.
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.FreeGacha);
        }

        // 終了時にリビジョンを含めてセーブ
        if (shopData != null && shopData.gachaList != null)
        {
            // Writing the current revisions along with the data lets the next InitGachaInfo reuse
            // this file when the data revision still matches the server's.
            shopData.dataRevision = webGachaRevision;
            shopData.imageRevision = imageRevision;
            CommonUtilBase.SaveToXml(PaidShopUtil.gachaInfoDatasCachePath, shopData);
        }

        UnregistEvent();

        if (window)
        {
            Destroy(window.gameObject);
            window = null;
        }

        if (direction)
        {
            Destroy(direction.gameObject);
            direction = null;
        }

        if (loadingGauge)
        {
            Destroy(loadingGauge.gameObject);
            loadingGauge = null;
        }

        if (NetManager.inst.isLogin)
        {
            // This mirrors Awake, and it also clears invalidGamePlay.
            UIManager.MainUIVisible = true;
            SceneManager.invalidGamePlay = false;
        }

		if (resultAction != null)
		{
			// The caller receives CANCEL on every path through Close.
			resultAction(GameConstants.WindowResult.CANCEL);
		}

        // Destroy takes effect at the end of the frame. OnDestroy then runs its own cleanup and
        // finds the child references already null.
        GameSystem.UnloadUnusedAsset();
        Destroy(gameObject);
    }

    // ショップ終了処理
    static IEnumerator CloseBillingTask()
    {
        // 未消費レシートがあったらキャッシュに保存する
        BillingUtil.FireUpdateTransactions();
        // The one-frame wait gives the transaction update time to store pending receipts before
        // the unpaid-receipt check.
        yield return null;

        // レシートの消費
        if (BillingUtil.ExistUnpaidReceipt())
        {
            yield return PaidShopUtil.ConsumeReceiptTask();
        }

        // 課金処理の終了
        BillingUtil.CloseBilling();
    }

    //===========================================================================
    // ガチャ情報初期化処理
    public IEnumerator InitGachaInfo(Action<bool> dst)
    {
        bool result = true;

        // キャッシュから呼べるかチェックする
        bool fromCache = false;
        // If nothing is loaded, the check below is skipped: imageRefresh keeps its value and the
        // list is fetched from the server.
        shopData = CommonUtilBase.LoadFromXml<ShopData>(PaidShopUtil.gachaInfoDatasCachePath);
        if (shopData != null)
        {
            // Images are wiped later when the cached image revision differs from the server's.
            // Cached data is reused only when its data revision matches and it holds a list.
            imageRefresh = shopData.imageRevision != imageRevision;
            fromCache = webGachaRevision == shopData.dataRevision && shopData.gachaList != null;
        }

        if (!fromCache)
        {
            // The stale cache is dropped. The new ShopData built below gets its revisions written
            // when Close saves it.
            shopData = null;

            // 取得
            List<GachaDetailInfo> infos = null;
            bool get_res = false;

            // 情報取得
            yield return PaidShopUtil.GetGachaDetailList((arg1, arg2) =>
            {
                infos = arg1;
                get_res = arg2;
            }, monoBehaviour: this);

            // 失敗
            if (!get_res || infos == null)
            {
                dst(false);
                yield break;
            }

            // 成功
            shopData = new ShopData();
            shopData.gachaList = infos;
        }
        else
        {
            // 現在時刻と期間切れ確認
            shopData.UpdateByPurchaseEndDate(shopStartTime);

            // セール取得
            List<GachaDetailInfo> switches = shopData.gachaList.FindAll(info => info.switch_prices || info.category_id == GachaCategory.Free);
            // Cached entries are first updated by purchase end date against shopStartTime. Then
            // price-switching and free gachas are refreshed one by one; a failed refresh makes the
            // overall result false, but the rest still run.
            result = true;
            for (int i = 0; i < switches.Count; i++)
            {
                yield return GachaSetUpdate(res => result &= res, switches[i]);
            }
        }

        // 無料ガシャ取得
        GachaDetailInfo freeGacha = shopData.gachaList.Find(info => info.category_id == GachaCategory.Free);
        // free_remaining comes from either the server list or the refresh above. The last set's
        // availability follows it, and this is skipped when the gacha has no sets.
        if (freeGacha != null)
        {
            freeGachaRemainData = new FreeGachaRemainData(freeGacha.free_remaining);
            if (freeGacha.gacha_set.Length > 0)
            {
                freeGacha.gacha_set[freeGacha.gacha_set.Length - 1].is_purchase_available = freeGachaRemainData.isRemaining;
            }
        }

        // On the fresh-fetch path, result is still true at this point.
        dst(result);
    }

    // 商品情報初期化処理
    public IEnumerator InitItemInfo(Action<bool> dst)
    {
        bool get_res = false;

        yield return PaidShopUtil.GetProduct((arg1, arg2) => {
            get_res = arg2;
            // A null list or a failed call leaves productDatas as it was.
            if (arg1 != null && get_res)
            {
                productDatas = arg1;
            }
        }, monoBehaviour: this);

        if (!get_res)
        {
            dst(false);
            yield break;
        }

        // 成功
        dst(true);
    }

    // 箱ガチャ情報初期化処理
    IEnumerator BoxGachaInfoUpdate(Action<int> dst, GachaDetailInfo info)
    {
        // 存在チェック
        if (info.gacha_prize == null || info.gacha_prize_count > info.gacha_prize.Length)
        {
            // The prize list is fetched again when missing or shorter than gacha_prize_count, so
            // every prize can be matched below.
            yield return PaidShopUtil.GetGachaPrizeList((list, res) =>
            {
                info.gacha_prize = list;
            }, info.gacha_id, 0, isDetail:true, monoBehaviour:this);
        }
        int closeCount = 0;

        // 購入状況取得
        yield return PaidShopUtil.GetGachaSaleStatus((arg1, arg2) =>
        {
            // アバターが見つかったら
            if (arg2 && info != null && (info.gacha_id == arg1.gacha_id) && info.gacha_prize != null)
            {
                    // Each known prize is checked in turn. Claimed prizes are marked purchased,
                    // get stack 0 and are counted. Stock comes from the parallel arrays
                    // gacha_prize and gacha_prize_stock by index. Example: prizes A, B, C with B
                    // claimed and stock A:2, C:5 gives closeCount 1 and stacks A 2, B 0, C 5.
                    for (int j = 0; j < info.gacha_prize.Length; j++)
                    {
                        // 購入済み情報を反映
                        if (arg1.acquired_gacha_prize != null)
                        {
                            for (int k = 0; k < arg1.acquired_gacha_prize.Length; k++)
                            {
                                // アバターが見つかったら画像のグレー化
                                if (info.gacha_prize[j].prize_id == arg1.acquired_gacha_prize[k])
                                {
                                    closeCount++;
                                    info.gacha_prize[j].is_purchased = true;
                                    info.gacha_prize[j].stack = 0;
                                }
                            }
                        }

                        // 在庫情報を更新
                        if (arg1.gacha_prize != null)
                        {
                            for (int k = 0; k < arg1.gacha_prize.Length; k++)
                            {
                                if (info.gacha_prize[j].prize_id == arg1.gacha_prize[k])
                                {
                                    info.gacha_prize[j].stack = arg1.gacha_prize_stock[k];
                                }
                            }
                        }
                    }
            }
        }, info.gacha_id, monoBehaviour: this);

        // dst may be null when the caller needs no count.
        if (dst != null) dst(closeCount);
        yield break;
    }

    // ガチャ更新処理
    IEnumerator GachaSetUpdate(Action<bool> dst, GachaDetailInfo info)
    {
        // 取得
        bool result = false;
        yield return PaidShopUtil.GetGachaSaleStatus((arg1, arg2) =>
        {
            result = arg2;

            // 自身であれば情報更新
            if (arg2)
            {
                // Only a matching gacha id copies free_remaining, the whole set array and
                // total_revolving. The result still reports the call's success either way.
                if (arg1.gacha_id == info.gacha_id)
                {
                    info.free_remaining = arg1.free_remaining; // 取得可能回数
                    info.gacha_set = arg1.gacha_set;            // 取得セット情報
                    info.total_revolving = arg1.total_revolving;// ガチャ累計回転数
                }
            }
        }, info.gacha_id, monoBehaviour: this);

        // 終了
        if (dst != null) dst(result);
        yield break;
    }

    // GEM追加確認ダイアログ付きでジェムページへ誘導
    IEnumerator AddGemTaskWithConfirmDialog(CoinExpenseType type, AfterBuyGemResult? result)
    {
        isBusy = true;

        // ジェム不足ダイアログ作成
        GameObject dialogObj = null;
        bool addGemRes = false;
        // A FreeOnly shortage uses an OK dialog, so addGemRes stays false and no purchase page
        // opens. PaidOnly and all other types ask whether to open the page.
        if (type == CoinExpenseType.FreeOnly)
        {
            // The remaining value is negated for display, so a remainder of -30 shows 30; without
            // a result, 0 is shown.
            int freeGemAdd = result.HasValue ? -result.Value.remainFreeGem : 0;
            var dialog = UGUI.OkDialog.Create(
                null,
                StringTable.GetStringTable(StringTable.TableData.PaidShop_GemShortageTitle),    // ジェム不足
                string.Format(StringTable.GetStringTable(StringTable.TableData.PaidShop_FreeGemShortage), freeGemAdd),    // 追加でフリージェムが必要です。
                UGUI.DialogBase.BackgroundType.Tint
            );
            dialogObj = dialog.gameObject;
        }
        else if (type == CoinExpenseType.PaidOnly)
        {
            int paidGemAdd = result.HasValue ? -result.Value.remainPaidGem : 0;
            var dialog = UGUI.YesNoDialog.Create(
                res => addGemRes = res,
                StringTable.GetStringTable(StringTable.TableData.PaidShop_GemShortageTitle),    // ジェム不足
                string.Format(StringTable.GetStringTable(StringTable.TableData.PaidShop_PaidGemShortage), paidGemAdd), // 追加でプレミアムジェムが必要です。\n購入画面に移行しますか？
                UGUI.DialogBase.BackgroundType.Tint
            );
            dialogObj = dialog.gameObject;
        }
        else
        {
            int paidGemAdd = result.HasValue ? -result.Value.remainPaidGem : 0;
            var dialog = UGUI.YesNoDialog.Create(
                res => addGemRes = res,
                StringTable.GetStringTable(StringTable.TableData.PaidShop_GemShortageTitle),    // ジェム不足
                string.Format(StringTable.GetStringTable(StringTable.TableData.PaidShop_GemShortage), paidGemAdd), // 追加でジェムが必要です。\n購入画面に移行しますか？
                UGUI.DialogBase.BackgroundType.Tint
            );
            dialogObj = dialog.gameObject;
        }

        // dialogObj holds whichever dialog was built. isBusy is released before the optional page,
        // which raises it again.
        yield return new WaitWhile(() => dialogObj);
        isBusy = false;

        // OKが押されたら移行
        if (addGemRes)
        {
            yield return AddGemTask();
        }
        yield break;
    }

    // ジェム追加ページを開く
    IEnumerator AddGemTask()
    {
        isBusy = true;
        var webViewShopWindow = PaidShopWebViewWindow.LoginWebShop("/payment/coin/", UGUI.CanvasManager.Layer.Dialog);
        // This waits until the user closes the web page, then fetches balances again.
        yield return new WaitWhile(() => webViewShopWindow);

        // 所持コイン更新
        bool getCoinOk = false;
        CommonUtilBase.CreateConnectDialog();
        yield return UpdateCoinInfo((gem, ticket, okay) => getCoinOk = okay);
        CommonUtilBase.DeleteConnectDialog();
        if (!getCoinOk)
        {
            StartCoroutine(InitFailCloseTask(InitResult.Fail_GetGem));
            yield break;
        }
        isBusy = false;
    }

    // 所持コイン更新
    IEnumerator UpdateCoinInfo(Action<int, int, bool> dst = null)
    {
        yield return PaidShopUtil.GetCoinInfo((coin, free, point, res) =>
        {
            // After destruction the callback returns early, so gemData is not written and dst is
            // never called; the caller keeps its default.
            if (!this) return;

            gemData.gem = coin;
            gemData.freeGem = free;
            gemData.ticket = point;
            if (dst != null)
            {
                // dst receives the values just stored in gemData plus the success flag.
                dst(gemData.gem, gemData.ticket, res);
            }
        }, this);

        // 画面表示を更新
        if (window)
        {
            // The display updates run whether or not the request succeeded.
            window.frameArea.SetGem(gemData.gem, gemData.ticket);
        }

        // 表演出のジェム表示更新
        if (direction)
        {
            direction.UpdateGem();
        }
    }

    // 所持コインの定期更新
    public IEnumerator UpdateCoinInfo()
    {
        // The balances are snapshotted here. The loop then refetches once per second until gem,
        // free gem or ticket differs from the snapshot, or until six polls have run.
        int gemBefore = gemData.gem;
        int freeGemBefore = gemData.freeGem;
        int ticketBefore = gemData.ticket;

        WaitForSeconds waitForSeconds = new WaitForSeconds(1.0f);
        bool loop = true;
        int loopCount = 0;
        while (loop)
        {
            yield return waitForSeconds;

            // The callback's arguments are not used; the change test reads gemData, which
            // UpdateCoinInfo has just written.
            yield return StartCoroutine(UpdateCoinInfo((gem, freeGem, ticket) =>
            {
                if (gemBefore != gemData.gem || freeGemBefore != gemData.freeGem || ticketBefore != gemData.ticket)
                {
                    loop = false;
                }
            }));

            loopCount++;
            // loopCount values 1 to 5 keep the loop going; at 6 the test 6 > 5 stops it.
            if (loopCount > 5) loop = false;
        }
    }
}
}
