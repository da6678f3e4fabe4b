using Newtonsoft.Json;
using UnityEngine;
#if (UNITY_IOS)
using UnityEngine.iOS;
#elif (UNITY_EDITOR)
using UnityEditor;
#endif

/// <summary>
/// 認証情報
/// </summary>
public class AccountInfo
{
	public static AccountInfo inst;
	public const int TestAccountCount = 5;
	/// <summary>ユニークID </summary>
	public string unique_id;

	/// <summary>デバイスID </summary>
	public string device_uid;

	/// <summary> 通信するデバッグ用 garnorexid / token は保存しない。勝手に送るといけないから。 </summary>
	public static string default_garnorex_id = string.Empty;
	public static string default_garnorex_token = string.Empty;

	/// <summary> 機種ID </summary>
	public string req_model_id;
	
	/// <summary> OSバージョン </summary>
	public string req_os_version;
	
	/// <summary> アプリバージョン </summary>
	public string req_app_version;

	/// <summary> キャリア </summary>
	public int carrier_no;

	/// <summary> 認証キー </summary>
	public string token;

	public int sim_carrier_id = 0;

	/// <summary> 認証プラットフォーム </summary>
	public AuthPlatformType auth_platform_type;

	/// <summary> ユーザー選択済みプラン </summary>
	public int user_course_types;

	/// <summary> 選択プランが有料プランか </summary>
	public bool is_charged_course = false;

	/// <summary>
	/// アカウント情報設定
	/// </summary>
	public AccountInfo()
	{
		device_uid = string.Empty;
		unique_id    = default_garnorex_id;
		auth_platform_type = AuthPlatformType.Android;
		req_model_id   = SystemInfo.deviceModel;
		req_os_version = SystemInfo.operatingSystem;
		req_app_version = "AU.0.5.0";
		carrier_no = 2;
		token = default_garnorex_token;
		sim_carrier_id = 0;
	}
	public static void SetGarnorexId(string asoId)
	{
		default_garnorex_id = asoId;
		if( inst != null ) inst.unique_id = asoId;
	}

	public static void SetGarnorexToken(string asoToken)
	{
		default_garnorex_token = asoToken;
		if( inst != null ) inst.token = asoToken;
	}
}
