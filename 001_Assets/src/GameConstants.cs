/*
 * Holds the client's fixed settings and small lookup helpers: server endpoints, app identifiers,
 * settings-file and terms URLs, product-id classification, resource folder names, keys into the
 * server constant data, and shared enums. Most helpers branch on StringTable.languageType or
 * Application.platform. The URL getters build on ServerInfo.currentServerInfo, so they are only
 * meaningful once a current server is set. Mutable static state covers the chosen resource folder,
 * the cached entrance numbers, a custom WvW server number and the force-LAN flag. Helpers that
 * read GlobalResources.instance.constData dereference it directly, so that data must be loaded
 * before they are called.
 */
using UnityEngine;
using System.IO;
using System;

public class GameConstants
{
#region ゲーム設定
	/// <summary>
	/// 1フレームごとの最大消費時間
	/// </summary>
	public const long LoopMaxMsPerFrame = 8;

	public const int SEX_MALE = 0;
	public const int SEX_FEMALE = 1;
	public const float MOVE_SEND_INTERVAL = 0.1f;
#endregion


#region WebApi接続
	/// <summary>
	/// Web API host names per region, in public and test pairs. GetDevelopServerWebAPIHttpHost
	/// picks among the test hosts, and the public ones feed the webHost argument of the ServerInfo
	/// templates below. Static field initializers run in textual order, so these must stay above
	/// those templates; moved below, a template would capture null.
	/// </summary>
	public static readonly string webAPIHttpHostPubJp = "www.game-portal.example";
	public static readonly string webAPIHttpHostTestJp = "test.game-portal.example";
	public static readonly string webAPIHttpHostPubEn = "en.game-portal.example";
	public static readonly string webAPIHttpHostTestEn = "test-en.game-portal.example";
	public static readonly string webAPIHttpHostPubTw = "tw.game-portal.example";
	public static readonly string webAPIHttpHostTestTw = "test-tw.game-portal.example";
	public static readonly string webAPIHttpHostPubCn = "shop.partner-games.example";
	public static readonly string webAPIHttpHostTestCn = "shop.test.partner-games.example";
	/// <summary>
	/// Unlike the other hosts, this one carries a port and a trailing slash. The Chinese public
	/// template uses it as its web host.
	/// </summary>
	public static readonly string webAPIHttpHostLANCn = "192.168.1.211:8083/";
	public static readonly int serverGroupNoCnLAN = 220;
	public static readonly int serverGroupNoCnTest = 230;
	public static readonly int serverGroupNoCn = 240;
	// テスト用にLAN強制接続できるようにする。
	public static bool bServerGroupNoForceLAN = false;
#endregion


#region アプリ設定
	/// <summary>
	/// These strings act as storage keys, so renaming one loses access to any value already saved
	/// under the old text.
	/// </summary>
	public const string JEWEL_CREATE_RELEASE_PREF_NAME = "ReleaseCreateJewel";
	public const string JEWEL_EQUIP_NOTICE_PREF_NAME = "NoticeEquipJewel";
	public const string AQUIP_AROUSAL_RELEASE_SHOW_PREF_NAME = "ReleaseShowEquipArousal";
	/// <summary>
	/// Both are const, so OFFLINE_DUNGEON_SAVE_PATH is joined at compile time into
	/// "/OffLineDungeon/OfflineState". Each save path starts with a slash and carries no base
	/// directory, so the caller must prefix one.
	/// </summary>
	public const string OFFLINE_DUNGEON_SAVE_DIRECTORY = "/OffLineDungeon";
	public const string OFFLINE_DUNGEON_SAVE_PATH = OFFLINE_DUNGEON_SAVE_DIRECTORY + "/OfflineState";
	public const string OFFLINE_DUNGEON_SAVE_ENDS = ".data";
	public const string OFFLINE_DUNGEON_PASS = "YOURPASS";
	/// <summary>
	/// A second layout with the directory "/data1" and the file "/data1/data1";
	/// OFFLINE_DUNGEON_SAVE_PATH_VER3 below is a third file name in the same directory.
	/// </summary>
	public const string NEW_OFFLINE_DUNGEON_SAVE_PATH = "/data1/data1";
	public const string NEW_OFFLINE_DUNGEON_SAVE_DIRECTORY = "/data1";
	public const byte OFFLINE_DUNGEON_KEY = 0x24;
	public const string OFFLINE_DUNGEON_SAVE_PATH_VER3 = "/data1/data1_2";
	public const string ENCRYPTION_KEY = "YOUR_KEY";

	/// <summary>
	/// Avabelの公開サーバー情報（日本）
	/// </summary>
	public static ServerInfo publicServerInfoJp = new ServerInfo(
		isDevelop:	false,
		serverGroupNo:							120,
		name:								"***日本（本番）***",
		host:					"game001.game-portal.example",
		port:						32200,
		resSrvUrl:					"https://cdn.game-resources.example/",
		resDirPath:			"pokebel_game_resources_official/",
		webHost:						webAPIHttpHostPubJp);

	/// <summary>
	/// Avabelの公開サーバー情報（輸出用）
	/// </summary>
	public static ServerInfo publicServerInfoEn = new ServerInfo(
		isDevelop:	false,
		serverGroupNo:							140,
		name:								"***英語（本番）***",
		host:					"game016.game-portal.example",
		port:						32400,
		resSrvUrl:					"https://cdn.game-resources.example/",
		resDirPath:			"pokebel_game_resources_official/",
		webHost:						webAPIHttpHostPubEn);

	/// <summary>
	/// Avabelの公開サーバー情報（台湾）
	/// </summary>
	public static ServerInfo publicServerInfoTw = new ServerInfo(
		isDevelop:	false,
		serverGroupNo:							150,
		name:								"***台湾（本番）***",
		host:					"game022.game-portal.example",
		port:						32500,
		resSrvUrl:					"https://cdn.game-resources.example/",
		resDirPath:			"pokebel_game_resources_official/",
		webHost:						webAPIHttpHostPubTw,
		proxyWebSiteCode:					ProxyWebSiteCode.Tw);

	/// <summary>
	/// Avabelの公開サーバー情報（中国）
	/// </summary>
	public static ServerInfo publicServerInfoCn = new ServerInfo(
		isDevelop:	false,
		serverGroupNo:							220,
		name:								"***中国（本番）***",
		host:					"192.168.1.187",
		port:						33200,
		resSrvUrl:					"https://storage.game-resources.example/resources/",
		resDirPath:			"pokebel_game_resources_official/",
		webHost:						webAPIHttpHostLANCn,
		proxyWebSiteCode:					ProxyWebSiteCode.LANCn);

	/// <summary>
	/// Japanese, Taiwanese and Chinese each get their own test host. Every other language,
	/// including Korean, Thai and the European ones, falls through to the English test host.
	/// </summary>
	public static string GetDevelopServerWebAPIHttpHost(LanguageType langType)
	{
		if (langType == LanguageType.Japanese)
		{
			return webAPIHttpHostTestJp;
		}
		else if (langType == LanguageType.Taiwanese)
		{
			return webAPIHttpHostTestTw;
		}
		else if (langType == LanguageType.Chinese)
		{
			return webAPIHttpHostTestCn;
		}
		else
		{
			return webAPIHttpHostTestEn;
		}
	}

	/// <summary>
	/// Picks a public server template from the current UI language, with the same three special
	/// cases as GetDevelopServerWebAPIHttpHost and English as the fallback. It returns what Clone()
	/// gives for that template, not the static field itself, so callers do not receive the shared
	/// instance. Only the Taiwanese and Chinese templates pass a proxyWebSiteCode; the others take
	/// the constructor's default.
	/// </summary>
	public static ServerInfo PublicServerInfo
	{
		get
		{
			if (StringTable.languageType == LanguageType.Japanese)
			{
				return publicServerInfoJp.Clone();
			}
			else if (StringTable.languageType == LanguageType.Taiwanese)
			{
				return publicServerInfoTw.Clone();
			}
			else if (StringTable.languageType == LanguageType.Chinese)
			{
				return publicServerInfoCn.Clone();
			}
			return publicServerInfoEn.Clone();
		}
	}
	
	/// <summary>
	/// Package and application identifiers per distribution channel. Several are composed from
	/// these short package names, for example developPkgName is onesCompanyPkgName plus "_test".
	/// </summary>
	public static readonly string onesCompanyPkgName = "pokebel-ent";
	public static readonly string onesCompanyAppName = "com.norvelin.pokebel";
	
	/// <summary>
	/// This relies on textual initialization order. If the field moved above onesCompanyPkgName, it
	/// would read null, and string concatenation would quietly yield just "_test".
	/// </summary>
	public static readonly string developPkgName = onesCompanyPkgName + "_test";
	public static readonly string developAppName = "com.garnorex." + developPkgName;
	
	public static readonly string googleplayPkgName = "pokebel";
	public static readonly string googleplayAppName = "com.garnorex." + googleplayPkgName;
	public static readonly string googleplayPkgNameTest = googleplayPkgName + "_test";
	public static readonly string googleplayAppNameTest = "com.garnorex." + googleplayPkgNameTest;
	
	public static readonly string norvelinPkgName = "pokebel";
	public static readonly string norvelinAppName = "com.norvelin." + norvelinPkgName;
	public static readonly string norvelinPkgNameTest = norvelinPkgName + "_test";
	public static readonly string norvelinAppNameTest = "com.norvelin." + norvelinPkgNameTest;

	/// <summary>
	/// The platform app identifiers reuse the package names above, so changing a package name also
	/// changes every identifier built from it.
	/// </summary>
	public static readonly string iPhoneAppName = "com.norvelin." + norvelinPkgName;
	public static readonly string iPhoneEnterpriseAppName = "com.garnorex." + onesCompanyPkgName;
	public static readonly string windowsAppName = "com.garnorex." + googleplayPkgName;
	public static readonly string windowsAppNameDev = "com.garnorex." + googleplayPkgName;
	public static readonly string winappAppName = "com.garnorex." + googleplayPkgName;
	public static readonly string winappAppNameDev = "com.garnorex." + googleplayPkgNameTest;
	/// <summary>
	/// Allow-list holding exactly the two identifiers built from googleplayPkgName: the release one
	/// and the "_test" one.
	/// </summary>
	public static readonly string[] GooglePlusEnableApps = new string[]{
		googleplayAppName,
		googleplayAppNameTest,
	};

