using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 新しいバージョンのAPKをダウンロードしてインストーラーに渡す
/// </summary>
public class InstallApk : MonoBehaviour
{
    // ダウンロードしたAPKの一時ファイル
    private static string temporaryFilePath
    {
        get { return Path.Combine(Application.temporaryCachePath, "VersionUp.apk"); }
    }

    /// <summary>
    /// 前回ダウンロードした一時ファイルを消す
    /// </summary>
    public static void clearTemporaryFile()
    {
        if (File.Exists(temporaryFilePath))
        {
            File.Delete(temporaryFilePath);
        }
    }

    /// <summary>
    /// ダウンロードしてインストールを始める。進捗(0～1)を返しながら進む
    /// </summary>
    /// <param name="url">APKのURL</param>
    public IEnumerator startVersionUp(string url)
    {
        using (var www = new WWW(url))
        {
            while (!www.isDone)
            {
                yield return www.progress;
            }
            yield return 1f;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("InstallApk: download error " + www.error);
                yield break;
            }

            clearTemporaryFile();
            File.WriteAllBytes(temporaryFilePath, www.bytes);
        }

        // インストーラーを起動
        Application.OpenURL("file://" + temporaryFilePath);
    }
}
