/*
 * Runs the manager's per-frame network work: it reacts to connection-loss flags, processes
 * received packets and sends pings while the socket is connected, updates loading progress, drops
 * finished request-wait entries and starts pending async work. It also handles app pause with no
 * network, sends a cheat-detection log under temporary auth, and hex-encodes resource file names.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
    void Update()
    {
        // フィールド中の回線落ち
        if (isLostConnectionInField)
        {
            StartReloginWithConfirmation();
        }

        // ログイン処理に入ってからの回線落ち
        if (isLostConnectionInLoginWorking)
        {
            StartConnectionLost();
        }

        // 接続中チェック
        if (socketWapper != null && socketWapper.Connected)
        {
            // 受信処理
            ExecuteReceivePacket();
        }

        // 接続中チェック
        if (socketWapper != null && socketWapper.Connected)
        {
            // Ping送信処理
            SendPing();
        }

        // ローディング進捗バーの更新処理
        UpdateProgress();

        // ChrInfoMsg申請リクエスト待機時間管理
        charaInfoRequestList.RemoveAll(item => item.isFinishWaitTime);

        // オプション情報の情報要求リトライ待機時間管理
        opcInfoReqRetryWaitList.RemoveAll(item => item.isFinishWaitTime);

        // モブ情報の情報要求リトライ待機時間管理
        mobInfoReqRetryWaitList.RemoveAll(item => item.isFinishWaitTime);

        // 非同期プロセスの実行処理
        CheckStartAsyncProcess();
    }

    public void OnApplicationPause(bool appState)
    {
        // True means the app is pausing, and relogin starts only if the internet is unreachable at
        // that moment.
        if (appState)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                StartReloginWithConfirmation();
        }
    }

    // チート検知用クライアントログ送信
    public IEnumerator SendDetectCheatLog(string _title)
    {
        // Waits for StartAuth when not logged in; EndAuth runs afterwards either way.
        if (!isLogin)
            yield return StartAuth();

        CommonApi.SendClientLog("cheatinfo," + _title + "," + Application.platform + "," + SystemInfo.deviceModel + "," + StringTable.languageType);

        EndAuth();
    }

    public static string EncodeResourceName(string name)
    {
        // Directories are dropped, so only the file name is encoded.
        string nameout = Path.GetFileName(name);
        var encodedName = string.Empty;
        for (int i = 0; i < nameout.Length; i++)
        {
            int code = Convert.ToInt32(nameout[i]);
            // Each character gives the low nibble's digit, then the remaining high bits, so 'A'
            // (0x41) becomes "14".
            encodedName += (code & 0b00001111).ToString("X"); // 'X' is uppercase, 'x' is lowercase
            encodedName += (code >> 4).ToString("X");
            // A hyphen follows every second character except the last, so "abc" gives "1626-36".
            if (i % 2 == 1 && i != nameout.Length - 1)
                encodedName += "-";
        }

        return encodedName;
    }
}
