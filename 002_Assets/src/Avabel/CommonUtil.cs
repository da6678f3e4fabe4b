/*
 * Static helpers with no state of their own. The NPC check reads the global constant data and
 * tests whether an NPC number is in a comma-separated list. Three switches map a LanguageType to
 * codes for the push and auth servers, and a last helper turns a combat value into a ±10% search
 * range.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace Avabel
{
    public static class CommonUtil
    {
        /// <summary>
        /// ID・アカウント必須NPCかを判定する
        /// </summary>
        public static bool isNeedGarnorexAccountNPC(int npcNo)
        {
            ConstData constData = GlobalResources.instance.constData;

            // A missing entry, an empty value array or a list with no entries all mean the NPC
            // needs no account.
            ConstElement element = constData.Find("NeedGarnorexAccountNPC");
            if (element == null) return false;

            if (element.value.Length <= 0) return false;

            // Only the first value string is read, and empty pieces are dropped, so "1,,2" gives
            // "1" and "2"; pieces are not trimmed, so " 2" would not match 2.
            var npcNoArray = element.value[0].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (npcNoArray.Length <= 0) return false;

            string findNo = npcNo.ToString();
            // Compares decimal text exactly: 12 matches "12" but not "012".
            return Array.Exists(npcNoArray, (item) => findNo == item);
        }

        //プッシュサーバーの言語タイプに変換する
        public static int ToLanguageTypeForGarnorexPush(LanguageType type)
        {
            // Any language without a case falls back to 3, the same code Korean gets.
            var result = 3;

            switch (type) {
                case LanguageType.Japanese: result = 1; break;
                case LanguageType.English: result = 2; break;
                case LanguageType.Korean : result = 3; break;
                case LanguageType.Taiwanese : result = 4; break;
                case LanguageType.Thai : result = 11; break;
                case LanguageType.French : result = 6; break;
                case LanguageType.German : result = 7; break;
                case LanguageType.Russian : result = 8; break;
                case LanguageType.Portuguese : result = 9; break;
                case LanguageType.Spanish : result = 10; break;
                case LanguageType.Chinese: result = 5; break;
            }

            return result;
        }

        //認証サーバーの言語タイプに変換する
        public static string ToLanguageTypeForGarnorexAuth(LanguageType type)
        {
            // Unlisted languages fall back to English.
            var result = "en";

            switch (type)
            {
                case LanguageType.Japanese: result = "jp"; break;
                case LanguageType.English: result = "en"; break;
                case LanguageType.Korean: result = "ko"; break;
                case LanguageType.Taiwanese: result = "tw"; break;
                case LanguageType.Chinese: result = "zh-CN"; break;
                case LanguageType.Thai: result = "th"; break;
                case LanguageType.French: result = "fr"; break;
                case LanguageType.German: result = "de"; break;
                case LanguageType.Russian: result = "ru"; break;
                case LanguageType.Portuguese: result = "pt"; break;
                case LanguageType.Spanish: result = "es"; break;
            }

            return result;
        }
        //認証サーバーの国コードに変換する
        public static string ToCountyCodeForGarnorexAuth(LanguageType type)
        {
            // Unlisted languages fall back to "EN"; only the first four cases return upper-case
            // codes.
            var result = "EN";

            switch (type)
            {
                case LanguageType.Japanese: result = "JP"; break;
                case LanguageType.English: result = "EN"; break;
                case LanguageType.Korean: result = "KO"; break;
                case LanguageType.Taiwanese: result = "TW"; break;
                case LanguageType.Chinese: result = "zh-CN"; break;
                case LanguageType.Thai: result = "th"; break;
                case LanguageType.French: result = "fr"; break;
                case LanguageType.German: result = "de"; break;
                case LanguageType.Russian: result = "ru"; break;
                case LanguageType.Portuguese: result = "pt"; break;
                case LanguageType.Spanish: result = "es"; break;
            }

            return result;
        }

        //募集検索の戦力範囲を返却(1000以上なら1000区切りに丸め、その値の±10%を範囲とする)
        public static RangeInt CalcRecruitmentCombatRange(int baseValue)
        {
            var value = baseValue;
            // Values below 1000 keep their exact value.
            if (value >= 1000)
            {
                // Mathf.Round rounds halves to even, so 2500 gives 2000 while 3500 gives 4000;
                // 12345 gives 12000.
                value = Mathf.RoundToInt(Mathf.Round(value / 1000f) * 1000);
            }
            var lower = Mathf.RoundToInt(value - value * 0.1f);
            var upper = Mathf.RoundToInt(value + value * 0.1f);

            // RangeInt takes a start and a length: 12000 gives start 10800 and length 2400. A
            // negative base gives a negative length.
            return new RangeInt(lower, upper - lower);
        }
    }
}
