using System;
using System.Collections;
using UnityEngine;
using auth;

namespace Avabel.Context
{
    /// <summary>
    /// アソビモ認証サービス(Services.asbAuthService)の窓口
    /// </summary>
    public static class AsbAuthService
    {
        // 認証サーバーDomain(起動側の設定で差し替える)
        public static string AuthDomain { get; set; } = "http://auth.playersvc.example/";

        // SMS認証画面用のゲーム名コード(起動側の設定で差し替える)
        public static string AuthTitle { get; set; } = string.Empty;

        // 認証済みのID(10文字)
        public static string garnorexID
        {
            get { return Services.asbAuthService.UUID; }
        }

        // 認証Token(32文字)
        public static string garnorexToken
        {
            get { return Services.asbAuthService.AuthToken; }
        }

        // 認証サーバーへのログインが済んでいるかどうか
        public static bool isGarnorexAccountLongin { get; private set; }

        /// <summary>
        /// 認証管理の初期化
        /// </summary>
        /// <param name="countryCode">国コード</param>
        /// <param name="languageCode">言語コード</param>
        public static IEnumerator Initialize(string countryCode, string languageCode)
        {
            isGarnorexAccountLongin = false;
            Services.asbAuthService.Initialize(AuthDomain, AuthDomain, AuthTitle, countryCode, languageCode, Application.platform == RuntimePlatform.IPhonePlayer);
            yield break;
        }

        /// <summary>
        /// 認証(Token確認・延長、UUID取得)を行い、終わるまで待つ
        /// </summary>
        /// <param name="dest">エラーコード, 失敗したかどうか</param>
        public static IEnumerator Login(Action<string, bool> dest)
        {
            var service = Services.asbAuthService;
            service.Auth();

            while (!service.IsDone && !service.IsFailed)
            {
                yield return null;
            }

            if (!service.IsFailed)
            {
                isGarnorexAccountLongin = true;
            }

            if (dest != null)
            {
                dest(service.ErrorCode, service.IsFailed);
            }
        }

        /// <summary>
        /// Tokenを更新し、終わるまで待つ
        /// </summary>
        /// <param name="dest">成功したかどうか</param>
        public static IEnumerator RefreshToken(Action<bool> dest)
        {
            bool? result = null;
            Services.asbAuthService.RefreshToken(res => result = res);

            while (!result.HasValue)
            {
                yield return null;
            }

            if (dest != null)
            {
                dest(result.Value);
            }
        }

        /// <summary>
        /// アカウントIDの登録(Webview)
        /// </summary>
        public static IEnumerator RegisterAccount(Action<AuthManager.AuthResultCode> dest)
        {
            return OpenAccountWebview(AuthManager.AuthMethodType.Register, dest);
        }

        /// <summary>
        /// アカウントIDの引き継ぎ(Webview)
        /// </summary>
        public static IEnumerator CallingAccount(Action<AuthManager.AuthResultCode> dest)
        {
            return OpenAccountWebview(AuthManager.AuthMethodType.Calling, dest);
        }

        private static IEnumerator OpenAccountWebview(AuthManager.AuthMethodType methodType, Action<AuthManager.AuthResultCode> dest)
        {
            AuthManager.AuthResultCode? result = null;
            Services.asbAuthService.OpenAccountWebview(AuthManager.AuthType.Account, methodType, res => result = res);

            while (!result.HasValue)
            {
                yield return null;
            }

            // 引き継ぎ成功: 引き継いだアカウント(保存済みのパスコードとToken)で認証し直し、以後の通信をそのアカウントで行う
            if (result.Value == AuthManager.AuthResultCode.CallingSuccess)
            {
                yield return Login((code, isFaile) =>
                {
                    if (!isFaile)
                    {
                        AccountInfo.SetGarnorexId(garnorexID);
                        AccountInfo.SetGarnorexToken(garnorexToken);
                    }
                });
            }

            if (dest != null)
            {
                dest(result.Value);
            }
        }
    }
}
