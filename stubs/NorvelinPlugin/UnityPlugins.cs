// Stand-in for the platform SDK's Android plug-in com.norvelin.pokebel.unity.UnityPlugins (in place of the plug-in, which Windows lacks): NorvelinSDK's static calls reach it through AndroidJavaClass.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Norvelin.Pokebel.Unity
{
	// What the plug-in answers on a device without WeChat: SDKInit the app's version (versionCode 1, versionName
	// Application.version) and wxSupport false (the WeChat entry and payment stay hidden); getDeviceId the device's id, 16 hex
	// digits made at the first call and kept in the data folder (one id per data folder, as a device keeps its id: the guest
	// entry signs in with it). The plug-in's other calls (its start, WeChat's and Alipay's sign-in, payment and sharing, the
	// anti-cheat cookies) reach apps this machine lacks; the bridge answers them nothing.
	public static class UnityPlugins
	{
		public static string SDKInit(AndroidJavaObject activity, string wxAppId, string objectName, string payMethod, string authorizationMethod)
		{
			return new JObject { ["versionCode"] = "1", ["versionName"] = Application.version, ["wxSupport"] = false }.ToString();
		}

		public static string getDeviceId(AndroidJavaObject activity)
		{
			string file = Path.Combine(Application.persistentDataPath, "device-id");
			if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
			return File.ReadAllText(file);
		}
	}
}
