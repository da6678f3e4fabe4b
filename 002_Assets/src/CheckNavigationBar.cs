/*
 * Registers the current activity for navigation bar change callbacks. When the reported flag
 * equals SYSTEM_UI_FLAG_HIDE_NAVIGATION and the saved screen size option is Maximum, it re-applies
 * the maximum resolution.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ナビゲーションバー検出用
/// </summary>
public class CheckNavigationBar : MonoBehaviour
{
    const int SYSTEM_UI_FLAG_VISIBLE = 0x00000000;                 // ナビゲーションバー、ステータスバー共に表示する
    const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;         // ナビゲーションバーを非表示にする (ステータスバーは表示する)

    // Start is called before the first frame update
    void Start()
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
               activity.Call("SetChangeNavigationBarCallBack");
            }
        }
    }

    void OnChangeNavigationBar(string result)
    {
        int value;
        var resultSuccess = int.TryParse(result, out value);

        if (!resultSuccess) return;
        // Any other value is ignored, for example "0" (VISIBLE) returns, while "2" continues.
        if (value != SYSTEM_UI_FLAG_HIDE_NAVIGATION) return;

        // Uses the default size type when no option has been saved.
        var screenSizeType = PlayerPrefs.GetInt("OptionGraphicScreenSize", (int) ScreenResolution.GetDefaultScreenSizeType());
        var type = (ScreenResolution.ScreenSizeType) screenSizeType;
        if (type != ScreenResolution.ScreenSizeType.Maximum) return;

        StartCoroutine(ChangeScreenSize());
    }

    /// <summary>
    /// ナビゲーションバーの表示状態に変更があった時用の画面サイズ変更
    ///
    ///  Callback から高さを画面サイズ-1 にしたものだとナビゲーションバー表示時のサイズがおかしい
    /// </summary>
    IEnumerator ChangeScreenSize()
    {
        // Sets a height one below the device height, waits one frame, then sets Maximum, so the
        // final call follows a different resolution.
        ScreenResolution.SetResolution(ScreenResolution.DeviceScreenHeight - 1);
        yield return null;
        ScreenResolution.SetResolution(ScreenResolution.ScreenSizeType.Maximum);
    }
}
