/*
 * Creates, times and destroys visual effect objects, and caches the prefabs they are cloned from.
 * Effect IDs are resolved through GlobalResources.instance.effectData into asset paths, and the
 * path chosen depends on a graphics quality setting. Loaded prefabs are kept as inactive templates
 * under a hidden "effect_pool" object in one of three tables: a size-capped least-recently-used
 * table for field effects, a resident table, and a static table for system effects that is filled
 * by coroutines with retries. MakeEffect, StartEffect and the other callers clone a template and
 * register the clone in effList. Update then shows each clone after its start delay and destroys
 * it after its stay time. Most entry points are static and go through the singleton inst, so Awake
 * must have run before any of them is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Specialized;

public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Effect IDs looked up in the effect data table. Several getters below fall back to a
    /// hard-coded resource path when the data table has no entry for the ID.
    /// </summary>
    static private readonly string m_LevelupID = "LEVEL_UP";
    static private readonly string m_LevelupJobID = "LEVEL_UP_JOB";
    static private readonly string m_AchieveID = "ACHIEVE";

    static private readonly string m_ShadowID = "SHADOW";
    static private readonly string m_ShadowWaterRippleID = "SHADOW_WATER_RIPPLE";  //ミニマルエフェクト
    static private readonly string m_ShadowWaterSplashID = "SHADOW_WATER_SPLASH";  //ミニマルエフェクト
    static private readonly string m_ShadowGroundSplashID = "SHADOW_GROUND_SPLASH";

    static private readonly string m_PortalEntranceID = "PORTAL_S";
    static private readonly string m_PortalFieldID = "PORTAL_F";

    static private readonly string m_ChargeLv1ID = "CHARGE_LV_1";
    static private readonly string m_ChargeLv2ID = "CHARGE_LV_2";
    static private readonly string m_ChargeLv3ID = "CHARGE_LV_3";

    static private readonly string m_SkillBurstID = "SKILL_BURST";
    static private readonly string m_RivivalID = "REVIVAL";
    static private readonly string m_RareDropID = "RARE";
    static private readonly string m_DigialCurrencyID = "RARE02";
    static private readonly string m_LoginBonusStampID = "STAMP";

    //UIエフェクト
    static private readonly string m_SuccessID = "SUCCESS";
    static private readonly string m_ExcellentSuccessID = "EX_SUCCESS";
    static private readonly string m_FailedID = "FAILED";
    static private readonly string m_ClassChangeID = "CLASSCHANGE";
    static private readonly string m_Job1ID = "JOB01";
    static private readonly string m_Job2ID = "JOB02";
    static private readonly string m_Job3ID = "JOB03";
    static private readonly string m_CompleteID = "COMPLETE";
    static private readonly string m_EvolvedID = "EVOLVED";
    static private readonly string m_RareGetID = "RAREGET";
    static private readonly string m_GachaRare1ID = "GACHARARE1";
    static private readonly string m_GachaRare2ID = "GACHARARE2";

    /// <summary>
    /// IDs in this list get a language footer appended to their asset load path in
    /// PrepareSystemEffectObject. The table key stays the plain path, so lookups by path still find
    /// the entry.
    /// </summary>
    static readonly List<string> globalEffectIDList = new List<string>
                       {  m_ClassChangeID,
                          m_CompleteID,
                          m_FailedID,
                          m_RareGetID,
                          m_RareDropID,
                          m_SuccessID,
                          m_ExcellentSuccessID,
                          m_LevelupID,
                       };

    /// <summary>
    /// These paths are used only when the matching ID is missing from the effect data.
    /// </summary>
    static readonly string levelupPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_levelup" + GameConstants.RESOURCE_PATH_SLASH + "pe_levelup_normal";
    static readonly string levelupJobPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_levelup" + GameConstants.RESOURCE_PATH_SLASH + "pe_levelup_job";
    static readonly string achieveEffPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_achievement" + GameConstants.RESOURCE_PATH_SLASH + "pe_achievement_book";

    static readonly string shadowDirPath = "efc_shadow";
    static readonly string shadowResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow";
    static readonly string waterRippleResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow_water_ripple";
    static readonly string waterSplashResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow_water_splash";
    static readonly string groundSplashResPath = GameConstants.RESOURCE_PATH_EFFECT + shadowDirPath + GameConstants.RESOURCE_PATH_SLASH + "pe_shadow_land_smoke";


    static private string portalDirName = "efc_portal";
    static private string[] portalName = { "pe_portal_entrance", "pe_portal_field" };
    /// <summary>
    /// Indexed by the integer value of PortalLooksType, so the order must match portalName and the
    /// enum.
    /// </summary>
    static private string[] portalResPath = { GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + portalName[(int)PortalLooksType.Entrance],
                                             GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + portalName[(int)PortalLooksType.Field] };

    static private string chargeName = "efc_charge";
    /// <summary>
    /// Indexed directly by chargeIndex in SetChargeObject, so it covers charge indices 0, 1 and 2.
    /// </summary>
    static private string[] chargeResPath = { GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "pe_charge_lv1",
                                             GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "pe_charge_lv2",
                                             GameConstants.RESOURCE_PATH_EFFECT + chargeName + GameConstants.RESOURCE_PATH_SLASH + "pe_charge_lv3" };

    static readonly string burstLightEffPath = GameConstants.RESOURCE_PATH_EFFECT + "efc_skillburst" + GameConstants.RESOURCE_PATH_SLASH + "pe_skillburst";

    //プレイヤーが使用するエフェクトキャッシュ使用リスト
    public static EffectManager inst = null;
    /// <summary>
    /// Parent of every hidden template instance. Templates stay inactive here and are only ever
    /// cloned.
    /// </summary>
    GameObject effect_cache = null;

    /// <summary>
    /// Local Z offset of the level-up effect from its pivot, used in GetLevelupObject.
    /// </summary>
    private const float LEVEL_UP_DISTANCE = 1.5f;

    /// <summary>
    /// Capacity of effectPrehabTable. When a new path arrives at this count, the entry at index 0,
    /// the least recently used one, is destroyed and removed.
    /// </summary>
    private int effectPrehabCacheMax = 100;

    /// <summary>
    /// Maps a path to its template, or to null while a load is in progress. Insertion order doubles
    /// as recency: a hit moves the entry to the end, and eviction takes index 0.
    /// </summary>
    private OrderedDictionary effectPrehabTable = new OrderedDictionary();
    /// <summary>
    /// Templates meant to survive field cache clears. They are filled by
    /// LoadResidentEffectPrehabStart and destroyed only by Reset and ClearEffectPrefabChache.
    /// </summary>
    private CompactDictionary<string, UnityEngine.Object> residentEffectPrehabTable = new CompactDictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Live effect clones that Update shows and times out.
    /// </summary>
    List<EffectController> effList = null;
    // Use this for initialization
    void Awake()
    {
        // The static API reaches instance state only through inst, so this assignment must happen
        // before any static call.
        inst = this;

        effList = new List<EffectController>();

        effect_cache = new GameObject("effect_pool");
        effect_cache.transform.parent = transform;

        // DirectAccessIndex is static, so every new manager throws away the indices cached by an
        // earlier one.
        ResetDirectAccessIndex();
    }

    /// <summary>
    /// High uses effect_path, while Low and Middle share low_effect_path. Any other quality value
    /// returns null, and callers treat null or empty as "no effect" and return early.
    /// </summary>
    public static string GetEffectPath(EffectElement effEle, Config.GraphicConfig.QualityType quality)
    {
        switch (quality)
        {
            case Config.GraphicConfig.QualityType.High:
                return effEle.effect_path;

            case Config.GraphicConfig.QualityType.Low:
            case Config.GraphicConfig.QualityType.Middle:
                return effEle.low_effect_path;
        }
        return null;
    }
    /// <summary>
    /// System effects ignore the quality setting and always use effect_path.
    /// </summary>
    public static string GetSystemEffectPath(EffectElement effectEle)
    {
        return effectEle.effect_path;
    }

    /// <summary>
    /// The timestamp set here is the origin for both the start delay and the stay time that Update
    /// checks. A null argument is still added to the list and is dropped on the next Update.
    /// </summary>
    public void AddEffect(EffectController effObj)
    {
        if (effObj != null)
            effObj.stayStartTime = Time.time;

        effList.Add(effObj);
    }

    //エフェクトを生成する
    public GameObject MakeEffect(string hitEffName, Vector3 pos, Quaternion rotation)
    {
        // Defaults: visible for 10 seconds, no delay, normal speed, High quality.
        EffectElement effEle = GlobalResources.instance.effectData.find(hitEffName);
        return this.MakeEffect(effEle, pos, rotation, 10.0f, 0.0f, 1.0f, null, Config.GraphicConfig.QualityType.High);
    }

    //エフェクトを生成する(指定した秒数で消える)
    public GameObject MakeEffect(string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, Config.GraphicConfig.QualityType quality)
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(hitEffName);
        return this.MakeEffect(effEle, pos, rotation, stayTime, startTime, speed, target, quality);
    }

    //エフェクトを生成する(指定した秒数で消える)
    public GameObject MakeEffect(EffectElement hitEff, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, Config.GraphicConfig.QualityType quality)
    {
        // Returns null when the prefab is not cached yet. In that case the call has also started
        // its load, so a later identical call can succeed.
        EffectController effect_controller = GetEffectObject(hitEff, ref pos, ref rotation, stayTime, startTime, speed, target, quality);
        if (effect_controller != null)
        {
            this.AddEffect(effect_controller);
            return effect_controller.gameObject;
        }
        return null;
    }

    public GameObject MakeEffect(string hitEffName, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, FieldPlayerController targetController)
    {
        // Quality here comes from the graphics config for the given player controller, not from a
        // caller-supplied value.
        EffectElement effEle = GlobalResources.instance.effectData.find(hitEffName);
        return this.MakeEffect(effEle, pos, rotation, stayTime, startTime, speed, target, targetController);
    }

    public GameObject MakeEffect(EffectElement hitEff, Vector3 pos, Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, FieldPlayerController targetController)
    {
        // The target controller is attached before registration, so the effect is tied to that
        // controller from its first Update.
        EffectController effect_controller = GetEffectObject(hitEff, ref pos, ref rotation, stayTime, startTime, speed, target, SceneManager.inst.graphicConfig.GetEffectQualityType(targetController));
        if (effect_controller != null)
        {
            effect_controller.SetTargetController(targetController);
            this.AddEffect(effect_controller);
            return effect_controller.gameObject;
        }
        return null;
    }

    /// <summary>
    /// エフェクトAPIのラッパーとして使われているため戻り値がnullになることがある
    /// </summary>
    public EffectController MakeConditionEffect(
          string hitEffName
        , Vector3 pos
        , Quaternion rotation
        , float stayTime
        , float startTime
        , float speed
        , GameObject target
        , FieldPlayerController targetController
    )
    {
        // With no controller the quality falls back to Low. A null return means either an unknown
        // ID or a prefab that is still loading.
        EffectElement hitEff = GlobalResources.instance.effectData.find(hitEffName);
        Config.GraphicConfig.QualityType quality = Config.GraphicConfig.QualityType.Low;
        if (targetController != null)
        {
            quality = SceneManager.inst.graphicConfig.GetEffectQualityType(targetController);
        }

        EffectController effect_controller = GetEffectObject(hitEff, ref pos, ref rotation, stayTime, startTime, speed, target, quality);
        if (effect_controller != null)
        {
            effect_controller.SetTargetController(targetController, true);
            AddEffect(effect_controller);
        }
        return effect_controller;
    }

    // Update is called once per frame
    void Update()
    {
        // The loop walks backwards so that removing entry i does not shift entries that have not
        // been visited yet. Unity's overloaded bool check also catches clones that were destroyed
        // elsewhere.
        for (int i = effList.Count - 1; i >= 0; --i)
        {
            EffectController eef = effList[i];
            if (eef == null || !eef)
            {
                effList.RemoveAt(i);
                continue;
            }
            else if (eef != null)
            {
                // Example: AddEffect at t=10 with startTime 0.5 and stayTime 2. Show is called on
                // every frame from t=10.5 on, and an autoDestroy effect is destroyed on the first
                // frame after t=12.5.
                if (Time.time >= eef.stayStartTime + eef.startTime)
                {
                    eef.Show();
                }
                if (eef.autoDestroy)
                {
                    //指定した時間立ったら消す
                    if (Time.time > eef.stayStartTime + eef.startTime + eef.stayTime)
                    {
                        // The clone leaves the list before it is destroyed, so it is never visited
                        // again.
                        effList.Remove(eef);

                        // A child named "Sound" is unparented first, so Destroy of the effect does
                        // not take it along.
                        Transform sound_tr = eef.transform.Find("Sound");
                        if (sound_tr != null)
                        {
                            sound_tr.parent = null;
                        }

                        GameObject.Destroy(eef.gameObject);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the effect at once, regardless of its timers, and detaches the "Sound" child in the
    /// same way as Update.
    /// </summary>
    public void RemoveEffect(EffectController effect_controller)
    {
        effList.Remove(effect_controller);

        Transform sound_tr = effect_controller.transform.Find("Sound");
        if (sound_tr != null)
        {
            sound_tr.parent = null;
        }

        GameObject.Destroy(effect_controller.gameObject);
    }

    /// <summary>
    /// Destroys every live clone and every resident template. The LRU table and the static system
    /// table are left untouched.
    /// </summary>
    public void Reset()
    {
        for (int num = effList.Count - 1; num >= 0; --num)
        {
            EffectController eef = effList[num];
            effList.RemoveAt(num);
            if (eef != null)
            {
                GameObject.Destroy(eef.gameObject);
            }
        }

        // Resident entries still reserved as null are skipped, and Clear then drops their keys as
        // well.
        foreach (KeyValuePair<string, UnityEngine.Object> pair in residentEffectPrehabTable.GetEnumerable())
        {
            if (pair.Value != null)
            {
                GameObject.Destroy(pair.Value);
            }
        }
        residentEffectPrehabTable.Clear();
    }

    /// プレハブを取得する(キャッシュしてあればそれを使用する)
    private void GetEffectPrehab(System.Action<UnityEngine.Object> dst, string path)
    {
        // The result is delivered through dst, either at once on a cache hit or later from the
        // asset loader callback.
        UnityEngine.Object prefab;

        residentEffectPrehabTable.TryGetValue(path, out prefab);
        if (prefab != null)
        {
            CommonUtilBase.SetAnimationActive(prefab, true);
            dst(prefab);
            return;
        }
        if (residentEffectPrehabTable.TryGetValue(path, out prefab))
        {
            CommonUtilBase.SetAnimationActive(prefab, true);
            dst(prefab);
            return;
        }

        // LRU hit: the entry is removed and re-added so that it moves to the end, away from
        // eviction at index 0.
        if (effectPrehabTable.Contains(path))
        {
            prefab = (UnityEngine.Object)effectPrehabTable[path];

            //後ろに移動
            effectPrehabTable.Remove(path);
            CommonUtilBase.SetAnimationActive(prefab, false);
            effectPrehabTable.Add(path, prefab);

            CommonUtilBase.SetAnimationActive(prefab, true);
            dst(prefab);
            return;
        }

        // Cache miss: the loaded asset itself is stored as the table value here, whereas
        // LoadEffectPrehabStart stores an instantiated, inactive copy.
        AssetBundleManager.LoadResourceStart((arg1, arg2) =>
        {
            prefab = arg2;

            // Eviction applies only when the path is new. A path already present, for example
            // reserved as null by LoadEffectPrehabTry, is replaced in place and does not push out
            // the oldest entry.
            if (effectPrehabTable.Contains(path) == false)
            {
                // Example: with 100 entries, a 101st path first destroys and removes entry 0, then
                // appends itself, so the count stays at 100.
                if (effectPrehabTable.Count >= effectPrehabCacheMax)
                {
                    UnityEngine.Object destroy_res = (UnityEngine.Object)effectPrehabTable[0];
                    if (destroy_res != null)
                        GameObject.Destroy(destroy_res);
                    effectPrehabTable.RemoveAt(0);
                }
            }
            else
            {
                // The entry is removed before Add because OrderedDictionary.Add throws on a
                // duplicate key. This also places the refreshed entry at the end.
                effectPrehabTable.Remove(path);
            }
            effectPrehabTable.Add(path, prefab);
            dst(prefab);

        }, path, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL);
    }

    /// <summary>
    /// エフェクトの実体orすでに読み込み中なら予約したnullが戻る
    /// </summary>
    private UnityEngine.Object LoadEffectPrehabTry(string path)
    {
        // Never blocks. It returns a cached template, or returns null and makes sure a load is
        // pending, so callers must allow for null on the first request for a path.
        UnityEngine.Object effObj;

        if (residentEffectPrehabTable.TryGetValue(path, out effObj))
        {
            CommonUtilBase.SetAnimationActive(effObj, true);
            return effObj;
        }

        // The static system table is searched as well, so a system effect requested through the
        // field path is reused instead of loaded a second time.
        if (sysEffectPrehabTable.TryGetValue(path, out effObj))
        {
            CommonUtilBase.SetAnimationActive(effObj, true);
            return effObj;
        }

        // While a load is pending, this branch finds the null reservation and returns null without
        // starting a second load.
        if (effectPrehabTable.Contains(path))
        {
            UnityEngine.Object prefab = (UnityEngine.Object)effectPrehabTable[path];
            effectPrehabTable.Remove(path);
            CommonUtilBase.SetAnimationActive(prefab, false);
            effectPrehabTable.Add(path, prefab);

            CommonUtilBase.SetAnimationActive(prefab, true);
            return prefab;
        }
        else
        {
            // Eviction can remove a null reservation made by another path. When that load
            // finishes, the callback no longer finds the key and discards the asset.
            if (effectPrehabTable.Count >= effectPrehabCacheMax)
            {
                UnityEngine.Object destroy_res = (UnityEngine.Object)effectPrehabTable[0];
                if (destroy_res != null)
                    GameObject.Destroy(destroy_res);
                effectPrehabTable.RemoveAt(0);
            }
            //予約のみ入れておく
            effectPrehabTable.Add(path, null);

            // The null reservation must exist before this call, because the callback checks for
            // the key to decide whether to keep the result.
            LoadEffectPrehabStart(path, false);
            return null;
        }
    }

    /// ロード開始(キャッシュに存在すれば中止)
    private Coroutine LoadEffectPrehabStart(string path, bool isResidentScene)
    {
        // The isResidentScene flag selects which table is checked and filled when the asset
        // arrives.
        Coroutine coroutine = AssetBundleManager.LoadResourceStart(
        (arg1, arg2) => {

            // A null asset leaves the null reservation in place, so later requests keep returning
            // null for this path.
            if (arg2 != null)
            {
                //起動時など可能性は低いけどシーン遷移時にplacementが消えていると存在しないので
                bool isExist = false;
                if (isResidentScene){
                    if (residentEffectPrehabTable.ContainsKey(path)) isExist = true;
                }else{
                    if (effectPrehabTable.Contains(path)) isExist = true;
                }

                // A key removed meanwhile by a cache clear, an eviction or a move to the resident
                // table means the result is no longer wanted and is not instantiated.
                if (isExist)
                {
                    // The template is an inactive copy that survives scene loads and sits under
                    // effect_cache. Clones inherit the EffectController added below.
                    GameObject obj = Instantiate(arg2) as GameObject;
                    obj.SetActive(false);
                    DontDestroyOnLoad(obj);
                    obj.transform.parent = effect_cache.transform;
                    CommonUtilBase.SetAnimationActive(obj, false);

                    //登録のイベント等を行うためEffectControllerを付与しておく
                    EffectController effect = obj.AddComponent<EffectController>();
                    // Disabled on the template so it does nothing while cached. GetEffectObject
                    // enables it on each clone.
                    effect.enabled = false;

                    if (isResidentScene)
                    {
                        // Indexer assignment overwrites the null reservation without changing the
                        // entry's position in the table.
                        residentEffectPrehabTable[path] = obj;
                    }
                    else
                    {
                        effectPrehabTable[path] = obj;
                    }

                    //Trailrendererの為の処理
                    var trails = obj.GetComponentsInChildren<TrailRenderer>(true);
                    // Each TrailRenderer gets a FixedTrailIssue, so every clone resets its trail
                    // when it is enabled.
                    foreach (var trail in trails)
                    {
                        FixedTrailIssue fti = trail.gameObject.AddComponent<FixedTrailIssue>();
                        fti.targetTrailRenderer = trail;
                    }
                }

                // The loaded asset is destroyed, assets included, once it has been copied. Only
                // the copy is kept.
                DestroyImmediate(arg2, true);
            }
        }
        , path, AssetBundleManager.UnloadTiming.FewSecondsLater , AssetBundleManager.LOAD_PRIORITY.NORMAL);

        return coroutine;
    }

    /// <summary>
    /// Moves a path from the field cache to the resident cache: any field copy is destroyed first,
    /// then a resident load starts. Returns null when the path is already resident or already
    /// reserved.
    /// </summary>
    public Coroutine LoadResidentEffectPrehabStart(EffectElement effEle)
    {
        string path = GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle);

        //フィールドでキャッシュされてる可能性があるので取る
        if (effectPrehabTable.Contains(path))
        {
            // Removing the key also makes a pending field load discard its result.
            UnityEngine.Object destroy_res = (UnityEngine.Object)effectPrehabTable[path];
            if (destroy_res != null)
                GameObject.Destroy(destroy_res);
            effectPrehabTable.Remove(path);
        }

        if (!residentEffectPrehabTable.ContainsKey(path))
        {
            residentEffectPrehabTable.Add(path, null);

            return LoadEffectPrehabStart(path, true);
        }
        return null;
    }

    /// ロード開始(キャッシュに存在すれば中止)
    public Coroutine LoadEffectPrehabStart(EffectElement effEle, Config.GraphicConfig.QualityType quality)
    {
        // Preload variant that only reserves a slot and starts the load. Returns null when the
        // quality has no path or the path is already cached or pending.
        string effPath = GetEffectPath(effEle, quality);
        if (string.IsNullOrEmpty(effPath))
        {
            return null;
        }
        string path = GameConstants.RESOURCE_PATH_EFFECT + effPath;

        // The same eviction rule applies as in LoadEffectPrehabTry. The oldest entry goes when the
        // table holds effectPrehabCacheMax paths.
        if ( !effectPrehabTable.Contains ( path ))
        {
            if ( effectPrehabTable.Count >= effectPrehabCacheMax ) {
                UnityEngine.Object destroy_res = ( UnityEngine.Object ) effectPrehabTable [0];
                if ( destroy_res )
                {
                    GameObject.Destroy ( destroy_res );
                }
                effectPrehabTable.RemoveAt ( 0 );
            }

            effectPrehabTable.Add ( path, null );

            return LoadEffectPrehabStart ( path, false );
        }
        return null;
    }
    //=== ここまではキャッシュの考慮あり

    public static EffectController GetEffectObject(string effId, float stayTime, float startTime, Config.GraphicConfig.QualityType quality)
    {
        // A null or empty ID and an unknown ID both yield null.
        EffectController eff = null;
        if (null != effId && string.Empty != effId)
        {
            EffectElement effEle = GlobalResources.instance.effectData.find(effId);
            if (null != effEle)
            {
                eff = GetEffectObject(effEle, stayTime, startTime, quality);
            }
        }
        return eff;
    }

    public static EffectController GetEffectObject(EffectElement effEle, float stayTime, float startTime, Config.GraphicConfig.QualityType quality)
    {
        // Unlike the positioned overload, this one returns null when the clone has no
        // EffectController, and it does not register the clone in effList, so the caller must pass
        // it to AddEffect.
        EffectController eff = null;
        if (effEle != null)
        {
            string effPath = GetEffectPath(effEle, quality);
            if( string.IsNullOrEmpty(effPath) )
            {
                return null;
            }
            string path = GameConstants.RESOURCE_PATH_EFFECT + effPath;

            // A null result means the prefab is still loading. The call has already queued that
            // load.
            UnityEngine.Object prefab = inst.LoadEffectPrehabTry(path);
            if (prefab != null)
            {
                // The clone is enabled as a component but kept inactive until Update calls Show.
                GameObject gObj = (GameObject)GameObject.Instantiate(prefab);
                eff = gObj.GetComponent<EffectController>();
                if (!eff)
                {
                    return null;
                }
                else
                {
                    eff.enabled = true;
                    //時間
                    eff.stayTime = stayTime;
                    eff.startTime = startTime;
                    gObj.SetActive(false);
                }
            }
        }
        return eff;
    }

    /// <summary>
    /// Builds one inactive clone with its timers, placement and playback speed applied. Registering
    /// it is left to the caller, and null is returned for a missing element, an empty path or a
    /// prefab that is still loading.
    /// </summary>
    public static EffectController GetEffectObject(EffectElement effEle, ref Vector3 pos, ref Quaternion rotation, float stayTime, float startTime, float speed, GameObject target, Config.GraphicConfig.QualityType quality)
    {
        if (effEle == null)
        {
            return null;
        }
        string effPath = GetEffectPath(effEle, quality);
        if( string.IsNullOrEmpty(effPath) )
        {
            return null;
        }
        string path = GameConstants.RESOURCE_PATH_EFFECT + effPath;

        // Goes through the LRU cache, so a first request for a path returns null while the load
        // starts.
        UnityEngine.Object prefab = inst.LoadEffectPrehabTry(path);
        if (!prefab)
        {
            return null;
        }
        GameObject gObj = (GameObject)GameObject.Instantiate(prefab);
        EffectController eff = gObj.GetComponent<EffectController>();
        if (!eff)
        {
            // A prefab loaded without the template step may lack the controller, so one is added
            // here instead of failing.
            eff = gObj.AddComponent<EffectController>();
        }
        eff.enabled = true;
        //時間
        eff.stayTime = stayTime;
        eff.startTime = startTime;
        //座標と方向を決める
        if (target != null)
        {
            // With a target, pos is stored as an offset from the target rather than as a world
            // position. The rotation is combined with the prefab's own rotation in both branches.
            eff.bind_target = target;
            eff.bind_offset = pos;
            eff.bind_rotation = rotation * eff.transform.rotation;
        }
        else
        {
            eff.transform.position = pos;
            eff.transform.rotation = rotation * eff.transform.rotation;
        }

        //TRPG_XMLのspeedでAnimation Speedが変更可能
        if (speed != 1.0f)
        {
            // Example with speed 2: every AnimationState is set to exactly 2, while each
            // ParticleSystem's playbackSpeed is multiplied, so 0.5 becomes 1.
            Animation[] animations = gObj.GetComponentsInChildren<Animation>(true);
            foreach (Animation animation in animations)
            {
                foreach (AnimationState animationState in animation)
                {
                    animationState.speed = speed;
                }
            }

            ParticleSystem[] particleSystems = gObj.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem st in particleSystems)
            {
                st.playbackSpeed *= speed;
            }
        }

        // Stays hidden until Update reaches stayStartTime + startTime and calls Show.
        gObj.SetActive(false);
        return eff;
    }

    //エフェクトオブジェクトを非同期で生成
    public static void StartEffect(Action<EffectController> dst, string effect_id,  float stay_time = 1.0f, float start_time = 0.0f)
    {
        // dst is called exactly once on every path, with null for an empty or unknown ID.
        if (string.IsNullOrEmpty(effect_id))
        {
            dst(null);
            return;
        }
        EffectElement effEle = GlobalResources.instance.effectData.find(effect_id);
        if (effEle == null)
        {
            dst(null);
            return;
        }

        // The default stay of 1 second applies only through this overload.
        StartEffect(dst, effEle, stay_time, start_time);
    }


    /// <summary>
    /// Asynchronous version: the prefab is fetched through GetEffectPrehab, and quality follows
    /// PlayerController.inst.
    /// </summary>
    public static void StartEffect(Action<EffectController> dst, EffectElement effect_element, float stay_time, float start_time)
    {
        if (effect_element == null)
        {
            dst(null);
            return;
        }

        Config.GraphicConfig.QualityType type = SceneManager.inst.graphicConfig.GetEffectQualityType(PlayerController.inst);
        string effPath = GetEffectPath(effect_element, type);
        if (string.IsNullOrEmpty(effPath))
        {
            dst(null);
            return;
        }
        string path = GameConstants.RESOURCE_PATH_EFFECT + effPath;

        //プレハブを取得して
        inst.GetEffectPrehab((prefab) =>
        {
            // A fresh EffectController is added to each clone, and the clone is registered, so
            // Update times it like the others.
            if (prefab != null)
            {
                GameObject gObj = (GameObject)GameObject.Instantiate(prefab);
                EffectController eff = gObj.AddComponent<EffectController>();

                //時間
                eff.stayTime = stay_time;
                eff.startTime = start_time;

                gObj.SetActive(false);

                //キャッシュする
                inst.AddEffect(eff);

                // The effect is already registered before dst runs, so it expires on schedule even
                // if the callback ignores it.
                dst(eff);
            }
            else {
                dst(null);
            }
        }, path);

    }

    /// <summary>
    /// Destroys every template in both the LRU table and the resident table. Pending loads find
    /// their keys gone and discard their results.
    /// </summary>
    public void ClearEffectPrefabChache()
    {
        IDictionaryEnumerator enumerator = effectPrehabTable.GetEnumerator();
        while (enumerator.MoveNext())
        {
            object o = enumerator.Value;
            if (o != null)
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)o);
            }
        }
        effectPrehabTable.Clear();

        // The static system table is not cleared here; ChangeSystemEffectQualityTask does that.
        foreach (KeyValuePair<string, UnityEngine.Object> pair in residentEffectPrehabTable.GetEnumerable())
        {
            if (pair.Value != null)
            {
                GameObject.Destroy(pair.Value);
            }
        }
        residentEffectPrehabTable.Clear();
    }

    /// <summary>
    /// Weapon types 0 and 0 are passed to the skill lookup.
    /// </summary>
    public void LoadEffectsBySkillItem(SkillItemElement skillItem)
    {
        this.LoadEffectsBySkillItem(skillItem, 0, 0);
    }

    //スキルアイテムに付属する発動、派生のエフェクトファイルをプレハブ状態で読み込んでおく
    public void LoadEffectsBySkillItem(SkillItemElement skillItem, int right_weapon_type, int left_weapon_type)
    {
        //上のアイテムに付随するスキルID一覧を取得
        List<string> skill_ids = skillItem.GetSkillIds();
        //それらに対応するスキルエレメントを取得し、派生スキルがあればそれも追加して返す
        List<SkillElement> skill_elements = SkillElement.GetSkillElementsAddDeriveSkills(skill_ids, right_weapon_type, left_weapon_type);
        //↑上記で取得したスキルに含まれる発動、派生エフェクトの一覧
        List<EffectElement> effects = SkillElement.GetEffectsBySkills(skill_elements);

        // Quality is taken from PlayerController.inst, so the preload matches the quality later
        // requests for that player will use.
        Config.GraphicConfig.QualityType type = SceneManager.inst.graphicConfig.GetEffectQualityType(PlayerController.inst);

        foreach (EffectElement effect in effects)
        {
            string effPath = GetEffectPath(effect, type);
            if( string.IsNullOrEmpty(effPath) )
            {
                continue;
            }
            string path = GameConstants.RESOURCE_PATH_EFFECT + effPath;

            // Only the side effect matters: each miss reserves a slot and starts a load. The
            // return value is ignored.
            LoadEffectPrehabTry(path);
        }
        return;
    }

    //武器カテゴリの初期装備スキルに含まれるエフェクトの事前読み込み
    public void LoadEffectsByWepCateDefSkill(int wepCateNo, int dualType, int left_weapon_type)
    {
        // wepCateNo is passed on as the right weapon type for the derived-skill lookup.
        int skillItemNo = GlobalResources.instance.weaponCategoryData.find(wepCateNo, dualType).defaultSkillItemNo;
        SkillItemElement skilleItem = GlobalResources.instance.skillItemData.find(skillItemNo);

        this.LoadEffectsBySkillItem(skilleItem, wepCateNo, left_weapon_type);
    }

    //=====キャッシュの考慮はここから下なし
    private enum SystemEffect
    {
        /// <summary>
        /// Slots of DirectAccessIndex. Max is the array length, not an effect.
        /// </summary>
        Shadow,
        ShadowWaterRipple,
        ShadowWaterSplash,
        ShadowGroundSplash,
        ChargeLv1,
        ChargeLv2,
        ChargeLv3,
        Max
    };
    /// <summary>
    /// Holds the data-table index for each system effect, with -1 meaning "not looked up yet". The
    /// lookup repeats while the stored value is still -1.
    /// </summary>
    private static int[] DirectAccessIndex = new int[(int)SystemEffect.Max];
    public static void ResetDirectAccessIndex()
    {
        for (int i = 0; i < (int)SystemEffect.Max; i++)
        {
            DirectAccessIndex[i] = -1;
        }
    }


    /// <summary>
    /// Static system effect templates keyed by plain path. A null value marks a load in progress or
    /// a path whose loads failed.
    /// </summary>
    static CompactDictionary<string, UnityEngine.Object> sysEffectPrehabTable = new CompactDictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Loads only the shadow effect. The error string, or null, is delivered through dst.
    /// </summary>
    public static Coroutine LoadSystemEffectStart(Action<string> dst)
    {
        return inst.StartCoroutine(inst.LoadSystemEffectTask(dst));
    }

    private IEnumerator LoadSystemEffectTask(Action<string> dst)
    {
        // When the SHADOW ID is missing from the data, the hard-coded shadow path is loaded
        // instead, without a language footer.
        EffectElement effEle = GlobalResources.instance.effectData.find(m_ShadowID);
        if (effEle != null)
        {
            yield return _PrepareSystemEffectObject(dst, effEle);
        }
        else
        {
            yield return PrepareSystemEffectObject(dst, shadowResPath);
        }
    }

    /// <summary>
    /// バックグラウンドで数を指定して開始する
    /// </summary>
    public static Coroutine BackgroundLoadSystemEffectStart(Action<string> dst, Action<int, int> progress = null)
    {
        // Loads every system effect listed in the data table in parallel and reports progress
        // while waiting.
        return inst.StartCoroutine(inst.BackgroundLoadSystemEffectTask(dst, GlobalResources.instance.effectData.GetSystemEffects(), progress));
    }

    /// <summary>
    /// 起動時。
    /// </summary>
    public static Coroutine BackgroundLoadFirstLoadEffectStart(Action<string> dst, Action<int, int> progress = null)
    {
        return inst.StartCoroutine(inst.BackgroundLoadSystemEffectTask(dst, GlobalResources.instance.effectData.GetFirstLoadElements(), progress));
    }

    /// <summary>
    /// ログイン後。
    /// </summary>
    public static Coroutine BackgroundLoadAfterLoadEffectStart(Action<string> dst, Action<int, int> progress = null)
    {
        return inst.StartCoroutine(inst.BackgroundLoadSystemEffectTask(dst, GlobalResources.instance.effectData.GetAfterLoadElements(), progress));
    }

    /// <summary>
    /// All loads start at once, and this coroutine then polls the completion counter once per
    /// frame.
    /// </summary>
    private IEnumerator BackgroundLoadSystemEffectTask(Action<string> dst, List<EffectElement> system_effect_elements, Action<int, int> progress)
    {
        if (progress == null)
            progress = (max, num) => { };

        int count = system_effect_elements.Count;
        int doneDownloadCount = 0;

        // Combining delegates adds a counter to the caller's callback. Each
        // PrepareSystemEffectObject run calls dst once, success or not, so each finished element
        // adds one.
        dst += result => { doneDownloadCount++; };

        for (int i = 0; i < count; i++)
        {
            StartCoroutine(_PrepareSystemEffectObject(dst, system_effect_elements[i]));
        }

        // Example: with 5 elements, progress is reported as (5, done) on every frame until all 5
        // callbacks have fired.
        while (doneDownloadCount < count)
        {
            progress(count, doneDownloadCount);
            yield return null;
        }
    }

    /// <summary>
    /// Loads one system template into sysEffectPrehabTable, trying up to three times. dst receives
    /// null on success or when skipped, and an error message after three failures.
    /// </summary>
    static IEnumerator PrepareSystemEffectObject(Action<string> dst, string path, string globalEffectID = "")
    {
        if (string.IsNullOrEmpty(path))
        {
            dst(null);
            yield break;
        }
        // A path already present, loaded or pending, is not loaded twice. dst(null) reports this
        // as "nothing to do".
        if (sysEffectPrehabTable.ContainsKey(path))
        {
            dst(null);
            yield break;
        }

        // The reservation comes before the first yield, so concurrent requests for the same path
        // see the key and skip.
        sysEffectPrehabTable.Add(path, null);

        const int retryCntMax = 3;
        int retryCnt = 0;
        bool finish = false;
        string errStr = null;

        // Only the load path gains the language footer. The table key remains the plain path.
        string loadPath = path;
        //キーが互換定義にあった場合言語込んでるんでその分のハッシュ生成のAlisを構成
        if (!string.IsNullOrEmpty(globalEffectID) && (globalEffectIDList.Exists( item => item == globalEffectID)))
        {
            loadPath += "_" + AtlasResourcesLoader.GetAtlasLangFooter(StringTable.languageType);
        }

        // Each pass waits for one load. A failure increments retryCnt, and the loop ends after the
        // third failure or the first success.
        while (retryCnt < retryCntMax)
        {
            yield return AssetBundleManager.LoadResourceStart((arg1, arg2) =>
            {
                // A non-null arg1 or a missing asset counts as a failed attempt. The last error is
                // kept for the final message.
                if (arg1 != null || arg2 == null)
                {
                    retryCnt++;
                    errStr = arg1 + " : " + loadPath;
                }
                else
                {
                    finish = true;
                    GameObject obj = Instantiate(arg2) as GameObject;
                    obj.SetActive(false);
                    DontDestroyOnLoad(obj);
                    // Templates sit under the manager's hidden pool, so the same inactive-template
                    // rules apply as for the field cache.
                    obj.transform.parent = inst.effect_cache.transform;
                    CommonUtilBase.SetAnimationActive(obj, false);
                    // Indexer assignment replaces the null reservation.
                    sysEffectPrehabTable[path] = obj;

                    //Trailrendererの為の処理
                    var trails = obj.GetComponentsInChildren<TrailRenderer>(true);
                    foreach (var trail in trails)
                    {
                        FixedTrailIssue fti = trail.gameObject.AddComponent<FixedTrailIssue>();
                        fti.targetTrailRenderer = trail;
                    }

                    // The raw loaded asset is destroyed once its copy exists.
                    DestroyImmediate(arg2, true);
                }
            }
            , loadPath, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL);

            // finish is set inside the callback, which has run by the time the yield resumes.
            if (finish)
            {
                dst(null);
                break;
            }
        }
        // After three failures the key stays reserved as null, so GetSystemEffectObject returns
        // null for it and later calls skip the load until the table is cleared.
        if (!finish)
        {
            dst("ｼｽﾃﾑｴﾌｪｸﾄ読込失敗:" + errStr);
        }
    }

    static IEnumerator _PrepareSystemEffectObject(Action<string> dst, EffectElement eff)
    {
        // A null element ends the coroutine without a load.
        if (eff == null)
        {
            yield break;
        }
        // The effect ID is passed along so that language-dependent IDs get the footer.
        yield return inst.StartCoroutine(PrepareSystemEffectObject(dst, GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(eff), eff.effect_id));
    }

    /// <summary>
    /// Returns null when the ID is unknown or the template is not loaded yet.
    /// </summary>
    public static GameObject GetSystemEffectObjectByID(string effectId)
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(effectId);
        if (effEle == null)
        {
            return null;
        }

        string path = GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle);
        return GetSystemEffectObject(path);
    }

    /// <summary>
    /// Returns a new active clone of the stored template, or null when the path is absent, still
    /// reserved as null, or its template was destroyed.
    /// </summary>
    public static GameObject GetSystemEffectObject(string path)
    {
        UnityEngine.Object prefab;
        if (sysEffectPrehabTable.TryGetValue(path, out prefab) && prefab)
        {
            GameObject retObj = Instantiate(prefab) as GameObject;
            retObj.SetActive(true);
            CommonUtilBase.SetAnimationActive(retObj, true);
            return retObj;
        }
        return null;
    }

    /// <summary>
    /// The effect is wrapped in a new pivot object, so callers position and rotate the pivot while
    /// the effect keeps its forward offset.
    /// </summary>
    public static GameObject GetLevelupObject()
    {
        GameObject levelupObj;
        EffectElement effEle = GlobalResources.instance.effectData.find(m_LevelupID);
        if (effEle != null)
        {
            levelupObj = GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            levelupObj = GetSystemEffectObject(levelupPath);
        }
        if (!levelupObj)
        {
            return null;
        }
        GameObject retPivot = new GameObject("levelup_pivot");

        levelupObj.transform.parent = retPivot.transform;
        // Example: with the pivot at a character facing forward, the effect sits 1.5 units ahead
        // along the pivot's local Z.
        levelupObj.transform.SetLocalPosZ(LEVEL_UP_DISTANCE);

        return retPivot;
    }

    public static GameObject GetLevelupJobObject()
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(m_LevelupJobID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return GetSystemEffectObject(levelupJobPath);
        }
    }

    public static GameObject GetAchieveEffect()
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(m_AchieveID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return GetSystemEffectObject(achieveEffPath);
        }
    }

    /// <summary>
    /// Entrance selects the PORTAL_S entry. Every other type selects PORTAL_F.
    /// </summary>
    public static GameObject GetPortalObject(PortalLooksType type)
    {
        string effectID = (type == PortalLooksType.Entrance) ? m_PortalEntranceID : m_PortalFieldID;
        EffectElement effEle = GlobalResources.instance.effectData.find(effectID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            // The fallback path is chosen by the enum's integer value, independently of the ID
            // choice above.
            return GetSystemEffectObject(portalResPath[(int)type]);
        }
    }

    /// <summary>
    /// Builds the path from a file name inside the portal folder.
    /// </summary>
    public static GameObject GetPortalObject(string effectFileName)
    {
        return GetSystemEffectObject(SetPortalEffectPass(effectFileName));
    }

    /// <summary>
    /// Takes a path relative to the effect root.
    /// </summary>
    public static GameObject GetPortalObjectToPath(string effect_path)
    {
        return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + effect_path);
    }

    /// <summary>
    /// The data-table index is looked up once and then reused from DirectAccessIndex.
    /// </summary>
    public static GameObject GetWaterRippleObject()
    {
        EffectElement effEle = null;
        if (DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple] == -1)
        {
            DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple] = GlobalResources.instance.effectData.findIndex(m_ShadowWaterRippleID);
        }

        effEle = GlobalResources.instance.effectData.findElement(DirectAccessIndex[(int)SystemEffect.ShadowWaterRipple]);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return GetSystemEffectObject(waterRippleResPath);
        }
    }

    /// <summary>
    /// Same cached-index lookup as GetWaterRippleObject, for the splash effect.
    /// </summary>
    public static GameObject GetWaterSplashObject()
    {
        EffectElement effEle = null;
        if (DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash] == -1)
        {
            DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash] = GlobalResources.instance.effectData.findIndex(m_ShadowWaterSplashID);
        }

        effEle = GlobalResources.instance.effectData.findElement(DirectAccessIndex[(int)SystemEffect.ShadowWaterSplash]);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return GetSystemEffectObject(waterSplashResPath);
        }
    }

    /// <summary>
    /// Same cached-index lookup as GetWaterRippleObject, for the ground splash effect.
    /// </summary>
    public static GameObject GetGroundSplashObject()
    {
        EffectElement effEle = null;
        if (DirectAccessIndex[(int)SystemEffect.ShadowGroundSplash] == -1)
        {
            DirectAccessIndex[(int)SystemEffect.ShadowGroundSplash] = GlobalResources.instance.effectData.findIndex(m_ShadowGroundSplashID);
        }

        effEle = GlobalResources.instance.effectData.findElement(DirectAccessIndex[(int)SystemEffect.ShadowGroundSplash]);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return GetSystemEffectObject(groundSplashResPath);
        }

    }

    //影のオブジェクトをセットする
    public static GameObject SetShadowObject(GameObject parentObj)
    {
        // The shadow is parented only when it exists. A missing template returns null without
        // touching parentObj.
        GameObject shadowObj = null;
        EffectElement effEle = null;

        //影オブジェクトの取得
        if (DirectAccessIndex[(int)SystemEffect.Shadow] == -1)
        {
            DirectAccessIndex[(int)SystemEffect.Shadow] = GlobalResources.instance.effectData.findIndex(m_ShadowID);
        }

        effEle = GlobalResources.instance.effectData.findElement(DirectAccessIndex[(int)SystemEffect.Shadow]);
        if (effEle != null)
        {
            shadowObj = GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            shadowObj = GetSystemEffectObject(shadowResPath);
        }

        if (shadowObj != null)
        {
            shadowObj.transform.parent = parentObj.transform;
        }
        return shadowObj;
    }

    //Charge用エフェクトオブジェクトの取得GetEffectObject
    public static GameObject SetChargeObject(Transform parentObj, int chargeIndex)
    {
        // chargeIndex 0 maps to level 1 and 1 to level 2; every other value uses level 3 for the
        // ID lookup.
        GameObject obj = null;
        EffectElement effEle = null;

        //チャージ用エフェクトオブジェクトの取得
        SystemEffect systemEffectIndex =
        (chargeIndex == 0) ? SystemEffect.ChargeLv1 :
            (chargeIndex == 1) ? SystemEffect.ChargeLv2 : SystemEffect.ChargeLv3;

        // Each level keeps its own cached index, so the three levels are looked up separately.
        if (DirectAccessIndex[(int)systemEffectIndex] == -1)
        {
            string effectID = (chargeIndex == 0) ? m_ChargeLv1ID :
                (chargeIndex == 1) ? m_ChargeLv2ID : m_ChargeLv3ID;
            DirectAccessIndex[(int)systemEffectIndex] = GlobalResources.instance.effectData.findIndex(effectID);
        }

        effEle = GlobalResources.instance.effectData.findElement(DirectAccessIndex[(int)systemEffectIndex]);
        if (effEle != null)
        {
            obj = GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            // The fallback indexes chargeResPath with chargeIndex as given, so only 0 to 2 are
            // valid on this path.
            obj = GetSystemEffectObject(chargeResPath[chargeIndex]);
        }

        if (obj != null)
        {
            obj.transform.parent = parentObj;
        }
        return obj;
    }

    /// <summary>
    /// Prefixes the effect root and the portal folder to fileName.
    /// </summary>
    public static string SetPortalEffectPass(string fileName)
    {
        return GameConstants.RESOURCE_PATH_EFFECT + portalDirName + GameConstants.RESOURCE_PATH_SLASH + fileName;
    }

    /// <summary>
    /// Prefixes the effect root to path.
    /// </summary>
    public static string SetEffectPass(string path)
    {
        return GameConstants.RESOURCE_PATH_EFFECT + path;
    }

    /// <summary>
    /// Uses the LRU field cache, so it returns null and starts a load on the first request for a
    /// path.
    /// </summary>
    public GameObject GetEffectObject(string path)
    {
        string effect_path = GameConstants.RESOURCE_PATH_EFFECT + path;

        UnityEngine.Object prefab = inst.LoadEffectPrehabTry(effect_path);
        if (prefab != null)
        {
            return Instantiate(prefab) as GameObject;
        }
        return null;
    }

    /// <summary>
    /// Unlike the level-up and portal getters, this one has no fallback path: a missing ID returns
    /// null.
    /// </summary>
    public static GameObject GetRevivalEffectObject()
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(m_RivivalID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return null;
        }
    }

    //　バーストの光線
    public static GameObject GetBurstLightObject()
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(m_SkillBurstID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return GetSystemEffectObject(burstLightEffPath);
        }
    }

    /// <summary>
    /// No fallback path: a missing ID returns null.
    /// </summary>
    public static GameObject GetRareDrop()
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(m_RareDropID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return null;
        }
    }

    public static GameObject GetDigialCurrencyCoinDrop()
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(m_DigialCurrencyID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// No fallback path: a missing ID returns null.
    /// </summary>
    public static GameObject GetLoginBonusStampEffectObject()
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(m_LoginBonusStampID);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        return null;
    }

    /// <summary>
    /// Shared lookup for the UI overlay effects below. Missing IDs or unloaded templates give null.
    /// </summary>
    private static GameObject GetUIEffectObject(string id)
    {
        EffectElement effEle = GlobalResources.instance.effectData.find(id);
        if (effEle != null)
        {
            return GetSystemEffectObject(GameConstants.RESOURCE_PATH_EFFECT + GetSystemEffectPath(effEle));
        }
        else
        {
            return null;
        }
    }

    //UI用エフェクト開始

    bool StartUIEffect(GameObject effectObject, float durationTime_s)
    {
        // A null effect makes the call a no-op returning false, so the callers below need no
        // checks of their own.
        if (effectObject == null)
        {
            return false;
        }

        //画面中央に固定アンカーを取得して作って中央に配置する
        effectObject.transform.parent = UIManager.AnchorCenter.transform;
        // Unity destroys the object after durationTime_s seconds. It is not added to effList, so
        // Update does not manage it.
        Destroy(effectObject, durationTime_s);

        return true;
    }


    /// <summary>
    /// Two overlays start together, each removed after 2 seconds.
    /// </summary>
    public void StartGachaRare1Effect()
    {
        StartUIEffect(GetUIEffectObject(m_RareGetID), 2.0f);
        StartUIEffect(GetUIEffectObject(m_GachaRare1ID), 2.0f);

    }

    public void StartGachaRare2Effect()
    {
        StartUIEffect(GetUIEffectObject(m_RareGetID), 2.0f);
        StartUIEffect(GetUIEffectObject(m_GachaRare2ID), 2.0f);
    }

    /// <summary>
    /// Each Start method below shows one overlay for 2 seconds and silently does nothing when the
    /// template is missing.
    /// </summary>
    public void StartJobChangeEffect()
    {
        StartUIEffect(GetUIEffectObject(m_ClassChangeID), 2.0f);
    }

    public void StartSuccessEffect()
    {
        StartUIEffect(GetUIEffectObject(m_SuccessID), 2.0f);
    }

    public void StartExcellentSuccessEffect()
    {
        StartUIEffect(GetUIEffectObject(m_ExcellentSuccessID), 2.0f);
    }

    public void StartFailedEffect()
    {
        StartUIEffect(GetUIEffectObject(m_FailedID), 2.0f);
    }

    public void StartJob1Effect()
    {
        StartUIEffect(GetUIEffectObject(m_Job1ID), 2.0f);
    }
    public void StartJob2Effect()
    {
        StartUIEffect(GetUIEffectObject(m_Job2ID), 2.0f);
    }
    public void StartJob3Effect()
    {
        StartUIEffect(GetUIEffectObject(m_Job3ID), 2.0f);
    }

    public void StartCompleteEffect()
    {
        StartUIEffect(GetUIEffectObject(m_CompleteID), 2.0f);
    }

    public void StartEvolvedEffect()
    {
        StartUIEffect(GetUIEffectObject(m_EvolvedID), 2.0f);
    }
    //UI用エフェクト終了

    /// <summary>
    /// スキルが発動した際のバースト半円状エフェクト
    /// </summary>
    public static GameObject GetBurstLightObject (byte element_type, float tex_size = 100f )
    {
        // Each call makes a new clone, so the color and size changes below affect only this
        // instance.
        GameObject eff = GetBurstLightObject ();
        if ( eff == null )
        {
            return null;
        }

        // Iterates only the direct children, and each of them is expected to carry a
        // ParticleSystem.
        foreach ( Transform p in eff.transform )
        {
            // element_type indexes ElementBurstColors, so it must be in 0 to 7.
            ParticleSystem ps = p.gameObject.GetComponent<ParticleSystem> ();
            ps.startColor = ElementBurstColors[element_type];

            // Example: tex_size 200 gives a rate of 2 and a start size of 0.33 × 2 = 0.66. The
            // default of 100 keeps 0.33.
            float wait_rot_size_rate = tex_size / BurstTextureBaseSize;

            float size_multi = BurstEffectStartSize * wait_rot_size_rate;
            //Main Module の StartSize（親）の値を変更
            ps.startSize = size_multi;
            //0.2秒時間を進めて、時間を反映
            ps.Simulate ( 0.2f, true, true );
            // Simulate advances 0.2 seconds with a restart, then Play continues from that point,
            // so the burst appears already under way.
            ps.Play ();
        }
        return eff;
    }

    /// <summary>
    /// Indexed by element_type in GetBurstLightObject. The order follows the comments on each
    /// entry.
    /// </summary>
    public static Color32[] ElementBurstColors =
    {
        //属性未分類
        new Color32 ( 110, 255, 237,255),
        //炎
        new Color32 ( 255, 0, 0, 255 ),
        //水
        new Color32 ( 0, 0, 255, 255 ),
        //風
        new Color32 ( 0, 255, 0, 255 ),
        //土
        new Color32 ( 255, 110, 0, 255 ),
        //ランダム
        new Color32 ( 255, 255, 255, 255 ),
        //光
        new Color32 ( 170, 0, 255, 255 ),
        //闇
        new Color32 ( 255, 50, 100, 255 )
    };

    /// <summary>
    /// Start size that corresponds to a texture size of BurstTextureBaseSize.
    /// </summary>
    static readonly float BurstEffectStartSize = 0.33f;
    static readonly float BurstTextureBaseSize = 100f;

    /// <summary>
    /// Cleared only when ChangeSystemEffectQualityTask completes without an error.
    /// </summary>
    public static bool needChangeEffectQuality = false;
    /// <summary>
    /// Rebuilds the system effect cache: all templates are destroyed, then the shadow effect and
    /// the full system list are reloaded.
    /// </summary>
    public static IEnumerator ChangeSystemEffectQualityTask()
    {
        string err_text = null;

        // Reserved null values are passed to Destroy as well, and Clear then removes every key,
        // including those of failed loads.
        foreach (KeyValuePair<string, UnityEngine.Object> pair in sysEffectPrehabTable.GetEnumerable())
        {
            Destroy(pair.Value);
        }
        sysEffectPrehabTable.Clear();

        // The shadow effect must load before the background batch starts. err_text takes whatever
        // value each callback passes.
        yield return LoadSystemEffectStart(obj=>err_text = obj);

        if (err_text == null)
        {
            yield return BackgroundLoadSystemEffectStart(obj => err_text = obj);
        }

        // On error a message box is shown whose callback quits the application, and the flag stays
        // set.
        if (err_text != null)
        {
            string message = StringTable.SystemUI4 + "\n\n" + StringTable.SystemUI1;

            message += "\n" + StringTable.SystemUI5;

            yield return inst.StartCoroutine(CommonApiBase.MessageBoxTask(() =>
            {
                Application.Quit();

            }, string.Empty, message, true));

            yield break;
        }

        needChangeEffectQuality = false;
    }

#region Trail issue
    /// <summary>
    /// Attached to each TrailRenderer in cached templates, so every clone runs it when it becomes
    /// active.
    /// </summary>
    public class FixedTrailIssue : MonoBehaviour
    {
        public TrailRenderer targetTrailRenderer;

        void OnEnable()
        {
            // Skipped when the object is not active in the hierarchy or no trail has been
            // assigned.
            if (gameObject.activeInHierarchy && targetTrailRenderer != null)
            {
                // Clear drops all recorded trail points, and the enabled toggle follows it, before
                // the trail draws again.
                targetTrailRenderer.Clear();
                targetTrailRenderer.enabled = false;
                targetTrailRenderer.enabled = true;
            }
        }
    }
#endregion
}
