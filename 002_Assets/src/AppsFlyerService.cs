using UnityEngine;

/// <summary>
/// AppsFlyer（インストール計測）サービス（Services が持つ）。計測 SDK はモバイル版のみで、PC では送るものがない
/// </summary>
public class AppsFlyerService : MonoBehaviour
{
	public static AppsFlyerService Create()
	{
		return new GameObject("AppsFlyerService").AddComponent<AppsFlyerService>();
	}
}
