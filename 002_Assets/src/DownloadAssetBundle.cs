/*
 * Loads game assets at startup in fixed phases and exposes progress and completion flags for other
 * code to poll. Start runs one coroutine through these phases: system motion clips, then motion
 * prefab clips into the shared clip table, then LOD objects and effects once the game system and
 * effect manager exist. At that point progress is set to 100 and the login part is marked done.
 * The coroutine then loads motions deferred on first login and preloads sound assets before it
 * marks everything done. A failed load does not stop the sequence; it only records the failing
 * path for callers to check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Avabel;

/// <summary>
/// Unity calls Awake on this component and then runs Start as a coroutine; progress is read through
/// the public flags and values rather than by waiting on the coroutine.
/// </summary>
public class DownloadAssetBundle : MonoBehaviour {

    LoadingLabel loadingLabel;			//プログレスバーに表示する文言ラベル

	//	アセットバンドル読み込みで失敗したアセットパス 設定されている場合はゲームが進まない（タイトルに戻るなど）
	string pathDownloadFailed = null;
	public string PathDownloadFailed{ get { return pathDownloadFailed; } }

    /// <summary>
    /// Set once all first-load system motion clips have been assigned, before motion prefabs start
    /// loading.
    /// </summary>
    public bool IsDoneLoadSysmotion { get; private set; }
    /// <summary>
    /// True when the stored flag is 0, which includes a device where the key was never written,
    /// since PlayerPrefs.GetInt returns 0 for a missing key.
    /// </summary>
    bool isFirstLoginLoad;
    public bool IsFirstLoginLoad { get { return isFirstLoginLoad; } }

    /// <summary>
    /// Login progress from 0 to 100; the phases map onto 0–30, 30–60 and 60–99 before it is set to
    /// 100.
    /// </summary>
    int currentProgressForLogin;
    public int CurrentProgressForLogin { get { return currentProgressForLogin; } }

    /// <summary>
    /// Becomes true after effects load and before deferred motions and sounds, so code polling it
    /// can proceed while the rest still loads.
    /// </summary>
    bool isDoneForLogin;
    public bool IsDoneForLogin { get { return isDoneForLogin; } }

    /// <summary>
    /// Becomes true only after the last sound preload step, whether or not any load failed.
    /// </summary>
    bool isDoneForAll;
    public bool IsDoneForAll { get { return isDoneForAll; } }

    void Awake(){ 
        // Read in Awake so the value is fixed before Start decides which motions and effects to
        // defer.
        isFirstLoginLoad = PlayerPrefs.GetInt( "IsFirstLogin" ) == 0;
    }

    IEnumerator Start() {
        yield return StartDownloadAssetBundle();
    }

	/// <summary>
	/// Each phase sets prev_progress to the current value and target_progress to the phase's end,
	/// and progressFunc interpolates between them.
	/// </summary>
	IEnumerator StartDownloadAssetBundle() {
		GlobalResources gr = GlobalResources.instance;
		AssetBundleManager assetBundleManager = AssetBundleManager.inst;

        int prev_progress=0;

        int target_progress=0;

        int element_count=0;

        currentProgressForLogin = 0;
        isDoneForLogin = false;
        isDoneForAll = false;
        // Maps num of max items onto the current phase range; for prev 30, target 60, max 10 and
        // num 4 it gives 30 + 4*30/10 = 42, multiplying before the integer divide.
        System.Action<int,int> progressFunc = ( max , num )=> {
            var len = target_progress - prev_progress;
            currentProgressForLogin=prev_progress+num*len/max;
        };

        pathDownloadFailed = null;

        // target_progress is still 0 here, so progress starts at zero.
        currentProgressForLogin = target_progress;

        //sysmotion
        {
            // cacheAnimClip is keyed by the motion's own path and cacheAnimCom by the bundle path,
            // because one bundle's Animation component can hold clips for several motion paths and
            // needs loading only once.
            var cacheAnimClip = new CompactDictionary<string, AnimationClip>();
            var cacheAnimCom = new CompactDictionary<string, Animation>();
            prev_progress = currentProgressForLogin;
            target_progress = 30;
            SysmotionElement[] sysmotion_elements = gr.sysMotionData.elements;
            element_count = sysmotion_elements.Length;

            for ( int i = 0 ; i < element_count ; i++ ) {

                SysmotionElement se = sysmotion_elements[ i ];

                // Elements not flagged for first load are skipped entirely, including the progress
                // update for that index.
                if(! se.is_load_first ) {
                    continue;
                }

                string assetPath = se.file_path;

                // Elements that already have a clip or have an empty path are left as they are.
                if ( ( se.animClip == null ) && ( assetPath.Length > 0 ) ) {
					string err = null;

                    string assetPathIntegrate = CommonUtilBase.GetMotionAssetBundlePath(assetPath);
                    if ( cacheAnimClip.ContainsKey( assetPath ) ) {
                        se.animClip = cacheAnimClip[ assetPath ];
                    }
                    else if ( cacheAnimCom.ContainsKey( assetPathIntegrate ) ) {
                        var animClip = cacheAnimCom[ assetPathIntegrate ].GetClip( CommonUtilBase.GetAnimationClipNameByAssetPath( assetPath ) );
                        se.animClip = animClip;
                        cacheAnimClip.Add(assetPath, animClip);
                    }
                    else{
                        // Each load is awaited before the next element, so both caches are current
                        // when the next element is checked.
                        GameObject loadObj = null;
                        yield return assetBundleManager.loadResourceTask( ( arg1 , arg2 )=>{
                            err = arg1;
                            loadObj = arg2 as GameObject;
                        },assetPathIntegrate , AssetBundleManager.UnloadTiming.FewSecondsLater );
                        // On failure the element gets no clip and nothing is cached, so a later
                        // element with the same bundle path attempts the load again.
                        if ( loadObj == null ) {
                            pathDownloadFailed = assetPath;
                        }
                        else {
                            var com = loadObj.GetComponent<Animation>();
                            var animClip = com.GetClip( CommonUtilBase.GetAnimationClipNameByAssetPath( assetPath ) );
                            se.animClip = animClip;
                            cacheAnimCom.Add(assetPathIntegrate , com);
                            cacheAnimClip.Add(assetPath, animClip);
                        }
                    }
				}

                progressFunc( element_count , i );
            }

            // Releases every bundle loaded in this phase after all clips have been taken from it,
            // yielding a frame between releases.
            foreach (var path_ in cacheAnimCom.Keys)
            {
                AssetBundleManager.inst.removeResource(path_, false);
                yield return null;
            }
            cacheAnimClip = null;
            cacheAnimCom = null;
        }

        IsDoneLoadSysmotion = true;
        currentProgressForLogin = target_progress;

        //motion
        prev_progress = currentProgressForLogin;
        target_progress = 60;
        // Counts finished items, including skipped ones, so the wait below ends once every element
        // is accounted for.
        int doneDownloadCount = 0;

		GameObject loadPrefab = null;

	    MotionElement[] motion_elements = gr.motionData.elements;
        element_count = motion_elements.Length;

        // Keeps the same prefab from loading twice when several elements share an asset path, and
        // lists what to release afterwards.
        HashSet<string> loadedMotionPrefabs = new HashSet<string>();

        List<string> afterLoadList = new List<string>(); 


        // Loads are started without waiting, so several can run at once and finish through
        // callbacks.
        for ( int i = 0 ; i < element_count ; i++ ) {
            string motionPath = motion_elements[ i ].GetAssetPath();
            if (string.IsNullOrEmpty(motionPath) || loadedMotionPrefabs.Contains(motionPath))
            {
                doneDownloadCount++;
                continue;
            }

            // On first login, motions not flagged for first load are deferred until after login;
            // they count as done here so the wait can finish.
            if(isFirstLoginLoad && ( ! motion_elements[ i ].is_load_first ) )
            {
                afterLoadList.Add(motionPath);
                loadedMotionPrefabs.Add(motionPath);
                doneDownloadCount ++;
                continue;
            }

            loadedMotionPrefabs.Add(motionPath);
			string err = null;
            // The callback counts the item even on error, so a failed load does not hold up the
            // wait. It copies the clip of every state in the prefab's Animation into the shared
            // motionAnimClip table, keyed by state name.
            AssetBundleManager.LoadResourceStart( ( arg1 , prefabObj )=>{
                err = arg1;
                doneDownloadCount ++;
                if( err != null ) {
                    pathDownloadFailed = motionPath;
                    return;
                }
                loadPrefab = prefabObj as GameObject;
                if ( loadPrefab == null ) { return; }
                var com = loadPrefab.GetComponent<Animation>();
                if ( com == null ) { return; }
                foreach(AnimationState animateState in com)
                {
                    gr.motionAnimClip.Add(animateState.name, animateState.clip);
                }
                progressFunc(element_count , doneDownloadCount );
            } , motionPath , AssetBundleManager.UnloadTiming.FewSecondsLater );
        }
        // Reaching element_count relies on each started load calling back once, plus the items
        // counted when skipped.
        while ( doneDownloadCount < element_count ) {
			yield return null;
		}

        // Includes deferred paths, which were added to the set but not loaded in this phase.
        foreach (var motionPath in loadedMotionPrefabs)
        {
            AssetBundleManager.inst.removeResource(motionPath, false);
        }

        loadedMotionPrefabs = null;

        currentProgressForLogin = target_progress;

        prev_progress = currentProgressForLogin;
        target_progress = 99;

        // ゲームシステムに依存
        yield return new WaitWhile( ()=>! GameSystem.inst );
        // Runs only after GameSystem.inst exists.
        yield return avatargen.PrepareLODObjectTask();

        //エフェクト
        {
            // Effects load after EffectManager.inst exists. First login uses the first-load effect
            // set and other logins use the system effect set; both report through progressFunc
            // into the 60–99 range.
            yield return new WaitWhile( ()=>! EffectManager.inst );

            var err_text = null as string;
            if( isFirstLoginLoad ) {
                yield return EffectManager.BackgroundLoadFirstLoadEffectStart( obj=>{
                    if( !string.IsNullOrEmpty( obj ) ) {
                        err_text = obj;
                    }
                } , progressFunc);
            } else {
                yield return EffectManager.BackgroundLoadSystemEffectStart( obj=>{
                    if( !string.IsNullOrEmpty( obj ) ) {
                        err_text = obj;
                    }
                } , progressFunc);
            }

            // Only a non-empty error text from the effect loader counts as a failure.
            if( err_text != null ) {
                pathDownloadFailed = err_text;
            }
        }

        //後読み設定のリストのロード
		currentProgressForLogin = 100;
        // From here, polling code can treat login loading as finished; the remaining loads
        // continue in this coroutine.
        isDoneForLogin = true;

        // Deferred motions load one after another, and each bundle is released as soon as its
        // clips have been copied into motionAnimClip.
        foreach(var motionPath in afterLoadList){
            yield return AssetBundleManager.LoadResourceStart( ( err , prefabObj )=>{
                doneDownloadCount ++;
                if( err != null ) {
                    pathDownloadFailed = motionPath;
                    return;
                }
                loadPrefab = prefabObj as GameObject;
                if ( loadPrefab == null ) { return; }
                var com = loadPrefab.GetComponent<Animation>();
                if ( com == null ) { return; }
                foreach(AnimationState animateState in com)
                {
                    gr.motionAnimClip.Add(animateState.name, animateState.clip);
                }
                AssetBundleManager.inst.removeResource(motionPath, false);
                progressFunc(element_count , doneDownloadCount );
            } , motionPath , AssetBundleManager.UnloadTiming.FewSecondsLater );
        }

        afterLoadList.Clear();
        afterLoadList = null;

        //エフェクトと硬直用のサウンドプリロード
        HashSet<string> soundPathHashTable = new HashSet<string>();

        // Downloads each distinct sound path named by attack collision and skill motion data once;
        // soundPathHashTable is shared across all four sound fields.
        foreach(var pair in gr.attackCollisionData.GetEnumerable()){
            var attackColEle = pair.Value;
            string err = null;
            string assetPath = attackColEle.damage_sound_id;
            if( !string.IsNullOrEmpty( assetPath ) && !soundPathHashTable.Contains( assetPath )) {
                // Waits until the asset bundle manager has no loads in progress before starting
                // each download, so sound downloads run one at a time.
                yield return new WaitWhile( ()=> assetBundleManager.countOfLoading() > 0 );
                // The path is marked before downloading, so a path that fails is not retried by
                // later entries.
                soundPathHashTable.Add(assetPath);
                yield return assetBundleManager.downloadResourceTask( arg1=>{
                    err = arg1;
                } , assetPath );
                if( err != null ) {
                    pathDownloadFailed = assetPath;
                }
            }

            assetPath = attackColEle.display_sound_id;
            if( !string.IsNullOrEmpty( assetPath ) && !soundPathHashTable.Contains( assetPath )) {
                yield return new WaitWhile( ()=> assetBundleManager.countOfLoading() > 0 );
                soundPathHashTable.Add(assetPath);
                yield return assetBundleManager.downloadResourceTask( arg1=>{
                    err = arg1;
                } , assetPath );
                if( err != null ) {
                    pathDownloadFailed = assetPath;
                    continue;
                }
            }
        }
        foreach(var pair in gr.skillMotionData.GetEnumerable()){
            var skillMotionEle = pair.Value;
            string err = null;
            string assetPath = skillMotionEle.spellcasting_sound_id;
            if( !string.IsNullOrEmpty( assetPath ) && !soundPathHashTable.Contains( assetPath )) {
                yield return new WaitWhile( ()=> assetBundleManager.countOfLoading() > 0 );
                soundPathHashTable.Add(assetPath);
                yield return assetBundleManager.downloadResourceTask( arg1=>{
                    err = arg1;
                } , assetPath );
                if( err != null ) {
                    pathDownloadFailed = assetPath;
                }
            }

            assetPath = skillMotionEle.invoke_sound_id;
            if( !string.IsNullOrEmpty( assetPath ) && !soundPathHashTable.Contains( assetPath )) {
                yield return new WaitWhile( ()=> assetBundleManager.countOfLoading() > 0 );
                soundPathHashTable.Add(assetPath);
                yield return assetBundleManager.downloadResourceTask( arg1=>{
                    err = arg1;
                } , assetPath );
                if( err != null ) {
                    pathDownloadFailed = assetPath;
                    continue;
                }
            }
        }

		{
			// A fixed list of extra sounds; each one is downloaded only if it is not already
			// cached.
			var soundnames = new string[]{"Sound/024_EFFECT_CHANT01"};
			for( int i = 0 ; i < soundnames.Length ; i++ ) {
				string err = null;
                string assetPath = soundnames[ i ];
                if( ! assetBundleManager.isCachedFromPath( assetPath )){
                    yield return assetBundleManager.downloadResourceTask( arg1=>{
                        err = arg1;
                    } , assetPath );
				    if( err != null ) {
					    pathDownloadFailed = assetPath;
				    }
                }
			}
		}

        // Set even when pathDownloadFailed holds a path, so callers need to check both.
        isDoneForAll = true;
    }
}
