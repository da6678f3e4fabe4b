using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace PaidShop
{
/// <summary>
/// ACショップ（WEB API）の共通処理
/// </summary>
public static class PaidShopUtil
{
    // カテゴリ名（PaidShopCategoryの並び）
    static readonly string[] categoryNames = { "注目", "おトク", "装備", "アイテム", "アバター", "その他", "ショップ" };

    //===========================================================================
    // 画像キャッシュのルート
    public static string imageCacheRootPath
    {
        get { return Application.temporaryCachePath + "/PaidShop/Image/"; }
    }

    // ガチャ情報キャッシュのパス
    public static string gachaInfoDatasCachePath
    {
        get { return Application.temporaryCachePath + "/PaidShop/GachaInfo.xml"; }
    }

    // WEBリソースの言語別の末尾
    public static string LanguageEndCode
    {
        get
        {
            switch (StringTable.languageType)
            {
                case LanguageType.Japanese:   return string.Empty;
                case LanguageType.Korean:     return "_kr";
                case LanguageType.Chinese:    return "_cn";
                case LanguageType.Taiwanese:  return "_tw";
                case LanguageType.Thai:       return "_th";
                case LanguageType.French:     return "_fr";
                case LanguageType.German:     return "_de";
                case LanguageType.Portuguese: return "_pt";
                case LanguageType.Russian:    return "_ru";
                case LanguageType.Spanish:    return "_es";
                default:                      return "_en";
            }
        }
    }

    // ガチャ情報リビジョンのURL
    public static string GetGachaRevisionPath
    {
        get { return AvabelSetting.Instance.GachaRevisionTextUrl; }
    }

    //===========================================================================
    // 改行コードの置き換え
    public static string EnterReplace(string text)
    {
        return text.Replace("(br)", "\n");
    }

    // WEBの時刻（UTC）を表示用の時刻（日本時間）にする
    public static DateTime GetDispTime(DateTime time)
    {
        return CommonUtilBase.GetTimeOnLocale(DateTime.SpecifyKind(time, DateTimeKind.Utc));
    }

    // 期限の表示文字列（期限が無ければ空）
    public static string GetLimitString(DateTime? purchaseEndDate, DateTime? saleLimitDate)
    {
        DateTime? limit = purchaseEndDate;
        if (saleLimitDate.HasValue && (!limit.HasValue || saleLimitDate.Value < limit.Value))
        {
            limit = saleLimitDate;
        }
        if (!limit.HasValue)
        {
            return string.Empty;
        }
        return "～" + limit.Value.ToString("yyyy/MM/dd HH:mm");
    }

    // カテゴリ名
    public static string GetCategoryName(PaidShopCategory category)
    {
        if (category < PaidShopCategory.Pickup || category >= PaidShopCategory.MAX)
        {
            return string.Empty;
        }
        return categoryNames[(int)category];
    }

    // カテゴリのヘルプページ
    public static string GetHelpUrl(PaidShopCategory category)
    {
        var data = AvabelSetting.Instance.GetDataOnPlatform();
        switch (category)
        {
            case PaidShopCategory.Pickup:      return data.ACShopHelpUrlPickup;
            case PaidShopCategory.Beginner:    return data.ACShopHelpUrlBeginner;
            case PaidShopCategory.EquipGacha:  return data.ACShopHelpUrlEquip;
            case PaidShopCategory.ItemGacha:   return data.ACShopHelpUrlItem;
            case PaidShopCategory.AvatarGacha: return data.ACShopHelpUrlAvatar;
            case PaidShopCategory.Other:       return data.ACShopHelpUrlOther;
            default:                           return data.ACShopHelpUrlShop;
        }
    }

    // 必要ジェムの名称
    public static string GetCoinExpenseTypeText(int coinExpenseTypeId)
    {
        switch (coinExpenseTypeId)
        {
            case 2:  return StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_36);
            case 3:  return StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_35);
            default: return StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_34);
        }
    }

    // 購入後のジェム残数（両方使えるときは無償ジェムから使う）
    public static AfterBuyGemResult GetAfterBuyGem(CoinExpenseType type, int price, GemData gemData)
    {
        AfterBuyGemResult result = new AfterBuyGemResult();
        result.remainFreeGem = gemData.freeGem;
        result.remainPaidGem = gemData.paidGem;
        switch (type)
        {
            case CoinExpenseType.FreeOnly:
                result.remainFreeGem -= price;
                result.isEnough = result.remainFreeGem >= 0;
                break;

            case CoinExpenseType.PaidOnly:
                result.remainPaidGem -= price;
                result.isEnough = result.remainPaidGem >= 0;
                break;

            default:
                int useFree = Mathf.Min(Mathf.Max(gemData.freeGem, 0), price);
                result.remainFreeGem -= useFree;
                result.remainPaidGem -= price - useFree;
                result.isEnough = result.remainPaidGem >= 0;
                break;
        }
        return result;
    }

    //===========================================================================
    // ACショップがメンテナンス中か
    public static IEnumerator GetIsACShopMaintenance(Action<bool, string> dst, MonoBehaviour monoBehaviour = null)
    {
        string text = null;
        string error = null;
        yield return RequestTask((t, e) => { text = t; error = e; }, "/ignition/shopmaintenance/", string.Empty, monoBehaviour);
        if (error != null)
        {
            dst(false, error);
            yield break;
        }

        var field = new JSONObject(text).GetField("is_shop_maintenance");
        if (field == null)
        {
            dst(false, "is_shop_maintenance");
            yield break;
        }
        dst(field.b, null);
    }

    // 所持コイン（コイン総数、無償コイン、ガチャポイント、成否）
    public static IEnumerator GetCoinInfo(Action<int, int, int, bool> dst, MonoBehaviour monoBehaviour = null)
    {
        MonoBehaviour parent = GetParent(monoBehaviour);
        MyPageCoinInfo coinInfo = new MyPageCoinInfo();
        yield return parent.StartCoroutine(MyPageCoinInfo.Request(coinInfo, parent));
        dst(coinInfo.Coin, coinInfo.FreeCoin, coinInfo.GachaPoint, !coinInfo.IsRequestError);
    }

    // ガチャ情報のリビジョン
    public static IEnumerator GetShopRevision(Action<string, bool> dst)
    {
        return LoadRevisionTask(dst, AvabelSetting.Instance.GachaRevisionTextUrl);
    }

    // 画像のリビジョン
    public static IEnumerator GetShopImageRevision(Action<string, bool> dst)
    {
        return LoadRevisionTask(dst, AvabelSetting.Instance.GachaImageRevisionTextUrl);
    }

    // ガチャ一覧
    public static IEnumerator GetGachaList(Action<GachaInfo[], bool> dst, string category, string subCategory, int page, MonoBehaviour monoBehaviour = null)
    {
        JSONObject obj = null;
        yield return RequestListTask(res => obj = res, "/gacha/", category, subCategory, page, monoBehaviour);
        if (obj == null)
        {
            dst(null, false);
            yield break;
        }

        GachaInfo[] infos = new GachaInfo[obj.list.Count];
        for (int i = 0; i < infos.Length; i++)
        {
            infos[i] = new GachaInfo();
            infos[i].SetData(obj.list[i]);
        }
        dst(infos, true);
    }

    // ガチャ詳細一覧
    public static IEnumerator GetGachaDetailList(Action<List<GachaDetailInfo>, bool> dst, string category = "", string subCategory = "", int page = 0, MonoBehaviour monoBehaviour = null)
    {
        JSONObject obj = null;
        yield return RequestListTask(res => obj = res, "/gacha/detail/", category, subCategory, page, monoBehaviour);
        if (obj == null)
        {
            dst(null, false);
            yield break;
        }

        List<GachaDetailInfo> infos = new List<GachaDetailInfo>();
        for (int i = 0; i < obj.list.Count; i++)
        {
            GachaDetailInfo info = new GachaDetailInfo();
            info.SetData(obj.list[i]);
            infos.Add(info);
        }
        dst(infos, true);
    }

    // ガチャの賞品一覧
    public static IEnumerator GetGachaPrizeList(Action<GachaPrize[], bool> dst, int gachaId, int page, bool isDetail = false, MonoBehaviour monoBehaviour = null)
    {
        string param = string.Format("&gacha_id={0}&page={1}&detail={2}", gachaId, page, isDetail ? 1 : 0);
        string text = null;
        string error = null;
        yield return RequestTask((t, e) => { text = t; error = e; }, "/gacha/prize/", param, monoBehaviour);
        if (error != null)
        {
            dst(null, false);
            yield break;
        }

        JSONObject obj = new JSONObject(text);
        GachaPrize[] prizes = new GachaPrize[obj.list.Count];
        for (int i = 0; i < prizes.Length; i++)
        {
            prizes[i] = new GachaPrize();
            prizes[i].SetData(obj.list[i]);
        }
        dst(prizes, true);
    }

    // ガチャの販売状況
    public static IEnumerator GetGachaSaleStatus(Action<GachaSaleStatus, bool> dst, int gachaId, MonoBehaviour monoBehaviour = null)
    {
        string text = null;
        string error = null;
        yield return RequestTask((t, e) => { text = t; error = e; }, "/gacha/status/", "&gacha_id=" + gachaId, monoBehaviour);
        if (error != null)
        {
            dst(null, false);
            yield break;
        }

        GachaSaleStatus status = new GachaSaleStatus();
        status.SetData(new JSONObject(text));
        dst(status, true);
    }

    // 商品一覧（全ページ）
    public static IEnumerator GetProduct(Action<List<ProductData>, bool> dst, MonoBehaviour monoBehaviour = null)
    {
        string text = null;
        string error = null;
        yield return RequestTask((t, e) => { text = t; error = e; }, "/product/number/", string.Empty, monoBehaviour);
        JSONObject pageField = (error != null) ? null : new JSONObject(text).GetField("page_number");
        if (pageField == null)
        {
            dst(null, false);
            yield break;
        }

        List<ProductData> products = new List<ProductData>();
        int pageNum = (int)pageField.n;
        for (int page = 1; page <= pageNum; page++)
        {
            yield return RequestTask((t, e) => { text = t; error = e; }, "/product/", "&page=" + page, monoBehaviour);
            if (error != null)
            {
                dst(null, false);
                yield break;
            }

            JSONObject obj = new JSONObject(text);
            for (int i = 0; i < obj.list.Count; i++)
            {
                ProductData product = new ProductData();
                product.SetData(obj.list[i]);
                products.Add(product);
            }
        }
        dst(products, true);
    }

    // ガチャの購入（code は購入の種類: gacha_purchase, gacha_point_use, gacha_daily_free）
    public static IEnumerator PurchaseExec(Action<GachaPurchaseInfo> dst, int gachaId, GachaSet set, string code, MonoBehaviour monoBehaviour = null)
    {
        string param = string.Format("&gacha_id={0}&set_id={1}&purchase_type={2}", gachaId, set.set_id, code);
        string text = null;
        string error = null;
        yield return RequestTask((t, e) => { text = t; error = e; }, "/gacha/purchase/", param, monoBehaviour);

        // 失敗時は結果コード無し（購入失敗）で返す
        GachaPurchaseInfo info = new GachaPurchaseInfo();
        if (error == null)
        {
            info.SetData(new JSONObject(text));
        }
        dst(info);
    }

    // 商品の購入
    public static IEnumerator PurchaseExec(Action<ProductPurchaseInfo> dst, ProductData data, int num, MonoBehaviour monoBehaviour = null)
    {
        string param = string.Format("&product_id={0}&purchase_number={1}", data.product_id, num);
        string text = null;
        string error = null;
        yield return RequestTask((t, e) => { text = t; error = e; }, "/product/purchase/", param, monoBehaviour);

        // 失敗時は結果コード無し（購入失敗）で返す
        ProductPurchaseInfo info = new ProductPurchaseInfo();
        if (error == null)
        {
            info.SetData(new JSONObject(text));
        }
        dst(info);
    }

    // 未消費レシートの消費
    public static IEnumerator ConsumeReceiptTask()
    {
        bool isSuccess = false;
        yield return BillingUtil.RequestConsumeAllTask(res => isSuccess = res);
        if (!isSuccess)
        {
            Debug.LogError("[PaidShop]レシート消費失敗");
        }
    }

    // 課金処理付きでコースページを開く（コースに変更があればtrue）
    public static IEnumerator OpenCoursePageWithBilling(Action<bool> dst)
    {
        MonoBehaviour parent = GameSystem.inst;
        bool isCourseChanged = false;

        bool isSuccess = false;
        yield return parent.StartCoroutine(BillingUtil.InitBilling(isSuc => isSuccess = isSuc, parent));
        if (isSuccess)
        {
            if (BillingUtil.ExistUnpaidReceipt())
            {
                yield return ConsumeReceiptTask();
            }

            var webViewShopWindow = PaidShopWebViewWindow.LoginWebShop("/payment/course/", UGUI.CanvasManager.Layer.Dialog);
            yield return new WaitWhile(() => webViewShopWindow);

            // コース情報取得
            CommonUtilBase.CreateConnectDialog();
            yield return parent.StartCoroutine(MyPageCourseInfo.UpdateCourseInfo(obj => isCourseChanged = obj, parent));

            // サーバーに更新通知
            if (isCourseChanged && NetManager.inst.isLogin)
            {
                yield return CommonApi.ShopCourseAffectStart(obj => { });
            }
            CommonUtilBase.DeleteConnectDialog();
        }
        else
        {
            yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
        }
        BillingUtil.CloseBilling();

        dst(isCourseChanged);
    }

    //===========================================================================
    // 画像キャッシュの読み込み（無ければnull）
    public static Texture2D LoadImage(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        Texture2D texture = new Texture2D(2, 2);
        try
        {
            if (texture.LoadImage(File.ReadAllBytes(path)))
            {
                return texture;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[PaidShop]画像キャッシュ読み込み失敗\n" + e);
        }
        UnityEngine.Object.Destroy(texture);
        return null;
    }

    // 画像キャッシュの保存
    public static void SaveImage(Texture2D texture, string path)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }
        catch (Exception e)
        {
            Debug.LogError("[PaidShop]画像キャッシュ保存失敗\n" + e);
        }
    }

    //===========================================================================
    // 通信の実行元
    static MonoBehaviour GetParent(MonoBehaviour monoBehaviour)
    {
        return monoBehaviour ? monoBehaviour : GameSystem.inst;
    }

    // WEB APIの実行（text, error。失敗時はerrorが入る）
    static IEnumerator RequestTask(Action<string, string> dst, string uri, string param, MonoBehaviour monoBehaviour)
    {
        MonoBehaviour parent = GetParent(monoBehaviour);
        string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase() + param;
        string _wwwText = null;
        string _wwwError = null;

        //NET:サーバへ通信
        yield return parent.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) =>
        {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, uri, _webApiReqParam, parent));

        if (_wwwText == null && _wwwError == null)
        {
            _wwwError = "no response";
        }
        dst(_wwwText, _wwwError);
    }

    // 一覧系WEB APIの実行（失敗時はnull）
    static IEnumerator RequestListTask(Action<JSONObject> dst, string uri, string category, string subCategory, int page, MonoBehaviour monoBehaviour)
    {
        string param = string.Empty;
        if (!string.IsNullOrEmpty(category))
        {
            param += "&category=" + WWW.EscapeURL(category);
        }
        if (!string.IsNullOrEmpty(subCategory))
        {
            param += "&sub_category=" + WWW.EscapeURL(subCategory);
        }
        if (page > 0)
        {
            param += "&page=" + page;
        }

        string text = null;
        string error = null;
        yield return RequestTask((t, e) => { text = t; error = e; }, uri, param, monoBehaviour);
        dst(error == null ? new JSONObject(text) : null);
    }

    // リビジョンファイルの読み込み
    static IEnumerator LoadRevisionTask(Action<string, bool> dst, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            dst(string.Empty, false);
            yield break;
        }

        string error = null;
        string revision = null;
        yield return GameSystem.inst.StartCoroutine(WWWUtil.LoadWWW((string err, string text) =>
        {
            error = err;
            revision = text;
        }, url, new byte[1], new Dictionary<string, string>() { { "Cache-Control", "no-cache" } }, 30f, 6));

        bool isSuccess = string.IsNullOrEmpty(error) && !string.IsNullOrEmpty(revision);
        dst(isSuccess ? revision.Trim() : string.Empty, isSuccess);
    }
}
}
