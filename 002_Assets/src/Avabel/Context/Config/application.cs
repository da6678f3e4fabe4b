using UnityEngine;

namespace Avabel.Context.Config
{
    /// <summary>
    /// アプリケーションの状態
    /// </summary>
    public static class application
    {
        // 起動済みの記録
        private const string launchedKey = "Application_Launched";

        private static bool? _isFirstLaunch;

        // インストール後初めての起動かどうか(この起動の間は変わらない)
        public static bool isFirstLaunch
        {
            get
            {
                if (!_isFirstLaunch.HasValue)
                {
                    _isFirstLaunch = !PlayerPrefs.HasKey(launchedKey);
                    PlayerPrefs.SetInt(launchedKey, 1);
                    PlayerPrefs.Save();
                }
                return _isFirstLaunch.Value;
            }
        }

        // 引き継ぎユーザの初期化を行ったかどうか
        public static bool isInheriting { get; set; }
    }
}
