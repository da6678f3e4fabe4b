using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace UGUI
{
    /// <summary>
    /// サーバから落としたファイルを端末にキャッシュする。
    /// サーバの「ファイル名.md5」とキャッシュのハッシュを比べて更新が要るか判定する。
    /// </summary>
    public static class CacheUtil
    {
        /// <summary>
        /// キャッシュの更新が要るか確認する（キャッシュが無い、ハッシュが取れない、ハッシュが違う場合は更新）
        /// </summary>
        public static IEnumerator CheckUpdate(string md5Url, string cachePath, Action<bool> result)
        {
            if (!File.Exists(cachePath))
            {
                result(true);
                yield break;
            }

            string md5Error = null;
            string md5Text = null;
            yield return WWWUtil.LoadWWW(
                (string error, string text) =>
                {
                    md5Error = error;
                    md5Text = text;
                }
                , md5Url
                , null
                , new Dictionary<string, string> { { "Cache-Control", "no-cache" } }
                , 30f
                , 1
            );

            if (md5Error != null || string.IsNullOrEmpty(md5Text))
            {
                result(true);
                yield break;
            }

            // 「ハッシュ ファイル名」の形式でも先頭のハッシュだけを見る
            string serverHash = md5Text.Trim().Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0];
            result(!string.Equals(serverHash, GetMD5(cachePath), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// キャッシュを読む
        /// </summary>
        public static bool Load(string cachePath, out byte[] bytes)
        {
            bytes = null;
            try
            {
                if (!File.Exists(cachePath))
                {
                    return false;
                }
                bytes = File.ReadAllBytes(cachePath);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("CacheUtil.Load: " + cachePath + ": " + e.Message);
                bytes = null;
                return false;
            }
        }

        /// <summary>
        /// キャッシュに書く
        /// </summary>
        public static bool Save(string cachePath, byte[] bytes)
        {
            if (bytes == null)
            {
                return false;
            }
            try
            {
                string dir = Path.GetDirectoryName(cachePath);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllBytes(cachePath, bytes);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("CacheUtil.Save: " + cachePath + ": " + e.Message);
                return false;
            }
        }

        private static string GetMD5(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }
    }
}
