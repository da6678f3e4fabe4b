/*
 * Wraps request/response exchanges with the server as coroutines. Most calls go through the shared
 * network manager's ExchangePacket. EasyPacketChange instead opens a new socket to the proxy game
 * server and uses a short timeout, and each result reaches the caller through its callback.
 */
using System;
using UnityEngine;

namespace Avabel
{
    public static class ServerAPI
    {
        // 送信してから、一定時間応答がなければ中断するまでの秒数
        private const float easyPacketChangeTimeout = 2.0f;

        private static NetManager netManager { get { return NetManager.inst; } }

        // RequestPacketを送信しResponsePacketを受信する
        public static Coroutine EasyPacketChange<T>(Action<T> dst, RequestPacket requestPaket)
            where T : ResponsePacket
        {
            // マスタサーバーとの再認証を行わないため、コネクションを作り直している
            TcpSocketWrapper socket = new TcpSocketWrapper();
            {
                // The target host and port come from the currently selected server info.
                HostAndPort hostAndPort = ServerInfo.currentServerInfo.ProxyGameServerHostPort;

                // If the socket cannot be set up, the callback still runs with null and no
                // coroutine is started, so callers must accept a null Coroutine.
                if (!socket.setupSocket(hostAndPort.host, hostAndPort.port))
                {
                    socket = null;

                    if (dst != null) dst(null);
                    return null;
                }
            }

            // The exchange runs on the network manager's MonoBehaviour. The error argument is
            // dropped, so the callback receives only the response object, which may be null.
            return netManager.StartCoroutine(socket.exchangePaketTask<T>((obj, e) =>
            {
                if (dst != null) dst(obj);
            }, requestPaket, easyPacketChangeTimeout));
        }
        #region プレイヤー情報

        // キャラクター名前の改名履歴取得リクエスト
        public static Coroutine ChangeNameGetHistory(Action<ChangeNameGetHistoryResponse> dest, int charNo)
        {
            // This request uses the shared network manager connection, not the separate socket.
            return netManager.ExchangePacket(dest, new ChangeNameGetHistoryRequest(charNo));
        }

        #endregion
        
        #region 認証関連
        /// <summary>
        /// ID存在確認
        /// </summary>
        public static Coroutine UniqIdExists(Action<UniqIdExistsResponse> dest, string garnorexId)
        {
            // This ID check goes through the separate socket and its two-second timeout.
            return EasyPacketChange<UniqIdExistsResponse>(dest, new UniqIdExistsRequest(garnorexId));
        }
        #endregion
    }
}
