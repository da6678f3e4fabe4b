using System;
using UnityEngine;

/// <summary>
/// 端末ネイティブのプラグインへの橋渡し。
/// Android / iOS のプラグインが無い PC（Windows プレイヤー）では、Windows 版としての値を返す。
/// </summary>
public static class PluginUtil {
    /// <summary>
    /// アプリの識別名（パッケージ名）
    /// </summary>
    public static string GetAppliName() {
        return GameConstants.windowsAppName;
    }

    /// <summary>
    /// アプリのバージョン名（"1.2.3"）
    /// </summary>
    public static string GetAppVersionName() {
        return Application.version;
    }

    public static string GetVersionName() {
        return GetAppVersionName();
    }

    /// <summary>
    /// 機内モードか（PC には機内モードの通知が無い）
    /// </summary>
    public static bool IsAirplaneModeOn() {
        return false;
    }

    /// <summary>
    /// Android TV のランチャーから起動されたか
    /// </summary>
    public static bool hasLeanbackLauncherCategory() {
        return false;
    }

    /// <summary>
    /// 指定パッケージのアプリが入っているか（Android のアプリは PC に入らない）
    /// </summary>
    public static bool IsInstalledApps(string packageName) {
        return false;
    }

    /// <summary>
    /// 使えるメモリの大きさ（バイト）
    /// </summary>
    public static long GetHeapAvailableSize() {
        GCMemoryInfo info = GC.GetGCMemoryInfo();
        return info.TotalAvailableMemoryBytes - info.MemoryLoadBytes;
    }

    /// <summary>
    /// iOS のキーチェーンに残っている旧アカウントの ID（iOS 以外には無い）
    /// </summary>
    public static string GetOldGarnorexID() {
        return string.Empty;
    }

    /// <summary>
    /// iOS のバージョン（iOS 以外は 0）
    /// </summary>
    public static float GetIOSSystemVersion() {
        return 0f;
    }

    /// <summary>
    /// ブラウザで URL を開く（PC にアプリ内ブラウザは無いので外部ブラウザで開く）
    /// </summary>
    public static void SpawnBrowser(string url, bool inApp) {
        Application.OpenURL(url);
    }
}
