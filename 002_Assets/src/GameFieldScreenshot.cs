using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// フィールド画面のスクリーンショットを撮影して保存する
/// </summary>
public class GameFieldScreenshot
{
	private const string SAVE_FOLDER = "Screenshot";	// 保存先フォルダ名

	/// <summary>
	/// スクリーンショットを撮影して保存
	/// </summary>
	/// <param name="dst">終了時に呼ばれるアクション（成否, 成功時は保存ファイル名・拒否時は保存先）</param>
	public Coroutine StartScreenshot(Action<bool, string> dst)
	{
		return CommonUtilBase.StartCoroutine(ScreenshotTask(dst));
	}

	private IEnumerator ScreenshotTask(Action<bool, string> dst)
	{
		// 描画が終わってから撮影する
		yield return new WaitForEndOfFrame();

		string folder = Path.Combine(Application.persistentDataPath, SAVE_FOLDER);
		string fileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
		bool result = false;
		string text = string.Empty;
		try
		{
			Texture2D tex = new Texture2D(Screen.width, Screen.height);
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			tex.Apply();
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, fileName), tex.EncodeToPNG());
			result = true;
			text = fileName;
		}
		catch (UnauthorizedAccessException e)
		{
			// 保存先への書き込みが拒否された
			Debug.LogException(e);
			text = folder;
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		dst(result, text);
	}
}
