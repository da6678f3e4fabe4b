/*
 * Runs once at startup as a coroutine and prepares the device before handing over to the
 * "SceneGameLogo" scene. Start copies the inspector flag into GameConstants and caps the frame
 * rate at 30 on mobile, Windows and WSA players. It then fixes the screen to landscape and, on
 * those players outside develop mode, initializes localized dynamic fonts. It falls back to the
 * public server when none is chosen, leaves fullscreen, waits one second and loads the logo scene.
 * One-frame yields separate the orientation and fullscreen changes so each applies before the next
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


// 新しいゲームシステムの起動
public class SceneStart : MonoBehaviour
{
    /// <summary>
    /// Static staging-server descriptor built once when the class loads; its object initializer
    /// also sets the proxy resource URL, marks it as semi-develop and gives it an empty mapping
    /// list.
    /// </summary>
    public static ServerInfo publicServerInfoStaging = new ServerInfo(false, 100,
        "Stagingサーバ",
        "game011.game-server.example", 32000,
        "https://cdn.game-server.example/",
        "game_resources_staging/",
        GameConstants.webAPIHttpHostPubJp,
        null
        )
    {
        ProxyResourceServerDataUrlFormat = "https://cdn.game-server.example/game_resources_staging/",
        semiDevelopServer = true,
        serverMappingInfoList = new ServerMappingInfoList()
    };

    /// <summary>
    /// Inspector value that Start copies into the static GameConstants flag, so the static ends up
    /// holding whatever this scene object was given.
    /// </summary>
    public bool bServerGroupNoForceLAN = false;


    IEnumerator Start ()
	{
        // 遠隔サーバ接続フラグ
        GameConstants.bServerGroupNoForceLAN = this.bServerGroupNoForceLAN;

        // ターゲットフレームレート
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86)
        {
            Application.targetFrameRate = 30;
        }

        // 表示を横向きに固定
        var rotationSetting = new ScreenRotationSetting();
        if (rotationSetting.GetAutoRotation() == true)
        {
            // A portrait screen is first forced to LandscapeLeft and given one frame, so the
            // switch to landscape applies before AutoRotation is set.
            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                yield return null;
            }
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        else
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        // Nguiフォント初期化(DevelopではDynamicフォント使用)
        if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86)
            && !GameSystemBase.DevelopFlag)
        {
            StringTable.SetLanguageType(CommonUtilBase.GetTerminalLocale());
            NguiDynamicFontController.Init();
            // 一時キャッシュの破棄
            NguiDynamicFont.ClearCache();
        }

        // 起動スピード改善
        var serverInfo = ServerInfo.currentServerInfo;
        // The default server is filled in only when none has been chosen yet, so an existing
        // selection is kept.
        if (serverInfo == null)
        {
            ServerInfo.currentServerInfo = GameConstants.PublicServerInfo;
        }

        // 予約誤差改善
        yield return null;

        // フルスクリーンなら抜ける
        if (Screen.fullScreen == true)
        {
            // Leaving fullscreen takes effect on a later frame, hence the yield before the wait
            // and the resolution reset.
            Screen.fullScreen = false;
            yield return null;
        }

        // ゲームクライアント起動までのログを観察したい場合は以下をコメントアウトすることも検討
        yield return new WaitForSeconds(1.0f);

        // ゲームクライアント起動
        ScreenResolution.ResetScreenSizeLandScape();
        // Yielding the AsyncOperation suspends this coroutine until the logo scene has finished
        // loading.
        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SceneGameLogo");
    }
}