	public static readonly string iPhoneAppID = "YOUR_IPHONE_APP_ID";

	public static readonly string batchDataDL = "batchDataDL";
	public static readonly string hasDownloadMasterData = "hasDownloadMasterData";


	/// <summary>
	/// Fallback settings file for English and for any language without its own entry.
	/// AvabelSettingFileName chooses among these names.
	/// </summary>
	private static readonly string avabelSettingFileNameEn	= "PokebelSettingEn.xml";

	#region トランスレーション対応なしでStringTable経由のファイル名（日本語固定）
	private static readonly string avabelSettingFileNameJp	= "PokebelSetting.xml";
	private static readonly string avabelSettingFileNameKr	= "PokebelSettingKr.xml";
	private static readonly string avabelSettingFileNameTw	= "PokebelSettingTw.xml";
	private static readonly string avabelSettingFileNameTh	= "PokebelSettingTh.xml";
	private static readonly string avabelSettingFileNameFr	= "PokebelSettingFr.xml";
	private static readonly string avabelSettingFileNameDe	= "PokebelSettingDe.xml";
	private static readonly string avabelSettingFileNamePt	= "PokebelSettingPt.xml";
	private static readonly string avabelSettingFileNameRu	= "PokebelSettingRu.xml";
	private static readonly string avabelSettingFileNameEs	= "PokebelSettingEs.xml";
	private static readonly string avabelSettingFileNameCn	= "PokebelSettingCn.xml";
	#endregion

	private static readonly string avabelSettingXmlHostEn = "resource.game-info.example";
	private static readonly string avabelSettingXmlHostTw = "tw-resource.game-info.example";
	private static readonly string avabelSettingXmlHostCn = "storage.game-resources.example/";
	private static readonly string avabelSettingXmlPath = "/game_resourses_pub/";
	private static readonly string plannerSettingXmlHostEn = "resource.game-info.example";
	private static readonly string plannerSettingXmlHostTw = "tw-resource.game-info.example";
	private static readonly string plannerSettingXmlPath = "/pokebel_game_resources_official/";

	/// <summary>
	/// These are the final segments of store product ids, as extracted by
	/// GetProductIdKeyByProductId. The four normal keys are subscription courses; extraloginbonus
	/// is tested separately and is classed as a one-time item.
	/// </summary>
	public static readonly string productIdKey_normal300 = "normal300";
	public static readonly string productIdKey_normal350 = "normal350";
	public static readonly string productIdKey_normal500 = "normal500";
	public static readonly string productIdKey_normal700 = "normal700";
	public static readonly string productIdKey_extraloginbonus = "extraloginbonus";

	/// <summary>
	/// IsCourseProductId tests membership with Array.IndexOf, so a match must be exact and
	/// case-sensitive. A key added to this array becomes a subscription in both item-type helpers.
	/// </summary>
	private static readonly string[] CourseProductIdKeys = new string[] {
		productIdKey_normal300,
		productIdKey_normal350,
		productIdKey_normal500,
		productIdKey_normal700,
	};

	/// <summary>
	/// Codes sent to the Web API. The WebAPIPlatformCode and WebAPIDistributionCode getters choose
	/// which code applies to the running build.
	/// </summary>
	private static readonly string WebAPIPlatformCodeAndroid = "android";
	private static readonly string WebAPIPlatformCodeIPhone = "iphone";
	private static readonly string WebAPIPlatformCodeWindows = "Windows";
	private static readonly string WebAPIPlatformCodeWinApp = "WinApp";

	private static readonly string WebAPIDistributionCodeGarnorex = "garnorex";
	private static readonly string WebAPIDistributionCodeGoogleplay = "googleplay";
	private static readonly string WebAPIDistributionCodeNorvelin = "norvelinpf";
	private static readonly string WebAPIDistributionCodeApple = "apple";

	/// <summary>
	/// Japanese and Korean share the Taiwanese host, Chinese has its own, and every other language
	/// gets the English host. Every branch assigns host, so the result is never null.
	/// </summary>
	private static string GetAvabelSettingXmlHost(LanguageType language)
	{
		string host = null;

		if (language == LanguageType.Taiwanese ||
			language == LanguageType.Korean ||
			language == LanguageType.Japanese
		)
		{
			host = avabelSettingXmlHostTw;
		}
		else if (language == LanguageType.Chinese )
		{
			host = avabelSettingXmlHostCn;
		}
		else
		{
			host = avabelSettingXmlHostEn;
		}

		return host;
	}

	/// <summary>
	/// Avabel設定ファイル名
	/// </summary>
	private static string AvabelSettingFileName
	{
		// Compares StringTable.languageType against ten languages in turn, each with its own file.
		// Any other value, English included, returns the English file name.
		get
		{
			if (StringTable.languageType == LanguageType.Japanese)	{return avabelSettingFileNameJp;}
			else if (StringTable.languageType == LanguageType.Korean)	{return avabelSettingFileNameKr;}
			else if (StringTable.languageType == LanguageType.Taiwanese){return avabelSettingFileNameTw;}
			else if (StringTable.languageType == LanguageType.Thai)		{return avabelSettingFileNameTh;}
			else if (StringTable.languageType == LanguageType.French)	{return avabelSettingFileNameFr;}
			else if (StringTable.languageType == LanguageType.German)	{return avabelSettingFileNameDe;}
			else if (StringTable.languageType == LanguageType.Portuguese){return avabelSettingFileNamePt;}
			else if (StringTable.languageType == LanguageType.Russian)	{return avabelSettingFileNameRu;}
			else if (StringTable.languageType == LanguageType.Spanish)	{return avabelSettingFileNameEs;}
			else if (StringTable.languageType == LanguageType.Chinese)	{return avabelSettingFileNameCn;}
			else	{return avabelSettingFileNameEn;}
		}
	}

	/// <summary>
	/// Builds the name from a suffix rather than a table. Japanese leaves the suffix empty, giving
	/// "PlannerSetting.xml"; Korean gives "PlannerSettingKr.xml"; any unlisted language gets "En".
	/// </summary>
	private static string PlannerSettingFileName
	{
		get
		{
			string postfix = string.Empty;
			switch(StringTable.languageType)
			{
				case LanguageType.Japanese:  break;
				case LanguageType.Korean:   postfix = "Kr"; break;
				case LanguageType.Chinese:   postfix = "Cn"; break;
				case LanguageType.Taiwanese:   postfix = "Tw"; break;
				case LanguageType.Thai:   postfix = "Th"; break;
				case LanguageType.French:   postfix = "Fr"; break;
				case LanguageType.German:   postfix = "De"; break;
				case LanguageType.Portuguese:   postfix = "Pt"; break;
				case LanguageType.Russian:   postfix = "Ru"; break;
				case LanguageType.Spanish:   postfix = "Es"; break;
				default : postfix = "En"; break;
			}
			return string.Format("PlannerSetting{0}.xml", postfix);
		 }
	}

	/// <summary>
	/// 利用規約URLを配列で返す
	/// </summary>
	/// <param name="language">利用規約URLの言語（地域）</param>
	public static string[] GetTermURL(LanguageType hostLanguage, LanguageType language, bool isReview)
	{
		// AltDirectorySeparatorChar is '/', so seper is "/android/And". Each file name is glued
		// straight onto "And", giving for example "terms/android/And_SD_Terms_JP1.xml" after the
		// host.
		string seper = Path.AltDirectorySeparatorChar + "android" + Path.AltDirectorySeparatorChar + "And";
		// The result always has exactly two entries, the first and second terms files for one
		// language.
		string[] ret = new string[2];
		// The host follows hostLanguage but the files follow language, so the two can differ. On a
		// development server the current server's XML URL replaces the language-based host
		// entirely. The public branch relies on avabelSettingXmlPath starting and ending with '/'
		// to separate the host, the path and "terms".
		string hostAddress = GameSystemBase.isDevelopServer ? ServerInfo.currentServerInfo.ResourceServerXmlUrl : "http://" + GetAvabelSettingXmlHost(hostLanguage) + avabelSettingXmlPath;
		// Only Japanese, Korean, Taiwanese and Chinese have their own files. Every other language
		// gets the EN pair.
		switch (language)
		{
		case LanguageType.Japanese:
			ret[0] = hostAddress + "terms" + seper + "_SD_Terms_JP1.xml";
			ret[1] = hostAddress + "terms" + seper + "_SD_Terms_JP2.xml";
			break;
		case LanguageType.Korean:
			ret[0] = hostAddress + "terms" + seper + "_SD_Terms_KR1.xml";
			ret[1] = hostAddress + "terms" + seper + "_SD_Terms_KR2.xml";
			break;
		case LanguageType.Taiwanese:
			ret[0] = hostAddress + "terms" + seper + "_SD_Terms_TW1.xml";
			ret[1] = hostAddress + "terms" + seper + "_SD_Terms_TW2.xml";
			break;
		case LanguageType.Chinese:
			ret[0] = hostAddress + "terms" + seper + "_SD_Terms_CN1.xml";
			ret[1] = hostAddress + "terms" + seper + "_SD_Terms_CN2.xml";
			break;
		default:
			ret[0] = hostAddress + "terms" + seper + "_SD_Terms_EN1.xml";
			ret[1] = hostAddress + "terms" + seper + "_SD_Terms_EN2.xml";
			break;
		}
		return ret;
	}

	/// <summary>
	/// Avabel設定URLを返す
	/// </summary>
	/// <param name="language">Avabel設定の言語（地域）</param>
	public static string GetAvabelSettingXmlURL(LanguageType language)
	{
		// The host follows the argument, but the file name comes from AvabelSettingFileName, which
		// reads the current StringTable.languageType. Example: passing Korean while the UI is
		// Japanese combines the Taiwanese host with the Japanese settings file.
		string host = GetAvabelSettingXmlHost(language);

		return string.Format("http://{0}{1}{2}", host , avabelSettingXmlPath, AvabelSettingFileName);
	}

	/// <summary>
	/// Avabel設定URLを返す
	/// </summary>
	public static string GetAvabelSettingXmlURLForDevelop()
	{
		string settingXml = string.Empty;

		return settingXml;
	}

