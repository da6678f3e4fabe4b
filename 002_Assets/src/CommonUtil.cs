/*
 * Static helpers for startup configuration, item detail lookups, equipment stat text and small UI
 * and storage tasks. At startup the settings XMLs are downloaded with fallbacks. Emergency,
 * version and maintenance checks then run in that order, and a changed server revision reloads the
 * language and data zips. Item detail lookups send a request and poll NetManager's receive event
 * each frame until the matching packet arrives. Formatting methods turn such packets, or ones
 * built from a bag entry, into names and parameter text. State is shared through singletons such
 * as GlobalResources and NetManager's progress counters.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UGUI;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Every member is static, so callers use the type name; unqualified calls such as MessageBoxTask,
/// CreateUi, DeleteConnectDialog and Destroy resolve to inherited static members.
/// </summary>
public class CommonUtil : CommonApiBase
{
	/// <summary>
	/// Runs loadResourceListTask on the AssetBundleManager instance, so the coroutine belongs to
	/// that object; the returned Coroutine lets a caller yield until the whole list has been
	/// delivered.
	/// </summary>
	public static Coroutine LoadResourceListStart(Action<CompactDictionary<string, UnityEngine.Object>> dst, string[] assetPathS)
	{
		return AssetBundleManager.inst.StartCoroutine(loadResourceListTask(dst, assetPathS));
	}
	/// <summary>
	/// Loads the paths one after another, waiting for each load before starting the next, and keys
	/// results by path. A path already added by an earlier iteration is not loaded again, yet
	/// progress_current still rises once per array entry, so a caller sizing progress_max should
	/// count the array length, duplicates included. dst is called once at the end with every
	/// result; an empty array yields an empty dictionary.
	/// </summary>
	public static IEnumerator loadResourceListTask(Action<CompactDictionary<string, UnityEngine.Object>> dst, string[] pathS)
	{
		var ret = new CompactDictionary<string, UnityEngine.Object>();
		foreach (var path in pathS)
		{
			UnityEngine.Object asset;
			if (!ret.TryGetValue(path, out asset))
			{
				// The callback's second argument is stored as the asset, and every asset in the
				// list is registered with the SceneLoad unload timing.
				yield return AssetBundleManager.inst.StartCoroutine(AssetBundleManager.inst.loadResourceTask((arg1, arg2) =>
				{
					ret.Add(path, arg2);
				}, path, AssetBundleManager.UnloadTiming.SceneLoad));
			}
			NetManager.inst.progress_current++;
		}
		dst(ret);
		yield break;
	}
	/// <summary>
	/// キャッシュクリア
	/// </summary>
	public static void CleanCache() 
	{
		// Passing false unloads the bundles but keeps objects already taken from them alive;
		// unloading before ClearCache releases bundles that would otherwise keep cached files in
		// use.
		AssetBundle.UnloadAllAssetBundles(false);
		Caching.ClearCache();
	}
	/// <summary>
	/// キャッシュ削除後にアプリケーション終了
	/// </summary>
	public static IEnumerator AppQuitAfterCacheDelete()
	{
		// BGMをフェードアウト
		SoundManager.inst.BgmFadeOut(2f);
		// 画面フェードアウト
		yield return FadeView.instance.FadeOutTask(1.5f);
		// The 2-second BGM fade is started but not awaited, while the 1.5-second screen fade is,
		// so the screen is dark before the cache is cleared and the app quits.
		CleanCache();
		Application.Quit();
	}
	/// <summary>
	/// 居るフィールドに最も近い出入り口地点を取得
	/// </summary>
	/// <param name="fldId"></param>
	/// <param name="pos"></param>
	/// <returns></returns>
	public static Vector3 GetNearFieldEntrancePosition(int fldId, Vector3 pos)
	{
		// Two sources are searched in order. Entrance records for the field win whenever at least
		// one exists, even if a special-info point is closer; only a field with no entrance
		// records falls back to the special-info points that share its height-map path. When
		// neither yields a point the result is Vector3.zero.
		GlobalResources gres = GlobalResources.instance;
		float minDist = float.MaxValue;
		Vector3 ret = Vector3.zero;
		// enable records that some candidate was seen; because minDist starts at float.MaxValue,
		// the first finite distance replaces it.
		bool enable = false;
		//既存地点からチェック
		List<FieldEntranceElement> mapPointList = gres.fieldEntranceData.findMapNoList(fldId);
		for (int i = 0; i < mapPointList.Count; i++)
		{
			Vector3 wkPos = new Vector3(mapPointList[i].position_x, mapPointList[i].position_y, mapPointList[i].position_z);
			// Example: pos at the origin with entrances at (3,0,4) and (6,0,8) gives distances 5
			// and 10, so (3,0,4) is returned.
			float wkDist = Vector3.Distance(pos, wkPos);
			if (wkDist < minDist)
			{
				minDist = wkDist;
				ret = wkPos;
				enable = true;
			}
		}
		if (enable)
		{
			return ret;
		}
		//出入り口に無かったらハイトマップから
		string currentHightMap = gres.fieldData.find(fldId).hightMap;
		// The height-map match uses string Equals, so it is exact and case-sensitive; minDist
		// still holds float.MaxValue here because no entrance record existed.
		foreach (FieldSpecialInfo flsp in gres.fieldSpecialInfoList)
		{
			if (flsp.hightMapPath.Equals(currentHightMap))
			{
				Vector3 wkPos = flsp.pos;
				float wkDist = Vector3.Distance(pos, wkPos);
				if (wkDist < minDist)
				{
					minDist = wkDist;
					ret = wkPos;
					enable = true;
				}
			}
		}
		if (enable)
		{
			return ret;
		}
		return Vector3.zero;
	}
	/// <summary>
	/// コライダーの半径を考慮した上での、中心位置から半径以上の持続距離の選択
	/// </summary>
	/// <param name="tgtPosSelected">位置決めを行ったか</param>
	/// <param name="selectedPosition">決定した位置</param>
	/// <param name="position">中心位置</param>
	/// <param name="radius">最大選択距離</param>
	public static void TargetingLandByTouch(ref bool tgtPosSelected, ref Vector3 selectedPosition, Vector3 position, float radius)
	{
		// Leaves both ref arguments untouched when there is no tap or when the ray, limited to 100
		// units and the ground and moving-floor layers, hits nothing. After a hit it ends by
		// setting tgtPosSelected to true, with either a placeable point found by stepping inward
		// or the center position itself.
		Vector2 tapPosition;

		if (TapManager.GetTapPosition(out tapPosition))
		{
			var ray = Camera.main.ScreenPointToRay(tapPosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100,
							1 << AvabelLayerMask.inst.GROUND | 1 << AvabelLayerMask.inst.MOVE_FLOOR))
			{
				Vector3 pt = hit.point;
				float len = radius;
				// nor is normalized in 3D, height difference included, while candidates later
				// reset y to the center height; a candidate's horizontal distance is therefore len
				// times the horizontal part of nor, a little under len on a slope. If the hit
				// equals position, nor is zero and every candidate is the center.
				Vector3 nor = pt - position;
				nor.Normalize();

				bool can_spawn = false;
				// Inside the radius the actual hit is kept and judged only by its height
				// difference against SKILL_TARGETING_DIF_Y_MAX; outside it the point is pulled
				// back onto the radius at the center height and AdjustHeight decides whether
				// ground is reachable there.
				if (IsDistanceInRangeXZ(position, pt, len))
				{
					len = Vector3.Distance(position, pt);
					can_spawn = Mathf.Abs(pt.y - position.y) <= GameConstants.SKILL_TARGETING_DIF_Y_MAX;
				}
				else
				{
					pt = position + nor * len;
					pt.y = position.y;
					can_spawn = AdjustHeight(ref pt, GameConstants.SKILL_TARGETING_DIF_Y_MAX);
				}

				// Steps back toward the center one unit at a time until a placeable point appears.
				// Example: radius 5 and a tap 8 units away gives a first try at 5; if AdjustHeight
				// refuses 5, 4, 3, 2 and 1, len reaches 0 and the center position is selected.
				float discount_len = 1;
				while (true)
				{
					if (can_spawn)
					{//配置可能
						selectedPosition = pt;
						tgtPosSelected = true;
						break;
					}
					len -= discount_len;
					if (len > 0)
					{
						pt = position + nor * len;
						pt.y = position.y;
						can_spawn = AdjustHeight(ref pt, GameConstants.SKILL_TARGETING_DIF_Y_MAX);
					}
					else
					{
						selectedPosition = position;
						tgtPosSelected = true;
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// UI表示の際のタップを全体において吸収する物を設置(BkScreenの設置を有効にした場合はそちらからタップ処理が可能)
	/// </summary>
	public static void CreateUITouchMask(float z)
	{
		// Defaults to also placing the dimmed background sprite.
		CreateUITouchMask(z,true);
	}
	/// <summary>
	/// UI表示の際のタップを全体において吸収する物を設置
	/// </summary>
	/// <param name="z">UIの居るZと同じか手前の物</param>
	public static void CreateUITouchMask(float z, bool useBkScreen)
	{
		// UI前面にボタン送信機能オブジェクトを作る
		GameObject frontMask = GameObject.Find("UICollisionMask");
		// Both objects are looked up by name, so repeated calls reuse one mask instead of
		// stacking; a reused mask keeps the z it was created with. GameObject.Find only sees
		// active objects, so an inactive mask of the same name leads to a second one.
		if (frontMask == null)
		{
			frontMask = NGUITools.AddChild(UIManager.AnchorCenter.gameObject);
			frontMask.name = "UICollisionMask";
			// The position is set in world space, so z is multiplied by the new child's lossy
			// scale to reach the intended depth under the scaled UI root.
			frontMask.transform.position = new Vector3(0f, 0f, z * frontMask.transform.lossyScale.z);
			BoxCollider col = frontMask.AddComponent<BoxCollider>();
			// The collider spans the full UI root area, one unit deep, so taps anywhere are
			// absorbed instead of reaching objects behind it.
			col.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1f);
		}	
		if (useBkScreen)
		{
			GameObject bkScreen = GameObject.Find("UICollisionMaskSprite");
			if (bkScreen == null)
			{
				UISprite img = UIUtil.CreateUISprite(
					AtlasResources.inst.main_atlas1, "bg", UIManager.AnchorCenter.gameObject, "UICollisionMaskSprite");
				img.color = new Color(1f, 1f, 1f, (float)0.8f);
				// The sprite is 8 units wider and taller than the UI root so no edge shows; alpha
				// 0.8 leaves the scene faintly visible.
				img.transform.localScale = new Vector3((GameSystemBase.UIRootWidth + 8f), (GameSystemBase.UIRootHeight + 8f), 1f);
				img.transform.position = new Vector3(0f, 0f, z * img.transform.lossyScale.z);
				img.enabled = true;
			}
		}
	}
	/// <summary>
	/// UI表示解除の際のタップを吸収する物を削除
	/// </summary>
	public static void RemoveUITouchMask()
	{
		// Destroy takes effect at the end of the frame, so a CreateUITouchMask call in the same
		// frame would still find and reuse the objects being destroyed. Each name is handled on
		// its own, and a missing one is simply passed over.
		GameObject colliderSet =  GameObject.Find("UICollisionMask");
		if (colliderSet != null)
		{
			GameObject.Destroy(colliderSet);
		}
		GameObject bkScreen = GameObject.Find("UICollisionMaskSprite");
		if (bkScreen != null)
		{
			GameObject.Destroy(bkScreen);
		}
	}
	/// <summary>
	/// エラーダイアログを表示してアプリケーションを終了
	/// </summary>
	public static IEnumerator ShowErrorDialogAndQuit(string msg, string err_text)
	{
		// The dialog text is SystemUI4, a blank line, msg, then SystemUI5 on the next line.
		string text = StringTable.SystemUI4
					+ "\n\n"
					+ msg;

		text += "\n" + StringTable.SystemUI5;

		// The coroutine waits for the dialog; Application.Quit runs from its callback once the
		// player dismisses it.
		yield return CommonUtilBase.StartCoroutine(MessageBoxTask(
			delegate
			{
				//内部エラーが発生した時点で本来アプリを起動できない状況が多発している為、アプリ終了に変更
				Application.Quit();
			}, string.Empty, text, true));
	}
	/// <summary>
	/// WWWから最新のデータ更新日付を取得して修正する(キャッシュ回避の為)
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="parent"></param>
	public static IEnumerator GetLatestInformationDateTask(Action<string> dst, MonoBehaviour parent)
	{
		// When the platform setting disables startup web APIs no request is made, wwwText stays
		// null and dst receives null; null also results from a failed request or a response
		// without update_dt.
		var webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		string information_dt = null;
		string wwwText = null;
		string wwwError = null;
		if (!AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform)
		{
			yield return parent.StartCoroutine(
				WWWUtil.WebAPIRequestTask(
				(text, error, status) => { wwwText = text; wwwError = error; },
				GameConstants.WebAPIHttpHost, "/utility/shop_information_update/", webApiReqParam, parent,
				0, 5f));
		}
		var isFailed = wwwText == null || wwwError != null;
		if (!isFailed)
		{
			JSONObject json = new JSONObject(wwwText);
			JSONObject update_dt_json = json.GetField("update_dt");
			if (update_dt_json != null)
			{
				information_dt = update_dt_json.str;
			}
		}
		dst(information_dt);
		yield break;
	}
	public static IEnumerator DownloadAvabelSettingXml(Action<bool, string, string> dst, MonoBehaviour parentObj)
	{
		// Each list is tried in order, so its first entry is the preferred source and the second
		// the fallback; the development server uses a single dedicated URL.
		string[] dlUrlListKrTw = new string[] {
			GameConstants.GetAvabelSettingXmlURL(LanguageType.Korean),
			GameConstants.GetAvabelSettingXmlURL(LanguageType.Japanese),
		};
		string[] dlUrlListCn = new string[] {
			GameConstants.GetAvabelSettingXmlURL(LanguageType.Chinese),
			GameConstants.GetAvabelSettingXmlURL(LanguageType.Japanese),
		};
		string[] dlUrlListEn = new string[] {
			GameConstants.GetAvabelSettingXmlURL(LanguageType.Japanese),
			GameConstants.GetAvabelSettingXmlURL(LanguageType.Korean),
		};
		string[] dlUrlListDev = new string[] {
			GameConstants.GetAvabelSettingXmlURLForDevelop()
		};
		string[] dlUrlList = null;
		// Korean and Taiwanese both use the Korean-first list, Chinese the Chinese-first list, and
		// every other language starts with the Japanese URL.
		if (GameSystemBase.isDevelopServer)
		{
			dlUrlList = dlUrlListDev;
		}
		else if (StringTable.languageType == LanguageType.Korean || StringTable.languageType == LanguageType.Korean || StringTable.languageType == LanguageType.Taiwanese)
		{
			dlUrlList = dlUrlListKrTw;
		}
		else if (StringTable.languageType == LanguageType.Chinese)
		{
			dlUrlList = dlUrlListCn;
		}
		else
		{
			dlUrlList = dlUrlListEn;
		}
		string wwwText = null;
		string wwwError = null;
		foreach (var url in dlUrlList)
		{
			// Resetting before each attempt keeps a previous URL's text or error from deciding
			// whether this attempt succeeded.
			wwwText = null;
			wwwError = null;
			yield return parentObj.StartCoroutine(
				WWWUtil.HttpRequestWithRetryTask((text, error, status) => { wwwText = text; wwwError = error; },
				url, new Hashtable() { { "Cache-Control", "no-cache" } }));
			// Success needs both a non-empty body and no error; an empty body without an error
			// moves on to the next URL.
			if (!string.IsNullOrEmpty(wwwText) &&
				string.IsNullOrEmpty(wwwError))
			{
				break;
			}
		}
		// 言語別URLからのダウンロードに失敗した場合、踏み台からのリトライを行う
		if (!string.IsNullOrEmpty(wwwError) || string.IsNullOrEmpty(wwwText))
		{
			// Once every language URL has failed, production builds make one more attempt at
			// AvabelSettingFileCDNURL and report its network error through dst if that fails too.
			// The development server has no second source, so its failure falls through to
			// parsing, where a null text makes Encoding.GetBytes throw and the failure arrives as
			// a load error in the third argument.
			if (!GameSystemBase.isDevelopServer)
			{
				wwwText = null;
				wwwError = null;
				yield return parentObj.StartCoroutine(
					WWWUtil.HttpRequestWithRetryTask((text, error, status) => { wwwText = text; wwwError = error; },
					GameConstants.AvabelSettingFileCDNURL, new Hashtable() { { "Cache-Control", "no-cache" } }));
				if (!string.IsNullOrEmpty(wwwError) || string.IsNullOrEmpty(wwwText))
				{
					// CDNのリトライでもダメだった場合はエラー
					dst(false, wwwError, null);
					yield break;
				}
			}
		}
		// dst's arguments are success, network error and load error. A parse exception skips the
		// assignment, so the previous settings instance stays in place, and
		// UpdateCurrentServerInfo runs only after a successful parse.
		string xmlLoadErr = null;
		try
		{
			AvabelSetting.Instance = CommonUtilBase.LoadFromXmlBinThrowsException<AvabelSetting>(
				System.Text.Encoding.UTF8.GetBytes(wwwText));
		}
		catch(Exception e)
		{
			xmlLoadErr = e.ToString();
		}
		if (!string.IsNullOrEmpty(xmlLoadErr))
		{
			dst(false, null, xmlLoadErr);
			yield break;
		}
		AvabelSetting.UpdateCurrentServerInfo();
		dst(true, null, null);
		yield break;
	}
	public static IEnumerator DownloadPlannerSettingXml(Action<bool, string, string> dst, MonoBehaviour parentObj)
	{
		// リトライ込で取得
		string wwwText = null;
		string wwwError = null;
		// Unlike the main settings download there is one URL and no fallback; the callback
		// contract is the same, with PlannerSetting.instance replaced only after a successful
		// parse.
		var url = GameSystemBase.isDevelopServer ? GameConstants.PlannerSettingFileURLForDevelop : GameConstants.PlannerSettingFileURL;
		yield return parentObj.StartCoroutine(
			WWWUtil.HttpRequestWithRetryTask((text, error, status) => { wwwText = text; wwwError = error; },
			url, new Hashtable() { { "Cache-Control", "no-cache" } }));
		if (!string.IsNullOrEmpty(wwwError) || string.IsNullOrEmpty(wwwText))
		{
			dst(false, wwwError, null);
			yield break;
		}
		string xmlLoadErr = null;
		try
		{
			PlannerSetting.instance = CommonUtilBase.LoadFromXmlBinThrowsException<PlannerSetting>(
				System.Text.Encoding.UTF8.GetBytes(wwwText));
		}
		catch(Exception e)
		{
			xmlLoadErr = e.ToString();
		}
		if (!string.IsNullOrEmpty(xmlLoadErr))
		{
			dst(false, null, xmlLoadErr);
			yield break;
		}
		dst(true, null, null);
		yield break;
	}
	/// <summary>
	/// サーバからダウンロードしたN変数による更新情報をチェックする
	/// </summary>
	public static IEnumerator CheckAvabelSettingTask()
	{
		// Runs the full check and applies any data update, with no callback.
		return CheckAvabelSettingTask(null,false);
	}
	/// <summary>
	/// サーバからダウンロードしたN変数による更新情報をチェックする
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="notUpdateOnChanged"></param>
	public static IEnumerator CheckAvabelSettingTask(Action<bool> dst,bool notUpdateOnChanged)
	{
		// Seven progress steps are reserved: four are counted below before the update decision,
		// and the update branch, the skip branch and the callback branch each add three more. A
		// call with notUpdateOnChanged set and a null dst adds only four.
		NetManager.inst.progress_max += 7;
		// スレッドエラーダイアログ表示用の座標設定を保存して変更
		// メンテナンスやバージョンアップの判定前のアップデート処理等々でエラーダイアログがメンテナンスダイアログよりも前面に出さないようにする対応
		float preModalPosZ = YesNoDialogControl.modalPosZ;
		// Error dialogs raised during the checks below are placed at -650, in front of the
		// maintenance dialog's touch blocker but behind its touch handling; the previous value is
		// restored after the data update and before the callback.
		YesNoDialogControl.modalPosZ = -650f; // メンテナンスダイアログのタッチ抑制表示より前かつ、メンテナンスダイアログにタッチ処理より後ろ
		// N変数のダウンロードが完了しているのは保証されている
		yield return UpdateAvabelSettingsInfo();
		// Planner settings are loaded right after the main settings; either failure shows an error
		// dialog that quits, so the fields read below come from freshly loaded instances.
		yield return UpdatePlannerSettingsInfo();
		NetManager.inst.progress_current++;

		// 開発用ダイアログ出力を抑止するバージョンが低い場合は抑止側のフラグに差し替える
		if (AvabelSetting.Instance.InvalidateDebugFlagVersionOnPlatform != null)
		{
			// Only when a threshold version is configured: if IsUpperVersion returns false for the
			// app version against it, DevelopFlag is cleared for this run.
			if (!CommonUtilBase.IsUpperVersion(
				GameSystemBase.appliVersion, AvabelSetting.Instance.InvalidateDebugFlagVersionOnPlatform))
			{
				GameSystemBase.DevelopFlag = false;
			}
		}
		// 緊急メンテを考慮してバージョンチェックより先に行う
		if (AvabelSetting.Instance.EmergencyExist)
		{
			// The emergency notice comes before the version check so it is shown even to an
			// outdated install; after the message and the optional browser page the app quits.
			yield return CommonUtilBase.StartCoroutine(CommonApiBase.MessageBoxTask(null, string.Empty,
				AvabelSetting.Instance.EmergencyText, true));
			if (!string.IsNullOrEmpty(AvabelSetting.Instance.EmergencyUrlOnPlatform))
			{
				CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.EmergencyUrlOnPlatform);
			}
			Application.Quit();				// ゲームアプリケーション終了
		}
		NetManager.inst.progress_current++;

		//バージョンチェック(バージョンチェックでAssetBundleの抑止を行う為、先にチェックを行っておく)
		yield return CommonUtilBase.StartCoroutine(InitGameSystem.VersionCheck());
		NetManager.inst.progress_current++;

		// メンテナンス
		if (AvabelSetting.Instance.MentenansExist)
		{
			// During maintenance the player authenticates only to learn whether the account is a
			// GM, and the session is ended right away. GM accounts continue past maintenance,
			// while everyone else sees the notice and the app quits.
			bool isGM = false;
			yield return NetManager.inst.StartAuth(
							(result, is_gm) =>
							{
								isGM = is_gm;
							});
			NetManager.inst.EndAuth();
			if (!isGM)
			{
				yield return CommonUtilBase.StartCoroutine(CommonApiBase.MessageBoxTask(null, string.Empty,
					AvabelSetting.Instance.MentenansText, true));
				if (!string.IsNullOrEmpty(AvabelSetting.Instance.MentenansUrlOnPlatform))
				{
					CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.MentenansUrlOnPlatform);
				}
				Application.Quit();				// ゲームアプリケーション終了
			}
		}
		// XML情報の更新日がキャッシュと違う場合は更新を行って最新情報に修正する
		string nowXlsDatDateInfo = null;
		{
			// サーバの更新日付取得
			string wwwText = null;
			string wwwError = null;
			// The first line of XlsDatRevisionInfo.txt, trimmed, is the server's data revision; it
			// is compared with GlobalResources.XlsDatDateInfo to decide whether the language and
			// data zips must be fetched again.
			yield return CommonUtilBase.StartCoroutine(
				WWWUtil.LoadWWW(
				(error, text) => { wwwError = error; wwwText = text; },
				ServerInfo.currentServerInfo.ResourceServerXmlUrl + "XlsDatRevisionInfo.txt",
				new byte[1], new Dictionary<string, string> { { "Cache-Control","no-cache"}}, 30f, 6));
			if (wwwError != null || string.IsNullOrEmpty(wwwText))
			{
				// エラーダイアログを表示して、表示OKでアプリケーション終了
				yield return CommonUtilBase.StartCoroutine(ShowErrorDialogAndQuit(StringTable.SystemUI12, wwwError));
			}
			var wrd = new StringReader(wwwText);
			string line = wrd.ReadLine().Trim();
			wrd.Close();
			nowXlsDatDateInfo = line;
		}
		NetManager.inst.progress_current++;

		// needsUpdateDat is computed in both modes; with notUpdateOnChanged set nothing is
		// downloaded and the flag is only reported through dst.
		bool needsUpdateDat = !nowXlsDatDateInfo.Equals(GlobalResources.XlsDatDateInfo);
		if (!notUpdateOnChanged)
		{
			if (needsUpdateDat)
			{
				{
					GlobalResources.XlsDatDateInfo = nowXlsDatDateInfo;

					// 言語zipファイルの更新
					string zip_name = StringTable.GetLanguageZipName();
					// The language-specific zip is tried first; only a 404 switches to
					// multilingual.zip, and that fallback is marked noCaching so it is not written
					// to the cache. Any other error goes straight to the quit dialog.
					bool noCaching = false;
					{
						byte[] wwwBytes = null;
						string wwwError = null;
						yield return CommonUtilBase.StartCoroutine(
							WWWUtil.LoadWWW(
							(error, bytes) => { wwwError = error; wwwBytes = bytes; },
							ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name,
							new byte[1], new Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30f, 6));
						if (wwwError != null || wwwBytes == null)
						{
							if (wwwError != null && CommonUtilBase.WwwHasHttpError404(wwwError))
							{
								noCaching = true;
								zip_name = "multilingual.zip";
								wwwError = null;
								wwwBytes = null;
								yield return CommonUtilBase.StartCoroutine(
									WWWUtil.LoadWWW(
									(error, bytes) => { wwwError = error; wwwBytes = bytes; },
									ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name,
									new byte[1], new Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30f, 6));
							}
						}
						if (wwwError != null || wwwBytes == null)
						{
							// エラーダイアログを表示して、表示OKでアプリケーション終了
							yield return CommonUtilBase.StartCoroutine(ShowErrorDialogAndQuit(StringTable.SystemUI12, wwwError));
						}
						// The zip reads from an in-memory stream that must stay open until
						// LoadMultilingualData finishes, which is why the load is awaited inside
						// both using blocks.
						using (var memoryStream = new MemoryStream(wwwBytes))
						{
							using (ZipFile zip = new ZipFile(memoryStream))
							{
								yield return CommonUtilBase.StartCoroutine(GlobalResourceLoader.LoadMultilingualData(null, zip, GameSystem.inst, (prog) => { }));
							}
						}
						if (!noCaching)
						{
							// 取得したファイルをキャッシュに保存
							string cachePath = Application.temporaryCachePath + "/" + zip_name + ".cache";
							// The raw downloaded bytes are stored as temporaryCachePath/<zip
							// name>.cache.
							CacheUtil.Save(cachePath, wwwBytes);
						}
					}
					NetManager.inst.progress_current++;

					// データファイルの更新
					zip_name = ServerInfo.currentServerInfo.datFileName;
					string datFileUrl = ServerInfo.currentServerInfo.ResourceServerXmlUrl + zip_name;
					{
						byte[] wwwBytes = null;
						string wwwError = null;
						yield return CommonUtilBase.StartCoroutine(
							WWWUtil.LoadWWW(
							(error, bytes) => { wwwError = error; wwwBytes = bytes; },
							datFileUrl,
							new byte[1], new Dictionary<string, string> { { "Cache-Control", "no-cache" } }, 30f, 6));
						if (wwwError != null || wwwBytes == null)
						{
							// エラーダイアログを表示して、表示OKでアプリケーション終了
							yield return 
							CommonUtilBase.StartCoroutine(ShowErrorDialogAndQuit(StringTable.SystemUI12, wwwError));
						}
						using (var memoryStream = new MemoryStream(wwwBytes))
						{
							using (ZipFile zip = new ZipFile(memoryStream))
							{
								yield return CommonUtilBase.StartCoroutine(GlobalResourceLoader.LoadSystemData(null, zip, (prog) => { }));
							}
						}
						// 取得したファイルをキャッシュに保存
						string cachePath = Application.temporaryCachePath + "/" + zip_name + ".cache";
						CacheUtil.Save(cachePath, wwwBytes);
					}
					NetManager.inst.progress_current++;

					// After the data reload the server mapping is refreshed, and caches built from
					// the old data (effect texture indices, player placement) are cleared before
					// motion definitions are reloaded.
					yield return CommonUtilBase.StartCoroutine(CommonApi.UpdateServerMappingTask());

					// 表示用テクスチャ一時保存データのクリア
					EffectManager.ResetDirectAccessIndex();
					// プレイヤーモデルの配置情報キャッシュの破棄
					SceneManager.fieldPlayerManager.ClearConstCache();
					// モーション定義XMLの更新
					yield return CommonUtilBase.StartCoroutine(GlobalResourceLoader.LoadSysmotions(null,
						(prog) => { }, false));
					// LoadSysmotions reports a failed path through pathDownloadFailure rather than
					// a callback, so it is checked right after the load.
					if (GlobalResourceLoader.pathDownloadFailure != null)
					{
						// エラーダイアログを表示して、表示OKでアプリケーション終了
						yield return CommonUtilBase.StartCoroutine(ShowErrorDialogAndQuit(
							String.Empty, GlobalResourceLoader.pathDownloadFailure));
					}
					NetManager.inst.progress_current++;
				}
			}
			else
			{
				NetManager.inst.progress_current += 3;
			}
		}
		YesNoDialogControl.modalPosZ = preModalPosZ;
		// The callback fires only in notUpdateOnChanged mode and receives whether the server
		// revision differs from the stored one.
		if (notUpdateOnChanged && dst != null)
		{
			NetManager.inst.progress_current += 3;
			dst(needsUpdateDat);
		}
	}
	/// <summary>
	/// Runs the main settings download on GameSystem.inst; on failure it removes the connecting
	/// dialog and shows the network error if there is one, otherwise the load error, then quits.
	/// </summary>
	static IEnumerator UpdateAvabelSettingsInfo()
	{
		var isSuccess = false;
		string wwwError = null;
		string xmlLoadErr = null;
		yield return DownloadAvabelSettingXml((success, err_www, err_load) =>
		{
			isSuccess = success;
			if (!success)
			{
				wwwError = err_www;
				xmlLoadErr = err_load;
			}
		}, GameSystem.inst);
		if (!isSuccess)
		{	//エラー発生
			DeleteConnectDialog();
			string errMsg = wwwError != null ? wwwError : xmlLoadErr;
			yield return CommonUtilBase.StartCoroutine(ShowErrorDialogAndQuit(StringTable.SystemUI12, errMsg));
		}
	}
	/// <summary>
	/// Same failure handling as UpdateAvabelSettingsInfo, for the planner settings XML.
	/// </summary>
	static IEnumerator UpdatePlannerSettingsInfo()
	{
		var isSuccess = false;
		string wwwError = null;
		string xmlLoadErr = null;
		yield return DownloadPlannerSettingXml((success, err_www, err_load) =>
		{
			isSuccess = success;
			if (!success)
			{
				wwwError = err_www;
				xmlLoadErr = err_load;
			}
		}, GameSystem.inst);
		if (!isSuccess)
		{	//エラー発生
			DeleteConnectDialog();
			string errMsg = wwwError != null ? wwwError : xmlLoadErr;
			yield return CommonUtilBase.StartCoroutine(ShowErrorDialogAndQuit(StringTable.SystemUI12, errMsg));
		}
	}
	/// <summary>
	/// A lighter check than CheckAvabelSettingTask: it reloads only the main settings XML, runs no
	/// version check or data update, and asks the web maintenance API only when the XML itself does
	/// not flag maintenance. Either source leads to the GM check below.
	/// </summary>
	public static IEnumerator CheckMaintenance(MonoBehaviour parent)
	{
		// N変数のダウンロードが完了しているのは保証されている
		yield return UpdateAvabelSettingsInfo();

		// Web APIベースのメンテナンス情報を使用する
		bool isWebMaintenance = false;
		if (!AvabelSetting.Instance.MentenansExist)
		{
			yield return GetWebMaintenanceState((isMaintenance) => isWebMaintenance = isMaintenance, parent);
		}

		// 緊急メンテを考慮してバージョンチェックより先に行う
		if (AvabelSetting.Instance.EmergencyExist)
		{
			yield return CommonUtilBase.StartCoroutine(CommonApiBase.MessageBoxTask(null, string.Empty,
				AvabelSetting.Instance.EmergencyText, true));
			if (!string.IsNullOrEmpty(AvabelSetting.Instance.EmergencyUrlOnPlatform))
			{
				CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.EmergencyUrlOnPlatform);
			}
			Application.Quit();				// ゲームアプリケーション終了
		}

		// メンテナンス
		if (AvabelSetting.Instance.MentenansExist || isWebMaintenance)
		{
			bool isGM = false;
			yield return NetManager.inst.StartAuth(
							(result, is_gm) =>
							{
								isGM = is_gm;
							});
			NetManager.inst.EndAuth();
			if (!isGM)
			{
				yield return CommonUtilBase.StartCoroutine(CommonApiBase.MessageBoxTask(null, string.Empty,
					AvabelSetting.Instance.MentenansText, true));
				if (!string.IsNullOrEmpty(AvabelSetting.Instance.MentenansUrlOnPlatform))
				{
					CommonUtilBase.SpawnBrowser(AvabelSetting.Instance.MentenansUrlOnPlatform);
				}
				Application.Quit();				// ゲームアプリケーション終了
			}
		}
	}

	/// <summary>
	/// Web APIを使用してゲームのメンテナンス中かどうかを返す
	/// </summary>
	/// <param name="dst">取得結果を返却する先のmethod<br />引数[メンテナンス中かどうか]</param>
	/// <param name="parent">サーバからの応答を処理するためにStartCoroutine()を実行するScriptが紐付いているGameObject</param>
	/// <returns>IEnumerator</returns>
	static IEnumerator GetWebMaintenanceState(Action<bool> dst, MonoBehaviour parent)
	{
		// Reports false without any request when startup web APIs are disabled or IsPubPlayer is
		// false.
		if (AvabelSetting.Instance.IgnoreStartupWebApiAllOnPlatform || !CommonUtilBase.IsPubPlayer)
		{
			dst(false);
			yield break;
		}
		var webApiRequestParam = WWWUtil.GetWebAPIRequestParamBase();
		bool isMaintenance = false;
		while (true)
		{
			string wwwText = null;
			string wwwError = null;
			// The timeout is 10 seconds when timeouts may be ignored and 20 otherwise; a timeout
			// in the ignoring mode ends the loop with isMaintenance still false, so the game
			// proceeds as if not in maintenance.
			var timeoutTime = AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10f : 20f;
			yield return WWWUtil.WebAPIRequestTask(
				(text, error, status) => { wwwText = text; wwwError = error; },
				GameConstants.WebAPIHttpHost, "/ignition/gamemaintenance/", webApiRequestParam, parent,
				3, timeoutTime);
			// タイムアウトであれば継続して進める
			if (wwwError != null && AvabelSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout && CommonUtilBase.HasTimeoutError(wwwError))
			{
				break;
			}
			var isFailed = wwwText == null || wwwError != null;
			JSONObject is_game_maintenance_json = null;
			if (!isFailed)
			{
				JSONObject json = new JSONObject(wwwText);
				is_game_maintenance_json = json.GetField("is_game_maintenance");
				isFailed = is_game_maintenance_json == null;
			}
			// Any other failure, including a response without is_game_maintenance, shows the
			// official-site dialog and retries; there is no retry limit, so the loop ends only on
			// a valid answer or an ignored timeout.
			if (isFailed)
			{
				yield return InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI1, 23.ToString(), wwwError, true);
				continue;
			}
			isMaintenance = is_game_maintenance_json.b;
			break;
		}

		dst(isMaintenance);
	}

	/// <summary>
	/// Get Itme Element By Game_Product_Id 
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="product_id"></param>
	/// <returns></returns>
	public static IEnumerator GetItemElementByGameProductId(Action<ItemElement> obj, int product_id)
	{
		// dst receives null when the request fails; otherwise it gets whatever itemData.find
		// returns for the game_id.
		MonoBehaviour parent = GameSystem.inst;
		string _webApiReqParam = WWWUtil.GetWebAPIRequestParamBase() + "&product_id=" + product_id;
		string _wwwText = null;
		string _wwwError = null;
		ItemElement ele = null;
		yield return
			parent.StartCoroutine(
				WWWUtil.WebAPIRequestTask(
					(text, error, status) => { _wwwText = text; _wwwError = error; },
					GameConstants.WebAPIHttpHost, "/product/detail/", _webApiReqParam, parent));
		bool isFailed = _wwwText == null || _wwwError != null;
		if (!isFailed)
		{
			JSONObject json = new JSONObject(_wwwText);
			JSONObject game_id_json = json.GetField("game_id");
			// game_id may arrive as a JSON string or a number: a string is parsed with int.Parse,
			// which throws on non-numeric text, and a number is read from n and truncated to int.
			string gameId_Str = game_id_json.str;
			int gameId = -1;
			if (gameId_Str != null)
			{
				gameId = int.Parse(gameId_Str);
			}
			else
			{
				gameId = (int)game_id_json.n;
			}
			ele = GlobalResources.instance.itemData.find(gameId);
		}
		obj(ele);
	}

	/// <summary>
	/// シリアルコード入力処理
	/// </summary>
	/// <returns></returns>
	public static IEnumerator SerialCodeInputTask()
	{
		// The mask at -400 blocks taps behind the dialogs for the whole task; both exits, cancel
		// and the end after the server reply, remove it.
		CreateUITouchMask(-400f);
		string preInputText = string.Empty;
		string sendCode = string.Empty;
		for (;;) // キャンセルorOKしかでないので抜ける事はなし
		{
			bool isOk = false;
			string inputText = null;
			yield return
				InputDialogStart(
					(in_isOk, in_input) =>
					{
						isOk = in_isOk;
						inputText = in_input;
					},
					StringTable.GetStringTable(StringTable.TableData.利用状態関連),
					StringTable.GetStringTable(StringTable.TableData.セットポイント250),
					StringTable.GetStringTable(StringTable.TableData.入力),
					StringTable.GetStringTable(StringTable.TableData.ダイアログボタン項目_キャンセル),
					16, preInputText, UIInput.KeyboardType.Default, 110f, null
				);
			// Cancel is the only way out of the loop besides a valid code.
			if (!isOk)
			{
				RemoveUITouchMask();
				yield break;
			}
			// A code is accepted only when the cleaned text is 16 characters and
			// RemoveExceptAlphanumericChar left the raw input unchanged; otherwise the cleaned
			// text is offered again after the error. Example: if the player types
			// ABCD-EFGH-IJKL-MNOP and the helper drops the hyphens, raw and cleaned differ, the
			// error appears, and the next dialog is prefilled with ABCDEFGHIJKLMNOP, which passes
			// on the next OK.
			preInputText = inputText;
			inputText = CommonUtilBase.RemoveExceptAlphanumericChar(inputText);
			if (!string.IsNullOrEmpty(inputText) && inputText.Length == 16 && preInputText == inputText)
			{
				sendCode = string.Empty;
				// Splits the 16 characters into four groups of four joined by hyphens, so
				// ABCDEFGHIJKLMNOP is sent as event_code ABCD-EFGH-IJKL-MNOP.
				for (int i = 0; i < 4; i++)
				{
					if (i > 0)
					{
						sendCode += "-";
					}
					sendCode += inputText.Substring(i * 4, 4);
				}
				break;
			}
			// エラーダイアログ表示
			preInputText = inputText;
			yield return
				CommonApiBase.MessageBoxStart(
						StringTable.GetStringTable(StringTable.TableData.セットポイント253),
						true);

		}

		//Web接続 Response
		var webApiReqParam = WWWUtil.GetWebAPIRequestParamBase();
		webApiReqParam += "&event_code=" + sendCode;
		string wwwText = null;
		string wwwError = null;

		CreateConnectDialog();
		yield return
			GameSystem.inst.StartCoroutine(
				WWWUtil.WebAPIRequestTask(
					(text, error, status) => { wwwText = text; wwwError = error; },
					GameConstants.WebAPIHttpHost, "/utility/serial_code/", webApiReqParam, GameSystem.inst));
		DeleteConnectDialog();
		// レスポンス解析
		var isFailed = wwwText == null || wwwError != null;

		// レスポンスのResult CD
		const string CODE_SUCCESS = "00000";
		const string CODE_ALREADY_USED = "10000";
		const string CODE_INVALID = "10001";
		const string CODE_EXPIRATION = "10002";
		const string CODE_USED_USER = "10003";
		const string CODE_USED_DEVICE = "10004";
		// ShopProductObtainCode
		const string OBTAIN_CODE_SUCCESS = "10000";
		const string OBTAIN_CODE_NOT_SALE = "20001";
		const string OBTAIN_CODE_MAXIMUM_REACHED = "20002";

		// SystemUI1 stays the error text only when the request itself failed; a missing
		// result_code leaves result_code null, which falls into the failure branch below and picks
		// the generic table message.
		string dialogErrorMsg = StringTable.SystemUI1;
		string result_code = null;
		if (!isFailed)// intを返せばできるがXMLから変換するのが面倒なのでこの形で実施
		{
			JSONObject json = new JSONObject(wwwText);
			JSONObject result_code_json = json.GetField("result_code");
			if (result_code_json != null)
			{
				result_code = result_code_json.str;
			}
			else
			{
				isFailed = true;
			}

			if (result_code == CODE_SUCCESS)//正常系処理
			{
				JSONObject obtain_product_json = json.GetField("obtain_product");
				if (obtain_product_json != null)
				{
					string[] fldNames = new string[]
					{
						"product_obtain_code",
						"product_id",
						"product_name",
						"game_id",
						"icon_id"
					};
					// GetJSONObjects reads the five named fields of each obtained product into
					// rows; each row becomes strings, with product_id and icon_id read as numbers.
					var obtain_products = CommonUtilBase.GetJSONObjects(obtain_product_json, fldNames);
					if (obtain_products != null)
					{
						var productCnt = obtain_product_json.list.Count;
						var obtain_product_str = new string[productCnt,5];
						for (int i = 0; i < productCnt; ++i)
						{
							obtain_product_str[i,0] = obtain_products[i, 0].str;
							obtain_product_str[i,1] = ((int)obtain_products[i, 1].n).ToString();
							// Product names carry backslash escapes; turning each backslash into a
							// percent sign yields percent-encoding that UnescapeDataString
							// decodes.
							obtain_product_str[i,2] = System.Uri.UnescapeDataString(obtain_products[i, 2].str.Replace("\\", "%"));
							obtain_product_str[i,3] = obtain_products[i, 3].str;
							obtain_product_str[i,4] = ((int)obtain_products[i, 4].n).ToString();
						}

						//OKダイアログの表示
						string text = StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト1) + "\n";
						for (int i = 0; i < obtain_product_str.GetLength(0); ++i)
						{
							text += "\n" + obtain_product_str[i, 2] + "\n";
							// A product whose obtain code is not OBTAIN_CODE_SUCCESS gets an extra
							// line under its name: not on sale, maximum reached, or a generic note
							// for any other code.
							if (obtain_product_str[i, 0] != OBTAIN_CODE_SUCCESS)
							{
								if (obtain_product_str[i, 0] == OBTAIN_CODE_NOT_SALE)
								{
									text += StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト2) + "\n";
								}
								else if (obtain_product_str[i, 0] == OBTAIN_CODE_MAXIMUM_REACHED)
								{
									text += StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト3) + "\n";
								}
								else
								{
									text += StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト4) + "\n";
								}
							}
						}

						yield return CommonUtilBase.StartCoroutine(MessageBoxTask(null, StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト5), text, true));

					}
					else
					{
						isFailed = true;
					}
				}
				else
				{
					isFailed = true;
				}
			}
			else //失敗
			{
				isFailed = true;
				// Each known result code maps to its own message; any other code, including a
				// missing one, uses the last, generic message.
				if (result_code == CODE_ALREADY_USED)
				{
					dialogErrorMsg = StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト7);
				}
				else if (result_code == CODE_INVALID)
				{
					dialogErrorMsg = StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト8);
				}
				else if (result_code == CODE_EXPIRATION)
				{
					dialogErrorMsg = StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト9);
				}
				else if (result_code == CODE_USED_USER)
				{
					dialogErrorMsg = StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト10);
				}
				else if (result_code == CODE_USED_DEVICE)
				{
					dialogErrorMsg = StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト11);
				}
				else
				{
					dialogErrorMsg = StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト12);
				}
			}
		}
		if (isFailed)
		{
			string text = dialogErrorMsg;
			yield return CommonUtilBase.StartCoroutine(MessageBoxTask(null, StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト6), text, true));
		}

		RemoveUITouchMask();
		yield break;
	}

	/// <summary>
	/// 友達を招待する
	/// </summary>
	/// <returns></returns>
	public static IEnumerator FriendInviteTask()
	{
		CreateUITouchMask(-400f);

		// LoginWebShop may return null, in which case the wait is skipped; otherwise the task
		// polls once per frame until the web view closes, then destroys its window and removes the
		// mask.
		PaidShop.PaidShopWebViewWindow webViewShopWindow = PaidShop.PaidShopWebViewWindow.LoginWebShop(
				"/invite/");
		while (webViewShopWindow != null && webViewShopWindow.IsOpenWebView)
		{
			yield return null;
		}

		if (webViewShopWindow != null)
		{
			UnityEngine.Object.Destroy(webViewShopWindow.gameObject);
		}
		webViewShopWindow = null;

		RemoveUITouchMask();

		yield break;
	}

	public static IEnumerator UserAffiliateTask()
	{
		// Same flow as FriendInviteTask, opening the affiliate page instead.
		CreateUITouchMask(-400f);

		PaidShop.PaidShopWebViewWindow webViewShopWindow = PaidShop.PaidShopWebViewWindow.LoginWebShop(
				"/user_affiliate/");
		while (webViewShopWindow != null && webViewShopWindow.IsOpenWebView)
		{
			yield return null;
		}

		if (webViewShopWindow != null)
		{
			UnityEngine.Object.Destroy(webViewShopWindow.gameObject);
		}
		webViewShopWindow = null;

		RemoveUITouchMask();

		yield break;
	}
	/// <summary>
	/// Facebookページへ誘導タスク
	/// </summary>
	/// <returns></returns>
	public static IEnumerator FacebookTask()
	{
		CreateUITouchMask(-400f);

		// Opens an external page in a web view; the reward exchange below runs only after the view
		// closes and only while the reward flag on NetManager is still false.
		PaidShop.PaidShopWebViewWindow webViewShopWindow = PaidShop.PaidShopWebViewWindow.CreateAndOpenWebView("https://www.facebook.com/example.game");
		while (webViewShopWindow.IsOpenWebView)
		{
			yield return null;
		}

		if (webViewShopWindow != null && webViewShopWindow.gameObject != null)
		{
			UnityEngine.Object.Destroy(webViewShopWindow.gameObject);
		}
		webViewShopWindow = null;

		if (!NetManager.inst.isFacebookGain)
		{
			// The login state is read before StartAuth so that EndAuth runs below only when this
			// task opened the session, leaving an existing connection as it was.
			CommonUtilBase.CreateConnectDialog();

			//インターネット接続されているか
			bool isLogin = NetManager.inst.isLogin;
			yield return NetManager.inst.StartAuth();
			
			// Success and already-received both set the reward flag, so the request is not
			// repeated later in the session; any other result leaves it clear for a later visit.
			// Only a fresh success shows the OK window.
			bool get = false;
			//Facebook報酬取得
			yield return NetManager.inst.ExchangePacket<FacebookGainResponse>((obj) => {
				if(obj.result == ServerApiResult.FacebookGainSuccess)
				{
					get = true;
				}
				//エラー以外なら制限するようにする
				if(obj.result == ServerApiResult.FacebookGainSuccess || 
					obj.result == ServerApiResult.FacebookGainAlready)
				{
					NetManager.inst.isFacebookGain = true;
				}
			}
			, new FacebookGainRequest());

			if (!isLogin)
			{
				NetManager.inst.EndAuth();
			}

			CommonUtilBase.DeleteConnectDialog();

			if (get)
			{
				// The window is modal and destroys itself; the task waits while it is active, so
				// the touch mask stays until the player dismisses it.
				GameObject OKWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
				OKWindow okw = OKWindow.AddComponent<OKWindow>();
				okw.SetModal();
				okw.SetAutoDestroyFlag(true);
				okw.SetText(StringTable.GetStringTable(StringTable.TableData.ダイアログタイトル項目_成功)
							, StringTable.GetStringTable(StringTable.TableData.初回報酬100));
				while (OKWindow.activeSelf)
				{
					yield return null;
				}
			}
		}
		
		RemoveUITouchMask();

		yield break;
	}
	/// <summary>
	/// 武器の物理攻撃魔法攻撃の最低値最大値を計算
	/// </summary>
	/// <param name="dst_phys_min_atk"></param>
	/// <param name="dst_phys_max_atk"></param>
	/// <param name="dst_mag_min_atk"></param>
	/// <param name="dst_mag_max_atk"></param>
	/// <param name="item"></param>
	/// <param name="itemdata"></param>
	public static void BattleCalcWeaponPower(out int dst_phys_min_atk, out int dst_phys_max_atk, out int dst_mag_min_atk, out int dst_mag_max_atk, ItemElement item, FullItemInfo itemdata)
	{
		// Base ranges are shifted by percentages of their own spread, read from the two rate
		// tables at index uneven_reduce; an index outside the tables means no shift, and results
		// are clamped at 0.
		int phys_delta = item.maxATK - item.minATK;
		int mag_delta = item.maxMATK - item.minMATK;
		int _minReduce;
		int _maxReduce;
		if ((0 > itemdata.uneven_reduce) || (itemdata.uneven_reduce >= rate_min_delta100S.Length))
		{
			_minReduce = 0;
			_maxReduce = 0;
		}
		else
		{
			_minReduce = rate_min_delta100S[itemdata.uneven_reduce];
			_maxReduce = rate_max_delta100S[itemdata.uneven_reduce];
		}

		// Integer math truncates toward zero. Example: minATK 100, maxATK 200 and uneven_reduce 2
		// give spread 100, min 100 + 100 * -10 / 100 = 90 and max 200 + 100 * 10 / 100 = 210;
		// upgPhysicUpVal 5 with build_lv 3 then adds 10, giving 100 to 220.
		dst_phys_min_atk = Math.Max(0, item.minATK + phys_delta * _minReduce / 100);
		dst_phys_max_atk = Math.Max(0, item.maxATK + phys_delta * _maxReduce / 100);
		dst_mag_min_atk = Math.Max(0, item.minMATK + mag_delta * _minReduce / 100);
		dst_mag_max_atk = Math.Max(0, item.maxMATK + mag_delta * _maxReduce / 100);

		// The level factor is build_lv minus 1, clamped at 0, so level 1 or below adds nothing;
		// the product is truncated to int.
		int phys_upg_delta = (int)(item.upgPhysicUpVal * Math.Max(0, itemdata.build_lv - 1));
		int mag_upg_delta = (int)(item.upgMagicUpVal * Math.Max(0, itemdata.build_lv - 1));
		// Upgrades are added only to a kind of attack the weapon has, so a purely physical weapon
		// keeps a magic range of zero.
		if (dst_phys_max_atk > 0)
		{
			dst_phys_min_atk += phys_upg_delta;
			dst_phys_max_atk += phys_upg_delta;
		}
		if (dst_mag_max_atk > 0)
		{
			dst_mag_min_atk += mag_upg_delta;
			dst_mag_max_atk += mag_upg_delta;
		}
	}
	/// <summary>
	/// 胴防具の物理防御魔法防御計算
	/// </summary>
	/// <param name="dst_phys_val"></param>
	/// <param name="dst_mag_val"></param>
	/// <param name="item"></param>
	/// <param name="itemdata"></param>
	public static void BattleCalcArmorPower(out int dst_phys_val, out int dst_mag_val, ItemElement item, FullItemInfo itemdata)
	{
		// Armor uses flat DEF and MDEF plus the same per-level upgrade bonus as weapons, with no
		// type shift and no clamp on the result.
		int phys_upg_delta = (int)(item.upgPhysicUpVal * Math.Max(0, itemdata.build_lv - 1));
		int mag_upg_delta = (int)(item.upgMagicUpVal * Math.Max(0, itemdata.build_lv - 1));
		dst_phys_val = item.DEF + phys_upg_delta;
		dst_mag_val = item.MDEF + mag_upg_delta;
	}
	/// <summary>
	/// スタック情報を整理し、アイテム名を生成
	/// </summary>
	/// <param name="ele"></param>
	/// <param name="stack"></param>
	/// <returns></returns>
	public static string FormatItemName(ItemElement ele, FullItemInfo stack)
	{
		// Weapons get their type name appended unless the type is WEP_TYPE_WEAK, then " Lv" and
		// the build level; armor with unique equip info gets only the level, and anything else
		// returns the plain name.
		if (ele.isWeapon)
		{
			string subName = string.Empty;
			if (stack.uneven_reduce != ItemDescription.WEP_TYPE_WEAK)
			{
				WeaponTypeElement typeEle = GlobalResources.instance.wepTypeData.find(stack.uneven_reduce);
				subName = typeEle.name;
			}
			return
			string.Format("{0}{1} Lv{2}", ele.jpName, subName, stack.build_lv);
		}
		else if (ele.isArmor && ele.isEquipUniqueInfo)
		{
			return string.Format("{0} Lv{1}", ele.jpName, stack.build_lv);
		}
		return ele.jpName;
	}
	/// <summary>
	/// アイテム情報からパラメータ情報を整理して表示パラメータ文字列生成
	/// </summary>
	/// <param name="ele"></param>
	/// <returns></returns>
	public static string FormatItemParam(ItemElement ele)
	{
		string ret = string.Empty;
		// Master data only: weapons go through GetWeaponParamText with no packet, which applies
		// the WEP_TYPE_WEAK type shift; armor goes through GetClothParamText, which returns
		// nothing for accessories; other kinds yield an empty string.
		if(ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			ret += GetWeaponParamText(null, ele);
		}
		else if(ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			ret += GetClothParamText(null, ele);
		}
		return ret;
	}

	/// <summary>
	/// スタック情報からパラメータ情報を整理して表示パラメータ文字列生成
	/// </summary>
	/// <param name="ele"></param>
	/// <param name="stack"></param>
	/// <returns></returns>
	public static string FormatItemParam(ItemElement ele, FullItemInfo stack)
	{
		string ret = string.Empty;

		// Uses the stack's type and build level through BattleCalcWeaponPower or
		// BattleCalcArmorPower and omits any line whose value, or for weapons whose maximum, is
		// zero.
		if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			int minP, maxP, minM, maxM;

			BattleCalcWeaponPower(out minP, out maxP,
									out minM, out maxM,
									ele, stack);
			if (maxP != 0)
			{
				ret += string.Format(StringTable.GetStringTable(StringTable.TableData.セットポイント302) + ":{0}~{1}\n",
										minP, maxP);
			}
			if (maxM != 0)
			{
				ret += string.Format(StringTable.GetStringTable(StringTable.TableData.セットポイント303) + ":{0}~{1}\n",
										minM, maxM);
			}
		}
		else if (ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			int phys, mag;

			BattleCalcArmorPower(out phys, out mag,
									ele, stack);
			if (phys != 0)
			{
				ret += string.Format(StringTable.GetStringTable(StringTable.TableData.セットポイント304) + ":{0}\n",
										phys);
			}
			if (mag != 0)
			{
				ret += string.Format(StringTable.GetStringTable(StringTable.TableData.セットポイント305) + ":{0}\n",
										mag);
			}
		}
		return ret;
	}

	/// <summary>
	/// 武器ユニーク情報を取得して名前とパラメータ情報を返却する
	/// </summary>
	/// <param name="bag">アイテム情報</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static IEnumerator GetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag, Action<WeaponUniqueInfos> dst)
	{
		// Returns an unstarted enumerator that the caller must run; it fetches the weapon packet
		// from the server by unique number and then formats it with the level in the name.
		return GetWeaponUniqueInfo(bag.itemUniqueNo,
			(item_uid, response_packet) => { GetWeaponUniqueInfo(bag, response_packet, dst, isNameAddLv: true); });
	}

	/// <summary>
	/// 出品中武器ユニーク情報を取得して名前とパラメータ情報を返却する
	/// </summary>
	/// <param name="bag">アイテム情報</param>
	/// <param name="display_no">出品番号</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static IEnumerator GetWeaponUniqueInfoInAuction(InventoryListResponsePacket.Bag bag, long display_no, Action<WeaponUniqueInfos> dst)
	{
		// Same as GetWeaponUniqueInfo, but fetched through the auction detail request with the
		// listing number.
		return GetWeaponUniqueInfoInAuction(bag.itemUniqueNo, display_no,
			(item_uid, response_packet) => { GetWeaponUniqueInfo(bag, response_packet, dst, isNameAddLv: true); });
	}

	/// <summary>
	/// 武器ユニーク情報を通信による情報取得を行わずに名前とパラメータ情報を返却する
	/// </summary>
	/// <param name="bag">アイテム情報</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static void GetWeaponUniqueInfoNotSever(InventoryListResponsePacket.Bag bag, Action<WeaponUniqueInfos> dst, bool isNameAddLv)
	{
		// Builds the packet locally from the bag instead of asking the server, so the info
		// reflects only what the bag entry holds.
		var packet = GetDisguiseWeaponUniquePacket(ref bag);
		GetWeaponUniqueInfo(bag, packet, dst, isNameAddLv);
	}

	/// <summary>
	/// バッグからウエポンユニークパケットの擬態情報を取得する
	/// </summary>
	public static ItemInfoWeaponResponsePacket GetDisguiseWeaponUniquePacket(ref InventoryListResponsePacket.Bag bag)
	{
		var disguisePacket = new ItemInfoWeaponResponsePacket();
		// Bag is a value type, so SetInfo reaches the caller's variable only through this ref
		// overload; the by-value overload below serves values that cannot be passed by ref, such
		// as list elements.
		disguisePacket.SetInfo(ref bag);
		return disguisePacket;
	}

	/// <summary>
	/// バッグからウエポンユニークパケットの擬態情報を取得する
	/// </summary>
	public static ItemInfoWeaponResponsePacket GetDisguiseWeaponUniquePacket(InventoryListResponsePacket.Bag bag)
	{
		// The argument is already a copy, so anything SetInfo changes in it is not seen by the
		// caller.
		return GetDisguiseWeaponUniquePacket(ref bag);
	}

	/// <summary>
	/// 武器ユニーク情報から武器名とパラメータ情報を生成して返却する
	/// </summary>
	/// <param name="bag">アイテム情報</param>
	/// <param name="wepPacket">武器情報</param>
	/// <param name="dst">Out</param>
	/// <param name="isNameAddLv">名前にLv表記を追加するかどうか</param>
	public static void GetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoWeaponResponsePacket wepPacket, Action<WeaponUniqueInfos> dst, bool isNameAddLv = true)
	{
		string name = string.Empty;
		string nameWithType = string.Empty;
		string param = string.Empty;
		string wepType = string.Empty;
		ItemInfoWeaponResponsePacket wepInfo = wepPacket;
		// Both lookups are dereferenced, so bag.itemNo and bag.uneven_reduce must exist in the
		// item and weapon-type tables. Unlike FormatItemName, the type name is appended even for
		// WEP_TYPE_WEAK.
		ItemElement wepEle = GlobalResources.instance.itemData.find(bag.itemNo);
		name = wepEle.jpName;
		nameWithType = wepEle.jpName;
		WeaponTypeElement wepType_TextData = GlobalResources.instance.wepTypeData.find(bag.uneven_reduce);
		wepType += wepType_TextData.name;
		name += wepType;
		nameWithType += wepType;

		// name may carry " Lv" and the upgrade count; nameWithType never does, and orgName stays
		// the bare master name.
		if (isNameAddLv)
		{
			name += " Lv" + wepInfo.inUpgradeCount;
		}
		param = string.Empty;
		param += GetWeaponParamText(wepInfo, null);
		// The three highlight conditions below form one else-if chain, so a name is wrapped in the
		// NGUI green-then-white color tags at most once even when several hold; a non-empty
		// character name is one of those conditions.
		string unlockEquipLvItemCharaName = GetUnlockEquipLvItemCharaName(bag);
		// 対象装備特定用特別武器判定
		if (wepEle.fixing_owner_flg)
		{
			name = "[00FF00]" + name + "[FFFFFF]";
			nameWithType = "[00FF00]" + nameWithType + "[FFFFFF]";
		}
		// 対象キャラクターレベル制限解除で増築判定
		else if (unlockEquipLvItemCharaName != string.Empty)
		{
			name = "[00FF00]" + name + "[FFFFFF]";
			nameWithType = "[00FF00]" + nameWithType + "[FFFFFF]";
		}
		// このアイテムがモンスタータイプかどうか
		else if (GetItemTypeEnhanced(bag))
		{
			// 目立たせる
			name = "[00FF00]" + name + "[FFFFFF]";
			nameWithType = "[00FF00]" + nameWithType + "[FFFFFF]";
		}
		// 作られた時のエレメントの情報を取得
		ElementType wep_elemType = GetElemntType(wepInfo.element_no);
		// 作られた時のエレメントアイコンの情報を取得
		string ElementIconPath = string.Empty;
		// element_no is an item number, not an element code, and GetElemntType resolves it. An
		// item with a fixed equip element overrides an unattributed result and supplies its own
		// icon; the element_no icon is used only when that path is empty.
		ItemElementFixEquipElement equipFixEle = wepEle.GetElementFixEquipElement();
		if (equipFixEle != null)
		{
			if (wep_elemType == ElementType.Unattributed1)
			{
				wep_elemType = equipFixEle.GetElementType();
			}
			ElementIconPath = equipFixEle.GetElementIconPath();
		}
		if (string.IsNullOrEmpty(ElementIconPath))
		{
			ElementIconPath = GetElementIconName(wepInfo.element_no);
		}

		//検索結果を返す
		WeaponUniqueInfos info = new WeaponUniqueInfos();
		info.name = name;
		info.nameWithType = nameWithType;
		info.orgName = wepEle.jpName;
		info.param = param;
		// uid comes from the packet, which for server-fetched packets matched the requested unique
		// number.
		info.uid = wepPacket.inUniqueNo;
		info.wepPacket = wepInfo;
		info.unlimitLvCharaName = unlockEquipLvItemCharaName;
		info.elementType = wep_elemType;
		info.ElementIconPath = ElementIconPath;
		info.BagItem = bag;
		dst(info);
	}

	/// <summary>
	/// 武器ユニーク情報を取得して名前とパラメータ情報を返却する
	/// </summary>
	/// <param name="UniqueNo">IDとなるユニークNO</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static IEnumerator GetWeaponUniqueInfo(long UniqueNo, Action<long, ItemInfoWeaponResponsePacket> dst)
	{
		ItemInfoWeaponResponsePacket weaponRes = null;
		// The handler accepts only a weapon packet whose inUniqueNo equals the request, so
		// responses for other items or concurrent requests are ignored. The wait has no time limit
		// of its own; GetEquipItemUniqueInfo adds a timeout prompt around it. The handler is
		// removed once the packet arrives, before dst runs.
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);
		PacketRecieveHandler handler = delegate (PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoWeaponResponsePacket
				&& (packet as ItemInfoWeaponResponsePacket).inUniqueNo == UniqueNo)
			{
				weaponRes = packet as ItemInfoWeaponResponsePacket;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		while (weaponRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;
		if (dst != null)
		{
			dst(UniqueNo, weaponRes);
		}
	}

	/// <summary>
	/// 武器ユニーク情報を取得して名前とパラメータ情報を返却する
	/// </summary>
	/// <param name="UniqueNo">IDとなるユニークNO</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static IEnumerator GetWeaponUniqueInfoInAuction(long UniqueNo, long display_no, Action<long, ItemInfoWeaponResponsePacket> dst)
	{
		ItemInfoWeaponResponsePacket weaponRes = null;
		// Identical to the unique-number lookup except that the request is the auction detail
		// request carrying display_no.
		NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo, display_no), true);
		PacketRecieveHandler handler = delegate (PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoWeaponResponsePacket
				&& (packet as ItemInfoWeaponResponsePacket).inUniqueNo == UniqueNo)
			{
				weaponRes = packet as ItemInfoWeaponResponsePacket;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		while (weaponRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;
		if (dst != null)
		{
			dst(UniqueNo, weaponRes);
		}
	}

	/// <summary>
	/// アイテムのIDを受け取り武器の場合は武器の種別、それ以外であればブランクを返却するコルーチン
	/// </summary>
	/// <param name="dst">返却用デリゲート</param>
	/// <param name="item_uid">アイテムのユニークId</param>
	/// <param name="isWeapon">アイテムが武器かどうか</param>
	/// <returns></returns>
	public static IEnumerator GetWeaponType(Action<string> dst, long item_uid, bool isWeapon)
	{
		//武器かどうか
		if (isWeapon)
		{
			// Uses the auction detail request with listing number 0, and dst is called only if the
			// weapon type exists in wepTypeData, so a caller waiting on dst gets nothing for an
			// unknown type. Non-weapons answer at once with an empty string.
			yield return CommonUtil.GetWeaponUniqueInfoInAuction(item_uid, 0,
				(uid, res) =>
				{
					WeaponTypeElement type_ele = GlobalResources.instance.wepTypeData.find(res.weapon_type);
					if (type_ele != null)
					{
						dst(type_ele.name);
					}
				}
			);
		}
		else
		{
			dst(string.Empty);
		}

	}

	/// <summary>
	/// コートユニーク情報を取得して名前・パラメータ情報を返却する
	/// </summary>
	/// <param name="bag">アイテム情報</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static IEnumerator GetClothUniqueInfo(InventoryListResponsePacket.Bag bag, Action<ClothUniqueInfos> dst)
	{
		// Unstarted enumerator that fetches the clothing packet by unique number, then formats it
		// with the level.
		return GetClothUniqueInfo(bag.itemUniqueNo,
			(item_uid, response_packet) => { GetClothUniqueInfo(bag, response_packet, dst, isNameAddLv: true); });
	}

	/// <summary>
	/// 出品中コートユニーク情報を取得して名前・パラメータ情報を返却する
	/// </summary>
	/// <param name="bag">アイテム情報</param>
	/// <param name="display_no">出品番号</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static IEnumerator GetClothUniqueInfoInAuction(InventoryListResponsePacket.Bag bag, long display_no, Action<ClothUniqueInfos> dst)
	{
		return GetClothUniqueInfoInAuction(bag.itemUniqueNo, display_no,
			(item_uid, response_packet) => { GetClothUniqueInfo(bag, response_packet, dst, isNameAddLv: true); });
	}

	/// <summary>
	/// コートユニーク情報を通信による情報取得を行わずに名前・パラメータ情報を返却する
	/// </summary>
	/// <param name="bag">アイテム情報</param>
	/// <param name="dst">Out</param>
	/// <returns></returns>
	public static void GetClothUniqueInfoNotSever(InventoryListResponsePacket.Bag bag, Action<ClothUniqueInfos> dst, bool isNameAddLv)
	{
		// Local packet built from the bag; no server request.
		ItemInfoClothingResponsePacket clothPacket = GetDisguiseClothUniquePacket(bag);
		GetClothUniqueInfo(bag, clothPacket, dst, isNameAddLv);
	}

	/// <summary>
	/// バッグからコートユニークパケットの擬態情報を取得する
	/// </summary>
	public static ItemInfoClothingResponsePacket GetDisguiseClothUniquePacket(ref InventoryListResponsePacket.Bag bag)
	{
		var disguisePacket = new ItemInfoClothingResponsePacket();
		disguisePacket.SetInfo(ref bag);
		return disguisePacket;
	}

	/// <summary>
	/// バッグからコートユニークパケットの擬態情報を取得する
	/// </summary>
	public static ItemInfoClothingResponsePacket GetDisguiseClothUniquePacket(InventoryListResponsePacket.Bag bag)
	{
		return GetDisguiseClothUniquePacket(ref bag);
	}

	/// <summary>
	/// コートユニーク情報を取得して名前・パラメータ情報を返却する
	/// </summary>
	/// <param name="bag"></param>
	/// <param name="clothPacket"></param>
	/// <param name="dst"></param>
	public static void GetClothUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoClothingResponsePacket clothPacket, Action<ClothUniqueInfos> dst, bool isNameAddLv = true)
	{
		string name = string.Empty;
		string nameWithType = string.Empty;
		string param = string.Empty;
		ItemInfoClothingResponsePacket clothInfo = clothPacket;
		ItemElement clothEle = GlobalResources.instance.itemData.find(bag.itemNo);
		name = clothEle.jpName;
		nameWithType = clothEle.jpName;
		// Unique avatar costumes and unique accessories never show a level; other clothing adds "
		// Lv" and the upgrade count when isNameAddLv is set. Highlighting and element resolution
		// otherwise follow the weapon version.
		if (clothEle.itemsubKind != ItemElement.ITEMSUBKIND_UNIQUEAVATORCOS
			&& clothEle.itemsubKind != ItemElement.ITEMSUBKIND_UNIQUEACCESSORY)
		{
			name += string.Empty;
			if (isNameAddLv)
			{
				name += " Lv" + clothInfo.inUpgradeCount;
			}
		}
		param = string.Empty;
		param += GetClothParamText(clothInfo, null);
		string unlockEquipLvItemCharaName = GetUnlockEquipLvItemCharaName(bag);
		// 対象装備特定用特別武器判定
		if (clothEle.fixing_owner_flg)
		{
			name = "[00FF00]" + name + "[FFFFFF]";
			nameWithType = "[00FF00]" + nameWithType + "[FFFFFF]";
		}
		// 対象キャラクターレベル制限解除で増築判定
		else if (unlockEquipLvItemCharaName != string.Empty)
		{
			name = "[00FF00]" + name + "[FFFFFF]";
			nameWithType = "[00FF00]" + nameWithType + "[FFFFFF]";
		}
		// このアイテムがモンスタータイプかどうか
		else if (GetItemTypeEnhanced(bag))
		{
			// 目立たせる
			name = "[00FF00]" + name + "[FFFFFF]";
			nameWithType = "[00FF00]" + nameWithType + "[FFFFFF]";
		}
		// 作られた時のエレメントの情報を取得
		ElementType wep_elemType = GetElemntType(clothInfo.element_no);
		// 作られた時のエレメントアイコンの情報を取得
		string ElementIconPath = string.Empty;
		ItemElementFixEquipElement equipFixEle = clothEle.GetElementFixEquipElement();
		if (equipFixEle != null)
		{
			if (wep_elemType == ElementType.Unattributed1)
			{
				wep_elemType = equipFixEle.GetElementType();
			}
			ElementIconPath = equipFixEle.GetElementIconPath();
		}
		if (string.IsNullOrEmpty(ElementIconPath))
		{
			ElementIconPath = GetElementIconName(clothInfo.element_no);
		}

		//検索結果を返す
		ClothUniqueInfos info = new ClothUniqueInfos();
		info.name = name;
		info.nameWithType = nameWithType;
		info.orgName = clothEle.jpName;
		info.param = param;
		info.uid = clothInfo.inUniqueNo;
		info.clothPacket = clothInfo;
		info.unlimitLvCharaName = unlockEquipLvItemCharaName;
		info.elementType = wep_elemType;
		info.ElementIconPath = ElementIconPath;
		info.BagItem = bag;
		dst(info);
	}
	/// <summary>
	/// コートユニーク情報を取得して名前・パラメータ情報を返却する
	/// </summary>
	/// <param name="uid"></param>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static IEnumerator GetClothUniqueInfo(long uid, Action<long, ItemInfoClothingResponsePacket> dst)
	{
		//通信処理
		ItemInfoClothingResponsePacket clothRes = null;
		// Same request-and-poll pattern as the weapon lookup, matching clothing packets by unique
		// number.
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(uid), true);
		PacketRecieveHandler handler = delegate (PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoClothingResponsePacket
				&& (packet as ItemInfoClothingResponsePacket).inUniqueNo == uid)
			{
				clothRes = packet as ItemInfoClothingResponsePacket;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		while (clothRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;
		if (dst != null)
		{
			dst(uid, clothRes);
		}
	}

	/// <summary>
	/// コートユニーク情報を取得して名前・パラメータ情報を返却する
	/// </summary>
	/// <param name="uid"></param>
	/// <param name="dst"></param>
	/// <returns></returns>
	public static IEnumerator GetClothUniqueInfoInAuction(long uid, long display_no, Action<long, ItemInfoClothingResponsePacket> dst)
	{
		//通信処理
		ItemInfoClothingResponsePacket clothRes = null;
		// Auction variant of the clothing lookup, keyed by unique number and listing number.
		NetManager.inst.SendPacket(new AuctionItemDetailRequest(uid, display_no), true);
		PacketRecieveHandler handler = delegate (PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoClothingResponsePacket
				&& (packet as ItemInfoClothingResponsePacket).inUniqueNo == uid)
			{
				clothRes = packet as ItemInfoClothingResponsePacket;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		while (clothRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;
		if (dst != null)
		{
			dst(uid, clothRes);
		}
	}

	/// <summary>
	/// 制限解除しているキャラクター名を取得
	/// </summary>
	/// <param name="bag"></param>
	/// <returns></returns>
	public static string GetUnlockEquipLvItemCharaName(InventoryListResponsePacket.Bag bag)
	{
		var unlockEquipLvItemCharaName = GetUnlockEquipLvItemCharaNameFromCharaNo(bag.released_character_no);

		return unlockEquipLvItemCharaName;
	}
	/// <summary>
	/// 制限解除しているキャラクター名を取得(キャラクターNo使用版)
	/// </summary>
	/// <param name="released_character_no"></param>
	/// <returns></returns>
	public static string GetUnlockEquipLvItemCharaNameFromCharaNo(int released_character_no)
	{
		string name = string.Empty;

		// A character number of 0 means no release and returns empty. Otherwise the character list
		// from CharacterSelectWindow is scanned to the end, so the last match wins, and an unknown
		// number also yields empty; callers treat a non-empty result as a highlight condition.
		if (released_character_no != 0)
		{
			foreach (var playerInfo in CharacterSelectWindow.m_ChrListResPacket.inCharaInfo)
			{
				// キャラクターNoが一致すればそのキャラクター名を返す
				if (playerInfo.inCharaNo == released_character_no)
				{
					name = playerInfo.inCharaName;
				}
			}
		}

		return name;
	}

	/// <summary>
	/// アイテムの状態が装備モンスタータイプになっているかどうかの判定。
	/// </summary>
	/// <param name="bag"></param>
	/// <returns></returns>
	public static bool GetItemTypeEnhanced(InventoryListResponsePacket.Bag bag)
	{
		// Any positive monster_type counts; zero and negative values do not.
		return bag.monster_type > 0;
	}

	/// <summary>
	/// 作られた時のエレメントのタイプを取得
	/// </summary>
	/// <param name="itemNo">アイテムNo</param>
	/// <returns>エレメントが見つからない場合はNoneを返却</returns>
	public static ElementType GetElemntType(int itemNo)
	{
		// 0 means no element and returns Unattributed1. Otherwise the item's generalValue1 is a
		// buff id whose first entry's effect_value is the element code; the byte cast keeps only
		// its low 8 bits, so a code of 300 becomes 44.
		if (itemNo == 0)
		{
			return ElementType.Unattributed1;
		}
		ItemElement KiraEle = GlobalResources.instance.itemData.find(itemNo);
		//BuffExElementsがElementのデータを持ったものが来る
		BuffExElementList buffListEle = GlobalResources.instance.buffExData.find(KiraEle.generalValue1);
		int elementNo = buffListEle.list[0].effect_value;
		return (ElementType)((byte)elementNo);
	}
	/// <summary>
	/// BuffIDから属性タイプ取得
	/// </summary>
	/// <param name="buffID"></param>
	/// <returns></returns>
	public static ElementType GetElemntTypeByBuffID(int buffID)
	{
		// Same resolution starting directly from a buff id: 0 is unattributed, otherwise the first
		// entry's effect_value.
		if (buffID == 0)
		{
			return ElementType.Unattributed1;
		}
		BuffExElementList buffListEle = GlobalResources.instance.buffExData.find(buffID);
		int elementNo = buffListEle.list[0].effect_value;
		return (ElementType)((byte)elementNo);
	}

	/// <summary>
	/// 作られた時のエレメントアイコンの情報を取得(ID1用の情報を取得)
	/// </summary>
	/// <param name="itemNo">アイテムID</param>
	/// <returns>エレメントが見つからない場合はからの文字列で返却</returns>
	public static string GetElementIconName(int itemNo)
	{
		// Resolves the item number to an element code the same way as GetElemntType, then to an
		// icon name; 0 gives an empty string.
		if (itemNo == 0)
		{
			return string.Empty;
		}
		ItemElement KiraEle = GlobalResources.instance.itemData.find(itemNo);
		//BuffExElementsがElementのデータを持ったものが来る
		BuffExElementList buffListEle = GlobalResources.instance.buffExData.find(KiraEle.generalValue1);
		int elementNo = buffListEle.list[0].effect_value;
		return GetElementIconName((ElementType)((byte)elementNo));
	}

	/// <summary>
	/// エレメントNOに該当するエレメントアイコンの名前を取得
	/// </summary>
	/// <param name="eleType"></param>
	/// <returns>エレメントが見つからない場合はからの文字列で返却</returns>
	public static string GetElementIconName(ElementType eleType)
	{
		string eleText = string.Empty;
		// Only the ones digit selects the icon, so codes ten apart share one: through
		// GetElementLevel1, 12 and 22 both reduce to 2. Unattributed and unlisted digits return an
		// empty string.
		switch (GetElementLevel1(eleType))
		{
			case ElementType.Fire1:
				eleText = "element_1";
				break;
			case ElementType.Water1:
				eleText = "element_2";
				break;
			case ElementType.Wind1:
				eleText = "element_3";
				break;
			case ElementType.Earth1:
				eleText = "element_4";
				break;
			case ElementType.Light1:
				eleText = "element_5";
				break;
			case ElementType.Dark1:
				eleText = "element_6";
				break;
		}
		return eleText;
	}
	/// <summary>
	/// 属性のテキストを返却。endValueで最後のレベルを表示するオンオフ
	/// </summary>
	/// <param name="eleType"></param>
	/// <param name="endValue"></param>
	/// <returns></returns>
	public static string GetElementTypeName(ElementType eleType, bool endValue)
	{
		// The suffix comes from GetElementLevel: for a code of 23, the name for ones digit 3 gets
		// level 3 appended when endValue is set. A digit outside the six listed elements uses the
		// last table entry.
		int level = GetElementLevel(eleType);
		switch (GetElementLevel1(eleType))
		{
			case ElementType.Fire1:
				return endValue ? StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬120) + level : StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬120);
			case ElementType.Water1:
				return endValue ? StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬121) + level : StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬121);
			case ElementType.Wind1:
				return endValue ? StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬122) + level : StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬122);
			case ElementType.Earth1:
				return endValue ? StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬123) + level : StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬123);
			case ElementType.Light1:
				return endValue ? StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬124) + level : StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬124);
			case ElementType.Dark1:
				return endValue ? StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬125) + level : StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬125);
			default:
				return endValue ? StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬126) + level : StringTable.GetStringTable(StringTable.TableData.生活クエスト報酬126);
		}
	}

	/// <summary>
	/// アストラタイプのエレメント情報から色を返却
	/// </summary>
	/// <param name="itemInfo">アストラアイテム情報</param>
	/// <returns>選択した反映色</returns>
	public static Color GetAstraElementColor(ItemElement itemInfo)
	{
		// The item must have a fixed equip element, since it is dereferenced; the color follows
		// that element's ones digit.
		ItemElementFixEquipElement element = itemInfo.GetElementFixEquipElement();
		switch (GetElementLevel1(element.GetElementType()))
		{
			case ElementType.Unattributed1:
				return Color.white;
			case ElementType.Fire1:
				return Color.red;
			case ElementType.Water1:
				return Color.cyan;
			case ElementType.Wind1:
				return Color.green;
			case ElementType.Earth1:
				return new Color(0.94f, 0.55f, 0.39f);
			case ElementType.Light1:
				return new Color(0.9f, 0.9f, 0.8f);
			case ElementType.Dark1:
				return new Color(0.5f, 0.2f, 0.5f);
			default:
				return Color.white;
		}
	}

	/// <summary>
	/// 一桁台のエレメント情報を取得
	/// </summary>
	/// <param name="eleType"></param>
	/// <returns></returns>
	public static ElementType GetElementLevel1(ElementType eleType)
	{
		// The ones digit is the base element and the tens digit the tier: 25 gives base 5 here and
		// level 25 / 10 + 1 = 3 in GetElementLevel.
		int value = ((int)eleType) % 10;
		return (ElementType)((byte)value);
	}

	/// <summary>
	/// エレメント値からレベルを取得(表示上のレベルを取得。+1してある)
	/// </summary>
	/// <param name="eleType"></param>
	/// <returns></returns>
	public static int GetElementLevel(ElementType eleType)
	{
		return ((int)eleType / 10) + 1;
	}

	/// <summary>
	/// 武器の武器補正を使用して[IP,MP]を計算
	/// </summary>
	/// <param name="item">計算対象アイテム</param>
	/// <param name="packet">計算対象現在のユニーク状態</param>
	/// <param name="dst">計算した結果のテキスト出力</param>
	public static void WepTypeParamCalc(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket packet, Action<string> dst)
	{
		// Passing both packet and master element makes GetWeaponParamText take base ranges from
		// master data, shift them by the bag's weapon type and add the upgrade bonus from the
		// packet's upgrade count.
		string paramText = string.Empty;
		ItemElement weaponEle = GlobalResources.instance.itemData.find(item.itemNo);
		WeaponTypeElement weaponTypeEle = GlobalResources.instance.wepTypeData.find(item.uneven_reduce);
		paramText += GetWeaponParamText(packet, weaponEle, weaponTypeEle);
		dst(paramText);
	}

	/// <summary>
	/// アイテムの装備処理
	/// </summary>
	/// <param name="ret"></param>
	/// <param name="equip_bag">装備アイテム情報</param>
	/// <param name="bag_items">装備アイテムが含まれているアイテムリスト</param>
	/// <param name="point">装備アイテムの装備先情報</param>
	/// <param name="EqListPacket">装備アイテムリスト情報(null入れると内部で獲得してくる)</param>
	/// <returns></returns>
	public static IEnumerator ItemEquip(Action<EquipPutOnResponsePacket> ret, InventoryListResponsePacket.Bag equip_bag, InventoryListResponsePacket.Bag[] bag_items, EquipPutOnRequestPacket.EquipPoint? point = null, EquipListResponsePacket EqListPacket = null)
	{
		// The result starts as a local OK packet and is replaced only when a request is actually
		// sent, so a skipped request still reports OK.
		EquipPutOnResponsePacket equipPutOnResPacket = new EquipPutOnResponsePacket();
		equipPutOnResPacket.inResult = (int)ServerApiResult.GAMEAPIRESULT_OK;
		if (!point.HasValue)
		{
			// Missing inputs are fetched first: the equip point from the item kind, then the
			// current equip list from the server.
			yield return CommonUtil.GetEquipPoint((equipPoint) => point = equipPoint, equip_bag.itemNo, bag_items);
		}
		if (EqListPacket == null)
		{
			yield return GetEquipList((list) => EqListPacket = list);
		}
		InventoryListResponsePacket.Bag? right_equip_item = null;
		ItemElement right_equip_ele = null;
		// The first entry of the equip list is taken as the right-hand item; its master entry
		// decides whether a sub-weapon may be equipped.
		long searchUID = EqListPacket.inEquipItemList[0];
		foreach (var bag_item in bag_items)
		{
			if (bag_item.itemUniqueNo == searchUID)
			{
				right_equip_item = bag_item;
				break;
			}
		}
		if (right_equip_item != null)
		{
			right_equip_ele = GlobalResources.instance.itemData.find(right_equip_item.Value.itemNo);
		}

		// The request is skipped only when the target is WEAPON_SUB and the right-hand item is
		// missing or not dual-equip; every other point sends it.
		if (point != EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB ||
			!point.HasValue ||
			right_equip_ele != null && right_equip_ele.dualEquip)
		{
			yield return
				NetManager.inst.ExchangePacket<EquipPutOnResponsePacket>(
					dst => equipPutOnResPacket = dst,
					new EquipPutOnRequestPacket(equip_bag.itemUniqueNo, (int)point.Value));
		}
		ret(equipPutOnResPacket);
		yield break;
	}
	/// <summary>
	/// 武器情報から装備できる場所を取得(EquipPointを取得)
	/// </summary>
	/// <param name="ret">装備できる場所情報</param>
	/// <param name="equipItemNo">装備しようとしているアイテムNo</param>
	/// <param name="bag_items">アイテム情報配列</param>
	/// <returns></returns>
	public static IEnumerator GetEquipPoint(Action<EquipPutOnRequestPacket.EquipPoint> ret, int equipItemNo, InventoryListResponsePacket.Bag[] bag_items)
	{
		// Weapons and KIND_TANDD go to the main weapon slot, case items of armor or mystic kind to
		// the sub slot, armor unique avatar costumes to the first accessory slot, and everything
		// else to AUTO.
		EquipPutOnRequestPacket.EquipPoint point = EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN;
		ItemElement equipEle = GlobalResources.instance.itemData.find(equipItemNo);
		switch (equipEle.itemKind)
		{
			case (byte)ItemElementBase.NewItemKind.WEAPON:
			case ItemElement.KIND_TANDD:
				point = EquipPutOnRequestPacket.EquipPoint.WEAPON_MAIN;
				break;
			case (byte)ItemElementBase.NewItemKind.ARMOR:
				if (equipEle.itemsubKind == ItemElement.ITEMSUBKIND_CASE)
				{//三点装備判定
					point = EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB;
				}
				else if (equipEle.itemsubKind == ItemElement.ITEMSUBKIND_UNIQUEAVATORCOS)
				{
					point = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_ONE;
				}
				else
				{
					point = EquipPutOnRequestPacket.EquipPoint.AUTO;
				}
				break;
			case ItemElement.KIND_MYSTIC:
				if (equipEle.itemsubKind == ItemElement.ITEMSUBKIND_CASE)
				{//三点装備判定
					point = EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB;
				}
				else if(equipEle.itemsubKind == ItemElement.ITEMSUBKIND_UNIQUEAVATORCOS)
				{
					// Mystic unique avatar costumes look at slots 5 to 8 of avatarItemList, which
					// map in order to accessory slots one to four. If an equipped item there
					// shares the new item's modelGroupID, that slot is chosen so the new item
					// replaces it; otherwise the first accessory slot is used. The return leaves
					// only the lambda.
					yield return GetEquipList((EqListPacket) =>
					{
						long[] avatarUIDs = {
											   EqListPacket.avatarItemList[5]
											 , EqListPacket.avatarItemList[6]
											 , EqListPacket.avatarItemList[7]
											 , EqListPacket.avatarItemList[8]
										  };
						EquipPutOnRequestPacket.EquipPoint[] avatarPoints = {
																				EquipPutOnRequestPacket.EquipPoint.ACCESSARY_ONE
																			  , EquipPutOnRequestPacket.EquipPoint.ACCESSARY_TWO
																			  , EquipPutOnRequestPacket.EquipPoint.ACCESSARY_THREE
																			  , EquipPutOnRequestPacket.EquipPoint.ACCESSARY_FOUR
																		   };
						for (int i = 0; i < avatarUIDs.Length && i < avatarPoints.Length; i++)
						{
							if (avatarUIDs[i] <= 0)
							{
								continue;
							}
							int index = Array.FindIndex(bag_items, (itemInfo) => itemInfo.itemUniqueNo == avatarUIDs[i]);
							if (index < 0)
							{
								continue;
							}
							ItemElement itemEle = GlobalResources.instance.itemData.find(bag_items[index].itemNo);
							if (itemEle != null)
							{
								if (itemEle.modelGroupID == equipEle.modelGroupID)
								{
									point = avatarPoints[i];
									return;
								}
							}
						}
						point = EquipPutOnRequestPacket.EquipPoint.ACCESSARY_ONE;
					});
				}
				else  // 今のところ衣装とアクセサリー位しかミスティックはない装備しない想定武器は入らない継続して持っているので
				{
					point = EquipPutOnRequestPacket.EquipPoint.AUTO;
				}
				break;
			default:
				point = EquipPutOnRequestPacket.EquipPoint.AUTO;
				break;
		}
		ret(point);
		yield break;
	}

	/// <summary>
	/// ガレージデータとアイテムデータの配列を配列で返却
	/// </summary>
	/// <param name="dst">bagList, garageList</param>
	/// <returns></returns>
	public static IEnumerator GetBagAndGarageItemList(Action<List<InventoryListResponsePacket.Bag>, List<InventoryListResponsePacket.Bag>> dst,bool isLockItem)
	{
		List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
		List<InventoryListResponsePacket.Bag> garageList = new List<InventoryListResponsePacket.Bag>();
		// Garage first, then bag, each awaited in turn; with isLockItem false locked items are
		// left out of both lists, with true every item is kept.
		yield return CommonApi.ListupGarageStart((arg1, arg2) =>
				{
					if (isLockItem)
					{
						garageList.AddRange(arg1);
					}
					else
					{
						foreach (var val in arg1)
						{
							if (isLockItem)
							{
								garageList.Add(val);
							}
							else if (!val.locked)
							{ //アイテムロック中ならFalse
								garageList.Add(val);
							}
						}
					}
				});
		yield return CommonApi.GetInventoryItemListStart(arg1 =>
				{
					if (isLockItem)
					{
						bagList.AddRange(arg1.inBag);
					}
					else
					{
						foreach (var val in arg1.inBag)
						{
							if (!val.locked)
							{ //アイテムロック中ならFalse
								bagList.Add(val);
							}
						}
					}
				});
		dst(bagList, garageList);
	}
	/// <summary>
	/// 図鑑報酬で入手出来るアイテム情報を取得する
	/// </summary>
	/// <param name="ret"></param>
	/// <returns></returns>
	public static Coroutine GetCollectBookBonusItems(Action<List<AchievementElement>> ret)
	{
		// Keeps achievements of kind 28 that are not yet gained, skipping ids missing from the
		// achievement table; ret runs from inside the API callback, so only when that callback
		// does.
		List<AchievementElement> ahEleList = new List<AchievementElement>();
		return CommonApi.AchieveGetClearInfoListStart((AchieveClearInfo[] arg1) =>
			{
				foreach (var info in arg1)
				{
					AchievementElement ahEle = GlobalResources.instance.achievementData.find(info.achive_no);
					if (ahEle == null)
					{
						continue;
					}
					if (ahEle.kind == 28 && info.gained == false)
					{//図鑑報酬
						ahEleList.Add(ahEle);
					}
				}
				ret(ahEleList);
			});
	}

	/// <summary>
	/// 図鑑報酬で入手出来るアイテム情報を取得するコルチーン(キャンセル処理でWaitをはさみたい時本来リトライはやめてほしい)
	/// </summary>
	/// <param name="ret"></param>
	/// <param name="cancel"></param>
	/// <returns></returns>
	public static Coroutine GetCollectBookBonusItems(Action<List<AchievementElement>> ret, Action cancel)
	{
		// Same filter, using the list request variant that waits with a dialog and reports
		// cancellation through cancel.
		List<AchievementElement> ahEleList = new List<AchievementElement>();
		return CommonApi.AchieveGetClearInfoListStart_WaitDialog((AchieveClearInfo[] arg1) =>
			{
				foreach (var info in arg1)
				{
					AchievementElement ahEle = GlobalResources.instance.achievementData.find(info.achive_no);
					if (ahEle == null)
					{
						continue;
					}
					if (ahEle.kind == 28 && info.gained == false)
					{//図鑑報酬
						ahEleList.Add(ahEle);
					}
				}
				ret(ahEleList);
			}, cancel);
	}

	/// <summary>
	/// アイテムの装備状態を取得
	/// </summary>
	/// <param name="ret"></param>
	/// <returns></returns>
	public static Coroutine GetEquipList(Action<EquipListResponsePacket> ret)
	{
		return
		NetManager.inst.ExchangePacket<EquipListResponsePacket>(
			(obj) =>
			{
				ret(obj);
			}
		, new EquipListRequestPacket());
	}

	/// <summary>
	/// アイテム用意情報の取得(wepDicとclothDicに格納。これが排他処理になっている。非同期で全アイテムの取得)
	/// </summary>
	/// <param name="item"></param>
	/// <param name="bar"></param>
	/// <param name="wepDic"></param>
	/// <param name="clothDic"></param>
	/// <returns></returns>
	public static IEnumerator GetUniqueInfoAndSetBar(InventoryListResponsePacket.Bag item, ItemBarBase bar,
		CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic)
	{
		// The item kind picks the packet type: weapons expect a weapon packet and every other kind
		// a clothing packet. Both use the auction detail request with only the unique number.
		ItemElement itemEle = GlobalResources.instance.itemData.find(item.itemNo);
		long UniqueNo = item.itemUniqueNo;
		if (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			//通信処理
			ItemInfoWeaponResponsePacket weaponRes = null;
			NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo), true);
			PacketRecieveHandler handler = delegate(PacketType packetType, ResponsePacket packet)
			{
				if (packet is ItemInfoWeaponResponsePacket
					&& (packet as ItemInfoWeaponResponsePacket).inUniqueNo == UniqueNo)
				{
					weaponRes = packet as ItemInfoWeaponResponsePacket;
				}
			};
			NetManager.inst.packetRecieveEvent += handler;
			// Wait
			while (weaponRes == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;

			// Adding to the dictionary after filling the bar lets WaitGetEquipUniqueInfo count
			// this item as done only once its bar shows the data.
			bar.SetWeaponUniqueInfo(item, weaponRes);
			wepDic.Add(UniqueNo, weaponRes);
		}
		else
		{
			ItemInfoClothingResponsePacket clothRes = null;
			NetManager.inst.SendPacket(new AuctionItemDetailRequest(UniqueNo), true);
			PacketRecieveHandler handler = delegate(PacketType packetType, ResponsePacket packet)
			{
				if (packet is ItemInfoClothingResponsePacket
					&& (packet as ItemInfoClothingResponsePacket).inUniqueNo == UniqueNo)
				{
					clothRes = packet as ItemInfoClothingResponsePacket;
				}
			};
			NetManager.inst.packetRecieveEvent += handler;
			// Wait
			while (clothRes == null)
			{
				yield return null;
			}
			NetManager.inst.packetRecieveEvent -= handler;

			bar.SetClothUniqueInfo(item, clothRes);
			clothDic.Add(UniqueNo, clothRes);
		}
		yield break;
	}
	/// <summary>
	/// アイテムの装備状態を取得
	/// </summary>
	/// <param name="uid"></param>
	/// <returns></returns>
	public static bool CheckEquip(EquipListResponsePacket equipList, long uid)
	{
		// The item counts as equipped if its unique number appears in either the main equip list
		// or the avatar list.
		foreach (long id in equipList.inEquipItemList)
		{
			if (id == uid)
			{
				return true;
			}
		}

		foreach (long id in equipList.avatarItemList)
		{
			if (id == uid)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 通貨の所持金額表示のテキストを取得
	/// </summary>
	/// <param name="money">所持通貨</param>
	/// <returns></returns>
	public static string GetTextOfMoneyAmount(long money, bool color_on = false)
	{
		string ret = string.Empty;
		string color = string.Empty;
		if (color_on)
		{
			// The thresholds pick an NGUI color tag by magnitude. The number is formatted with the
			// current culture's group separators: with comma separators and color_on, 12345678
			// becomes [9ACD32]12,345,678.
			if (money >= 100000000) // 1億以上
			{
				color = "[FF0000]";
			}
			else if (money >= 10000000) // 1000万以上
			{
				color = "[9ACD32]";
			}
			else if (money >= 1000000) // 100万以上
			{
				color = "[FFFF00]";
			}
			else if (money >= 100000) // 10万以上
			{
				color = "[4CCCFF]";
			}
			else // 10万未満
			{
				color = "[FFFFFF]";
			}
		}
		ret = color + string.Format("{0:#,0}", money);
		return ret;
	}
	/// <summary>
	/// コロルチン中で武器アイテムの取得を処理を待つだけ
	/// </summary>
	/// <param name="cnt">Wait対象数</param>
	/// <param name="wepDic">武器アイテム情報</param>
	/// <param name="clothDic">コート系アイテム情報</param>
	/// <returns></returns>
	public static IEnumerator WaitGetEquipUniqueInfo(int cnt, CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic)
	{
		// Finishes when the two dictionaries together hold cnt entries; cnt should be the number
		// of GetUniqueInfoAndSetBar coroutines started, since each adds one entry.
		while (wepDic.Count + clothDic.Count < cnt)
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// 背景が特別なサイズの場合のプレビューカメラのサイズを設定
	/// </summary>
	/// <param name="prevCamera">設定を行いたいプレビュー用カメラ</param>
	/// <param name="backSpritePos">背景スプライト座標</param>
	/// <param name="backSpriteScale">背景スプライトスケール</param>
	public static void SetPreviewCameraSetting(Camera prevCamera, Vector3 backSpritePos, Vector3 backSpriteScale)
	{
		Vector4 setting = new Vector4();
		// Converts the sprite's rectangle, in UI units with the origin at the screen center, into
		// a normalized viewport rect. Example: a 1000 by 600 UI root and a sprite at (100, 0) with
		// scale (400, 300) give x = (100 - 200) / 1000 + 0.5 = 0.4, y = (0 - 150) / 600 + 0.5 =
		// 0.25, width 0.4 and height 0.5.
		setting.x = ((backSpritePos.x - backSpriteScale.x / 2) / GameSystemBase.UIRootWidth) + 0.5f;
		setting.y = ((backSpritePos.y - backSpriteScale.y / 2) / GameSystemBase.UIRootHeight) + 0.5f;
		setting.z = (backSpriteScale.x / GameSystemBase.UIRootWidth);
		setting.w = (backSpriteScale.y / GameSystemBase.UIRootHeight);
		prevCamera.rect = new Rect(setting.x, setting.y, setting.z, setting.w);
		prevCamera.orthographicSize = 1.1f;
		prevCamera.transform.SetLocalPosY(0.5f);		// カメラ高さを少し上げる
	}

	/// <summary>
	/// アイテム所有者の持っているプレイヤーの武器・コート系アイテムのユニーク情報を取得する
	/// </summary>
	/// <returns></returns>
	public static IEnumerator GetEquipItemUniqueInfo(Action<CompactDictionary<long, ItemInfoWeaponResponsePacket>, CompactDictionary<long, ItemInfoClothingResponsePacket>> dst, Action cancel, List<InventoryListResponsePacket.Bag> itemList, MonoBehaviour coroutineObj)
	{
		int cnt = 0;
		CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		// One lookup coroutine per weapon or non-jewel armor is started on coroutineObj, all
		// running at once; cnt counts them, other kinds are skipped, and each callback stores its
		// packet under the uid unless one is already there.
		foreach (var item in itemList)
		{
			ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
			if (ele.isWeapon)
			{
				coroutineObj.StartCoroutine(CommonUtil.GetWeaponUniqueInfo(item, (obj) => { 
					if (!wepDic.ContainsKey(obj.uid))
					{ wepDic.Add(obj.uid, obj.wepPacket); } 
				}));
				cnt++;
			}
			else if (ele.isArmor && !ele.isJewel)
			{
				coroutineObj.StartCoroutine(CommonUtil.GetClothUniqueInfo(item, (obj) => { 
					if (!clothDic.ContainsKey(obj.uid))
					{ clothDic.Add(obj.uid, obj.clothPacket); } 
				}));
				cnt++;
			}
		}
		
		// After 15 seconds without every packet, a yes/no prompt appears once, since ynw is never
		// cleared. No cancels; yes extends the deadline and opens an OK window whose button
		// cancels at any time. Example: yes at second 16 makes waitTime 30 and the new deadline 30
		// seconds after that moment.
		float waitTime = 15.0f;
		float addTime = 15.0f;
		float limit_time = Time.time + waitTime;
		YesNoExec ynw = null;
		OkWindowExec okw = null;
		bool isCancel = false;
		while (wepDic.Count + clothDic.Count < cnt)
		{
			//待機時間を過ぎてもデータが揃ってない場合
			if (limit_time < Time.time && ynw == null)
			{//強制終了か待機継続を選ぶ
				ynw = YesNoExec.Create((res) =>
				{
					if (res)
					{
						waitTime += addTime;
						limit_time = waitTime + Time.time;

						okw = OkWindowExec.Create((okRes) => {
							isCancel = true;
						}
						, StringTable.GetStringTable(StringTable.TableData.セットポイント306)
						, StringTable.GetStringTable(StringTable.TableData.セットポイント307));
						okw.transform.SetLocalPosZ(-599f);
						okw.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.セットポイント308));
					}
					else
					{
						isCancel = true;
					}
				},
				StringTable.GetStringTable(StringTable.TableData.セットポイント309),
				StringTable.GetStringTable(StringTable.TableData.セットポイント310));
				// Both windows sit at -599, in front of the element setting window's background,
				// and any connecting dialog is moved up to y 225 so it does not cover them.
				ynw.transform.SetLocalPosZ(-599f);//エレメント設定ウィンドウ背景より手前
												  //通信中ポップアップがある場合優先座標を下げる
				if (ConnectingDialogBase.Inst != null)
				{
					ConnectingDialogBase.Inst.transform.SetLocalPosY(225f);
				}
			}
			// Cancelling calls cancel and ends without calling dst.
			if (isCancel)
			{
				cancel();
				yield break;
			}
			yield return null;
		}
		dst(wepDic, clothDic);
		yield break;
	}

	/// <summary>
	/// アイテム所有者の持っているプレイヤーの武器・コート系アイテムのユニーク情報を取得する(疑似バージョン武器・胴防具)
	/// </summary>
	/// <param name="dst"></param>
	public static void GetEquipItemUniqueInfo(Action<CompactDictionary<long, ItemInfoWeaponResponsePacket>, CompactDictionary<long, ItemInfoClothingResponsePacket>> dst, List<InventoryListResponsePacket.Bag> itemList)
	{
		CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		for (int i = 0; i < itemList.Count; i++)
		{
			// Uses the element cached on the bag when present and otherwise looks it up; packets
			// are built locally, so this overload returns at once and keeps the first entry for a
			// repeated unique number.
			ItemElement ele = itemList[i].itemElement != null ? itemList[i].itemElement
				: GlobalResources.instance.itemData.find(itemList[i].itemNo);
			if (ele.isWeapon)
			{
				// 既にあれば終了
				if (wepDic.ContainsKey(itemList[i].itemUniqueNo))
				{
					continue;
				}
				var wepUniquePacket = GetDisguiseWeaponUniquePacket(itemList[i]);
				wepDic.Add(itemList[i].itemUniqueNo, wepUniquePacket);
			}
			else if (ele.isArmor && !ele.isJewel)
			{
				if (clothDic.ContainsKey(itemList[i].itemUniqueNo))
				{
					continue;
				}
				var clothUniquePacket = GetDisguiseClothUniquePacket(itemList[i]);
				clothDic.Add(itemList[i].itemUniqueNo, clothUniquePacket);
			}
		}
		dst(wepDic, clothDic);
	}

	/// <summary>
	/// アイテム所有者の持っているプレイヤーの武器・コート系アイテムのアイテムNOと名前・パラメータ情報を取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="cancel"></param>
	/// <param name="itemList"></param>
	/// <param name="coroutineObj"></param>
	/// <returns></returns>
	public static IEnumerator GetEquipItemUniqueInfo(Action<CompactDictionary<long, WeaponUniqueInfos>, CompactDictionary<long, ClothUniqueInfos>> dst, Action cancel, List<InventoryListResponsePacket.Bag> itemList, MonoBehaviour coroutineObj)
	{
		int cnt = 0;
		CompactDictionary<long, WeaponUniqueInfos> wepDic = new CompactDictionary<long, WeaponUniqueInfos>();
		CompactDictionary<long, ClothUniqueInfos> clothDic = new CompactDictionary<long, ClothUniqueInfos>();
		foreach (var item in itemList)
		{
			ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
			if (ele.isWeapon)
			{
				// Same flow as the packet-only overload, but each dictionary stores the fully
				// formatted info; TryGetValue only tests presence, and the instance created before
				// it is discarded.
				coroutineObj.StartCoroutine(CommonUtil.GetWeaponUniqueInfo(item, (obj) => {
					WeaponUniqueInfos weaponInfos = new WeaponUniqueInfos();
					if (!wepDic.TryGetValue(obj.uid, out weaponInfos))
					{ wepDic.Add(obj.uid, obj); }
				}));
				cnt++;
			}
			else if (ele.isArmor && !ele.isJewel)
			{
				coroutineObj.StartCoroutine(CommonUtil.GetClothUniqueInfo(item, (obj) => {
					ClothUniqueInfos clothInfos = new ClothUniqueInfos();
					if (!clothDic.TryGetValue(obj.uid, out clothInfos))
					{ clothDic.Add(obj.uid, obj); }
				}));
				cnt++;
			}
		}

		float waitTime = 15.0f;
		float addTime = 15.0f;
		float limit_time = Time.time + waitTime;
		YesNoExec ynw = null;
		OkWindowExec okw = null;
		bool isCancel = false;
		while (wepDic.Count + clothDic.Count < cnt)
		{
			//待機時間を過ぎてもデータが揃ってない場合
			if (limit_time < Time.time && ynw == null)
			{//強制終了か待機継続を選ぶ
				ynw = YesNoExec.Create((res) =>
				{
					if (res)
					{
						waitTime += addTime;
						limit_time = waitTime + Time.time;

						okw = OkWindowExec.Create((okRes) => {
							isCancel = true;
						}
						, StringTable.GetStringTable(StringTable.TableData.セットポイント306)
						, StringTable.GetStringTable(StringTable.TableData.セットポイント307));
						okw.transform.SetLocalPosZ(-599f);
						okw.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.セットポイント308));
					}
					else
					{
						isCancel = true;
					}
				},
				StringTable.GetStringTable(StringTable.TableData.セットポイント309),
				StringTable.GetStringTable(StringTable.TableData.セットポイント310));
				ynw.transform.SetLocalPosZ(-599f);//エレメント設定ウィンドウ背景より手前
				if (ConnectingDialogBase.Inst != null)
				{
					ConnectingDialogBase.Inst.transform.SetLocalPosY(225f);
				}
			}
			if (isCancel)
			{
				cancel();
				yield break;
			}
			yield return null;
		}
		dst(wepDic, clothDic);
		yield break;
	}

	/// <summary>
	/// 検索アイテムリストに、ターゲットアイテムリストが含まれていれば、チェックをして、含まれているアイテムリストを作る
	/// </summary>
	/// <param name="callBack">返り値で、ターゲットアイテムリストに検索アイテムが全部入っているかけ、検索アイテムリストとマッチしたターゲットアイテムリスト</param>
	/// <param name="targetItemList">検索されるリスト</param>
	/// <param name="searchItemList">検索するリスト</param>
	/// <param name="isLockItem">ロックして良いか</param>
	public static void IsItemsFromTargetItemList(Action<bool, List<InventoryListResponsePacket.Bag>, CompactDictionary<int, InventoryListResponsePacket.Bag>> callBack,
		List<InventoryListResponsePacket.Bag> targetItemList, List<InventoryListResponsePacket.Bag> searchItemList, bool isLockItem)
	{
		//連想配列
		CompactDictionary<int, InventoryListResponsePacket.Bag> searchResults = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		//キャッシュ
		List<InventoryListResponsePacket.Bag> createPackages = new List<InventoryListResponsePacket.Bag>();

		// For each requirement, whole matching stacks are collected in target order until their
		// counts reach the required amount, skipping locked stacks unless isLockItem is set.
		// Example: needing 5 with unlocked stacks of 3 and 4 collects both and records 7. result
		// becomes false if any requirement is short.
		bool result = true;
		foreach (InventoryListResponsePacket.Bag searchItem in searchItemList)
		{
			int hitCnt = 0;
			foreach (InventoryListResponsePacket.Bag targetItem in targetItemList)
			{
				//アイテム番号がイコールの存在を探す
				//さらに、検索フラグが有効なら、アイテムロック中は含まれない
				if (searchItem.itemNo == targetItem.itemNo)
				{
					if (isLockItem || !targetItem.locked)
					{
						//加算
						var createItemPackage = new InventoryListResponsePacket.Bag();
						createItemPackage = targetItem;
						//一時リストに追加
						createPackages.Add(createItemPackage);
						hitCnt += targetItem.itemCount;
						//目当てのアイテム数になっていたら終了
						if (searchItem.itemCount <= hitCnt)
						{
							break;
						}
					}
				}
			}
			//ヒットカウントが、要求アイテム数より少なかったら
			if (hitCnt < searchItem.itemCount)
			{
				result = false;
			}
			//加算
			var addItemInfo = new InventoryListResponsePacket.Bag();
			// searchResults holds, per item number, the count actually found, which may exceed or
			// fall short of the requirement.
			addItemInfo.itemNo = searchItem.itemNo;
			addItemInfo.itemCount = hitCnt;
			searchResults.Add(searchItem.itemNo, addItemInfo);
		}

		//返却
		{
			callBack(result, createPackages, searchResults);
			return;
		}
	}

	/// <summary>
	/// アイテムのメインとサブ種別で検索して返す
	/// </summary>
	/// <param name="targetItemList">検索対象</param>
	/// <param name="mainKind">メイン種別(武器とかヘアウィッグとかガジェットとか)</param>
	/// <param name="subKind">サブ種別(オプション指定)</param>
	/// <returns>合致したアイテムデータ</returns>
	public static List<InventoryListResponsePacket.Bag> FindItemsByKind(List<InventoryListResponsePacket.Bag> targetItemList, ItemElementBase.NewItemKind mainKind, ItemElementBase.NewItemSubKind subKind)
	{
		List<InventoryListResponsePacket.Bag> result = new List<InventoryListResponsePacket.Bag>();

		foreach (InventoryListResponsePacket.Bag targetItem in targetItemList)
		{
			ItemElement itemEle = GlobalResources.instance.itemData.find(targetItem.itemNo);
			if (itemEle.itemKind == (int)mainKind)
			{
				// ASTERISK acts as a wildcard for the sub kind; otherwise both kinds must match.
				if (subKind == ItemElementBase.NewItemSubKind.ASTERISK || itemEle.itemsubKind == (int)subKind)
				{
					//要素追加
					result.Add(targetItem);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// アイテムの識別UNIQUE-IDをFullItemInfoに変換するコルーチン
	/// </summary>
	/// <param name="dst">返却用デリゲード</param>
	/// <param name="item_unique_ids">アイテム識別UNIQUE-ID</param>
	/// <param name="inventory_type">検索対象インベントリ</param>
	/// <returns>IEnumerator</returns>
	public static Coroutine ConvertUniqueIdsToFullItemInfos(long[] item_unique_ids, InventoryType inventory_type, Action<FullItemInfo[]> dst)
	{
		return CommonApi.ListupInventoryFullStart((response) =>
		{
			// The result lines up index by index with the input ids; an id not found in the
			// inventory leaves the default FullItemInfo at that index.
			var ret_val = new FullItemInfo[item_unique_ids.Length];
			//所持品から探す
			for (int i = ret_val.Length - 1; i >= 0; i--)
			{
				var ret = response.find_by_uid(item_unique_ids[i]);
				if (ret.HasValue)
				{
					ret_val[i] = ret.Value;
				}
			}
			dst(ret_val);
		}, inventory_type);
	}

	/// <summary>
	/// 貴重アイテム特別確認ウィンドウを作る
	/// </summary>
	/// <param name="items">プレビュー対象の装備一覧</param>
	public static IValuableItemConfirmationWindow CreateValuableItemConfirmationWindow(Action<ValuableItemConfirmationResult> dst, string title_text, string white_message_text, string red_message_text, string ok_button_text, FullItemInfo[] items, GameObject game_object)
	{
		// Hides the parent object by default.
		return CreateValuableItemConfirmationWindow(dst, title_text, white_message_text, red_message_text, ok_button_text, items, game_object, true);
	}

	/// <summary>
	/// 貴重アイテム特別確認ウィンドウを作る
	/// </summary>
	/// <param name="items">プレビュー対象の装備一覧</param>
	public static IValuableItemConfirmationWindow CreateValuableItemConfirmationWindow(Action<ValuableItemConfirmationResult> dst, string title_text, string white_message_text, string red_message_text, string ok_button_text, FullItemInfo[] items, GameObject game_object, bool is_hide_parent_window)
	{
		var ui = CreateUi(GameConstants.UI_ROOT_PATH,
						  "ui/ValuableItemConfirmationWindow/ValuableItemConfirmationWindow");

		IValuableItemConfirmationWindow window = ui.GetComponent<NGUIValuableItemConfirmationWindow>();
		window.title_text = title_text;
		window.header_text = StringTable.GetStringTable(StringTable.TableData.価値のあるものが含まれている);
		window.white_message_text = white_message_text;
		window.red_message_text = red_message_text;
		window.cancel_button_text = StringTable.GetStringTable(StringTable.TableData.ダイアログボタン項目_キャンセル);
		window.ok_button_text = ok_button_text;
		window.SetItemNameText(items);
		// With hiding enabled, the parent object is deactivated while the window is open and
		// reactivated before dst receives the result.
		window.call_back = result =>
		{
			if (is_hide_parent_window)
			{
				game_object.SetActive(true);
			}
			dst(result);
		};

		if (is_hide_parent_window)
		{
			game_object.SetActive(false);
		}

		return window;
	}

	/// <summary>
	/// 　武器パラメーターのテキストを取得(通信した武器情報から取得したパラメータ情報から取得)
	/// </summary>
	/// <param name="packet">武器情報</param>
	/// <returns>武器に設定されているパラメータのテキスト情報</returns>
	public static string GetWeaponParamText(ItemInfoWeaponResponsePacket packet, ItemElement ele, WeaponTypeElement type = null)
	{
		string paramText = string.Empty;
		int phys_min, phys_max, mag_min, mag_max;
		// Master data wins whenever ele is given; packet values are used only when ele is null,
		// and then without a type shift unless a type is passed. With neither packet nor type, the
		// WEP_TYPE_WEAK row is used, and the upgrade bonus needs packet, ele and type together.
		phys_min = ele != null ? ele.minATK : packet.inMinATK;
		phys_max = ele != null ? ele.maxATK : packet.inMaxATK;
		if (phys_max != 0)
		{
			if (packet == null && type == null)
			{
				type = GlobalResources.instance.wepTypeData.find(ItemDescription.WEP_TYPE_WEAK);
			}
			if (type != null)
			{
				int delta = phys_max - phys_min;
				// The shift is a percentage of the spread, truncated toward zero: min 100, max
				// 200, minATKAdj -10 and maxATKAdj 10 give 90 to 210, while a spread of 55 with
				// -10 gives -5.5, truncated to -5.
				phys_min += (int)(delta * (type.minATKAdj / 100.0));
				phys_max += (int)(delta * (type.maxATKAdj / 100.0));
				if (packet != null)
				{
					if (ele != null)
					{//[物理攻撃力+20] のような武器の補正値情報
						// inUpgradeCount minus 1 is not clamped here, so a count of 0 subtracts
						// one step.
						int upg_delta = (int)(ele.upgPhysicUpVal * ((double)(packet.inUpgradeCount - 1)));
						phys_min += upg_delta;
						phys_max += upg_delta;
					}
				}
			}
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント302) + ":" + phys_min + "～" + phys_max + "\n";
		}

		mag_min = ele != null ? ele.minMATK : packet.inMinMATK;
		mag_max = ele != null ? ele.maxMATK : packet.inMaxMATK;
		if (mag_max != 0)
		{
			if (packet == null && type == null)
			{
				type = GlobalResources.instance.wepTypeData.find(ItemDescription.WEP_TYPE_WEAK);
			}
			if (type != null)
			{
				int delta = mag_max - mag_min;
				mag_min += (int)(delta * (type.minMATKAdj / 100.0));
				mag_max += (int)(delta * (type.maxMATKAdj / 100.0));
				if (packet != null)
				{
					if (ele != null)
					{//[魔法攻撃力+20] のような武器の補正値情報
						int upg_delta = (int)(ele.upgMagicUpVal * ((double)(packet.inUpgradeCount - 1)));
						mag_min += upg_delta;
						mag_max += upg_delta;
					}
				}
			}
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント303) + ":" + mag_min + "～" + mag_max + "\n";
		}
		return paramText;
	}

	/// <summary>
	/// 　武器パラメーターのテキストを取得(アイテム情報から取得したパラメータ情報から取得)
	/// </summary>
	/// <param name="Item">武器情報</param>
	/// <param name="type">武器パラメータ変換用</param>
	/// <returns>武器に設定されているパラメータのテキスト情報</returns>
	public static string GetWeaponParamText(ItemElement Item, int Level, WeaponTypeElement type)
	{
		// type must not be null here; Level 1 adds no upgrade bonus and Level 3 adds two steps of
		// the per-level value.
		string paramText = string.Empty;
		if (Item.maxATK != 0)
		{
			int phys = Item.maxATK;
			int phys_min = Item.minATK;
			int delta = phys - phys_min;
			phys += (int)(delta * (type.maxATKAdj / 100.0));
			phys_min += (int)(delta * (type.minATKAdj / 100.0));
			//[物理攻撃力+20] のような武器の補正値情報
			int phys_upg_delta = (int)((Item.upgPhysicUpVal) * ((double)(Level - 1)));
			phys += phys_upg_delta;
			phys_min += phys_upg_delta;
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント302) + ":" + phys_min + "～" + phys + "\n";
		}

		if (Item.maxMATK != 0)
		{
			int mag = Item.maxMATK;
			int mag_min = Item.minMATK;
			int delta = mag - mag_min;
			mag += (int)(delta * (type.maxMATKAdj / 100.0));
			mag_min += (int)(delta * (type.minMATKAdj / 100.0));
			//[魔法攻撃力+20] のような武器の補正値情報
			int mag_upg_delta = (int)((Item.upgMagicUpVal) * ((double)(Level - 1)));
			mag += mag_upg_delta;
			mag_min += mag_upg_delta;
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント303) + ":" + mag_min + "～" + mag + "\n";
		}
		return paramText;
	}

	/// <summary>
	/// コートパラメーターのテキストを取得（届いた情報から取得）
	/// </summary>
	/// <param name="packet">コート情報</param>
	/// <param name="ele">コート元データ</param>
	/// <returns>コートパラメーター</returns>
	public static string GetClothParamText(ItemInfoClothingResponsePacket packet, ItemElement ele)
	{
		string paramText = string.Empty;
		// The accessory check needs ele; with only a packet, its DEF and MDEF are shown as sent.
		if (ele != null && ele.isAccessory)
		{//アクセサリーの物理防御魔法防御は表示しない
			return paramText;
		}
		//物理防御値
		int phys = ele != null ? ele.DEF : packet.inDEF;
		if (phys != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント304) + ":" + phys + "\n";
		}

		int mag = ele != null ? ele.MDEF : packet.inMDEF;
		if (mag != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント305) + ":" + mag + "\n";
		}

		return paramText;
	}

	/// <summary>
	/// コートパラメーターのテキストを取得（元データからコートのパラメータ整形を取得）
	/// </summary>
	/// <param name="Item">コート情報</param>
	/// <param name="Level">防具の強化レベル</param>
	/// <returns>コートパラメーター</returns>
	public static string GetClothParamText(ItemElement Item, int Level)
	{
		string paramText = string.Empty;
		if (Item.isAccessory)
		{//アクセサリーの物理防御魔法防御は表示しない
			return paramText;
		}


		if (Item.DEF != 0)
		{
			// Level 1 gives the base value; each higher level adds the per-level bonus, truncated
			// after multiplication.
			int phys = Item.DEF + (int)(Item.upgPhysicUpVal * (double)(Level - 1));
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント304) + ":" + phys + "\n";
		}

		if (Item.MDEF != 0)
		{
			int mag = Item.MDEF + (int)(Item.upgMagicUpVal * (double)(Level - 1));
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント305) + ":" + mag + "\n";
		}
		return paramText;
	}

	/// <summary>
	/// 装備情報とアイテム情報からアイテムパラメータ情報を取得する
	/// </summary>
	/// <param name="packet">装備情報（所持状態のアイテム情報）</param>
	/// <param name="ele">アイテムデータベース情報（アイテム転生・クラフトは考慮しない）</param>
	/// <returns>装備パラメータ情報</returns>
	public static string GetAllParamText(ItemInfoClothingResponsePacket packet, ItemElement ele)
	{
		string paramText = string.Empty;

		// Every value comes from ele; weapons get the WEP_TYPE_WEAK type shift while other kinds
		// use raw attack values. Attack lines show plus signs and appear when either bound is
		// non-zero; every other line is skipped when zero.
		int phys_min = ele.minATK, phys_max = ele.maxATK, mag_min = ele.minMATK, mag_max = ele.maxMATK;
		if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{//武器だけ補正の関係で独自処理
			phys_min = ele.minATK;
			phys_max = ele.maxATK;
			mag_min = ele.minMATK;
			mag_max = ele.maxMATK;
			WeaponTypeElement type = GlobalResources.instance.wepTypeData.find(ItemDescription.WEP_TYPE_WEAK);
			int delta = phys_max - phys_min;
			phys_min += (int)(delta * (type.minATKAdj / 100.0));
			phys_max += (int)(delta * (type.maxATKAdj / 100.0));
			delta = mag_max - mag_min;
			mag_min += (int)(delta * (type.minMATKAdj / 100.0));
			mag_max += (int)(delta * (type.maxMATKAdj / 100.0));
		}
		int phys_min_view = ele != null ? phys_min : 0;
		int phys_max_view = ele != null ? phys_max : 0;
		if (phys_min_view != 0 || phys_max_view != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント302) + ":+" + phys_min_view + "～+" + phys_max_view + "\n";
		}
		int mag_min_view = ele != null ? mag_min : 0;
		int mag_max_view = ele != null ? mag_max : 0;
		if (mag_min_view != 0 || mag_max_view != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント303) + ":+" + mag_min_view + "～+" + mag_max_view + "\n";
		}

		int phys = ele != null ? ele.DEF : packet.inDEF;
		if (phys != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント304) + ":" + phys + "\n";
		}
		int mag = ele != null ? ele.MDEF : packet.inMDEF;
		if (mag != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント305) + ":" + mag + "\n";
		}
		int adjust_hp = ele != null ? ele.adjustHP : 0;
		if (adjust_hp != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント320) + ":" + adjust_hp + "\n";
		}
		int adjust_sp = ele != null ? ele.adjustSP : 0;
		if (adjust_sp != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント321) + ":" + adjust_sp + "\n";
		}
		int adjust_str = ele != null ? ele.adjustSTR : 0;
		if (adjust_str != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント295) + ":" + adjust_str + "\n";
		}
		int adjust_int = ele != null ? ele.adjustINT : 0;
		if (adjust_int != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント296) + ":" + adjust_int + "\n";
		}
		int adjust_vit = ele != null ? ele.adjustVIT : 0;
		if (adjust_vit != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント297) + ":" + adjust_vit + "\n";
		}
		int adjust_men = ele != null ? ele.adjustMEN : 0;
		if (adjust_men != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント298) + ":" + adjust_men + "\n";
		}
		int adjust_dex = ele != null ? ele.adjustDEX : 0;
		if (adjust_dex != 0)
		{
			paramText += StringTable.GetStringTable(StringTable.TableData.セットポイント299) + ":" + adjust_dex + "\n";
		}
		return paramText;
	}

	/// <summary>
	/// long値を下位と上位のintに分けて、プレイヤープレフに保存する
	/// </summary>
	/// <param name="key">保存にしよう</param>
	/// <param name="value">long型の適当の数</param>
	public static void SetLong(string key, long value)
	{
		// The cast keeps the low 32 bits and the shift the high 32. Example: 4294967298 (2^32 + 2)
		// is stored as low 2 and high 1.
		int lowBits = (int)value;
		int highBits = (int)(value >> 32);


		PlayerPrefs.SetInt(string.Format("{0}_lowBits", key), lowBits);
		PlayerPrefs.SetInt(string.Format("{0}_highBits", key), highBits);
	}

	/// <summary>
	/// プレイヤープレフから、定義キーを探して、読み込こう
	/// </summary>
	/// <param name="key">保存された時の鍵</param>
	/// <returns>読み込まれた値</returns>
	public static long GetLong(string key)
	{
		int lowBits = PlayerPrefs.GetInt(string.Format("{0}_lowBits", key));
		int highBits = PlayerPrefs.GetInt(string.Format("{0}_highBits", key));

		// The low half goes through uint so a negative low int is not sign-extended over the high
		// half: -1, stored as low -1 and high -1, rebuilds to -1. Missing keys read as 0, so an
		// unsaved key yields 0.
		ulong longVal = ((ulong)highBits) << 32;
		longVal = longVal | (uint)lowBits;
		return (long)longVal;
	}
	/// <summary>
	/// setLong用のキーを削除する
	/// </summary>
	/// <param name="key"></param>
	public static void DeleteLongKey(string key)
	{
		// Removes whichever halves exist, so a partly written pair is cleared as well.
		if (PlayerPrefs.HasKey(string.Format("{0}_lowBits", key)))
		{
			PlayerPrefs.DeleteKey(string.Format("{0}_lowBits", key));
		}
		if (PlayerPrefs.HasKey(string.Format("{0}_highBits", key)))
		{
			PlayerPrefs.DeleteKey(string.Format("{0}_highBits", key));
		}
	}

	/// <summary>
	/// 武器情報からチェック番号変換用処理。
	/// </summary>
	/// <param name="dualType">双剣のタイプ</param>
	/// <param name="rightEquipType">右手の装備している武器の武器種別</param>
	/// <returns>判定する武器種別</returns>
	public static byte GetCheckEquipType(byte rightEquipType, SkillItemElement.DualWeaponType dualType)
	{
		// 直剣1-(A),直剣2-(B),斧1-(C),手斧-(D),大剣1-(E),大剣2-(F),ナックル-(G),槍-(H),銃-(I),弓-(J)
		switch (dualType)
		{
			//左に対応するタイプ
			case SkillItemElement.DualWeaponType.LEFT_NONE:
				// LEFT_NONE and any type without a case return the right-hand type unchanged; each
				// left type maps to its own fixed code.
				return rightEquipType;
			case SkillItemElement.DualWeaponType.LEFT_A:
				return 151;
			case SkillItemElement.DualWeaponType.LEFT_B:
				return 152;
			case SkillItemElement.DualWeaponType.LEFT_C:
				return 153;
			case SkillItemElement.DualWeaponType.LEFT_D:
				return 154;
			case SkillItemElement.DualWeaponType.LEFT_E:
				return 155;
			case SkillItemElement.DualWeaponType.LEFT_F:
				return 156;
			case SkillItemElement.DualWeaponType.LEFT_G:
				return 157;
			case SkillItemElement.DualWeaponType.LEFT_H:
				return 158;
			case SkillItemElement.DualWeaponType.LEFT_I:
				return 159;
			case SkillItemElement.DualWeaponType.LEFT_J:
				return 160;
		}
		//左に対応していなければ右であることを示します
		return rightEquipType;
	}
	/// <summary>
	/// アニメーションのSeek実行(Components)
	/// </summary>
	/// <param name="time">シーク実行時間（空欄の場合アニメーションの最後）</param>
	/// <param name="components">アニメーションコンポーネント</param>
	public static void SeekToAnimations(Animation[] components, float? time = null)
	{
		// A null array is ignored; null entries are passed over by SeekToAnimation's own check.
		if (components == null)
		{
			return;
		}

		for (int i = 0; i < components.Length; i++)
		{
			SeekToAnimation(components[i], time);
		}
	}

	/// <summary>
	/// アニメーションのSeek実行
	/// </summary>
	/// <param name="time">シーク実行時間（空欄の場合アニメーションの最後）</param>
	/// <param name="component">アニメーションコンポーネント</param>
	public static void SeekToAnimation(Animation component, float? time = null)
	{
		if (!component)
		{
			return;
		}

		// Only states currently playing are moved; with no time given they jump to their length,
		// the end of the clip.
		foreach (AnimationState state in component)
		{
			if (component.IsPlaying(state.name))
			{
				state.time = time.HasValue ? (float)time : state.length;
			}
		}
	}
	/// <summary>
	/// オーディオのSeek実行
	/// </summary>
	/// <param name="time">シーク実行時間（空欄の場合アニメーションの最後）</param>
	/// <param name="component">オーディオソースコンポーネント</param>
	public static void SeekToAudioSource(AudioSource component, float? time = null)
	{
		if (!component)
		{
			return;
		}

		// With no time given, playback jumps to the end of the clip.
		component.time = time.HasValue ? (float)time : component.clip.length;
	}

	/// <summary>
	/// ローディング表示を出してシーンを読み込む
	/// </summary>
	/// <param name="sceneName">読み込むシーン名</param>
	/// <param name="loadingName">ローディング表示の名前</param>
	/// <param name="waitTime">読み込み開始までの待ち時間（秒）</param>
	public static Coroutine LoadSceneWithInformTask(string sceneName, string loadingName, float waitTime)
	{
		// Runs on the CommonUtilBase coroutine host, so the load proceeds independently of the
		// caller's object.
		return CommonUtilBase.StartCoroutine(LoadSceneWithInformTaskInternal(sceneName, loadingName, waitTime));
	}

	private static IEnumerator LoadSceneWithInformTaskInternal(string sceneName, string loadingName, float waitTime)
	{
		// The loading window is shown before the optional delay so it covers both the wait and the
		// load.
		LoadingWindow loading = LoadingWindow.Create();
		loading.name = loadingName;
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
		// The window is destroyed only if it survived the scene change; Unity's null check is
		// false for an object destroyed with the old scene.
		if (loading != null)
		{
			loading.SetMainProgress(1.0f);
			Destroy(loading.gameObject);
		}
	}

	/// <summary>
	/// Indexed by uneven_reduce in BattleCalcWeaponPower as percentages of the attack spread; only
	/// the min table's length is checked there, so both tables must keep the same length.
	/// </summary>
	private static int[] rate_min_delta100S = new int[] { 0, -10, -10, 10 };
	private static int[] rate_max_delta100S = new int[] { 0, -10, 10, -10 };
}
