using UnityEngine;

namespace Valritor.PlatformUtil
{
    /// <summary>
    /// 端末ごとの設定の窓口 (画面の輝度、言語のカルチャ)
    /// </summary>
    public static class Context
    {
        // 端末の輝度設定を読めない環境での端末の輝度
        private const float defaultSystemScreenBrightness = 1f;

        // アプリで指定している輝度 (負の値は端末の設定に従う)
        private static float _screenBrightness = -1f;

        /// <summary>
        /// 端末の輝度設定 (0～1)
        /// </summary>
        public static float systemScreenBrightness
        {
            get { return defaultSystemScreenBrightness; }
        }

        /// <summary>
        /// アプリの画面の輝度 (0～1、負の値を入れると端末の設定に戻す)
        /// </summary>
        public static float screenBrightness
        {
            get { return _screenBrightness < 0f ? systemScreenBrightness : _screenBrightness; }
            set { _screenBrightness = value < 0f ? -1f : Mathf.Clamp01(value); }
        }

        /// <summary>
        /// 端末の言語に合うカルチャ名
        /// </summary>
        public static string GetCultureCode(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Japanese: return "ja-JP";
                case SystemLanguage.Korean: return "ko-KR";
                case SystemLanguage.ChineseTraditional: return "zh-TW";
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified: return "zh-CN";
                case SystemLanguage.Thai: return "th-TH";
                case SystemLanguage.French: return "fr-FR";
                case SystemLanguage.German: return "de-DE";
                case SystemLanguage.Russian: return "ru-RU";
                case SystemLanguage.Portuguese: return "pt-BR";
                case SystemLanguage.Spanish: return "es-ES";
            }
            return "en-US";
        }
    }
}
