/*
 * Tracks a revision string and finds the nearest purchase end time among gacha entries.
 * GetBeginnerCategoryLimitTime passes the beginner list through GetCategoryLimitTime to
 * SearchCategoryLimitTime, which compares end dates with the server time and returns the chosen
 * time through callbacks.
 */
using System;
using System.Collections.Generic;
using PaidShop;

/// <summary>
/// セールアイコンの管理
/// </summary>
public class NoticeSaleManager
{
    public enum NoticeType
    {
        BEGINNER,// ビギナー
        EVENT,// イベント告知

    }

    public NoticeSaleIcon saleIcon { get; set; }

    public List<GachaDetailInfo> allGachaInfoList;

    public List<GachaDetailInfo> beginnerGachaInfoList;

    private string revisionInfo = string.Empty;

    /// <summary>
    /// リビジョン情報の検証
    /// </summary>
    /// <param name="checkRevision"></param>
    /// <returns></returns>
    public bool CheckRivision(string checkRevision)
    {
        // Reports a change only when the value differs from the one stored by the last accepted
        // call, so a repeated value returns false.
        if (revisionInfo == checkRevision)
        {
            return false;
        }

        revisionInfo = checkRevision;
        return true;
    }

    /// <summary>
    /// ビギナーカテゴリの時間情報
    /// </summary>
    /// <param name="dst"></param>
    public bool GetBeginnerCategoryLimitTime(Action<DateTime?> dst)
    {
        return GetCategoryLimitTime((DateTime? time) =>
        {
            dst(time);
        }, beginnerGachaInfoList);
    }

    /// <summary>
    /// カテゴリの時間情報
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="targetList"></param>
    private bool GetCategoryLimitTime(Action<DateTime?> dst, List<GachaDetailInfo> targetList)
    {
        // A null or empty list gives false, and the callback is never called.
        if (targetList == null || targetList.Count <= 0)
        {
            return false;
        }

        DateTime? limitTime = null;
        bool isResult = SearchCategoryLimitTime((DateTime? time) =>
        {
            limitTime = time;
        }, targetList);
        // A true result with no time means no entry has an end date, so dst is skipped.
        if(isResult && limitTime != null)
        {
            dst(limitTime.Value);
        }

        return isResult;
    }

    /// <summary>
    /// 時間情報のみを検索
    /// </summary>
    /// <param name="dst"></param>
    /// <param name="targetList"></param>
    /// <returns></returns>
    private bool SearchCategoryLimitTime(Action<DateTime?> dst, List<GachaDetailInfo> targetList)
    {
        DateTime? result = null;
        DateTime? dateTime;
        var nowTime = SceneManager.serverTimeManager.SeverTime;

        bool isContain = false;
        for (int i = 0; i < targetList.Count; ++i)
        {
            if(targetList[i].purchase_end_date == null)
            {
                continue;
            }

            //有効期限あるかを返す
            isContain = true;

            // Until a time is chosen, entries already past their end are skipped but still set
            // isContain. After that, any earlier end date replaces the result. For example, with
            // now at 10 and dates 5, 20, 15, the result is 15.
            if (result == null)
            {
                dateTime = targetList[i].purchase_end_date;
                if (dateTime != null && nowTime < dateTime)
                {
                    result = targetList[i].purchase_end_date;
                }
                continue;
            }

            if (targetList[i].purchase_end_date >= result)
            {
                continue;
            }

            result = targetList[i].purchase_end_date.Value;
        }

        if (result == null)
        {
            // With no chosen time, this returns true if no entry had an end date and false if
            // every dated entry had already ended.
            return !isContain;
        }

        dst(result);
        return true;
    }
}
