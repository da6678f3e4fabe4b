/*
 * Holds static state and platform queries shared by each scene's game-system MonoBehaviour. This
 * covers server-connection flags and version strings, and platform checks that pair
 * Application.platform with the app name from PluginUtil. It also covers lazily found UIRoot
 * references, screen-to-UIRoot coordinate conversion that honours the safe area, and counters for
 * scene initialisation and shader loading. Because nearly every member is static, values survive
 * scene changes and every subclass sees the same copy. Initialisation advances only through
 * ProgInitSceneState, while shader progress is written from outside through currentShaderProgress.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;


/// <summary>
/// GameSystemBaseとそれの派生クラスでの共通定数や状態変数をまとめたクラス
/// </summary>
public class GameSystemBase : MonoBehaviour {

#region コンスタント



#endregion

#region UIRootや主要カメラ情報取得他

    
    /// <summary>
    /// 接続先のGoogle版サーバー情報 Avabelサーバの場合はtrue
    /// </summary>
    public static bool GoogleSpecialFlag = false;

    /// <summary>
    /// 開発用サーバ接続のフラグ
    /// </summary>
    public static bool DevelopFlag = false;

    /// <summary>
    /// 接続候補なサーバーマッピング情報 sad_push_server_mapping.xmlに指定されているマッピング情報
    /// </summary>
    public static List<ServerMappingInfo> OptionalServerMapping = new List<ServerMappingInfo>();

    /// <summary>
    /// 接続候補なサーバー情報 GetServerListで受け取ったXML内のインポート先XML
    /// </summary>
    public static List<ServerInfo> OptionalServerInfo = new List<ServerInfo>();
    
    /// <summary>
    /// ローカル開発ビルド作成サーバーの使用フラグ
    /// </summary>
    public static bool isDevelopServer = false;

    /// <summary>
    /// 審査中のクライアントであるかのフラグ
    /// </summary>
    public static bool isUnderReview = false;

    /// <summary>
    /// UnityEditor上での動作かを表すためのフラグ
    /// </summary>
    public static bool IsEditorForceGarnorexId {
        get {
            // True only in the editor or a Windows standalone player, and only when the settings
            // file exists at this relative path, which resolves against the process working
            // directory.
            return ( Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer ) && System.IO.File.Exists( "ProjectSettings\\AvabelEditorSpecialSetting.xml" );
        }
    }

    /// <summary>
    /// 旧サーバーとの通信であるか
    /// </summary>
    public static bool isOldVerServer = false;
    
    /// <summary>
    /// 現在起動しているクライアントのバージョン
    /// </summary>
    public static string appliVersion;

    /// <summary>
    /// 互換性のあるサーバーバージョン
    /// </summary>
    public static string clientcompatibleServerVersion;

    /// <summary>
    /// 現在接続しているサーバーのバージョン
    /// </summary>
    public static string serverVersion;

    /// <summary>
    /// GameSystemBaseクラスを継承した各シーンのGameSystem系クラスの実体
    /// </summary>
    public static GameSystemBase base_inst { get; protected set; }
    
    /// <summary>
    /// デバッグで強制的にAndroidTVフラグをon
    /// </summary>
    public static bool debugForceAndroidTVPlatform = false;

    /// <summary>
    /// Google Play版フラグ
    /// </summary>
    public static bool IsGoogleplayPlatform {
        get {
            // Both the release and the test Google Play app names count, so a test build also
            // reports as Google Play.
            return ( Application.platform == RuntimePlatform.Android && (
                PluginUtil.GetAppliName().Equals( GameConstants.googleplayAppName ) ||
                PluginUtil.GetAppliName().Equals( GameConstants.googleplayAppNameTest ) ) );
        }
    }
    /// <summary>
    /// Norvelin(小悠)版フラグ
    /// </summary>
    public static bool IsNorvelinPlatform {
        get {
            // 例によってこれでOKといえるかは微妙だが、AsoAppNameで判別する
            return ( Application.platform == RuntimePlatform.Android && (
                PluginUtil.GetAppliName().Equals( GameConstants.norvelinAppName ) ||
                PluginUtil.GetAppliName().Equals( GameConstants.norvelinAppNameTest ) ) );
        }
    }
    /// <summary>
    /// Ones版フラグ
    /// </summary>
    public static bool IsOnesCompanyPlatform {
        get {
            // 例によってこれでOKといえるかは微妙だが、AsoAppNameで判別する
            return ( Application.platform == RuntimePlatform.Android && PluginUtil.GetAppliName().Equals( GameConstants.onesCompanyAppName ) );
        }
    }

    /// <summary>
    /// IsDevelopAndroidPlatformフラグ
    /// </summary>
    public static bool IsDevelopAndroidPlatform {
        get {
            // 例によってこれでOKといえるかは微妙だが、AsoAppNameで判別する
            return ( Application.platform == RuntimePlatform.Android && (
                PluginUtil.GetAppliName().Equals( GameConstants.developAppName ) || PluginUtil.GetAppliName() == GameConstants.googleplayAppNameTest ) );
        }
    }
    
    /// <summary>
    /// IsAndroidTVPlatformフラグ
    /// </summary>
    public static bool IsAndroidTVPlatform() {
        // The debug override is checked first, so it returns true on any platform, including
        // non-Android ones.
        if ( debugForceAndroidTVPlatform ) {
            return true;
        }
        // Real detection needs Android plus the leanback launcher category that PluginUtil
        // reports.
        if ( Application.platform == RuntimePlatform.Android && PluginUtil.hasLeanbackLauncherCategory() ) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// プッシュ通知が有効であるか
    /// </summary>
    public static bool IsEnablePushNotifications {
        get {
            bool enabled = false;
            // 定数指定を最初に見ておく
            ConstElement elem = GlobalResources.instance.constData.Find( "IsEnabledPushNotifications" );
            // A missing constant leaves enabled false, and only the first element of its value is
            // compared with "1".
            if ( elem != null ) {
                enabled = elem.value[ 0 ] == "1";
            }
            // iOS版とGoogle Play版がプッシュ通知OK
            bool result = Application.platform == RuntimePlatform.IPhonePlayer;
            result |= ( Application.platform == RuntimePlatform.Android && GameSystemBase.IsGoogleplayPlatform );
            // The constant and the platform must both agree; for example, a constant of "1" on a
            // Windows player still yields false.
            return enabled && result;
        }
    }

    /// <summary>
    /// WindowsPlayer版フラグ
    /// </summary>
    public static bool IsWindowsPlatform
    {
        get
        {
            // Running as a Windows standalone player is not enough; the app name must also match
            // one of the two Windows names.
            return (Application.platform == RuntimePlatform.WindowsPlayer && (
                    PluginUtil.GetAppliName().Equals(GameConstants.windowsAppName) ||
                    PluginUtil.GetAppliName().Equals(GameConstants.windowsAppNameDev)));
        }
    }

    /// <summary>
    /// Windowsストアアプリ版フラグ
    /// </summary>
    public static bool IsWinAppPlatform
    {
        get
        {
            return ((Application.platform == RuntimePlatform.WSAPlayerX86 ||
                     Application.platform == RuntimePlatform.WSAPlayerX64 ||
                     Application.platform == RuntimePlatform.WSAPlayerARM) && (
                    PluginUtil.GetAppliName().Equals(GameConstants.winappAppName) ||
                    PluginUtil.GetAppliName().Equals(GameConstants.winappAppNameDev)));
        }
    }
    
    /// <summary>
    /// uiRoot is cached from a lookup by object name, and _staticUIRoot from a lookup by the
    /// GameConstants path.
    /// </summary>
    protected static UIRoot uiRoot                  = null;
    protected static UIRoot _staticUIRoot           = null;

    /// <summary>
    /// UIの既定フォント
    /// </summary>
    [SerializeField] protected UIFont defaultFont = null;
    
    /// <summary>
    /// 現在のUIRootを返す
    /// </summary>
    public static UIRoot UIRoot {
        get {
            // Unity's == reports a destroyed object as null, so a root destroyed by a scene change
            // triggers a fresh lookup here.
            if ( uiRoot == null ) {
                SetUIRootTmp();
            }
            return uiRoot;
        }
    }
    
    /// <summary>
    /// 現在のStaticUIRootを返す
    /// </summary>
    public static UIRoot staticUIRoot {
        get {
            if ( !_staticUIRoot ) {
                // The found component is cached until it is destroyed, after which the implicit
                // bool check above runs the lookup again.
                _staticUIRoot = GameObject.Find( GameConstants.STATIC_UI_ROOT_PATH ).GetComponent<UIRoot>();
            }
            return _staticUIRoot;
        }
    }

    /// <summary>
    /// ばねポジションなどで設定しているUIRootの幅を返す
    /// </summary>
    public static float UIRootWidth {
        get {
            if ( uiRoot == null ) {
                SetUIRootTmp();
            }
            if ( uiRoot ) {
                // Keeps the screen aspect at the root's fixed height; for example, a 1920x1080
                // screen with manualHeight 640 gives 1920*640/1080 ≈ 1137.8.
                return Screen.width * uiRoot.manualHeight / Screen.height;
            }
            // Returns 0 when no root was found, so callers get a zero size rather than an
            // exception.
            return 0;
        }
    }

    /// <summary>
    /// ばねポジションなどで設定しているUIRootの高さを返す
    /// </summary>
    public static float UIRootHeight {
        get {
            if ( uiRoot == null ) {
                SetUIRootTmp();
            }
            if ( uiRoot ) {
                return uiRoot.manualHeight;
            }
            return 0;
        }
    }

    private static void SetUIRootTmp() {
        // Looks up the root by a fixed object name; if nothing is found, uiRoot stays null and the
        // width and height getters return 0.
        GameObject ob = GameObject.Find( "UI Root (2D)" );
        if ( ob ) {
            uiRoot = ob.GetComponent<UIRoot>();
        }
    }

    /// <summary>
    /// 画面上の座標からUIRoot上の座標に変換する
    /// 20150710 座標変換後の調整を、セーフエリアを考慮して行うよう修正
    /// </summary>
    /// <param name="screenPos">画面上の座標</param>
    public static Vector3 GetPositionOnUIRoot( Vector3 screenPos ) {
        float width = Screen.width;
        float height = Screen.height;
        // Maps the screen to -1 at the left edge, 0 at the centre and 1 at the right edge; for
        // example, x=250 on a 1000-wide screen gives -0.5.
        float normalizedX = screenPos.x / width * 2 - 1;             // 画面中央を原点とした正規化座標 (-1 ~ 1)
        float normalizedY = screenPos.y / height * 2 - 1;            // 同上
        Rect area = ScreenResolution.safeArea;                      // 論理解像度での Safe area
        // Divides the safe area by the device screen size so that its insets become fractions of
        // the screen.
        Rect normalizedArea = new Rect( area.x / ScreenResolution.DeviceScreenWidth, area.y / ScreenResolution.DeviceScreenHeight,
            area.width / ScreenResolution.DeviceScreenWidth, area.height / ScreenResolution.DeviceScreenHeight );  // 実解像度での Safe area
        Vector3 correction = Vector3.zero;      // 画面左下へのオフセット (実解像度)
        if ( normalizedX < 0 ) {            // マイナスは左側を指している
            // For the left half, the correction is the width of the left inset; for example, a
            // 0.05 inset on a 1000-wide screen gives 50.
            correction.x = width * normalizedArea.x;
        }
        else if ( normalizedX > 0 ) {
            // For the right half, the correction is the width beyond the safe area's right edge;
            // with x 0.05 and width 0.9, that is 1000 - 950 = 50.
            correction.x = width - width * ( normalizedArea.width + normalizedArea.x );
        }
        if ( normalizedY < 0 ) {            // マイナスは下側を指している
            correction.y += height * normalizedArea.y;
        }
        else if ( normalizedY > 0 ) {
            correction.y += height - height * ( normalizedArea.height + normalizedArea.y );
        }
        // Points are pushed outward in proportion to their distance from the centre, while a point
        // exactly at the centre is unchanged. With the numbers above, x=0 becomes -50 and x=1000
        // becomes 1050.
        screenPos.x += normalizedX * correction.x;     // 画面左側・下側が指している場合は値が小さくなり、画面右側・上側が指している場合は値が大きくなる
        screenPos.y += normalizedY * correction.y;
        // Scales the whole vector, z included, by UIRootHeight over the screen height; the origin
        // stays at the bottom-left.
        return screenPos * UIRootHeight / height;       // 画面の解像度に対して UIRootのサイズ換算をして返す
    }

    #region 初期化状態
    /// <summary>
    /// 初期化状態を示すenum 分かりやすく上から順に列挙しておく
    /// no1以外はファイルのDL状況も含む
    /// </summary>
    public enum sceneInitState {
        Begin,            // 全て未完
        ShortCut,         // メッセージ部など
        MyPlayer,         // マイプレイヤー
        /// <summary>
        /// MAX marks completion and also serves as the total step count for totalProgress.
        /// </summary>
        MAX
    }
    /// <summary>
    /// 初期化状態を示す変数
    /// </summary>
    private static sceneInitState init_state = sceneInitState.Begin;

    /// <summary>
    /// 初期化状態を返す
    /// </summary>
    public static sceneInitState initSceneState {
        get {
            return init_state;
        }
    }

    /// <summary>
    /// 初期化済みチェック
    /// </summary>
    public static bool isEnableInit( sceneInitState _state ) {
        // True only when _state is exactly one step after the current state. For example, with
        // init_state at Begin, only ShortCut passes, so the check means the given state is the
        // next to run.
        return ( ( int ) _state - 1 == ( int ) init_state );
    }

    /// <summary>
    /// 初期化終了かを返す
    /// </summary>
    public static bool isInitFinished {
        get {
            return ( initSceneState == sceneInitState.MAX );
        }
    }

    /// <summary>
    /// 通常の進行度
    /// </summary>
    public static int totalProgress {
        get {
            // over部分はファイルのDLなどが入るのでとりあえずは省く
            return ( int ) GameSystemBase.sceneInitState.MAX;
        }
    }
    /// <summary>
    /// 通常の進行度
    /// </summary>
    public static int currentProgress {
        get {
            // Begin reports 0 and every other state reports its ordinal, against a total of 3
            // (MAX).
            return initSceneState == sceneInitState.Begin ? 0 : ( int ) initSceneState;
        }
    }

    /// <summary>
    /// 「sceneInitState」の値を一つ進める
    /// </summary>
    public static bool ProgInitSceneState() {
        if ( init_state != sceneInitState.MAX ) {
            // Trace of the first call: Begin becomes ShortCut, ShortCut+1 is MyPlayer rather than
            // MAX, so the method returns false.
            init_state++;
            if ( init_state + 1 == sceneInitState.MAX ) {
                // Trace of the second call: ShortCut becomes MyPlayer, and MyPlayer+1 equals MAX,
                // so the state jumps straight to MAX and the method returns true. MyPlayer is
                // therefore never held as the stored state.
                init_state = sceneInitState.MAX;
                return true;
            }
            return false;
        }
        // Once at MAX, further calls change nothing and keep returning true.
        return true;
    }
    #endregion

    #region シェーダーの状態
    /// <summary>
    /// シェーダーのロードが終っているかを返す
    /// </summary>
    public static bool shaderLoadFinished {
        get {
            // Finished once progress reaches the fixed total of 5; the setter does not clamp, so
            // any larger value also counts as finished.
            return totalShaderProgress <= currentShaderProgress;
        }
    }
    /// <summary>
    /// シェーダーのロードの終わり数
    /// </summary>
    public static int totalShaderProgress {
        get {
            return 5;
        }
    }

    /// <summary>
    /// シェーダーロードの進行度を返す
    /// </summary>
    public static int currentShaderProgress {
        get {

            return cur_shader_progress;
        }
        set {
            cur_shader_progress = value;
        }
    }
    /// <summary>
    /// 現在のシェーダーの進行値
    /// </summary>
    private static int cur_shader_progress = 0;

    #endregion
    #endregion
}
