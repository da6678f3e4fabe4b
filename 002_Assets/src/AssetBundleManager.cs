/*
 * Downloads, caches and loads Unity asset bundles through a persistent singleton, resolving each
 * request against version and CRC tables built at startup. initTask must run first: it fills
 * versionTable from a zipped revision list on the server and, on devices, fills
 * internalVersionTable from a bundled list; that second table decides whether a bundle comes from
 * StreamingAssets or from the server base URL. The load coroutines share curWWWS and the
 * foreground and background slot lists to limit concurrency and to wait on a path already in
 * flight, and each exit path removes the entries it added. Loaded bundles go into a memory cache
 * that LateUpdate trims by one entry per frame, and several loaders fall back to Resources.Load
 * when no bundle can be obtained.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

/// <summary>
/// inst finds the instance lazily, and Awake keeps it alive across scene loads.
/// </summary>
public class AssetBundleManager : MonoBehaviour {
	private const string ready_asset_path = "data/ready";
	private static AssetBundleManager m_inst;
	/// <summary>
	/// Version and CRC for one bundle entry; a crc of 0 makes the loaders that check CRCs skip the
	/// comparison.
	/// </summary>
	private struct AssetBundleInfo {
		public int ver;
		public uint crc;
		public AssetBundleInfo (int ver, uint crc) {
			this.ver = ver;
			this.crc = crc;
		}
	}

	private string baseUrl;
	/// <summary>
	/// Keyed by the revision list's first column; lookups use the bundle path with ".unity3d"
	/// appended, so keys must have that form to match.
	/// </summary>
	private Dictionary<string, AssetBundleInfo> versionTable = new Dictionary<string, AssetBundleInfo> ();
	/// <summary>
	/// Internal entries that are not older than the server's; a path found here is routed to
	/// StreamingAssets and takes precedence in getVersion and getCRC.
	/// </summary>
	private Dictionary<string, AssetBundleInfo> internalVersionTable = new Dictionary<string, AssetBundleInfo> ();
	/// <summary>
	/// Paths with a load in flight, foreground or background; loaders wait while their path is
	/// listed here.
	/// </summary>
	private List<string> curWWWS = new List<string> ();
	/// <summary>
	/// Exposes the live list, not a copy.
	/// </summary>
	public List<string> __curWWWS {
		get {
			return curWWWS;
		}
	}

	/// <summary>
	/// NORMAL and LOW requests wait while fgCurWWWSMax (2) paths are registered; HIGH requests skip
	/// this count, so the list can grow past two.
	/// </summary>
	private List<string> fgCurWWWS = new List<string>();
	private static readonly int fgCurWWWSMax = 2;
	/// <summary>
	/// Used by downloadResourceTask, which waits for the single slot, and by loadResourceCR, which
	/// registers without checking the count.
	/// </summary>
	private List<string> bgCurWWWS = new List<string>();
	private static readonly int bgCurWWWSMax = 1;
	/// <summary>
	/// Loaded once through LoadCommonBundle before the first other bundle, and unloaded with all
	/// its objects on quit.
	/// </summary>
	private AssetBundle commonAssetBundle;
	/// <summary>
	/// True while LoadCommonBundle is fetching, so concurrent callers wait instead of starting a
	/// second download.
	/// </summary>
	private bool commonReqesting = false;

	public static bool loadFromServerInEditor = false;
	/// <summary>
	/// コルーチンの引数WaitUntil()や WaitWhile()内に記載すること。
	/// </summary>
	public bool duringLoad = false;

	/// <summary>
	/// While set, a LOW-priority request that is waiting for a slot fails at once with "Error"
	/// instead of queueing.
	/// </summary>
	public bool IsLoadingMapResource {
		set {
			this.isLoadingMapResource = value;
		}
	}
	private bool isLoadingMapResource = false; // マップリソース読み込み中か?

	private string editorBasePath = "Assets/ResourcesExternal/";

	/// <summary>
	/// Low background priority keeps async loads from competing with frames; DontDestroyOnLoad
	/// keeps the caches alive across scenes.
	/// </summary>
	void Awake() {
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Callers should wait on the returned coroutine; dst gets null on success or a message when a
	/// zip entry is missing.
	/// </summary>
	public Coroutine initStart(Action<string> dst, string commonBundleResouceUrl, string baseUrl, string revisionListPath) {
		return StartCoroutine(initTask(dst, commonBundleResouceUrl, baseUrl, revisionListPath));
	}

	/// <summary>
	/// Both tables are rebuilt from scratch, so calling this again discards earlier entries.
	/// </summary>
	private IEnumerator initTask(Action<string> dst, string commonBundleResouceUrl, string baseUrl, string revisionListPath) {
		this.baseUrl = baseUrl;
		internalVersionTable.Clear ();
		versionTable .Clear ();
		string error_text = null;
		string list_text = null;
		// Repeats until the archive downloads and its entry reads; each failure shows dialog "41"
		// or "43" and tries again, with no attempt limit.
		while (true) {
			// For example "list/rev.csv" gives "list/rev.zip"; the archive is fetched under that
			// name, but the entry inside is looked up by the original path.
			string revisionListArchivePath = Path.ChangeExtension(revisionListPath, "zip");
			duringLoad = true;
			byte[] wwwBytes = null;
			string wwwError = null;
			// LoadWWW reports the error text and body bytes through the callback, and the checks
			// after the yield read them.
			yield return WWWUtil.LoadWWW((error, bytes) => {
				wwwError = error;
				wwwBytes = bytes;
			}, baseUrl + revisionListArchivePath, new byte[1], new Dictionary<string, string>() { { "Cache-Control", "no-cache" } }, 30f, 6);
			duringLoad = false;

			if (wwwError != null || wwwBytes == null) {
				yield return InitGameSystem.OfficialSiteDialogTask (StringTable.SystemUI12, "41", wwwError, true);
				continue;
			}
			try {
				using (var stream = new System.IO.MemoryStream(wwwBytes)) {
					using (var zip = new ZipFile(stream)) {
						ZipEntry zipEntry = zip.GetEntry(revisionListPath);
						if (zipEntry == null) {
							dst("Zip Entry Not Found.");
							yield break;
						}
						// The buffer is sized from the zip's recorded uncompressed size for the
						// entry.
						byte[] data = new byte[zipEntry.Size];
						using (var inputStream = zip.GetInputStream(zipEntry)) {
							StreamUtils.ReadFully(inputStream, data);
						}
						list_text = System.Text.Encoding.UTF8.GetString(data);
					}
				}
			} catch (Exception e) {
				error_text = "zip read " + e;
			}

			if (!string.IsNullOrEmpty(error_text)) {
				yield return InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, "43", error_text, true);
				error_text = null;
				continue;
			}
			break;
		}

		// Skips the header line. Columns are path, version, an unread third column and the CRC in
		// the fourth; lines whose version does not parse are skipped, a missing or bad CRC stays
		// 0, and a later duplicate path overwrites an earlier one.
		try {
			using (var sr = new StringReader (list_text)) {
				sr.ReadLine();
				for (string line; (line = sr.ReadLine()) != null; ) {
					// A line with no comma throws on splittedLine[1], which ends parsing and leads
					// to dialog "44", keeping the entries read so far.
					string[] splittedLine = line.Split(',');
					string url = splittedLine [0];
					int version = 0;
					if (!Int32.TryParse (splittedLine [1], out version))
						continue;
					uint crc = 0;
					if (splittedLine.Length >= 4) {
						uint.TryParse (splittedLine [3], out crc);
					}
					versionTable [url] = new AssetBundleInfo (version,crc);
				}
			}
		}
		catch (Exception e) {
			error_text = "zip analysis " + e;
		}

		if (!string.IsNullOrEmpty (error_text)) {
			// Unlike the download failures this does not loop; initialisation continues with the
			// partial table.
			yield return InitGameSystem.OfficialSiteDialogTask (StringTable.SystemUI12, "44", error_text, false);
			error_text = null;
		}

		// 内部バンドルの展開
		if (!Application.isEditor && !AvabelSetting .Instance.GetDataOnPlatform().IgnoreInternalResources ) {
			// Internal bundles are only considered outside the editor and when the platform
			// setting allows them.
			byte[] bytes = null;
			TextAsset t = Resources.Load("data/InternalRevisionInfo.zip") as TextAsset;
			if (t != null) {
				bytes = t.bytes;
			}
			if (bytes != null) {
				// Any exception while reading the internal list is swallowed, leaving
				// internalVersionTable as far as it was filled.
				try {
					using (var stream = new System.IO.MemoryStream(bytes)) {
						using (var zip = new ZipFile(stream)) {
							ZipEntry zipEntry = zip.GetEntry("InternalRevisionInfo.csv");
							if (zipEntry == null) {
								dst("Zip Entry Not Found.");
								yield break;
							}
							byte[] data = new byte[zipEntry.Size];
							using (var inputStream = zip.GetInputStream(zipEntry)) {
								StreamUtils.ReadFully(inputStream, data);
							}
							string strData = System.Text.Encoding.UTF8.GetString(data);

							using (var sr = new StringReader(strData)) {
								sr.ReadLine ();
								while (sr.Peek() >= 0) {
									string lineStr = sr.ReadLine();
									if (lineStr == null) break;
									string[] splittedLine = lineStr.Split(',');
									if (splittedLine.Length < 2) continue;
									string url = splittedLine[0];
									// Unlike the server list, a non-numeric version here throws
									// and ends the internal parse through the empty catch below.
									int version = int.Parse(splittedLine[1]);
									uint crc = 0;
									if (splittedLine .Length >= 4) {
										uint.TryParse (splittedLine [3], out crc);
									}
									// With MyCacheSystem the CRC is taken from the fifth column
									// instead, and becomes 0 when the line is shorter.
									if (AvabelSetting.Instance.MyCacheSystem) {
										if (splittedLine.Length >= 5) {
											uint.TryParse (splittedLine [4], out crc);
										}
										else {
											crc = 0;
										}
									}
									// KKV より新しくないなら、内部リソース側を使用する
									if (!internalVersionTable.ContainsKey (url)) {
										// The first line for a path wins and is kept unless the
										// server lists a higher version: internal 3 against server
										// 5 is dropped so the server copy is used, while internal
										// 5 against server 5, or a path the server doesn't list,
										// is kept.
										bool isGreat = false;
										if (versionTable .ContainsKey (url)) {
											if (version < versionTable [url].ver) {
												isGreat = true;
											}
										}
										if (!isGreat) {
											internalVersionTable.Add(url, new AssetBundleInfo(version,crc));
										}
									}
								}
							}
						}
					}
				} catch (Exception) {
				}
			}
		}
		// Null signals success; the missing-entry branches above end after passing a message
		// instead.
		dst.Invoke (null);
	}

	private string GetAssetBaseURL(string assetPath) {
		// 内部リソースから読み込む
		if (internalVersionTable.ContainsKey (assetPath)) {
			string path = Application.streamingAssetsPath;

			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor) {
				path = "file://" + Application.streamingAssetsPath;
			}
			return path + "/InternalResources/";
		}
		return baseUrl;
	}

	/// <summary>
	/// A second caller waits for the first; if the bundle arrived it returns, otherwise it makes
	/// its own attempt. The callback assigns commonAssetBundle even on failure, when the value
	/// passed is null.
	/// </summary>
	IEnumerator LoadCommonBundle() {
		if (commonReqesting) {
			yield return new WaitWhile (() => commonReqesting);
			if (commonAssetBundle) {
				yield break;
			}
		}
		commonReqesting = true;
		yield return loadAssetBundleFromPath((arg1, arg2) => commonAssetBundle = arg2, "commonassetbundle", false);
		commonReqesting = false;
	}

	/// <summary>
	/// Defaults to unloading on scene load at NORMAL priority and runs on the singleton, so callers
	/// need no instance.
	/// </summary>
	public static Coroutine LoadResourceStart(Action<string,UnityEngine.Object> dst, string assetPath) {
		return LoadResourceStart(dst, assetPath, UnloadTiming.SceneLoad, LOAD_PRIORITY.NORMAL);
	}

	public static Coroutine LoadResourceStart(Action<string,UnityEngine.Object> dst, string assetPath, UnloadTiming unloadTiming, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL) {
		return inst.StartCoroutine(inst.loadResourceTask(dst, assetPath, unloadTiming, false, loadPriority));
	}

	public enum UnloadTiming {
		FewSecondsLater,
		SceneLoad,
		AppQuit
	}
	public enum LOAD_PRIORITY {
		NORMAL,
		LOW,
		HIGH
	}
	public IEnumerator loadResourceTask(Action<string,UnityEngine.Object> dst, string path) {
		return loadResourceTask(dst, path, UnloadTiming.SceneLoad);
	}
	public IEnumerator loadResourceTask(Action<string,UnityEngine.Object> dst, string path, UnloadTiming unloadTiming) {
		return loadResourceTask(dst, path, unloadTiming, false);
	}
	/// <summary>
	/// Waits for a slot, registers the path, then tries the memory cache, the common bundle, a
	/// bundle load and finally Resources.Load; dst is invoked once on every path.
	/// </summary>
	public  IEnumerator loadResourceTask(Action<string,UnityEngine.Object> dst, string path, UnloadTiming unloadTiming, bool do_progress, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL ) {
		if (loadPriority == LOAD_PRIORITY.HIGH) {
			while (curWWWS.FindIndex ((url) => url == path) >= 0) {
				yield return null;
			}
		} else {
			while (fgCurWWWS.Count >= fgCurWWWSMax || curWWWS.FindIndex ((url) => url == path) >= 0) {
				// During a map load a waiting LOW request gives up rather than keep waiting for a
				// slot.
				if (isLoadingMapResource && loadPriority == LOAD_PRIORITY.LOW) {
					dst.Invoke("Error", null);
					yield break;
				}
				yield return null;
			}
		}


		// Both lists must be cleared on every exit below, including the early cache hit.
		curWWWS.Add (path);
		fgCurWWWS.Add (path);

		string assetPath = path + ".unity3d";
		string assetBaseUrl = GetAssetBaseURL (assetPath);
		string assetUrl = assetBaseUrl + assetPath;
		{
			UnityEngine.Object obj = null;
			// A cache hit moves the bundle to the back of the eviction order (see MemoryCacheFind)
			// and returns its main asset.
			yield return findInMemoryCacheAsync (path, (r)=> { obj = r; });
			if (obj != null) {
				dst.Invoke (null,obj);
				curWWWS.Remove (path);
				fgCurWWWS.Remove (path);
				yield break;
			}
			if (! commonAssetBundle) {
				yield return LoadCommonBundle ();
			}

			string error_text = null;
			AssetBundle bundle = null;

			yield return loadAssetBundleFromPath((arg1,arg2)=> { error_text = arg1; bundle = arg2;}, path, do_progress);
			if (error_text == null && bundle != null) {
				UnityEngine.Object asset = null; 
				yield return bundle .GetMainAssetAsync(path, (res) => {
					asset = res;
				});
				// The bundle stays loaded in the memory cache so later requests for the same path
				// skip the download.
				MemoryCacheAdd (path, unloadTiming, bundle);
				dst.Invoke (null,asset);
			}
			else {
				// ローカルリソース読み込みの場合、bundle は正常に開放されている模様
				UnityEngine.Object asset = Resources.Load(path);
				if (asset != null) {
					dst.Invoke (null,asset);
				}
				else {
					dst.Invoke (error_text,null);
				}
			}
		}
		curWWWS.Remove (path);
		fgCurWWWS.Remove (path);
	}

	/// <summary>
	/// Same gate and registration as loadResourceTask, but dst also receives a scene name.
	/// </summary>
	public static Coroutine loadMapResourceStart(Action<string,UnityEngine.Object,string> dst, string path) {
		return inst.StartCoroutine(inst.loadMapResourceTask(dst, path, UnloadTiming.SceneLoad, false, LOAD_PRIORITY.NORMAL));
	}

	/// <summary>
	/// The last streamed-scene bundle and its path, held outside the memory cache so eviction does
	/// not reach it until the next map load hands it over.
	/// </summary>
	private AssetBundle cacheSceneMap;
	private string cacheSceneMapPath = string.Empty;
	/// <summary>
	/// For a streamed-scene bundle dst gets a null object and the scene name; otherwise it gets the
	/// main asset and an empty or null name. Failures get no Resources.Load fallback.
	/// </summary>
	public  IEnumerator loadMapResourceTask(Action<string,UnityEngine.Object,string> dst, string path, UnloadTiming unloadTiming, bool do_progress, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL ) {
		string assetPath = path + ".unity3d";
		string assetUrl = GetAssetBaseURL (assetPath) + assetPath;

		if (loadPriority == LOAD_PRIORITY.HIGH) {
			while (curWWWS.FindIndex ((url) => url == path) >= 0) {
				yield return null;
			}
		} else {
			while (fgCurWWWS.Count >= fgCurWWWSMax || curWWWS.FindIndex ((url) => url == path) >= 0) {
				if (isLoadingMapResource && loadPriority == LOAD_PRIORITY.LOW) {
					dst.Invoke("Error", null,null);
					yield break;
				}
				yield return null;
			}
		}

		// 読み込んでいた「シーンマップ」がまだキャッシュに残っていたら捨てる
		if (cacheSceneMap) {
			// The previous scene bundle takes this request's unloadTiming and becomes subject to
			// normal eviction; one frame passes before the new path registers.
			MemoryCacheAdd(cacheSceneMapPath, unloadTiming, cacheSceneMap);
			cacheSceneMap = null;
			cacheSceneMapPath = string.Empty;
			yield return null;
		}

		curWWWS.Add (path);
		fgCurWWWS.Add (path);

		{
			string streamedSceneName = string.Empty;
			UnityEngine.Object foundAsset = null;
			// A cached scene bundle has no main asset to fetch, so it becomes the current
			// cacheSceneMap again.
			AssetBundle bundle = MemoryCacheFind (path);
			if (bundle != null) {
				if (bundle .isStreamedSceneAssetBundle ) {
					streamedSceneName = GetStreamedSceneName(bundle);
					cacheSceneMap = bundle;
					cacheSceneMapPath = path;
				}
				else {
					yield return bundle .GetMainAssetAsync(path, (res) => {
						foundAsset = res;
					});
					MemoryCacheAdd (path, unloadTiming, bundle);
				}
				dst.Invoke (null,foundAsset,streamedSceneName);
				curWWWS.Remove (path);
				fgCurWWWS.Remove (path);
				yield break;
			}

			if (! commonAssetBundle) {
				yield return LoadCommonBundle ();
			}

			string error_text = null;
			bundle = null;
			yield return loadAssetBundleFromPath((arg1,arg2)=> { error_text = arg1; bundle = arg2;}, path, do_progress);
			if (error_text == null && bundle != null) {
				string sceneName = string.Empty;
				UnityEngine.Object obj = null;
				yield return JudgeMapAssetExec((prefab, assetSceneName) => {
					obj = prefab;
					sceneName = assetSceneName;
				}, bundle, path);
				// An empty scene name means a non-scene bundle, which goes to the memory cache.
				if (string.IsNullOrEmpty(sceneName)) {
					MemoryCacheAdd (path, unloadTiming, bundle);
				}
				else {
					cacheSceneMap = bundle;
					cacheSceneMapPath = path;
				}
				dst.Invoke (null,obj,sceneName);
			}
			else {
				dst.Invoke (error_text,null,null);
			}
		}
		curWWWS.Remove (path);
		fgCurWWWS.Remove (path);
	}

	void LoadLocalAsset(Action<UnityEngine.Object> dst, string path, string extension, System.Type findType) {
		dst (null);
	}

	/// <summary>
	/// A scene bundle reports only its scene name and any other bundle only its main-asset result,
	/// so the callback never gets both.
	/// </summary>
	IEnumerator JudgeMapAssetExec(Action<UnityEngine.Object,string> dst, AssetBundle checkAssetBundle, string path) {
		if( checkAssetBundle .isStreamedSceneAssetBundle ) {
			dst(null, GetStreamedSceneName(checkAssetBundle));
			yield break;
		}

		UnityEngine.Object foundAsset = null; 
		yield return checkAssetBundle .GetMainAssetAsync(path, (res) => {
			foundAsset = res;
		});
		dst (foundAsset,null);
	}

	/// <summary>
	/// For example "Assets/Maps/Town.unity" gives "Town"; only the first scene path is used, and a
	/// bundle with no scenes throws on index 0.
	/// </summary>
	private string GetStreamedSceneName(AssetBundle asset) {
		return Path.GetFileNameWithoutExtension (asset.GetAllScenePaths ()[0]);
	}

	//--
	public static Coroutine LoadResourceCacheOrDownload (Action<string,UnityEngine.Object> dst, string path, float timeout, UnloadTiming unloadTiming = UnloadTiming.FewSecondsLater) {
		return inst.StartCoroutine(inst.loadResourceCacheOrDownload(dst, path, timeout, unloadTiming));
	}

	/// <summary>
	/// Loads through Unity's versioned cache or, with MyCacheSystem, the on-disk cache, under a
	/// caller-given timeout in seconds; there is no Resources.Load fallback.
	/// </summary>
	public  IEnumerator loadResourceCacheOrDownload(Action<string,UnityEngine.Object> dst, string path, float timeout, UnloadTiming unloadTiming) {
		string assetPath = path + ".unity3d";
		string assetUrl = GetAssetBaseURL (assetPath) + assetPath;

		while (fgCurWWWS.Count >= fgCurWWWSMax || curWWWS.FindIndex ((url) => url == path) >= 0) {
			yield return null;
		}
		curWWWS.Add (path);
		fgCurWWWS.Add (path);

		{
			UnityEngine.Object obj = null;
			yield return findInMemoryCacheAsync (path, (r)=> { obj = r; });
			if (obj != null) {
				dst.Invoke (null,obj);
				curWWWS.Remove (path);
				fgCurWWWS.Remove (path);
				yield break;
			}

			// キャッシュディレクトリのセットアップが完了するか強制開始するまでは loadCacheOrDownload 利用不可
			if ( !AvabelSetting .Instance .MyCacheSystem ) {
				// Without MyCacheSystem and before Caching is ready, the coroutine unregisters and
				// ends without invoking dst.
				if (!Caching.ready) {
					curWWWS.Remove (path);
					fgCurWWWS.Remove (path);
					yield break;
				}
			}

			// A path in neither table gets version 0 and CRC 0; CRC is also 0 when CRCCheck is
			// off.
			int ver = this.getVersion (assetPath);
			uint crc = AvabelSetting.Instance.CRCCheck ? this.getCRC(assetPath) : 0;
			using (WWW wwwDATA = AvabelSetting.Instance .MyCacheSystem ?
				loadCacheOrDownload (assetPath, ver) : WWW.LoadFromCacheOrDownload (assetUrl, ver, crc)) {

				// TimeOut 確認
				var timeoutDT = DateTime.Now.AddSeconds (timeout);

				// The deadline is wall-clock time; leaving early keeps isDone false, which the
				// branch below reports as "TimeoutWWW".
				while (!wwwDATA.isDone && wwwDATA.error == null) {
					if (timeoutDT < DateTime.Now) { 
						break;
					}
					yield return null;
				}
				if ((wwwDATA != null) && wwwDATA.isDone &&
				    (wwwDATA.error == null)) {

					WWW dataWWW = wwwDATA;
					if (AvabelSetting .Instance .MyCacheSystem ) {
						// CRC でダウンロード成否を判定
						uint myCRC = CRC32.Calc (wwwDATA .bytes);
						// A table CRC of 0 skips the check; on a mismatch the file is fetched
						// again through the retrying coroutine, which returns a new request or
						// null once its retries run out.
						if (crc != 0 && crc != myCRC ) {
							// RecoverAssetDownload and load
							yield return loadCacheOrDownload (
								( lambdaArg ) => { dataWWW = lambdaArg; }	// 再取得したリクエストを受け取る
								, assetPath,
								ver, crc);
							if (dataWWW == null) {
								dst.Invoke ("NotEqualCRC", null);
								curWWWS.Remove (path);
								fgCurWWWS.Remove (path);
								yield break;
							}
						}
						else {
							// Only a download whose CRC matched, or wasn't checked, is written to
							// storage under the table version.
							CommonApi.WriteCacheInStorage (wwwDATA, assetPath, getVersion (assetPath));
						}
					}

					AssetBundle bundle = null;
					// With encryption on, the raw bytes are decrypted and loaded from memory
					// instead of being read as a bundle directly.
					if (AvabelSetting.Instance.isEncryption) {
						bundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(dataWWW.bytes));
					}
					else {
						bundle = dataWWW.assetBundle;
					}

					var asset = (UnityEngine.Object)null;

					yield return bundle.GetMainAssetAsync(path, (res) => {
						asset = res;
					});
					MemoryCacheAdd(path, unloadTiming, bundle);
					// The error passed is null, since this branch required it.
					dst.Invoke(wwwDATA.error, asset);
					// The replacement request from the CRC retry is disposed here; the original is
					// disposed by the using block.
					if (dataWWW != wwwDATA) {
						dataWWW.Dispose ();
					}
				}
				else {
					// A timeout leaves error null, so it is reported as "TimeoutWWW".
					var description = (wwwDATA != null) ? (wwwDATA.error ?? "TimeoutWWW") : null;
					dst.Invoke(description, null);
				}
			}
		}

		curWWWS.Remove (path);
		fgCurWWWS.Remove (path);
		yield break;
	}

	public IEnumerator downloadResourceTask(Action<string> dst, string path)
	{
		return downloadResourceTask(dst,path,false);
	}

	/// <summary>
	/// True from Unity 4.2 on, when the loaders strip "/Prefabs" or "/Prefab" from bundle paths
	/// before downloading.
	/// </summary>
	public static bool isEnablePrefabTrap
	{
		get
		{
			return isVersion420;
		}
	}

	/// <summary>
	/// -1 until first read, then 0 (before 4.2), 1 (4.2) or 2 (4.3 or later); the version is parsed
	/// on every read, but only the first result is stored.
	/// </summary>
	private static int state_version420 = -1;
	private static bool isVersion420
	{
		get
		{
			// Unity Version 4.2.x であるか？
			float versionNum = GetUnityVersion();
			if (state_version420 < 0) {
				if (versionNum == 4.2f) {
					state_version420 = 1;
				}
				else if (versionNum >= 4.3f) {
					state_version420 = 2;
				}
				else {
					state_version420 = 0;
				}
			}

			// Unity Version 4.2.x 対応をするべきか?
			return 0 < state_version420;
		}
	}

	/// <summary>
	/// The pattern matches a digit, any character, then a digit: "4.2.1f4" gives "4.2", i.e. 4.2,
	/// and "5.6.7f1" gives 5.6.
	/// </summary>
	public static float GetUnityVersion ()
	{
		Regex regex = new Regex ("\\d.\\d"); 
		Match match = regex.Match ( Application.unityVersion );
		return float.Parse (match.Value);
	}
	/// <summary>
	/// サーバ上から読み込むバンドルをキャッシュを考慮してダウンロードする
	/// </summary>
	/// <returns>エラー無し:null かエラー内容</returns>
	/// <param name="path">サーバ上から読み込むバンドルを取得できるパス</param>
	public IEnumerator downloadResourceTask(Action<string> dst, string path, bool do_progress )
	{
		// Waits for the single background slot, returns early when isCachedFromPath finds the
		// bundle in memory or on the device, and otherwise loads the bundle and unloads it at
		// once, so only what loadAssetBundleFromPath stored on the device remains.
		string assetPath = path + ".unity3d";
		string assetUrl = GetAssetBaseURL (assetPath) + assetPath;

		while (bgCurWWWS.Count >= bgCurWWWSMax || curWWWS.FindIndex ((url) => url == path) >= 0) {
			yield return null;
		}

		// This return comes before registration, so nothing needs removing from the lists.
		if (isCachedFromPath (path)) {
			dst (null);
			yield break;
		}
		curWWWS.Add (path);
		bgCurWWWS.Add (path);

		if (!commonAssetBundle){
			yield return LoadCommonBundle ();
		}

		string error_text = null;

		AssetBundle bundle = null;
		yield return loadAssetBundleFromPath((arg1,arg2)=> { error_text = arg1; bundle = arg2;}, path, do_progress);
		if (string.IsNullOrEmpty(error_text) && bundle != null) {
			// Unload(true) frees the bundle and everything loaded from it.
			bundle.Unload (true);
			dst (null);
		} else {
			var asset = Resources.Load(path);
			if (asset != null) {
				// An asset found in Resources counts as success; assets that are neither
				// GameObject nor Component are unloaded again at once.
				if (!(asset is GameObject) && !(asset is Component)) {
					Resources.UnloadAsset(asset);
				}
				dst (null);
			} else {
				// ローカルリソース読み込みの場合、bundle は正常に開放されている模様
				dst (error_text);
			}
		}
		curWWWS.Remove (path);
		bgCurWWWS.Remove (path);
	}

	/// <summary>	
	/// Assets->ResourceExternal-> 
	/// これ以下のフォルダ(リソース)では prefab フォルダ以下のリソースは "Prefabs"とか"Prefab"
	/// とフォルダ名を入力することを禁止する  (参照: ISSUES-46593)
	/// </summary>
	/// <param name="path"></param>
	private static string RemovePathPrefab(string path)
	{
		// Removes every "/Prefabs", and only when none was present tries "/Prefab": both
		// "ui/Prefabs/icon" and "ui/Prefab/icon" become "ui/icon".
		int startLength = path.Length;
		path = path.Replace("/Prefabs", String.Empty);

		if( path.Length < startLength )
		{
			return path;
		}

		path = path.Replace("/Prefab", String.Empty);

		if( path.Length < startLength )
		{
			return path;
		}

		return path;
	}

	/// <summary>
	/// メモリ上に存在しなければデバイスに保存されてパスからロードし、存在しなければサーバ上からバンドルを読み込んでデバイスに保存し、
	/// それでも見つからない場合は error を非 null 値にして返す
	/// ASyncでも呼び出せるように、取得した結果は引数に Action を渡し、取得した変数を引数にして呼ぶことで実現。
	/// </summary>
	/// <returns>ネットワークを介してDLした場合 か デバイスからロードした場合 or 失敗した場合</returns>
	/// <param name="dst">取得結果を受け取る絡数</param>
	/// <param name="path">デバイスのドメインに付けるパス/param>
	private IEnumerator loadAssetBundleFromPath(Action<string,AssetBundle> dst, string path, bool do_progress)
	{
		// The memory lookup uses the path as given, before any prefab stripping, while the
		// download uses the stripped path. dst gets (null, bundle) on success or an error with a
		// null bundle after the retries.
		AssetBundle assetBundle = MemoryCacheFind(path);    //Avabelの処理。
		if (assetBundle) {
			dst(null, assetBundle);
			yield break;
		}

		// Unity Version 4.2.x対応
		if(AssetBundleManager.isEnablePrefabTrap)
		{
			path = AssetBundleManager.RemovePathPrefab(path);
		}

		string assetPath = path + ".unity3d";
		string assetBaseUrl = GetAssetBaseURL (assetPath);

		if ( !AvabelSetting .Instance .MyCacheSystem ) {
			/** 
		     * ここでは長時間待たない。デバイスにキャッシュがあるなら CollectAndDownload → isVersionCached で高速に終了する。
		     * ないならそのままネットから落としてくる。
		     **/
			float readyWaitTimeMax = 60; // sec
			// Waits at most 60 seconds of game time, then proceeds; loadWWWFromURLAndPath falls
			// back to an uncached request if the cache is still not ready.
			float readyWaitStartTime = Time.time;
			while (!Caching.ready) {
				if (readyWaitStartTime + readyWaitTimeMax < Time.time) {
					break;
				}
				yield return null;
			}
		}

		string error_text = null;
		AssetBundle retAssetBundle = null;
		bool needRetry = false;
		// Up to retryMax (4) attempts, each failure followed by a 3-second wait: four failures
		// raise retryCnt to 4 with a wait after each, about 12 seconds beyond the downloads.
		int retryWaitSec = 3;
		int retryMax = 4;
		int retryCnt = 0;
		do {
			needRetry = false;
			error_text = null;
			using (WWW sceneLoadWWW = loadWWWFromURLAndPath(assetBaseUrl, assetPath)) {
				if (do_progress) {
					// Listed while it runs so getSumProgress includes this download.
					progress_wwwS.Add(sceneLoadWWW);
				}

				duringLoad = true;
				bool isTimeout = false;
				// 30-second limit per attempt; the callback reports whether it expired.
				yield return WWWUtil.IsDoneOrTimeoutWWW(sceneLoadWWW, 30, (dstIsTimeout) => {
					isTimeout = dstIsTimeout;
				}, true);
				duringLoad = false;

				if (do_progress) {
					progress_wwwS.Remove(sceneLoadWWW);
				}

				if (!isTimeout &&
					sceneLoadWWW.error == null) {

					if (AvabelSetting.Instance.isEncryption) {
						retAssetBundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(sceneLoadWWW.bytes));
					} else {
						retAssetBundle = sceneLoadWWW.assetBundle;
					}

					// A download that does not open as a bundle, for example after decryption, is
					// retried.
					if (retAssetBundle == null) {
						Debug.LogError("[AssetBundle] 復号失敗: " + sceneLoadWWW.url + " bytesDownloaded: " + sceneLoadWWW.bytesDownloaded);
						error_text = "NotAssetBundleError";
						retAssetBundle = null;
						needRetry = true;
						retryCnt++;
					} else if (AvabelSetting.Instance.MyCacheSystem) {
						// CRC でダウンロード成否を判定
						uint crc = AvabelSetting.Instance.CRCCheck ? this.getCRC(assetPath) : 0;
						uint myCrc = CRC32.Calc(sceneLoadWWW.bytes);
						if (crc != 0 && crc != myCrc) {
							Debug.LogError("[AssetBundle] loadAssetBundleFromPath NotEqualCRC  " + retryCnt + " " + assetPath + " " + crc + " " + myCrc);
							error_text = "NotEqualCRC";
							// Unload(false) releases the bundle before the retry; nothing has been
							// loaded from it yet.
							retAssetBundle.Unload(false);
							retAssetBundle = null;
							needRetry = true;
							retryCnt++;
						} else {
							CommonApi.WriteCacheInStorage(sceneLoadWWW, assetPath, this.getVersion(assetPath));
						}
					}
				}
				else {
					var description = sceneLoadWWW.error ?? (isTimeout ? "TimeoutWWW" : "WWWError");
					// A timeout on the first attempt is not logged; later timeouts and every other
					// error are.
					if (!isTimeout || retryCnt != 0) {
						Debug.LogError("ファイルダウンロード失敗:" + description + "[" + sceneLoadWWW.url + "]");
					}
					error_text = description;
					// description is non-null here, so the trim cannot throw.
					error_text = "" + error_text.Trim ();
					retAssetBundle = null;
					needRetry = true;
					retryCnt++;
					// The break leaves the do-while directly, skipping the retry wait; retryCnt
					// has already counted this attempt.
					if (description.StartsWith("404")) {
						//ファイルが見つからない場合はリトライしない
						break;
					}
				}
			}
			if (needRetry) {
				yield return new WaitForSeconds (retryWaitSec);
			}
		} while (needRetry && retryCnt < retryMax);

		dst (error_text, retAssetBundle);
	}

	/// <summary>
	/// Eviction order for non-AppQuit bundles: least recently used at index 0, most recent at the
	/// end; one path can appear more than once.
	/// </summary>
	private List<KeyValuePair<string, AssetBundle>> bundleTableFewSeconds = new List<KeyValuePair<string, AssetBundle>>();
	/// <summary>
	/// Entries past this count are unloaded one per frame from the front.
	/// </summary>
	private const int assetCacheCount = 30;
	/// <summary>
	/// AppQuit bundles; only removeResource unloads them.
	/// </summary>
	private Dictionary<string, AssetBundle> bundleTableAppQuit = new Dictionary<string, AssetBundle>();
	private List<WWW> progress_wwwS = new List<WWW>();
	/// <summary>
	/// Trims at most one cached bundle, then asks Unity to unload assets nothing references.
	/// </summary>
	public void Reset() {
		ResetFewSecondsBundle();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Each call removes at most one entry, since every branch breaks: with 33 entries it takes
	/// three calls (three frames through LateUpdate) to get back to 30. An entry whose path is
	/// still in curWWWS is dropped from the list without being unloaded.
	/// </summary>
	void ResetFewSecondsBundle() {
		// キャッシュ破棄
		while (bundleTableFewSeconds.Count > assetCacheCount && bundleTableFewSeconds.Count > 0) {
			var first = bundleTableFewSeconds[0];
			if (string.IsNullOrEmpty(first.Key)) {
				if (first.Value) {
					first.Value.Unload(false);
				}
				bundleTableFewSeconds.RemoveAt(0);
				break;
			}
			if (curWWWS.Contains (first.Key)) {
				//かなり昔から残っているAssetBundle。WWWでまだ読み込み中の可能性があるため、Dispose もUnloadしない
				//ここでDisposeすると、Resources.Load が失敗する
				bundleTableFewSeconds.RemoveAt(0);
				break;
			}
			if (first.Value) {
				first.Value.Unload(false);
			}
			bundleTableFewSeconds.RemoveAt(0);
			break;
		}
	}

	private void SetNoBackupAttribute()
	{
	}

	void OnApplicationPause() {
		SetNoBackupAttribute();
		return;
	}

	/// <summary>
	/// Trims one entry and unloads the common bundle together with all objects loaded from it.
	/// </summary>
	void OnApplicationQuit() {
		ResetFewSecondsBundle();

		SetNoBackupAttribute();

		if (commonAssetBundle) {
			commonAssetBundle.Unload (true);
			commonAssetBundle = null;
		}
	}

	/// <summary>
	/// Unity's object test treats a destroyed instance as missing, so it is looked up again;
	/// returns null when no instance is in the scene.
	/// </summary>
	public static AssetBundleManager inst {
		get { 
			if( ! m_inst ){
				m_inst = (AssetBundleManager) FindObjectOfType(typeof(AssetBundleManager)); // コレがホントなら GC のコストが増える。
			}
			return m_inst;
		}
	}
	
	/// <summary>
	/// Returns what the callback stored before StartCoroutine returned, which stays null unless the
	/// load finished without yielding; callers should rely on obj.
	/// </summary>
	public static UnityEngine.Object LoadResourceCR (string assetPath, UnloadTiming unloadTiming, Action<UnityEngine.Object> obj) {
		UnityEngine.Object _asset= null;
		inst.StartCoroutine (inst.loadResourceCR (assetPath, unloadTiming, (_a1)=> { _asset = _a1; obj.Invoke (_a1); }));
		return _asset;
	}

	/// <summary>
	/// Checks neither slot count: it waits only while the path is in flight, then registers in
	/// curWWWS and the background list.
	/// </summary>
	private IEnumerator loadResourceCR(string path, UnloadTiming unloadTiming, Action<UnityEngine.Object> _asset) {
		// 制限時間内にロード/DLが完了しなければキャンセルする。アセットバンドル読み込み上手くいかないときは 0 で落ちる。

		while (curWWWS.Contains (path) | bgCurWWWS.Contains (path)) {
			yield return null;
		}

		string assetPath = path + ".unity3d";
		string assetBaseUrl = GetAssetBaseURL (assetPath);
		string assetUrl = assetBaseUrl + assetPath;

		curWWWS.Add (path);
		bgCurWWWS.Add (path);

		{
			UnityEngine.Object obj = null;
			yield return findInMemoryCacheAsync (path, (r) => { obj = r; });
			if (obj != null) {
				_asset.Invoke (obj);
				curWWWS.Remove (path);
				bgCurWWWS.Remove (path);
				yield break;
			}

			if (!commonAssetBundle) {
				yield return LoadCommonBundle ();
			}

			UnityEngine.Object retAsset = null;
			{
				AssetBundle bundle = null;
				// Without MyCacheSystem, a cache that isn't ready skips the download and goes
				// straight to Resources.Load.
				if (AvabelSetting.Instance.MyCacheSystem || Caching.ready) {
					using (var wwwDATA = loadWWWFromURLAndPath(assetBaseUrl, assetPath)) {
						// 一時中断監視実行
						var old_progress = 0f;
						// The 30-second deadline is fixed at the start but checked only in frames
						// where progress did not rise, so a download that keeps advancing can run
						// past it.
						var limitTime = DateTime.Now.AddSeconds(30);

						if (wwwDATA != null) {
							while (!wwwDATA.isDone) {
								if (old_progress < wwwDATA.progress) {
									old_progress = wwwDATA.progress;
								}
								else if (limitTime < DateTime.Now) {
									break;
								}
								yield return null;
							}

							var error_text = wwwDATA.error;
							// A download cut off by the deadline is not done, so no bundle is
							// made.
							if (wwwDATA.isDone && string.IsNullOrEmpty(error_text)) {
								if (AvabelSetting.Instance.isEncryption) {
									bundle = AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(wwwDATA.bytes));
								}
								else {
									bundle = wwwDATA.assetBundle;
								}

								if (bundle != null && AvabelSetting.Instance.MyCacheSystem) {
									CommonApi.WriteCacheInStorage(wwwDATA, assetPath, getVersion(assetPath));
								}
							}
						}
					}
				}
				// Resources.Load also covers a timeout or failed decode, and may still return
				// null.
				if (bundle != null) {
					UnityEngine.Object asset = null;
					yield return bundle.GetMainAssetAsync(path, (res) => {
						asset = res;
					});
					MemoryCacheAdd(path, unloadTiming, bundle);
					retAsset = asset;
				}
				else {
					retAsset = Resources.Load(path);
				}
			}
			_asset.Invoke(retAsset);
		}

		curWWWS.Remove (path);
		bgCurWWWS.Remove (path);
		yield break;
	}

