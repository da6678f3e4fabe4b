using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ストア課金（アプリ内課金）の窓口
/// この環境（WindowsPlayer）にはアプリ内課金のストアが無いため、ストアでの購入は成立しない。
/// 購入が成立しないので、サーバー未登録（未消費）のレシートも発生しない。
/// </summary>
public static class BillingUtil
{
    // 課金処理を開いているか
    static bool isOpen { get; set; }

    //---------------------------------------------------------------------------
    // 課金処理の初期化
    public static IEnumerator InitBilling(Action<bool> dst, MonoBehaviour parent)
    {
        isOpen = true;
        dst(true);
        yield break;
    }

    //---------------------------------------------------------------------------
    // 課金処理の終了
    public static void CloseBilling()
    {
        isOpen = false;
    }

    //---------------------------------------------------------------------------
    // 未消費レシートがあるか
    public static bool ExistUnpaidReceipt()
    {
        return false;
    }

    //---------------------------------------------------------------------------
    // ストアの取引をレシートとして取り込む（ストアが無いので取引も無い）
    public static void FireUpdateTransactions()
    {
    }

    //---------------------------------------------------------------------------
    // 未消費レシートをすべてサーバーに登録して消費する（消費するレシートは無い）
    public static IEnumerator RequestConsumeAllTask(Action<bool> dst)
    {
        dst(true);
        yield break;
    }

    //---------------------------------------------------------------------------
    // ストアでの購入開始（ストアが無いので購入は成立しない）
    public static IEnumerator RequestBillingStart(string productUrl)
    {
        Debug.LogWarning("[Billing]ストア課金は利用できません: " + productUrl + (isOpen ? string.Empty : " (未初期化)"));
        yield break;
    }
}