	/// <summary>
	/// Appends the file name directly to ResourceServerXmlUrl, so that URL must already end with a
	/// separator. The file name depends on the current UI language.
	/// </summary>
	public static string AvabelSettingFileCDNURL
	{
		get
		{
			return ServerInfo.currentServerInfo.ResourceServerXmlUrl + AvabelSettingFileName;
		}
	}
	/// <summary>
	/// Same construction as AvabelSettingFileCDNURL, using the planner file name for the current
	/// language.
	/// </summary>
	public static string PlannerSettingFileURL
	{
		get
		{
			return ServerInfo.currentServerInfo.ResourceServerXmlUrl + PlannerSettingFileName;
		}
	}
	public static string PlannerSettingFileURLForDevelop
	{
		get
		{
			return ServerInfo.currentServerInfo.ResourceServerXmlUrl + PlannerSettingFileName;
		}
	}
	/// <summary>
	/// On public servers the result is the resource server root plus the per-version directory,
	/// joined with no separator added here. On development servers it is an empty string.
	/// </summary>
	public static string WebResURL
	{
		get
		{
			if( GameSystemBase.isDevelopServer == false )
			{
				return ServerInfo.currentServerInfo.resourceServerUrl + ServerInfo.currentServerInfo.resourceDirPathForVersion;
			}
			else
			{
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Reads through to the current server on every access, so the value changes whenever
	/// currentServerInfo is replaced.
	/// </summary>
	public static string WebAPIHttpHost
	{
		get { return ServerInfo.currentServerInfo.webAPIHttpHost; }
	}
	/// <summary>
	/// The Windows editor reports the Android code, while a Windows standalone player reports its
	/// own. The three Windows Store architectures share one code. Any other platform, including the
	/// macOS editor and player, gets an empty string.
	/// </summary>
	public static string WebAPIPlatformCode
	{
		get
		{
			if(
				Application.platform == RuntimePlatform.Android
			)
			{
 				return WebAPIPlatformCodeAndroid;
			}
			else if(
				Application.platform == RuntimePlatform.IPhonePlayer
			)
			{
				return WebAPIPlatformCodeIPhone;
			}
			else if(
				Application.platform == RuntimePlatform.WindowsEditor
			)
			{
				return WebAPIPlatformCodeAndroid;
			}
			else if(
				Application.platform == RuntimePlatform.WindowsPlayer
			)
			{
				return WebAPIPlatformCodeWindows;
			}
			else if(
				Application.platform == RuntimePlatform.WSAPlayerARM ||
				Application.platform == RuntimePlatform.WSAPlayerX64 ||
				Application.platform == RuntimePlatform.WSAPlayerX86
			)
			{
				return WebAPIPlatformCodeWinApp;
			}
			else
			{
				return string.Empty;
			}
		}
	}
	/// <summary>
	/// Only the iPhone player gets the Apple code. Every other platform, including Android, Windows
	/// and the editors, gets the other distribution code.
	/// </summary>
	public static string WebAPIDistributionCode
	{
		get
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return WebAPIDistributionCodeApple;
			}
			else
			{
				return WebAPIDistributionCodeNorvelin;
			}
		}
	}

	/// <summary>
	/// 購入トランザクション生成用IDを取得する。
	/// </summary>
	/// <returns>購入トランザクション生成用ID</returns>
	public static string GetProductIdKeyByProductId(string pid)
	{
		// Order matters here because "_1" is removed before "_test". "x_normal500_test_1" becomes
		// "x_normal500", but "x_normal500_1_test" loses only "_test" and ends up with the key "1".
		// A null pid throws at EndsWith.
		string trimString = "_1";

		// 末尾の_1を除去。
		// ※Google Playで"_1"を入れてつじつまを合わせた分を除去する。
		if (pid.EndsWith(trimString))
		{
			pid = pid.Substring(0, pid.Length - trimString.Length);
		}

		// 末尾の_testを除去
		string testString = "_test";
		if (pid.EndsWith(testString))
		{
			pid = pid.Substring(0, pid.Length - testString.Length);
		}
		
		// The key is everything after the last underscore. Without an underscore, LastIndexOf
		// returns -1 and the start becomes 0, so the whole string is returned; for example
		// "normal300_test" strips to "normal300" and stays that.
		int prodKeyStartIndex = pid.LastIndexOf("_") + 1;
		// The length taken is the number of characters after the underscore, so an id ending in an
		// underscore yields an empty key.
		string productIdKey = pid.Substring(prodKeyStartIndex, pid.Length - prodKeyStartIndex);

		return productIdKey;
	}
	
	/// <summary>
	/// True only when the extracted key is one of the four course keys. Example: "app_normal700_1"
	/// becomes "normal700" and returns true, while "app_extraloginbonus" returns false.
	/// </summary>
	public static bool IsCourseProductId(string pid)
	{
		string productIdKey = GetProductIdKeyByProductId(pid);
		
		if ( Array.IndexOf(CourseProductIdKeys, productIdKey) >= 0 )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Compares the extracted key exactly after suffix stripping, so "app_extraloginbonus_test"
	/// also counts.
	/// </summary>
	public static bool IsExtraloginbonusProductId(string pid)
	{
		string productIdKey = GetProductIdKeyByProductId(pid);
		return (productIdKey == productIdKey_extraloginbonus);
	}

	// GooglePlayアイテムType判定
	public static readonly string ITEM_TYPE_INAPP = "inapp";
	public static readonly string ITEM_TYPE_SUBS = "subs";
	/// <summary>
	/// Course products map to "subs" and every other product, extraloginbonus included, maps to
	/// "inapp". The variant below applies the identical rule.
	/// </summary>
	public static string GetItemTypeByProductIdForGoogleplay(string sku)
	{
		string itemType = null;
		if (IsCourseProductId(sku))
		{
			itemType = ITEM_TYPE_SUBS;
		}
		else
		{
			itemType = ITEM_TYPE_INAPP;
		}
		return itemType;
	}
	public static string GetItemTypeByProductIdForNorvelin(string sku)
	{
		string itemType = null;
		if (IsCourseProductId(sku))
		{
			itemType = ITEM_TYPE_SUBS;
		}
		else
		{
			itemType = ITEM_TYPE_INAPP;
		}
		return itemType;
	}


	/// <summary>
	/// Column numbers into enableLocaleOnPlatform and marketUrls. Each row of those tables has six
	/// columns, so any value added here must stay below 6.
	/// </summary>
	enum PlatformSettingIndex : int
	{
		IOS = 0,
		Android = 1,
		Googleplay = 2,
		Windows = 4,
		WinApp = 5,
	}
	/// <summary>
	/// Row numbers into the same two tables, in the same order as their rows. GetLocaleSettingIndex
	/// produces only Jp, En, Cn and Tw, so the other rows are read only if that method changes.
	/// </summary>
	enum LocaleSettingIndex : int
	{
		Jp = 0,
		En = 1,
		Kr = 2,
		Cn = 3,
		Tw = 4,
		Th = 5,
		Fr = 6,
		De = 7,
		Pt = 8,
		Ru = 9,
		Es = 10,
	}
	/// <summary>
	/// An 11 by 6 table indexed as [locale, platform]. A LocaleSettingIndex value without a
	/// matching row, or a platform index of 6 or more, throws IndexOutOfRangeException.
	/// </summary>
	private static bool[,] enableLocaleOnPlatform = new bool[,]
	{
		{true		, true		, true		, true		, true		, true		},	// Jp。
		{true		, false	, true		, true		, false	, false	},	// En
		{true		, false	, true		, false	, false	, false	},	// Kr
		{true		, false	, true		, false	, false	, false	},	// Cn
		{true		, false	, true		, false	, false	, false	},	// Tw
		{true		, false	, true		, false	, false	, false	},	// Th
		{true		, false	, true		, false	, false	, false	},	// Fr
		{true		, false	, true		, false	, false	, false	},	// De
		{true		, false	, true		, false	, false	, false	},	// Pt
		{true		, false	, true		, false	, false	, false	},	// Ru
		{true		, false	, true		, false	, false	, false	},	// Es
	};
	/// <summary>
	/// Same [locale, platform] shape as enableLocaleOnPlatform. An empty entry is not an error:
	/// MarketURL replaces it with its default site.
	/// </summary>
	private static string[,] marketUrls = new string[,]
	{
		{
			  "http://www.game-portal.example"
			, "http://www.game-portal.example/?from=garnorex"
			, "http://www.game-portal.example/?from=googleplay"
			, "http://www.game-portal.example/?from=amazon"
			, "http://www.game-portal.example/?from=windows"
			, "http://www.game-portal.example/?from=winapp"
		},	// Jp。
		{
			  "http://en.game-portal.example/"
			, string.Empty
			, "http://en.game-portal.example/"
			, "http://game-portal.example/"
			, string.Empty
			, string.Empty
		},	// En
		{
			  "http://kr.game-portal.example/"
			, string.Empty
			, "http://kr.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Kr
		{
			  "http://cn.game-portal.example/"
			, string.Empty
			, "http://cn.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Cn
		{
			  "http://tw.game-portal.example/"
			, string.Empty
			, "http://tw.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Tw
		{
			  "http://th.game-portal.example/"
			, string.Empty
			, "http://th.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Th
		{
			  "http://fr.game-portal.example/"
			, string.Empty
			, "http://fr.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Fr
		{
			  "http://de.game-portal.example/"
			, string.Empty
			, "http://de.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// De
		{
			  "http://pt.game-portal.example/"
			, string.Empty
			, "http://pt.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Pt
		{
			  "http://ru.game-portal.example/"
			, string.Empty
			, "http://ru.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Ru
		{
			  "http://es.game-portal.example/"
			, string.Empty
			, "http://es.game-portal.example/"
			, string.Empty
			, string.Empty
			, string.Empty
		},	// Es
	};
	/// <summary>
	/// Uses the current UI language.
	/// </summary>
	private static LocaleSettingIndex GetLocaleSettingIndex()
	{
		return GetLocaleSettingIndex(StringTable.languageType);
	}

	/// <summary>
	/// Starts at En and overrides only for Japanese, Chinese and Taiwanese. Korean, Thai and the
	/// European languages therefore read the En row, even though both tables hold rows for them.
	/// </summary>
	private static LocaleSettingIndex GetLocaleSettingIndex(LanguageType language)
	{
		LocaleSettingIndex index = LocaleSettingIndex.En;
		if (language == LanguageType.Japanese)			{ index = LocaleSettingIndex.Jp; }
		else if (language == LanguageType.Chinese)		{ index = LocaleSettingIndex.Cn; }
		else if (language == LanguageType.Taiwanese)	{ index = LocaleSettingIndex.Tw; }

		return index;
	}

	/// <summary>
	/// Starts at IOS, so any unlisted platform, such as the editors or macOS, reads the iPhone
	/// column. On Android, only IsOnesCompanyPlatform selects the Android column; every other
	/// Android build gets Googleplay.
	/// </summary>
	private static PlatformSettingIndex GetPlatformSettingIndex()
	{
		PlatformSettingIndex index = PlatformSettingIndex.IOS;
		if(Application.platform == RuntimePlatform.IPhonePlayer)	{ index = PlatformSettingIndex.IOS; }
		else if(Application.platform == RuntimePlatform.Android)
		{
			if(GameSystemBase.IsOnesCompanyPlatform) { index = PlatformSettingIndex.Android; }
			else if(GameSystemBase.IsGoogleplayPlatform) { index = PlatformSettingIndex.Googleplay; }
			else { index = PlatformSettingIndex.Googleplay; }
		}
		else if(Application.platform == RuntimePlatform.WindowsPlayer)	{ index = PlatformSettingIndex.Windows; }
		else if(
			Application.platform == RuntimePlatform.WSAPlayerARM
		)	{ index = PlatformSettingIndex.WinApp; }
		else if(
			Application.platform == RuntimePlatform.WSAPlayerX64
		)	{ index = PlatformSettingIndex.WinApp; }
		else if(
			Application.platform == RuntimePlatform.WSAPlayerX86
		)	{ index = PlatformSettingIndex.WinApp; }

		return index;
	}

	/// <summary>
	/// Development builds allow every language. Otherwise the table decides: Chinese on a Windows
	/// player reads row Cn (3) and column Windows (4), which is false. Japanese is true on every
	/// column.
	/// </summary>
	public static bool EnableLocaleOnPlatform(LanguageType language)
	{
		if (GameSystemBase.DevelopFlag)
		{
			return true;
		}
		
		return enableLocaleOnPlatform[(int)GetLocaleSettingIndex(language), (int)GetPlatformSettingIndex()];
	}

	public static string MarketURL
	{
		get
		{
			// Example: English on an Android build that is a ones-company platform reads row En,
			// column 1. That entry is empty, so the fallback below is used. The same language on
			// the Googleplay column gets the English entry.
			string url = marketUrls[(int)GetLocaleSettingIndex(), (int)GetPlatformSettingIndex()];
			if (string.IsNullOrEmpty(url))
			{
				url = "http://game-info.example/";
			}
			return url;
		}
	}
#endregion

#region リソース関連

	/// <summary>
	/// Maps the given platform to a folder name. Both the iPhone player and the macOS editor use
	/// "ios", while the macOS player, the Windows builds and any unlisted platform use "win".
	/// </summary>
	public static string GetResourceDirPath( RuntimePlatform pf )
	{
		string path = null;
		switch( pf )
		{
		case	RuntimePlatform.Android:	path = "android";	break;
		case	RuntimePlatform.IPhonePlayer:	path = "ios";	break;
		case	RuntimePlatform.OSXEditor:	path = "ios";	break;
		case	RuntimePlatform.WindowsEditor:	path = "win";	break;
		case	RuntimePlatform.OSXPlayer:	path = "win";	break;
		case	RuntimePlatform.WindowsPlayer:	path = "win";	break;
		case	RuntimePlatform.WSAPlayerX86:	path = "winapp";	break;
		case	RuntimePlatform.WSAPlayerX64:	path = "winapp";	break;
		case	RuntimePlatform.WSAPlayerARM:	path = "winapp";	break;
		default:	path = "win";	break;

		}
		// The suffix comes from the running engine version, not from pf. It is "5" for 5.x, "2017"
		// for 2017.x and nothing otherwise. Example: Android under 2017.4 gives "android2017/",
		// and under 2018.1 gives "android/".
		string portPath = (Application.unityVersion.StartsWith("5.")) ? "5" : ((Application.unityVersion.StartsWith("2017")) ? "2017" : string.Empty);
		return path + portPath + "/" ;
	}

	/// <summary>
	/// Cached folder set by the setters below. Null or empty means nothing has been chosen yet.
	/// </summary>
	private static string SelResDirPath = null;

	public static void SetResourceDirPath( RuntimePlatform pf )
	{
		SelResDirPath = GetResourceDirPath( pf );
	}

	/// <summary>
	/// Stores the string exactly as given, with no trailing slash added. An empty string counts as
	/// unset and is replaced on the next ResourceDirPath read.
	/// </summary>
	public static void SetResourceDirPathDirect( string pf )
	{
		SelResDirPath = pf;
	}

	public static string ResourceDirPath
	{
		get
		{
			// The cache is filled lazily from the running platform on the first read. A later
			// SetResourceDirPath call still replaces it for all following reads.
			if( string.IsNullOrEmpty( SelResDirPath ) )
			{
				SetResourceDirPath( Application.platform );
			}
			return SelResDirPath;
		}
	}

	/// <summary>
	/// Folder fragments that end in '/', so they can be concatenated directly after
	/// ResourceDirPath, which ends in '/' as well.
	/// </summary>
	public static readonly string RESOURCE_PATH_SLASH = "/";
	public static readonly string RESOURCE_PATH_EFFECT = "effect/";
	public static readonly string RESOURCE_PATH_MOB = "monster/";
	public static readonly string RESOURCE_PATH_PET = "pet/";
	public static readonly string RESOURCE_PATH_ROOM = "room/";

#endregion


#region シーンカメラなど
	public static readonly string STATIC_UI_ROOT_PATH = "GameSystem/UIManager/StaticUI Root (2D)";
	public static readonly string UI_ROOT_PATH = "UI Root (2D)";
#endregion


#region ゲーム内部処理パラメータ

	public static readonly int FEATURE_ID_NOVICE = 1;
	public static readonly byte COUNTRY_TYPE_OPC = 1;
	public static readonly byte COUNTRY_TYPE_GHOST = 2;
	public static readonly float SKILL_TARGETING_DIF_Y_MAX = 3.0f;
	public static readonly float GROUND_ADJUST_Y = 10.0f;	// 地面からのYオフセットを指定することにより、ほぼ確実に命中するようにする。崖などで地面の法線では勝手にT字判定してしまう問題を修正。
	/// <summary>
	/// Money bounds are 0 to 999,999,999 inclusive, which fits in an int with room to spare.
	/// </summary>
	public static readonly int MONEY_MIN = (0);
	public static readonly int MONEY_MAX = (999999999);


#region アイテム
	public static int SLOT_CAP = 2;	// スロットアイテムに加算する％
#endregion


#region 数値定数定義
	//----通商用-----------------------------------
	public static readonly int DEFAULT_RIGHT_WEAPON_NO = 2010011;	// デフォルト装備：右手武器
	public static readonly int SKILL_SHORTCUT_MAX = 12;
	public static readonly int DASH_SKILLITEM_NO = 93;

	/// <summary>
	/// Cached entrance numbers. Zero means not loaded, so the getters below look the entry up again
	/// on every call while the cache stays 0.
	/// </summary>
	private static byte PVP_ENTRANCE_NO = 0;
	private static byte DUNGEON_ENTRANCE_NO = 0;

	/// <summary>
	/// 対人の入口番号を取得する。
	/// </summary>
	public static byte GetPvPEntranceNo()
	{
		// If the entry is missing, the cache stays 0 and 0 is returned, with a new lookup on the
		// next call. If value[1] does not parse, TryParse has already set the out field to 0, and
		// the fallback 2 replaces it. A value that parses as 0 is returned but leaves the cache
		// unloaded.
		if (PVP_ENTRANCE_NO == 0)
		{
			ConstElement element = GlobalResources.instance.constData.Find(ENTRANCE_RETURN_POINT_PVP_CONST_NAME);
			// Reads the second value of the entry. An entry holding fewer than two values makes
			// this index throw instead of falling back.
			if (element != null && !byte.TryParse(element.value[1], out PVP_ENTRANCE_NO))
			{
				PVP_ENTRANCE_NO = 2;
			}
		}
		return PVP_ENTRANCE_NO;
	}

	/// <summary>
	/// ダンジョンの入口番号を取得する。
	/// </summary>
	public static byte GetDungeonEntranceNo()
	{
		// Same caching and fallback pattern as GetPvPEntranceNo, with 3 as the fallback when the
		// value does not parse.
		if (DUNGEON_ENTRANCE_NO == 0)
		{
			ConstElement element = GlobalResources.instance.constData.Find(ENTRANCE_RETURN_POINT_DUNGEON_CONST_NAME);
			if (element != null && !byte.TryParse(element.value[1], out DUNGEON_ENTRANCE_NO))
			{
				DUNGEON_ENTRANCE_NO = 3;
			}
		}
		return DUNGEON_ENTRANCE_NO;
	}
	#endregion

#region 各定数名
	/// <summary>
	/// Names of entries in the server constant data. They are used as keys to Find entries, as
	/// GetPvPEntranceNo and IsLangInConstList do, so each string must match the data exactly. The
	/// field names do not always mirror the strings; for example CHALLE_DUN_REWARD_SPACE holds
	/// "CalleDunRewardSpace".
	/// </summary>
	public static readonly string LOGIN_BONUS_CONST_NAME = "EverydayLoginBonusItem";
	public static readonly string ENTRANCE_FIELD_NO_CONST_NAME = "EntranceFieldNo";
	public static readonly string ENTRANCE_RETURN_POINT_PVP_CONST_NAME = "EntranceReturnPointPvp";
	public static readonly string ENTRANCE_RETURN_POINT_DUNGEON_CONST_NAME = "EntranceReturnPointDungeon";
	public static readonly string PARTY_MAX_MEMBER_CONST_NAME = "PartyMaxMember";
	public static readonly string FRIEND_MAX_MEMBER_CONST_NAME = "FriendMaxMember";
	public static readonly string GUILD_DEFAULT_MAX_MEMBER_CONST_NAME = "GuildDefaultMaxMember";
	public static readonly string ITEM_USED_COOL_TIME = "ItemUsedCoolTime";
	public static readonly string PV_ITEM_USED_COOL_TIME = "PvItemUsedCoolTime";
	public static readonly string SIEGE_ITEM_USED_COOL_TIME = "SiegeItemUsedCoolTime";
	public static readonly string GUILD_BULLET_BOARD_LOG_MAX_COUNT = "GuildBulletBoardLogMaxCount";
	public static readonly string MAIL_PROTECT_MAX = "MailProtectMax";
	public static readonly string MAIL_ATTACH_MAX = "MailAttachMax";
	public static readonly string MAIL_ATTACH_WEIGHT_MAX = "MailAttachWeightMax";
	public static readonly string GUILD_STYLE_SECOND_CHOICE_RATE = "GuildStyleSecondChoiceRate";
	public static readonly string GUILD_STYLE_THIRD_CHOICE_RATE = "GuildStyleThirdChoiceRate";
	public static readonly string QUEST_ACCEPT_MAX = "QuestAcceptMax";
	public static readonly string STALL_ABLE_LEVEL = "StallAbleLevel";
	public static readonly string DUNGEON_POINT_REPAIR_ITEM = "DungeonPointRepairItem";
	public static readonly string SECOND_JOBCHANGE_LEVEL = "SecondJobChangeLevel";
	public static readonly string SECOND_JOBCHANGE_NEED_JEXP = "SecondJobChangeNeedJEXP";
	public static readonly string THIRD_JOBCHANGE_LEVEL = "ThirdJobChangeLevel";
	public static readonly string THIRD_JOBCHANGE_NEED_JEXP = "ThirdJobChangeNeedJEXP";
	public static readonly string DP_REPAIR_TIME = "DPRepairTime";
	public static readonly string DP_MAX = "DPMax";
	public static readonly string EVOLUTIONLEVEL_SAVE_ITEM = "EvolutionLevelSaveItemNo";
	public static readonly string EQUIPLV_UNLIMIT_ITEM = "EquipLvUnLimitItemNo";
	public static readonly string TRADE_NUM_POSSIBLE = "TradeNumPossibleInADay";
	public static readonly string STATUS_PARAM_CAP = "StatusParamCap";
	public static readonly string REFRESH_SKILL_CHARGE_TIME_MAX = "RefreshSkillChargeTimeMax";
	public static readonly string REFRESH_SKILL_REST_TIME_MAX = "RefreshSkillRestTimeMax";
	public static readonly string SUMMON_STONE_ITEM_NO = "SummonStoneItemNo";
	public static readonly string JEWEL_RELEASE_LV = "JewelReleaseLv";
	public static readonly string BUFFEX_ITEM_USE_LIMIT = "BuffExItemUseLimit";
	public static readonly string BUFFEX_ACCOUNT_COURSE_300 = "BuffExAccountCourse300";
	public static readonly string BUFFEX_ACCOUNT_COURSE_500 = "BuffExAccountCourse500";
	public static readonly string BUFFEX_ACCOUNT_COURSE_700 = "BuffExAccountCourse700";
	public static readonly string EQUIP_EVO_SUCESS_ITEM = "EquipEvolutionSuccessItemNo";
	public static readonly string GHOST_REMOVE_TIME = "GhostRemoveTime";
	public static readonly string REWARD_BOX_NPC_NO = "RewardBoxNpcNo";
	public static readonly string REVIVAL_ITEM_NO = "RevivalItemNo";
	public static readonly string PREMIUM_TICKET_ITEM_NO = "PremiumTicketItemNo";
	public static readonly string SIEGE_REGENE_NPC_NO = "SiegeRegeneNPCNo";
	public static readonly string SIEGE_START_INVINCIBLE_TIME = "SiegeStartInvincibleTime";
	public static readonly string SIEGE_HOLD_WEEKDAY = "SiegeHoldWeekday";
	public static readonly string SIEGE_HOLD_TIME = "SiegeHoldTime";
	public static readonly string SIEGE_ALLIANCE_MAX_COUNT = "SiegeAllianceMaxCount";
	public static readonly string SIEGE_NON_ENTREE_TIME = "SiegeNonEntreeTime";
	/// <summary>
	/// The key text "BuildupCostRate" differs from the field name, so search for the string when
	/// tracing this value through the data.
	/// </summary>
	public static readonly string EQUIP_UPGRADE_CAMPAIGN_VAL = "BuildupCostRate";
	public static readonly string RECYCLE_GAIN_ITEM_NO = "RecycleGainItemNo";
	public static readonly string RECYCLE_NEED_AVATAR_COUNT = "RecycleNeedAvatarCount";
	public static readonly string REWARD_JUDGE_ITEM_NO = "RewardJudgeItemNo";
	public static readonly string CHALLE_DUN_REWARD_SPACE_X = "CalleDunRewardSpaceX";
	public static readonly string CHALLE_DUN_REWARD_SPACE_Z = "CalleDunRewardSpaceZ";
	public static readonly string CHALLE_DUN_REWARD_SPACE_Y = "CalleDunRewardSpaceY";
	public static readonly string CHALLE_DUN_REWARD_SPACE = "CalleDunRewardSpace";
	public static readonly string BUFFEX_TWEET_BUFF_ID = "BuffExTweetBuffId";
	public static readonly string COLLECT_BOOK_WHITE_PAPER_ITEM_ID = "CollectBookBlankItemId";
	public static readonly string COLLECT_BOOK_COPY_PAPER_ITEM_ID = "CollectBookRegisteredItemId";
	public static readonly string MOB_HIDE_ON_OFF_FLAG = "MobHideOnOffFlag";
	public static readonly string AUCTION_SEARCH_EQUIP_LV_SETTING = "AuctionSearchEquipLvSetting";
	public static readonly string PV_INVINCIBLE_TIME = "PvInvincibleTime";
	/// <summary>
	/// Each course bonus has four keys: 300, 500, 700 and All. The drop, exp, bag-limit and job-exp
	/// keys use "ShopCouseBuf", while the auction, trade, mail and stack keys below use
	/// "ShopCourseBuf". Building these keys by string formatting would therefore miss half of them.
	/// </summary>
	public static readonly string DROP_RATE_COURSE_300 = "ShopCouseBuf300_DropRate100";
	public static readonly string DROP_RATE_COURSE_500 = "ShopCouseBuf500_DropRate100";
	public static readonly string DROP_RATE_COURSE_700 = "ShopCouseBuf700_DropRate100";
	public static readonly string DROP_RATE_COURSE_ALL = "ShopCouseBufAll_DropRate100";
	public static readonly string EXP_RATE_COURSE_300 = "ShopCouseBuf300_ExpRate100";
	public static readonly string EXP_RATE_COURSE_500 = "ShopCouseBuf500_ExpRate100";
	public static readonly string EXP_RATE_COURSE_700 = "ShopCouseBuf700_ExpRate100";
	public static readonly string EXP_RATE_COURSE_ALL = "ShopCouseBufAll_ExpRate100";
	public static readonly string BAG_LIMIT_NUM_COURSE_300 = "ShopCouseBuf300_BagLimit";
	public static readonly string BAG_LIMIT_NUM_COURSE_500 = "ShopCouseBuf500_BagLimit";
	public static readonly string BAG_LIMIT_NUM_COURSE_700 = "ShopCouseBuf700_BagLimit";
	public static readonly string BAG_LIMIT_NUM_COURSE_ALL = "ShopCouseBufAll_BagLimit";
	public static readonly string JOBEXP_RATE_COURSE_300 = "ShopCouseBuf300_JobExpRate100";
	public static readonly string JOBEXP_RATE_COURSE_500 = "ShopCouseBuf500_JobExpRate100";
	public static readonly string JOBEXP_RATE_COURSE_700 = "ShopCouseBuf700_JobExpRate100";
	public static readonly string JOBEXP_RATE_COURSE_ALL = "ShopCouseBufAll_JobExpRate100";
	public static readonly string AUCTION_ADD_NUM_COURSE_300 = "ShopCourseBuf300_AddAuctionDisplay";
	public static readonly string AUCTION_ADD_NUM_COURSE_500 = "ShopCourseBuf500_AddAuctionDisplay";
	public static readonly string AUCTION_ADD_NUM_COURSE_700 = "ShopCourseBuf700_AddAuctionDisplay";
	public static readonly string AUCTION_ADD_NUM_COURSE_ALL = "ShopCourseBufAll_AddAuctionDisplay";
	public static readonly string TRADE_ADD_NUM_COURSE_300 = "ShopCourseBuf300_AddTradeLimit";
	public static readonly string TRADE_ADD_NUM_COURSE_500 = "ShopCourseBuf500_AddTradeLimit";
	public static readonly string TRADE_ADD_NUM_COURSE_700 = "ShopCourseBuf700_AddTradeLimit";
	public static readonly string TRADE_ADD_NUM_COURSE_ALL = "ShopCourseBufAll_AddTradeLimit";
	public static readonly string MAIL_APPEND_ADD_NUM_COURSE_300 = "ShopCourseBuf300_AddMailAppendLimit";
	public static readonly string MAIL_APPEND_ADD_NUM_COURSE_500 = "ShopCourseBuf500_AddMailAppendLimit";
	public static readonly string MAIL_APPEND_ADD_NUM_COURSE_700 = "ShopCourseBuf700_AddMailAppendLimit";
	public static readonly string MAIL_APPEND_ADD_NUM_COURSE_ALL = "ShopCourseBufAll_AddMailAppendLimit";
	public static readonly string BAG_ITEM_STACK_ADD_COURSE_300 = "ShopCourseBuf300_BagItemStack";
	public static readonly string BAG_ITEM_STACK_ADD_COURSE_500 = "ShopCourseBuf500_BagItemStack";
	public static readonly string BAG_ITEM_STACK_ADD_COURSE_700 = "ShopCourseBuf700_BagItemStack";
	public static readonly string BAG_ITEM_STACK_ADD_COURSE_ALL = "ShopCourseBufAll_BagItemStack";
	public static readonly string WAREHOUSE_ITEM_STACK_ADD_COURSE_300 = "ShopCourseBuf300_WarehouseItemStack";
	public static readonly string WAREHOUSE_ITEM_STACK_ADD_COURSE_500 = "ShopCourseBuf500_WarehouseItemStack";
	public static readonly string WAREHOUSE_ITEM_STACK_ADD_COURSE_700 = "ShopCourseBuf700_WarehouseItemStack";
	public static readonly string WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL = "ShopCourseBufAll_WarehouseItemStack";
	public static readonly string AVATARRECYCLE_USE_ITEMNO = "AvatarRecycleUseItemNo";
	public static readonly string AUCTION_DISPLAY_INTERVAL = "AuctionDisplayInterval";
	public static readonly string GUILD_SUB_MASTER_MAX = "GuildSubMasterMax";
	public static readonly string GUILD_CREATE_COST_MONEY = "GuildCreateCostMoney";
	public static readonly string GUILD_CREATE_NEED_LV = "GuildCreateNeedLv";
	public static readonly string CHARACTER_FRAME_MAX_COUNT = "CharacterFrameMaxCount";
	public static readonly string CHR_FRAME_EXTENSION_ITEM_NO = "ChrFrameExtensionItemNo";
	public static readonly string MAIN_TOWER_TRANSPORT_ITEM_NO = "MainTowerTransportItemNo";
	public static readonly string HAIR_SALON_MAKEUP_STONE_NO = "HairSalonMakeupStoneNo";
	public static readonly string SECOND_JOBCHANGE_UNLOCK_ITEM_NO = "SecondJobChangeUnlockItemNo";// 2次職転職解放アイテムNO
	public static readonly string FIRST_GIFT_PET_NO = "FirstGiftPetNo";//初回ログインで貰えるクマ吉のペットNO
	public static readonly string PET_FUSION_LIMIT_NUM = "PetFusionLimitNum";//合成上限Lv
	public static readonly string PET_FUSION_BUNDLE_BONUS = "PetFusionBundleBonus";//連続ボーナス％
	public static readonly string PET_FUSION_CAMPAIGN_VALUE = "PetFusionCampaignValue";//合成キャンペーン％
	public static readonly string PET_FIRST_GAIN_ACHIEVE_NO = "PetFirstGain.AchiveNo";//初ペットのアブリーブメントNO
	public static readonly string WVW_RETURN_LOBBY_TIME_COUNT = "WvWReturnLobbyTimeCount";
	public static readonly string USER_RAID_REWARD_NPC_NO = "UserRaidRewardNPCNo";
	public static readonly string USER_RAID_RECEPTION_FIELD_NO = "UserRaidReceptionFieldNo";
	public static readonly string USER_RAID_MAX_NUM = "UserRaidMaxNum";
	public static readonly string GUILD_GUARDIAN_CAGE_COUNT = "GuildGuardianCageCount";
	public static readonly string QUEST_OPEN_ITEM = "QuestOpenItem";
	public static readonly string GUILD_BULLET_BOARD_MSG_MAX_COUNT = "GuildBulletBoardMsgMaxCount";
	public static readonly string WVW_GROUP_CHANGE_ELAPSED_DAYS = "WvWGroupChangeElapsedDays";
	public static readonly string WVW_RESCUE_COMMAND_NO = "WvWRescueCommandNo";
	public static readonly string DEFAULT_ITEMS_SET_NO = "DefaultItemsSetNo";
	public static readonly string RARE_DROP_THRESHOLD_ITEM_RANK = "RareDropThresholdItemRank";	// レアドロップ判定基準
	public static readonly string COIN_GET_THRESHOLD_ITEM_RANK = "CoinGetThresholdItemRank";	// ジェム獲得判定基準
	public static readonly string GACHA_RARE_GET_THRESHOLD_ITEM_RANK = "GachaRareGetThresholdItemRank";	// レアガチャ判定基準
	public static readonly string SHORTCUT_EQUIP_COOL_TIME = "ShortCutEquipCoolTime";	// 装備ショートカットのクールタイム
	public static readonly string EVENT201502_PVP_ID = "Event201502PvPID";             // 期間限定イベント用対人ID
	public static readonly string GUILD_ROOM_CREATE_RANK = "GuildRoomCreateRank";	// 家具を置くのに必要なギルドランク
	public static readonly string GUILD_ROOM_CREATE_GP = "GuildRoomCreateGP";	// 家を作るのに必要なGP
	public static readonly string GUIlD_ROOM_RENTAL_COST_BASE_VALUE = "GuildRoomRentalCostBaseValue";	// 土地使用料の基本値
	public static readonly string GUILD_ROOM_FARM_SHORTENING_ITEM = "GuildRoomFarmShorteningItem";				// ギルド農園所持上限延長に使用するアイテム
	public static readonly string CRYSTALCASE_RELEASE_LV = "CrystalCaseReleaseLv";	// クリスタル保管が解放される条件となるキャラクターLV
	public static readonly string CRYSTALCASE_LIMIT_EXTEND_MAX = "CrystalCaseLimitExtendMax";	// クリスタル保管の所持上限拡張最大数
	public static readonly string CRYSTALCASE_LIMIT_EXTEND_ITEM = "CrystalCaseLimitExtendItem";	// クリスタル保管の所持上限拡張に使用するアイテムNO
	public static readonly string CRYSTALCASE_LIMIT_EQUIP_LV = "CrystalCaseLimitEquipLv";				// クリスタル保管の所持上限拡張に使用する装備の装備LV
	public static readonly string USE_NEW_SORT_FILTER_SHOPBOX = "UseNewSortFilter_ShopBox";	// ショップ「買い物かご」の新しいソフィルシステムを使いますか
	public static readonly string USE_NEW_SORT_FILTER_BAG = "UseNewSortFilter_Bag";	// ショップ「プレゼントボックス」「バッグ・ストレージ」の新しいソフィルシステムを使いますか
	public static readonly string USE_NEW_SORT_FILTER_GARAGE = "UseNewSortFilter_Garage";	// ガレージ(「粋」「ガレージ」「ガレージ・バッグ」「ガレージ・ストレージ」「ガレージ・クリスタル」の5画面)の新しいソフィルシステムを使いますか
	public static readonly string USE_NEW_SORT_FILTER_SHOP_SELL = "UseNewSortFilter_ShopSell";	// ショップ販売一覧の新しいソフィルシステムを使いますか
	public static readonly string USE_NEW_SORT_FILTER_STSTALL_SELL = "UseNewSortFilter_StreetStallSell";	// 露店販売一覧の新しいソフィルシステムを使いますか
	public static readonly string USE_NEW_SORT_FILTER_MAIL_APPEND = "UseNewSortFilter_MailAppend";	// メール添付の新しいソフィルシステムを使いますか
	public static readonly string USE_NEW_SORT_FILTER_EQ_UPG_ITEM_SELECT = "UseNewSortFilter_EQUpgradeItemSelect";	// 装備改造列一覧の新しいソフィルシステムを使いますか
	public static readonly string USE_NEW_SORT_FILTER_CRYSTAL_CASE = "UseNewSortFilter_CrystalCase";	// クリスタル保管の新しいソフィルシステムを使いますか
	public static readonly string COLLABO_MOVIE_ENABLE = "CollaboMovieEnable";	// コラボアニメ（アルレットラスト）を利用するか
	public static readonly string COLLABO_MOVIE_NAME = "CollaboMovieName";	// コラボムービー（アルレットラスト）
	public static readonly string USE_MOB_DEAD_TRANSPARENT_EFFECT = "UseMobDeadTransparentEffect";	// モブ死亡時透明化エフェクトを使用するか（phys設計変更対応ベータ）
	public static readonly string NOVICE_CHANGE_JOB_MIN_LV = "NoviceChangeJobMinLv";   //見習いクエスト判定レベル範囲最小レベル
	public static readonly string NOVICE_CHANGE_JOB_MAX_LV = "NoviceChangeJobMaxLv";   //見習いクエスト判定レベル範囲最大レベル
	public static readonly string USE_LEAGUE_UI = "UseLeagueUI";		// リーグUIを利用するか
	public static readonly string USE_GVG_LEAGUE_UI = "UseGvGLeagueUI";		// GvGリーグUIを利用するか
	public static readonly string USE_LEAGUE_INSPECTOR_UI = "UseLeagueInspectorUI";	// リーグインスペクターを利用するか
	public static readonly string LEAGUE_STAMINA_MAX = "LeagueStaminaMax";	// スタミナ上限
	public static readonly string LEAGUE_STAMINA_RECOVER_TIME = "LeagueStaminaRecoverTime";	// スタミナ最大回復完了時間
	public static readonly string LEAGUE_STAMINA_RECOVER_ITEM = "LeagueStaminaRecoverItem";	// スタミナ回復アイテム
	public static readonly string LEAGUE_GV_NEED_GUILD_RANK = "LeagueGvNeedGuildRank";	//リーグGVに必要なギルドランク
	public static readonly string LEAGUE_GV_NEED_CHARACATER_LV = "LeagueGvNeedCharacterLevel";	//リーグGV参加に必要なキャラレベル
	public static readonly string LEAGUE_TICKET_USE_LIMIT = "LeagueTicketUseLimit";	//リーグチケット使用上限
	public static readonly string LEAGUE_RANKING_REWARD_NEED_COUNT = "LeagueRankingRewardNeedCount";	//リーグランキング報酬に必要な勝利数
	public static readonly string LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE = "LeagueRankingRewardNeedCountCheckDate";	//リーグランキング報酬に必要な勝利数の判定日付
	public static readonly string LEAGUE_RANKING_REWARD_NEED_COUNT_CHECK_DATE_DEBUG = "LeagueRankingRewardNeedCountCheckDateDebug";	//リーグランキング報酬に必要な勝利数の判定日付
	public static readonly string LEAGUE_MATCHING_V2_DATE = "LeagueMatchingV2Date";	//リーグマッチング制度変更V2適用開始日時
	public static readonly string LEAGUE_MATCHING_V2_DATE_DEBUG = "LeagueMatchingV2DateDebug";	//リーグマッチング制度変更V2適用開始日時リーグ

	public static readonly string DEFAULT_VOICE_PACK = "DefaultVoicePack"; // デフォルト・ボイスパックID
	public static readonly string PRIO_REVIVAL_ITEM_NO = "PrioRevivalItemNo"; // 優先蘇生お宝
	public static readonly string USE_NEW_USER_RAID_NOTIFY = "UseNewUserRaidNotify"; // new表示を出す最大数
	public static readonly string USE_NEW_GUERRILLA_QUEST_NOTIFY = "UseNewGuerrillaQuestNotify"; // [NEW]アイコン表示最大数
	public static readonly string TUTORIAL_AFTER_HOME = "TutorialAfterHome"; // 拠点をホームにした後、18以降のクエストにイベントで最初のチュートを発生させる

	#region 画面サイズ関連
	public static readonly string USE_SCREEN_SIZE_SETTING		= "UseScreenSizeSetting";
	#endregion

	// ==================== リインカネ ====================
	public static readonly string REINCARNATION_COUNT_MAX		= "ReincarnationCountMax";
	public static readonly string REINCARNATION_COST_ITEM_NO	= "ReincarnationCostItemNo";

	public static readonly string DEFAULT_ITEM_SLOT_CAPACITY	= "DefaultItemSlotCapacity";
	/// <summary>
	/// The key text "MoveInventoryUpperLimmit" shares nothing with the field name; it is the string
	/// that must match the data.
	/// </summary>
	public static readonly string AVATAR_WAREHOUSE_ONE_TRANSFER_MAX	= "MoveInventoryUpperLimmit";
	public static readonly string AVATAR_WAREHOUSE_SHOP_BUTTON_FLAG = "ShopToAvatarGarageButtonFlg";
	public static readonly string AVATAR_WAREHOUSE_SHOP_ONE_TRANSFER_MAX = "ShopToAvatarGarageLimit";

	public static readonly string LOGIN_NOTIFY_DISABLE = "LoginNotifyDisable";                 // ログイン画面のプッシュ通知登録を無効にする

	// ==================== 属性の石 ====================
	public static readonly string ELEMENTCASE_RELEASE_LV = "ElementCaseReleaseLv";			//	属性の石アイテム所持上限解除に必要なキャラクターLV
	public static readonly string ELEMENTCASE_LIMIT_EXTEND_MAX = "ElementCaseLimitExtendMax";	//  属性の石アイテム所持上限解除最大数
	public static readonly string ELEMENTCASE_LIMIT_EXTEND_ITEM = "ElementCaseLimitExtendItem";	//	属性の石アイテム所持上限解除に使用するアイテムNO
	public static readonly string SELL_ITEM_NUM = "SellItemNum";	//売却一括数 (ShopKantan売却より移行)
	public static readonly string SELECT_ITEM_MAX = "SelectItemMax";	//共有設定画面（改造、結晶化、譲渡）でバッグアイテムを一括で選択する数
	public static readonly string EQUIP_UPGRADE_SELECT_ITEM_MAX = "BuildupMaxSendItem";	// 装備改造の一括選択で選択できる個数上限

	public static readonly string HOME_RETURN_WAIT_SEC = "HomeReturnWaitSec";	// 街に帰還するまでの秒数をユーザー毎及びコンスト毎にカスタマイズする (UI拠点変更対象のワープ中に設定)


	public static readonly string BLACKLIST_MAX_MEMBER_CONST_NAME = "BlackListMaxMember";	// ブラックリストに登録可能な最大数
	public static readonly string EQUIP_ACCESSORY_EXPANSION = "EquipAccessoriesExpansion";	// マウント装備可能数を拡張可能な最大数
	public static readonly string EQUIP_ACCESSORY_EXTEND_ITEMNO = "EquipAccessoryExtendItemNo";	// マウント装備可能数を拡張に使用するアイテムNo
	public static readonly string AVATAR_ACCESSORY_EXPANSION = "AvatarAccessoriesExpansion";	// アバース装備可能数を拡張可能な最大数
	public static readonly string AVATAR_ACCESSORY_EXTEND_ITEMNO = "AvatarAccessoryExtendItemNo";	// アバース装備可能数を拡張に使用するアイテムNo

	public static readonly string PV_RANKING_RULE_WAIT_TIME = "PvRankingRuleWaitTime";	// 対人名声ランキング集計する間隔

	// ================ ビースト グランストーン ================
	public static readonly string AROUSAL_MAX_COUNT = "ArousalMaxCount";	// ビーストグランストーンを付与できる最大数
	public static readonly string AROUSAL_STONE_LEVEL_TABLE = "ArousalStoneLevelTable";	// ビーストグランストーンをフュージョンの石でプラス出来る最大値テーブル

	public static readonly string BANK_STORED_MAX = "BankStoredMax";	// 銀行貯金上限
	public static readonly string BANK_DEPOSIT_COMMISSION = "BankDepositCommission"; // 銀行貯金手数料
	public static readonly string BANK_DEPOSIT_MIN_MONEY = "BankDepositMinMoney";		// 銀行貯金最小

	public static readonly string REINCARNATION_REDUCE_UNIT = "ReincarnationReduceUnit";				// リインカネ減衰単位のグラフ用テキスト

	public static readonly string MY_ROOM_SHORTENING_ITEM = "MyRoomShorteningItem";				// マイルーム所持上限延長に使用するアイテム


//	ガレージ(アバター)から持ち出せる重量
//	ガレージ(装備)に保管できる装備数、バック、ストレージ、クリスタルは全て別で保管できる
	public static readonly string BAG_LIMIT_BASE = "BagLimitBase";     //バックの一番最初に開けられるセルの数
	public static readonly string BAG_LIMIT_EXTEND_MAX = "BagLimitExtendMax";  //バック + 延長できる
	public static readonly string GARAGE_LIMIT_BASE = "GarageLimitBase";  //ガレージ(装備)に保管できる装備数
	public static readonly string GARAGE_LIMIT_EXTEND_MAX = "GarageLimitExtendMax"; //ガレージ + 延長できる
	public static readonly string WEIGHT_LIMIT_BASE = "BagWeightBase"; //ガレージ(アバター)から持ち出せる重量
	public static readonly string WEIGHT_EXTEND_MAX = "BagWeightExtendMax"; //重量に加算

	// ==================== 守護 ====================
	public static readonly string DEFENSE_STAMINA_MAX = "DefenseStaminaMax";	// 守護スタミナ上限
	public static readonly string DEFENSE_RECOVER_ITEM_USE_LIMIT = "DefenseRecoverItemUseLimit";	// 守護スタミナ回復アイテム使用上限

	public static readonly string MY_ROOM_MAX_USER_FROM_PROFILE = "MyRoomMaxUserFromProfile";  //プロフィールからマイルームに入れる最大人数

	/// <summary>
	/// IsLangInConstList reads these block-list entries. Each holds, in its first value, a
	/// comma-separated list of numeric LanguageType codes.
	/// </summary>
	public static readonly string AC_TRADE_BLOCK_LANG = "AccountTradeBlockLang";                  //アカウント所持状態でアカウント交易を利用出来ない言語

	public static readonly string MAIL_TRADE_BLOCK_LANG = "MailTradeBlockLang";                  //アカウント所持状態でメール交易を利用できない言語

	public static readonly string EQUIP_SET_DEFAULT_SET_NO_MAX = "EquipSetDefaultSetNoMax";

	public static readonly string EVOLUTION_DUNGEON_BLOCK_LANG = "EvolutionDungeonBlockLang";                  //進化素材のダンジョン所持状態を出来ない言語

	public static readonly string MULTIPLE_CREATE_ITEM_MAX = "MultipleCreateItemMax";			// 焼却時に一時帰還する上限アイテム個数
#endregion
#region アプリロジック上の固定の値
	public static readonly string FIRST_LOGIN_PLEASE_TOUCH = "FIRST_LOGIN_PLEASE_TOUCH";
#endregion
#endregion

	public static readonly string FIRST_JOB_CHANGE_LV = "FirstJobChangeLevel";						// 1次転職可能なレベル
	public static readonly string RECHANGE_JOB_MAX_LV = "ReChangeJobMaxLevel";  // 見習い職レベルアップのレベル保護


	// ==================== トータルポイントランキングイベント ====================
	public static readonly string TOTAL_POINT_RANKING_EVENT_STAMINA_MAX = "TotalPointRankingEventStaminaMax";					// トータルポイントランキングイベントスタミナ最大値
	public static readonly string TOTAL_POINT_RANKING_EVENT_RANKING_TOP = "TotalPointRankingEventRankingTop";					// トータルポイントランキングイベント対象ランキング数
	public static readonly string TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE = "TotalPointRankingEventMyRankingRange";		// トータルポイントランキングイベント自分の順位から前後に配信される範囲
	// ==================== トータルポイントランキングイベント ====================

	// ==================== フィールド移動無敵 ====================
	public static readonly string CHANGE_FIELD_INVINCIBLE_TIME = "ChangeFieldInvincibleTime";	// フィールド移動無敵時間
	// ==================== フィールド移動無敵 ====================

	public static readonly string MAX_PLAYER_NAME_CHAR = "MaxPlayerNameChar";                //キャラクター名最大文字数ハンドル

	public static readonly string HELP_BOOK_INDEX_URL = "HelpBookIndexURL"; //ミニ冒険の書URL

	public static readonly string PARTY_MAX_INSPECTION = "PartyMaxInspection";	//偵察対象になる、パーティ人数閾値

	public static readonly string BOSS_WARNING_BGM_VOLUME_CUT_RATE = "BossWarningBGMVolumeCutRate";	//ボス警戒状態のBGM音量ミキシングレート
	public static readonly string BOSS_WARNING_BGM_VOLUME_FADE_TIME = "BossWarningBGMVolumeFadeTime";	//ボス警戒状態のBGM音量ミキシングフェード時間

	//メガホン
	public static readonly string WORLD_REGION_CHAT_COOL_TIME = "WorldRegionChatCoolTime";	//地域チャットクールタイム
	public static readonly string WORLD_REGION_CHAT_MEGAPHONE_ITEM_ID = "WorldRegionChatMegaphoneItemId";	//メガホンアイテムID


	public static readonly string DEATH_WAIT_SECOND = "DeathWaitSec";
	public static readonly string NOT_REVIVE_DEATH_WAIT_SECOND = "NotReviveDeathWaitSec";
	public static readonly string PV_DEATH_WAIT_SECOND = "PVDeathWaitSec";

	public static readonly string CHALLE_DUN_START_WAIT_TIME = "ChallengeDungeonStartWaitTime";
	public static readonly string TECH_BATTLE_START_WAIT_TIME = "TechBattleStartWaitTime";
	public static readonly string DEFENSE_START_WAIT_TIME = "DefenseStartWaitTime";
	public static readonly string SP_DEFEAT_START_WAIT_TIME = "SpecialDefeatStartWaitTime";

	/// <summary>
	/// アカウント交易を利用できない言語か判定する。
	/// </summary>
	public static bool CheckAccountTradeBlockLang(LanguageType targetLang)
	{
		// A missing entry counts as not blocked, because IsLangInConstList returns false when Find
		// finds nothing. The two checks below behave the same way.
		return IsLangInConstList(AC_TRADE_BLOCK_LANG, targetLang);
	}

	/// <summary>
	/// メール交易を利用できない言語か判定する。
	/// </summary>
	public static bool CheckMailTradeBlockLang(LanguageType targetLang)
	{
		return IsLangInConstList(MAIL_TRADE_BLOCK_LANG, targetLang);
	}

	/// <summary>
	/// 進化素材のダンジョンを利用できない言語か判定する。
	/// </summary>
	public static bool CheckEvolutionDungeonBlockLang(LanguageType targetLang)
	{
		return IsLangInConstList(EVOLUTION_DUNGEON_BLOCK_LANG, targetLang);
	}

	/// <summary>
	/// カンマ区切りの言語コード一覧に対象言語が含まれるか判定する。
	/// </summary>
	private static bool IsLangInConstList(string constName, LanguageType targetLang)
	{
		ConstElement element = GlobalResources.instance.constData.Find(constName);
		if (element == null)
		{
			return false;
		}

		// Languages are compared by the enum's numeric value, so the list must contain numbers. A
		// name such as "Japanese" in the data fails to parse and never matches.
		int targetCode = (int)targetLang;
		// Only the first value is read. Example: "2, 5" splits into "2" and " 5"; int.TryParse
		// accepts surrounding whitespace, so a target whose code is 5 matches. An empty value
		// splits into one empty item, which fails to parse.
		foreach (string item in element.value[0].Split(','))
		{
			int code;
			if (!int.TryParse(item, out code))
			{
				code = -1;
			}
			if (code == targetCode)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Example: player 12 and quest 345 give "QuestReport_12_345", so each player and quest pair
	/// gets its own key.
	/// </summary>
	public static string GetPrefsKey_ReportableQuest(int playerNo, int questId)
	{
		return string.Format("QuestReport_{0}_{1}", playerNo, questId);
	}

	/// <summary>
	/// アプリのバージョンがプラットフォームの新クライアントバージョンより新しいか判定する。
	/// </summary>
	public static bool IsClientVersionUp()
	{
		// Both strings are read as "major.minor.build". A null from either source would throw at
		// Split, which sits outside the try blocks.
		string appVersion = PluginUtil.GetAppVersionName();
		string newVersion = AvabelSetting.Instance.NewClientVersionOnPlatform;

		// The app parts default to int.MinValue and are filled left to right. The first missing or
		// non-numeric part throws, leaving that part and every later one at the default. Example:
		// "1.2" gives 1, 2 and MinValue.
		int appMajor = int.MinValue;
		int appMinor = int.MinValue;
		int appBuild = int.MinValue;
		string[] appParts = appVersion.Split('.');
		try
		{
			appMajor = int.Parse(appParts[0]);
			appMinor = int.Parse(appParts[1]);
			appBuild = int.Parse(appParts[2]);
		}
		catch (Exception)
		{
		}

		// The target parts default to int.MaxValue. A wholly unreadable target version can
		// therefore never be exceeded, and the method returns false.
		int newMajor = int.MaxValue;
		int newMinor = int.MaxValue;
		int newBuild = int.MaxValue;
		string[] newParts = newVersion.Split('.');
		try
		{
			newMajor = int.Parse(newParts[0]);
			newMinor = int.Parse(newParts[1]);
			newBuild = int.Parse(newParts[2]);
		}
		catch (Exception)
		{
		}

		// Compares major, then minor, then build, and returns at the first difference; equal
		// versions give false. Example: app "2.5.1" against "2.4.9" first differs at minor, and 5
		// > 4, so the result is true.
		if (appMajor != newMajor)
		{
			return appMajor > newMajor;
		}
		if (appMinor != newMinor)
		{
			return appMinor > newMinor;
		}
		return appBuild > newBuild;
	}

	/// <summary>
	/// Members take implicit values 0 to 8 from their order, so reordering them changes every
	/// stored or compared number.
	/// </summary>
	public enum Align
	{
		Center,
		Top,
		Left,
		Bottom,
		Right,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}

	/// <summary>
	/// Values are explicit, running 0 to 19, so they do not depend on declaration order. Keep each
	/// number fixed wherever values are matched numerically.
	/// </summary>
	public enum PlayerType
	{
		Empty = 0,
		Pc = 1,
		Opc = 2,
		Npc = 3,
		Mob = 4,
		Ghost = 5,
		Visitor = 6,
		FIXED = 7,
		Dummy = 8,
		Guest = 9,
		EVENT = 10,
		HP = 11,
		OfflinePlayer = 12,
		DummyPlayer = 13,
		MAIN_SCENARIO_BOSS = 14,
		TP = 15,
		TOWER = 16,
		GODHEAL = 17,
		BattleStandBy = 18,
		Self = 19,
	}

	// アイテム種別（ItemElement.itemKind）：経験値ブースター
	public static class ItemKind
	{
		/// <summary>
		/// These are plain byte constants rather than an enum, so they compare directly with byte
		/// item-kind fields without casts.
		/// </summary>
		public const byte BoosterEXP = 35;
		public const byte BoosterSEXP = 36;
		public const byte OVERNIGHT = 37;
		public const byte ONETIME = 38;
	}

	/// <summary>
	/// Mob is set to 255 while the rest run from 0 to 14. Because every value is explicit, the
	/// order in the list does not affect them.
	/// </summary>
	public enum TeamType
	{
		Empty = 0,
		Mob = 255,
		Pc = 1,
		RED = 2,
		Alpha = 3,
		ALL = 4,
		BLUE = 5,
		UNKNOWN = 6,
		NEUTRAL = 7,
		NPC = 8,
		LEGACY = 9,
		TEAM_A = 10,
		TEAM_B = 11,
		TEAM_C = 12,
		ATTACK = 13,
		Spectator = 14,
	}

	// 百分率の最大値
	public const int PERCENTAGE_100 = 100;

	// イベントスタッフの種類 (FieldPlayerController.EventstaffType)
	public static class PlayerEventStaffType
	{
		public const int NONE = 0;
	}

	/// <summary>
	/// Values are implicit from position (Close is 0, Update is 1, and so on), so inserting or
	/// reordering members renumbers everything after. Append new members at the end if any code
	/// stores or compares the numbers.
	/// </summary>
	public enum WindowResult
	{
		Close,
		Update,
		InfoUpdate,
		Back,
		LOW_DP,
		OK,
		CANCEL,
		YES,
		DECIDE,
		UI_BACK,
		NONE,
		DEF,
		CANCEL_CLICK,
		ERROR,
		WINDOW_BACK,
		NO,
		Switch,
		NoAct,
		Disp,
		CREATE_OK,
		CALLPAGE,
		RESULT_CANCEL,
		FULL,
		COMPLETE,
		BackKey,
		exec,
		FORCEBACK,
		FAILED,
		RES1,
		Button2,
		Other,
		Forward,
		One,
		Two,
		Execute,
		SubCancel,
		BuyAfterback,
		DIRECT,
		Mid,
		Exit,
		RESULT_OK,
		NEUTRAL,
		RevivalItemError,
		CHILD_WINODW_OPEN,
		UI_BUTTON_CLICK,
		GotoTechBattle,
		DPREPAIR,
		GranrExec,
		Undefined,
		UBU_Item_Granr_Finished,
		RETRY,
		BackWin,
		OKYES,
		BuyOk,
		UI_OK,
		No_Functon,
		Alredy,
		PLAY,
		Openside,
		BACK_NOT_EFF,
		BACK_UPDATE_ONLY,
		DECIDE_EPIC,
		NG,
		RES2,
		HOME,
		UI_NEXT,
		DONE,
		END,
		Wearing,
		NONREACTIVE,
		SELECTITEM_SUCCESS,
		GotoTechStory,
		Buy,
		OK_CLICK,
		EVOLUTION_DUNGEON,
		TO_QUEST,
		RETURN,
		SPEND_ITEM_YES,
		QUIT,
		Zero,
		UI_RETRY,
	}

#region 「使い方・キーバインド」関係
	public static readonly int[] WorldSelectServerGroups =
	{
			210,		// Japan-13
			200,		// Australia-1
			190,		// US-3
			180,		// Hong Kong-3
			170,		// Australia-2
			160,		// US-2
	};

	/// <summary>
	/// Zero or below means no override. SetCustomWvWServerNo is the only place that writes it.
	/// </summary>
	private static int CustomWvWServerNo = 0;
	private static readonly int PublicWvWServerNo = 110;
	private static readonly int TestWvWServerNo = 8;
	private static readonly int PublicSportServerNo = 300;
	private static readonly int TestSportServerNo = 9;

	/// <summary>
	/// A custom number applies only on a development server; without one, development uses the test
	/// number. Public servers always get PublicWvWServerNo, even when a custom number is set.
	/// </summary>
	public static int WvWServerNo
	{
		get
		{
			if (GameSystemBase.isDevelopServer)
			{
				if (CustomWvWServerNo > 0)
				{
					return CustomWvWServerNo;
				}
				return TestWvWServerNo;
			}
			return PublicWvWServerNo;
		}
	}

	/// <summary>
	/// Passing 0 or a negative value clears the override for both WvWServerNo and IsWvWServer.
	/// </summary>
	public static void SetCustomWvWServerNo(int worldNo)
	{
		CustomWvWServerNo = worldNo;
	}

	/// <summary>
	/// Unlike WvW, the sport server has no custom override; only the server type decides the
	/// number.
	/// </summary>
	public static int SportServerNo
	{
		get
		{
			if (GameSystemBase.isDevelopServer)
			{
				return TestSportServerNo;
			}
			return PublicSportServerNo;
		}
	}

	/// <summary>
	/// This check ignores the server type. Once a custom number is set, only that number matches,
	/// and 110 and 8 no longer count, even on a public server.
	/// </summary>
	public static bool IsWvWServer(int worldNo)
	{
		if (CustomWvWServerNo > 0)
		{
			return worldNo == CustomWvWServerNo;
		}
		return (worldNo == PublicWvWServerNo || worldNo == TestWvWServerNo);
	}

	/// <summary>
	/// Accepts both the public and the test number, whichever server type is in use.
	/// </summary>
	public static bool IsSportServer(int worldNo)
	{
		return (worldNo == PublicSportServerNo || worldNo == TestSportServerNo);
	}
#endregion

}