public Dictionary<string,Texture> CommonTextureData = new Dictionary<string,Texture>();
/// <summary>
/// Destroys every texture in the dictionary, then empties it.
/// </summary>
protected void ClearCommonTexture()
{
foreach (var item in CommonTextureData)
{
Destroy(item.Value);
}
CommonTextureData.Clear();
}



	/// <summary>
	/// Both tables are checked with the ".unity3d" form of the path.
	/// </summary>
	public bool ContainsKeyVersionTable(string assetPath) {
		return versionTable.ContainsKey(assetPath) || internalVersionTable.ContainsKey(assetPath);
	}

	/// <summary>
	/// The internal table takes precedence; 0 when the path is in neither. Internal 7 with server 5
	/// gives 7.
	/// </summary>
	public int getVersion (string assetPath) {
		var version = 0;
		if ( internalVersionTable.ContainsKey (assetPath)) {
			version = internalVersionTable [assetPath].ver;
		} else if (versionTable.ContainsKey (assetPath)) {
			version = versionTable[assetPath].ver;
		}
		return version;
	}
	/// <summary>
	/// Same precedence as getVersion; 0 means the CRC check is skipped.
	/// </summary>
	public uint getCRC (string assetPath) {
		uint crc = 0;
		if (internalVersionTable.ContainsKey (assetPath)) {
			crc = internalVersionTable [assetPath].crc;
		} else if (versionTable.ContainsKey (assetPath)) {
			crc = versionTable [assetPath].crc;
		}
		return crc;
	}

	/// <summary>
	/// Checks memory first; then, with MyCacheSystem, a recorded version equal to the table's plus
	/// the stored file, or Unity's versioned cache when ready. Paths in neither table report false.
	/// </summary>
	public bool isCachedFromPath (string path) {
		bool isExsit = false;
		isExsit = MemoryCacheIsCachedFromPath(path);
		if (!isExsit) {
			string assetPath = path + ".unity3d";
			string url = GetAssetBaseURL (assetPath) + assetPath;
			if (AvabelSetting.Instance.MyCacheSystem) {
				if (this .ContainsKeyVersionTable (assetPath) &&	// removePath されているかも?
				    PlayerPrefs.GetInt (assetPath) == getVersion (assetPath) &&
				    File.Exists (Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH 
				             + CommonApi .ConversionFileName(assetPath) )) {
					isExsit = true;
				}
			} else if (Caching.ready) {
				if (this .ContainsKeyVersionTable (assetPath)) {
					if (Caching.IsVersionCached (url, getVersion (assetPath))) {
						isExsit = true;
					}
				} else {
				}
			} else {
			}
		}
		return isExsit;
	}

	private UnityEngine.Object findInMemoryCache(string path) {
		UnityEngine.Object retrievedAsset = null;
		AssetBundle bundle = MemoryCacheFind (path);
		if (bundle != null) {
			retrievedAsset = bundle .GetMainAsset ();
		}
		return retrievedAsset;
	}

	/// <summary>
	/// Yields the main-asset request only on a hit; dest always gets a value, null on a miss.
	/// </summary>
	private IEnumerator findInMemoryCacheAsync(string path, Action<UnityEngine.Object> dest) {
		UnityEngine.Object foundAsset = null;
		AssetBundle bundle = MemoryCacheFind (path);
		if (bundle != null) {
			yield return bundle .GetMainAssetAsync(path, (res) => {
				foundAsset = res;
			});
		}
		dest.Invoke (foundAsset);
	}

	/// <summary>
	/// A hit in the timed list moves to the end, so eviction from the front reaches it last; the
	/// AppQuit dictionary is checked only when the list has no match.
	/// </summary>
	private AssetBundle MemoryCacheFind(string path) {
		AssetBundle bundle = null;
		var index = bundleTableFewSeconds.FindIndex((pair) => pair.Key == path);
		if (index >= 0) {
			var pair = bundleTableFewSeconds[index];
			bundle = pair.Value;
			bundleTableFewSeconds.RemoveAt(index);
			bundleTableFewSeconds.Add(pair);
		}

		if (bundle == null && bundleTableAppQuit.TryGetValue(path, out bundle)) {
		}

		return bundle;
	}

	/// <summary>
	/// Unlike MemoryCacheFind, this leaves the eviction order unchanged.
	/// </summary>
	private bool MemoryCacheIsCachedFromPath(string path) {
		bool retIsCache = false;

		if (bundleTableFewSeconds.Exists((pair) => pair.Key == path)) {
			retIsCache = true;
		}

		if (!retIsCache && bundleTableAppQuit.ContainsKey(path)) {
			retIsCache = true;
		}

		return retIsCache;
	}

	/// <summary>
	/// AppQuit replaces any bundle stored for the path; other timings append, so the list can hold
	/// a path twice.
	/// </summary>
	private void MemoryCacheAdd(string path, UnloadTiming unloadTiming, AssetBundle bundle) {
		if (unloadTiming == UnloadTiming.AppQuit) {
			bundleTableAppQuit[path] = bundle;
		}
		else {
			this.bundleTableFewSeconds .Add (new KeyValuePair<string, AssetBundle> (path, bundle));
		}
	}

	/// <summary>
	/// Adds each tracked download's progress (0–1) without dividing by the count: two half-done
	/// downloads give 1.0.
	/// </summary>
	public float getSumProgress() {
		float sum = 0;
		foreach (var download in progress_wwwS) {
			sum += download.progress;
		}
		return sum;
	}

	/// <summary>
	/// With MyCacheSystem, uses the on-disk cache (CRC not passed); when Caching is ready, Unity's
	/// versioned cache with version and CRC; otherwise a plain uncached request.
	/// </summary>
	private UnityEngine.WWW loadWWWFromURLAndPath(string url, string assetPath) {
		int version = getVersion(assetPath);
		uint crc = AvabelSetting.Instance.CRCCheck ? this.getCRC(assetPath) : 0;
		string assetUrl = url + assetPath;
		if (AvabelSetting.Instance.MyCacheSystem) {
			return loadCacheOrDownload (assetPath, version);
		}
		else if (Caching.ready) {
			return WWW.LoadFromCacheOrDownload (assetUrl, version, crc);
		}
		else {
			return new WWW (assetUrl);
		}
	}

	/// <summary>
	/// Reads the stored file when it exists and no version was recorded (PlayerPrefs default 0) or
	/// the recorded one equals the requested; otherwise downloads. Recorded 5 with requested 6
	/// downloads; recorded 0 with a stored file uses that file whatever the version.
	/// </summary>
	private WWW loadCacheOrDownload(string assetPath, int version) {
		int before_version = PlayerPrefs .GetInt (assetPath);
		string fixedFileName = CommonApi .ConversionFileName(assetPath);
		string cacheFilePath = Application.persistentDataPath + CommonApi .ASSET_SAVE_PATH + fixedFileName;
		if (((before_version == 0) || ((before_version != 0) && (before_version == version)))
		    && File.Exists (cacheFilePath)) {
			return CommonApi .ReadCacheInStorage (fixedFileName);
		}
		else  {
			return 	CommonApi .LoadWWWResource (assetPath);
		}
	}

	/// <summary>
	/// Each error or CRC mismatch disposes the request and recurses with one fewer retry, keeping
	/// the inner result; at 0 the callback gets null. With the default 3, a file that always fails
	/// is tried three times before act receives null.
	/// </summary>
	private IEnumerator loadCacheOrDownload(Action<WWW> act, 
		string assetPath, int ver, uint crc = 0, int retryCnt = 3) {
		if (retryCnt <= 0) {
			act.Invoke (null);
			yield break;
		}
		WWW www = loadCacheOrDownload (assetPath, ver);
		while (!www .isDone) {
			yield return null;
		}

		if (!string.IsNullOrEmpty (www .error)) {
			www.Dispose ();
			yield return loadCacheOrDownload (	// ラムダ式 の第1引数に、以下のラムダ式を渡して、ダウンロードが終わる頃にアセットを受け取るために st の作用を pass に渡す
				(lambdaArg) => www = lambdaArg, 
				assetPath, ver, crc, --retryCnt);
		}

		// The CRC check also applies to a request returned by the error retry above.
		if (crc != 0 && www != null) {
			uint wwwCRC = CRC32.Calc (www .bytes);
			if (wwwCRC != crc) {
				www.Dispose ();
				yield return loadCacheOrDownload (	// ラムダ式の第1引数に以下のラムダ式入れて、ダウンロードが終わる頃に st を代入する為に pass を作用させる
					(lambdaArg) => www = lambdaArg, 
					assetPath, ver, crc, --retryCnt);
			}
		}
		act.Invoke (www);
	}

	/// <summary>
	/// 現在AssetBundleから読み込まれているアセットをすべて消去する
	/// </summary>
	public static void CleanCache () {
		// Clears Unity's cache and deletes the custom save folder, ignoring deletion errors;
		// bundles in the memory cache are untouched.
		Caching.ClearCache ();	// WWW.LoadFromCacheOrDownload の内部で行ってるキャッシュ
		try {
			string save_folder_path = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH;

			if( Directory .Exists( save_folder_path ) ) {
				Directory .Delete( save_folder_path, true );
			}
		} catch {
		}
	}

	/// <summary>
	/// Counts foreground and background loads in flight.
	/// </summary>
	public int countOfLoading() {
		return curWWWS.Count;
	}

	/// <summary>
	/// Runs eviction once per frame.
	/// </summary>
	void LateUpdate() {
		ResetFewSecondsBundle();
	}

	/// <summary>
	/// Unloads and removes the first matching timed entry and any AppQuit entry, passing
	/// unloadAllLoadedObjects to Unload.
	/// </summary>
	public void removeResource(string path, bool unloadAllLoadedObjects = false) {
		int index = bundleTableFewSeconds.FindIndex((pair) => pair.Key == path);
		if (index >= 0) {
			bundleTableFewSeconds[index].Value.Unload(unloadAllLoadedObjects);
			bundleTableFewSeconds.RemoveAt(index);
		}

		if (bundleTableAppQuit.ContainsKey(path)) {
			bundleTableAppQuit[path].Unload(unloadAllLoadedObjects);
			bundleTableAppQuit.Remove(path);
		}
	}

	public string getBaseUrl() {
		return baseUrl;
	}

	/// <summary>
	/// 指定されたパスがキャッシュされているかを返す<br />
	/// 以前は isCachedFromPath(path) 存在しなければサーバ上から同じパスのファイルを確認する仕様だったが、サーバ版にもあるファイルでは利用不可の為、その仕様を無効にしました。
	/// サーバ上にのみ存在する場合、ダウンロード済みか確認しない様にご注意ください。
	/// </summary>
	/// <param name="path">キャッシュを確認するパス</param>
	/// <returns>キャッシュされていた場合 true</returns>
	public static bool IsFileCached(string path) {
		// Builds the URL from baseUrl rather than GetAssetBaseURL, and checks only device caches,
		// not memory.
		if(AssetBundleManager.isEnablePrefabTrap)
		{
			path = AssetBundleManager.RemovePathPrefab(path);
		}

		string assetPath = path + ".unity3d";
		string url = inst.baseUrl + assetPath;
		int version = inst.getVersion(assetPath);
		if (AvabelSetting .Instance .MyCacheSystem) {
			return version == PlayerPrefs .GetInt (assetPath) &&
			File.Exists (Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH 
		             + CommonApi .ConversionFileName(assetPath));
		}
		else {
			return Caching.IsVersionCached(url, version);
		}
	}

	/// <summary>
	/// 指定したパスがメモリ上にロードされているかを返す<br />
	/// path の意味は <br />
	/// Assets->ResourceExternal-> 以下 <br />
	/// のパスを指定してAssetBundle のファイルを指定するもの
	/// </summary>
	/// <returns>メモリ上にロードされていたら true</returns>
	/// <param name="path">メモリ上にロードされているかを確認するパス</param>
	public bool IsFileLoaded(string path) {
		// Checks only bundles held in memory.
		return MemoryCacheIsCachedFromPath(path);
	}
}
