/*
 * Shows a beginner-sale notice icon on camp fields and keeps its countdown current.
 * CheckNoticeSale filters the field, then starts a coroutine that fetches the shop revision. If
 * manager.CheckRivision returns false, the coroutine builds the icon without downloading anything.
 * Otherwise it downloads the gacha detail list, stores it and its Beginner-category subset in the
 * manager, and then builds the icon. While the icon exists, Update refreshes its label every 60
 * seconds and removes it through ResetIcon once the limit time has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PaidShop;

public class NoticeSaleExec : MonoBehaviour
{
    /// <summary>
    /// Holds the gacha lists and the current saleIcon, so every method here reads this field to
    /// decide whether an icon exists.
    /// </summary>
    public readonly NoticeSaleManager manager = new NoticeSaleManager();
    /// <summary>
    /// Set at the start of the coroutine and cleared on every exit path, so at most one fetch runs
    /// at a time.
    /// </summary>
    public bool isExecNow { get; private set; }

    // アイコンを更新するスパン
    private readonly float updateInterval = 60f;

    // 更新タイマー
    private float updateTimer = 0f;

    /// <summary>
    /// セール情報の生成処理未着手のアイコン
    /// </summary>
    /// <param name="checkField"></param>
    public void CheckNoticeSale(FieldElement checkField)
    {
        // 実行中は事が終わるまで待つ
        if (isExecNow)
        {
            // A call made while a fetch is running is dropped, not queued, so the caller has to
            // call again later.
            return;
        }

        if (!CheckField(checkField))
        {
            return;
        }

        // セール情報の取得、生成を行う
        StartCoroutine(CheckNoticeSaleExec());
    }

    /// <summary>
    /// セールアイコンを生成するマップか？
    /// </summary>
    /// <param name="checkField"></param>
    /// <returns></returns>
    private bool CheckField(FieldElement checkField)
    {
        // Icons are made only on CAMP fields, outside room edit, and when
        // PickupEventListExec.IsCreateField returns true.
        if (checkField.field_type != FieldType.CAMP)
        {
            return false;
        }

        // ルームエディット状態では無視する、
        if (SceneManager.inst.isRoomEdit)
        {
            return false;
        }

        // クエスト中は処理しない
        if (!PickupEventListExec.IsCreateField())
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// セールアイコンを生成すうるかどうか
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckNoticeSaleExec()
    {
        // Set before the first yield, so a second CheckNoticeSale in the same frame is rejected.
        isExecNow = true;

        string nowRivision = string.Empty;
        bool isGetRivisinResult = false;
        // The callback only writes these locals; they are read after the yield returns.
        yield return PaidShopUtil.GetShopRevision(
            (string rivisionInfo, bool result) =>
            {
                nowRivision = rivisionInfo;
                isGetRivisinResult = result;
            });

        // If the revision request fails, the coroutine exits without creating or changing any
        // icon.
        if (!isGetRivisinResult)
        {
            isExecNow = false;
            yield break;
        }

        // This path skips the gacha download and builds the icon from the lists the manager
        // already has.
        if (!manager.CheckRivision(nowRivision))
        {
            CreateNoticeIconExec();
            isExecNow = false;
            yield break;
        }

        bool isGetGachaInfo = false;
        List<GachaDetailInfo> gachaList = null;
        yield return PaidShopUtil.GetGachaDetailList((List<GachaDetailInfo> list, bool result) =>
        {
            isGetGachaInfo = result;
            gachaList = list;
        }, string.Empty, string.Empty, 0, this);

        // If the call fails or returns a null list, the coroutine exits and leaves the manager's
        // lists unchanged.
        if (!isGetGachaInfo || gachaList == null)
        {
            isExecNow = false;
            yield break;
        }

        manager.allGachaInfoList = gachaList;
        // Keeps only the entries whose category is Beginner. For example, a list of 5 entries with
        // 2 Beginner entries leaves a 2-entry subset.
        manager.beginnerGachaInfoList =  gachaList.FindAll((GachaDetailInfo info) =>
        {
            return PaidShopWindow.GetGachaCategory(info) == PaidShop.PaidShopCategory.Beginner;
        });
        CreateNoticeIconExec();
        isExecNow = false;
    }

    /// <summary>
    /// ガチャ情報の更新バージョンを取得
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    private IEnumerator GetGachaRivisionInfo(Action<bool, string> dst)
    {
        string url = PaidShopUtil.GetGachaRevisionPath;

        string error = string.Empty;
        string rivisionInfo = string.Empty;
        yield return StartCoroutine(WWWUtil.LoadWWW((string err, string text) => 
        {
            error = err;
            rivisionInfo = text;
        }, url, new byte[1], new Dictionary<string, string>() { { "Cache-Control", "no-cache" } }, 
        30f, 6));

        // Either an error string or an empty body counts as failure, and dst then receives false
        // with an empty string.
        if (!string.IsNullOrEmpty(error) || string.IsNullOrEmpty(rivisionInfo))
        {
            dst(false, string.Empty);
            yield break;
        }

        dst(true, rivisionInfo);
    }

    /// <summary>
    /// セール告知アイコンを生成する処理
    /// </summary>
    private void CreateNoticeIconExec()
    {
        DateTime? limitTime = null;
        // The callback sets limitTime, and an icon is built only when the manager returns true.
        // limitTime may still be null.
        bool isExistCategory = manager.GetBeginnerCategoryLimitTime((DateTime? time) =>
        {
            limitTime = time;
        });

        if(isExistCategory)
        {
            NoticeSaleIcon icon = CreateBeginnerIcon(ref limitTime);
            icon.clickEvent.AddListener(ClickBeginnerIcon);
            // The new icon replaces whatever reference the manager held.
            manager.saleIcon = icon;
        }
    }

    /// <summary>
    /// アイコン生成共通部
    /// </summary>
    /// <param name="spriteName"></param>
    /// <param name="limitTime"></param>
    /// <param name="noticeType"></param>
    /// <returns></returns>
    private NoticeSaleIcon CreateIcon(string spriteName, ref DateTime? limitTime, NoticeSaleManager.NoticeType noticeType)
    {
        NoticeSaleIcon icon = NoticeSaleIcon.Create();
        AtlasResources.inst.SetMainSpriteAtlas(icon.iconSprite, spriteName);
        icon.limitTime = limitTime;
        // Filling the label right away shows the right text before Update's first 60-second tick.
        icon.UpdateLabel(SceneManager.serverTimeManager.SeverTime);
        icon.type = noticeType;

        UIManager.inst.mainUI.RegistEventIcon(UGUI.EventIconGridType.Sale, icon.gameObject);

        return icon;
    }

    /// <summary>
    /// ビギナーセール告知アイコンの生成機能
    /// </summary>
    /// <param name="limitTime"></param>
    /// <returns></returns>
    private NoticeSaleIcon CreateBeginnerIcon(ref DateTime? limitTime)
    {
        return CreateIcon("shop_beginner", ref limitTime, NoticeSaleManager.NoticeType.BEGINNER);
    }

    /// <summary>
    /// ビギナー告知アイコンのクリック処理
    /// </summary>
    private void ClickBeginnerIcon()
    {
        // Clicks are ignored while the main UI is hidden.
        if (!UIManager.MainUIVisible)
        {
            return;
        }

        PaidShopManager.Create((GameConstants.WindowResult res) =>
        {

        }, defaultCategory: PaidShop.PaidShopCategory.Beginner);
    }

    /// <summary>
    /// セール告知アイコンの表示非表示制御
    /// </summary>
    /// <param name="isVisible"></param>
    public void NoticeSaleIconVisible(bool isVisible)
    {
        if (manager.saleIcon == null)
        {
            return;
        }

        manager.saleIcon.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// アイコンが生成されているか
    /// </summary>
    /// <returns></returns>
    public bool IsIconCreated()
    {
        if (manager != null)
        {
           // Converting a UnityEngine.Object to bool yields false both for null and for a
           // destroyed object.
           return manager.saleIcon;
        }
        return false;
    }

    private void Update()
    {
        if (manager.saleIcon == null)
        {
            return;
        }

        // The timer grows only while an icon exists. At 30 frames per second, about 1800 frames
        // pass between refreshes.
        updateTimer += Time.deltaTime;
        if(!(updateTimer >= updateInterval))
        {
            return;
        }
        
        // UpdateLabel returns false once the limit time has passed, and the expired icon is then
        // destroyed.
        if(!manager.saleIcon.UpdateLabel(SceneManager.serverTimeManager.SeverTime))
        {
            ResetIcon();
        }

        updateTimer = 0f;
    }

    /// <summary>
    /// セールアイコンのリセット
    /// </summary>
    public void ResetIcon()
    {
        if (manager.saleIcon == null)
        {
            return;
        }

        Destroy(manager.saleIcon.gameObject);
        // Destroy takes effect at the end of the frame. Clearing the reference now makes Update
        // and IsIconCreated see no icon straight away.
        manager.saleIcon = null;
    }
}
