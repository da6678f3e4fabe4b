/*
 * Plays character voice clips loaded from asset bundles, through a cache and a bounded pool of
 * AudioSources. Tuning values are read lazily from GlobalResources constData, fall back to
 * built-in defaults, and are kept after the first read. Download coroutines fill a cache keyed by
 * voice id. Play refreshes an entry's expiry, rejects a line that is already playing, and hands
 * the clip to an idle or new pooled AudioSource under a persistent root object. AutoUnloadVoice
 * drops expired entries that are not resident. Most members are virtual so a subclass can replace
 * the data sources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using SystemExtension.Collections.Generic.Dictionary;

//ボイス再生専用の管理クラス
//詳細 GDD_Ver2->Voiceメニューを参照
public class VoiceSoundManager
{
    public const int EXCEPTION_PLAYER_NUMBER = -1;
    //最大再生数
    int? _maxPlayCount = null;
    protected virtual int maxPlayCount
    {
        get
        {
            // On the first read, the "MaxVoicePlayCount" entry is looked up and its first value
            // parsed, defaulting to 32. Later reads return the stored value, so later changes to
            // constData are ignored. int.Parse throws if the value is not numeric.
            if (_maxPlayCount != null) return _maxPlayCount.Value;

            var cd = GlobalResources.instance.constData.Find("MaxVoicePlayCount");

            _maxPlayCount = cd != null ? int.Parse(cd.value[0]) : 32;
            return _maxPlayCount.Value;
        }
    }

    //最大キャッシュ数
    int? _maxCacheCount = null;
    protected virtual int maxCacheCount
    {
        get
        {
            if (_maxCacheCount != null) return _maxCacheCount.Value;

            var cd = GlobalResources.instance.constData.Find("MaxVoiceResourceCount");

            // Caps how many entries DownloadVoice lets the cache hold before it stops adding.
            _maxCacheCount = cd != null ? int.Parse(cd.value[0]) : 52;
            return _maxCacheCount.Value;
        }
    }

    //キャッシュの有効限界時間
    float? _voiceCacheLifeTime = null;
    protected virtual float voiceCacheLifeTime
    {
        get
        {
            if (_voiceCacheLifeTime != null) return _voiceCacheLifeTime.Value;

            var cd = GlobalResources.instance.constData.Find("DeleteTime");

            // Seconds added to the current time to set a cache entry's expiry, for example 30 with
            // no entry present.
            _voiceCacheLifeTime = cd != null ? float.Parse(cd.value[0], CultureInfo.InvariantCulture) : 30f;
            return _voiceCacheLifeTime.Value;
        }
    }

    //整理チェック間隔
    float? _deleteInterval = null;
    protected virtual float deleteInterval
    {
        get
        {
            if (_deleteInterval != null) return _deleteInterval.Value;

            var cd = GlobalResources.instance.constData.Find("DeleteIntervalTime");

            _deleteInterval = cd != null ? float.Parse(cd.value[0], CultureInfo.InvariantCulture) : 15f;
            return _deleteInterval.Value;
        }
    }


    //同時期鳴動できないボイスIDの範囲ビット数（EX:10の場合はvoiceId>>10は同じ値ならOKでそれ以外はだめ）
    byte? _delayBitShift = null;
    protected virtual byte delayBitShift
    {
        get
        {
            if (_delayBitShift != null) return _delayBitShift.Value;

            var cd = GlobalResources.instance.constData.Find("DelayBitShift");

            _delayBitShift = cd != null ? byte.Parse(cd.value[0]) : (byte)10;
            return _delayBitShift.Value;
        }
    }

    //同時期鳴動できないボイスIDのマスクビット
    int? _maskBit = null;
    protected virtual int maskBit
    {
        get
        {
            if (_maskBit != null) return _maskBit.Value;

            // Builds a mask of the lowest delayBitShift bits by shifting in one 1 per step. A
            // shift of 10 gives 1023, a shift of 3 gives 7, and a shift of 0 gives 0.
            int d = 0;
            for (int i = 0; i < delayBitShift; ++i)
            {
                d <<= 1;
                d |= 1;
            }

            _maskBit = d;
            return _maskBit.Value;
        }
    }

    //ダウンロードタイムアウト時間
    float? _downloadTimeOut = 3f;
    protected virtual float downloadTimeOut
    {
        get
        {
            if (_downloadTimeOut != null) return _downloadTimeOut.Value;

            var cd = GlobalResources.instance.constData.Find("DownloadTimeOut");

            // Passed as the timeout to LoadResourceCacheOrDownload.
            _downloadTimeOut = cd != null ? float.Parse(cd.value[0], CultureInfo.InvariantCulture) : 3f;
            return _downloadTimeOut.Value;
        }
    }

    //顔パクボイスシート使うか
    bool? _isUseVoiceAccountList = null;
    public virtual bool isUseVoiceAccountList
    {
        get
        {
            if (_isUseVoiceAccountList != null) return _isUseVoiceAccountList.Value;

            var cd = GlobalResources.instance.constData.Find("IsUsedAccountVoiceList");

            // Only the value 1 enables this. A missing entry means false.
            _isUseVoiceAccountList = cd != null ? int.Parse(cd.value[0]) == 1 : false;
            return _isUseVoiceAccountList.Value;
        }
    }

    static VoiceSoundManager _instance = null;
    public static VoiceSoundManager instance
    {
        get
        {
            // Created on first access and shared afterwards.
            return _instance ?? (_instance = new VoiceSoundManager());
        }
    }


    protected virtual SoundManager soundManager
    {
        get { return SoundManager.inst; }
    }



    //キャッシュ情報
    public class CacheVoiceInfo
    {
        /// <summary>
        /// AudioSource from the loaded bundle prefab. Its clip is copied into pool slots when
        /// played.
        /// </summary>
        public AudioSource source;
        public int voiceId;
        public bool isResident;
        /// <summary>
        /// Absolute expiry time. It is ignored for resident entries.
        /// </summary>
        public System.DateTime lifeTime;
        /// <summary>
        /// Delay used by Play when the caller passes none. Downloads store 0.
        /// </summary>
        public float delay;

        public CacheVoiceInfo(AudioSource source, int voiceId, bool isResident, System.DateTime lifeTime, float delay)
        {
            this.source = source;
            this.voiceId = voiceId;
            this.isResident = isResident;
            this.lifeTime = lifeTime;
            this.delay = delay;
        }
    }

    //キャッシュ情報Dictionary<voiceId,CacheVoiceInfo>
    Dictionary<int, CacheVoiceInfo> _voiceCaches = new Dictionary<int, CacheVoiceInfo>();
    protected virtual Dictionary<int, CacheVoiceInfo> voiceCaches
    {
        get
        {
            return _voiceCaches;
        }
    }

    //整理チェック時間
    protected virtual System.DateTime deleteCheckTime { get; set; }


    private Config.VoiceConfig voiceConfig
    {
        get { return SceneManager.inst.voiceConfig; }
    }


    bool? _isAvailable = null;
    public bool isAvailable
    {
        get
        {
            if (_isAvailable != null) return _isAvailable.Value;

            var cd = GlobalResources.instance.constData.Find("IsUsedVoiceSystem");

            // Unlike the flags above, a missing entry leaves the voice system enabled.
            _isAvailable = cd != null ? int.Parse(cd.value[0]) == 1 : true;
            return _isAvailable.Value;
        }
    }

    protected virtual void CacheVoice(AudioSource resource, int voiceId, bool isResident, System.DateTime lifetime, float delay = 0f)
    {
        // The first entry for an id wins, so repeated downloads of the same voice don't replace
        // it.
        if (voiceCaches.ContainsKey(voiceId))
        {
            return;
        }

        voiceCaches[voiceId] = new CacheVoiceInfo(resource, voiceId, isResident, lifetime, delay);
    }
    public virtual bool CheckCached(int voiceId)
    {
        return voiceCaches.ContainsKey(voiceId);
    }

    protected virtual void UnloadVoice(int voiceId)
    {
        voiceCaches.Remove(voiceId);
    }

    List<int> unloadKeys = new List<int>();
    public virtual void AutoUnloadVoice()
    {
        if (soundManager == null) return;

        // Skips the scan until deleteCheckTime has passed.
        if (deleteCheckTime > System.DateTime.Now) return;

        unloadKeys.Clear();
        var keys = voiceCaches.Keys;
        // Keys are collected first and removed afterwards, because changing a Dictionary while
        // enumerating it throws.
        foreach (var key in keys)
        {
            var cacheInfo = voiceCaches[key];

            //常駐フラグがついている場合はアンロードしない
            if (cacheInfo.isResident) continue;

            //有効期限内なら何もしない
            if (cacheInfo.lifeTime >= System.DateTime.Now) continue;

            unloadKeys.Add(key);
        }

        foreach (var unloadKey in unloadKeys)
        {
            voiceCaches.Remove(unloadKey);
        }
        unloadKeys.Clear();
    }


    public virtual void AllUnLoad()
    {
        voiceCaches.Clear();
    }

    //再生情報
    public class PlayVoiceInfo
    {
        public PlayVoiceInfo()
        {
            // Each slot owns a new GameObject with its own AudioSource.
            gameObject = new GameObject();
            source = gameObject.AddComponent<AudioSource>();
        }

        public virtual GameObject gameObject { get; set; }
        public virtual AudioSource source { get; set; }
        public int characterId { get; set; }
        public int voiceId;
    }

    //現在再生中情報
    List<PlayVoiceInfo> _playVoiceInfo = new List<PlayVoiceInfo>();
    protected virtual List<PlayVoiceInfo> playVoiceInfos
    {
        get
        {
            return _playVoiceInfo;
        }
    }
    protected virtual PlayVoiceInfo CreatePlayInfo()
    {

        // The pool never grows beyond maxPlayCount. Returns null when it is full.
        if (playVoiceInfos.Count >= maxPlayCount) return null;

        var newInfo = new PlayVoiceInfo();

        newInfo.gameObject.transform.SetParent(voicePlayRootObject.transform);

        playVoiceInfos.Add(newInfo);

        return newInfo;
    }
    //現在再生可能か
    protected virtual PlayVoiceInfo FindUnUsePlayInfo()
    {
        // A slot counts as free as soon as its source stops playing.
        return playVoiceInfos.Find(item => !item.source.isPlaying);
    }

    //ルートオブオブジェクト
    GameObject _voicePlayRootObject = null;
    protected virtual GameObject voicePlayRootObject
    {
        get
        {
            // Uses Unity's object test, so a destroyed root counts as missing and is recreated.
            // DontDestroyOnLoad keeps it across scene loads.
            if (_voicePlayRootObject) return _voicePlayRootObject;

            _voicePlayRootObject = new GameObject("VoiceSoundManager");
            GameObject.DontDestroyOnLoad(_voicePlayRootObject);
            return _voicePlayRootObject;
        }
    }

    public virtual void SetVolume(float volume)
    {
        foreach (var item in voiceCaches)
        {
            // The null checks skip sources whose objects have been destroyed.
            if (item.Value.source == null) continue;

            item.Value.source.volume = volume;
        }

        foreach (var item in playVoiceInfos)
        {
            if (item.source == null) continue;

            item.source.volume = volume;
        }
    }

    protected virtual PlayVoiceInfo AddPlayInfo(CacheVoiceInfo cacheInfo, int characterId)
    {
        // If the clip data has been unloaded, the entry is dropped and a new download is started,
        // so this call fails and a later Play can succeed.
        if (cacheInfo.source.clip.loadState == AudioDataLoadState.Unloaded)
        {
            UnloadVoice(cacheInfo.voiceId);
            CommonUtilBase.StartCoroutine(DownloadVoice(cacheInfo.voiceId));
            return null;
        }

        int playCount = 0;
        var soundName = cacheInfo.source.clip.name;
        //重複していたらスルーする
        foreach (var info in playVoiceInfos)
        {

            if (!info.source.isPlaying) continue;

            //とりあえず同じセリフは何があっても出さない
            if ((info.characterId == characterId && info.source.clip.name == soundName))
                return null;

            playCount++;
        }
        //null入れておかないとMAX判定が狂う
        if (playCount > maxPlayCount) return null;

        // An idle slot is reused before a new one is created. With no idle slot and a full pool,
        // the voice is not played.
        var useInfo = FindUnUsePlayInfo();
        if (useInfo == null)
        {
            useInfo = CreatePlayInfo();
        }

        if (useInfo == null) return null;

        useInfo.voiceId = cacheInfo.voiceId;
        useInfo.characterId = characterId;

        useInfo.source.clip = cacheInfo.source.clip;
        // Naming the slot as "characterId:clipName" shows what each slot is playing.
        useInfo.gameObject.name = string.Format("{0}:{1}", characterId, soundName);

        return useInfo;
    }
    /// <summary>
    /// 再生中かどうか
    /// </summary>
    /// <param name="characterId"></param>
    /// <param name="voiceId"></param>
    /// <returns></returns>
    protected virtual bool CheckVoicePlaying(int characterId, int voiceId)
    {
        return playVoiceInfos.Exists(item => (item.characterId == characterId && item.voiceId == voiceId && item.source.isPlaying));
    }
    public virtual bool Play(int voiceId, int characterId, Vector3 pos, float? delay = null)
    {
        if (!isAvailable)
        {
            return false;
        }

        // A null result counts as not cached. A download starts and false is returned, and nothing
        // plays automatically when that download finishes.
        var cacheInfo = voiceCaches.TryGetValue(voiceId);
        if (cacheInfo == null)
        {
            CommonUtilBase.StartCoroutine(DownloadVoice(voiceId));
            return false;
        }

        if (!cacheInfo.isResident)
        {
            // Each play pushes the expiry of a non-resident entry forward by voiceCacheLifeTime
            // from now. Resident entries never expire.
            cacheInfo.lifeTime = System.DateTime.Now.AddSeconds(voiceCacheLifeTime);
        }

        var info = AddPlayInfo(cacheInfo, characterId);

        if (info == null) return false;

        info.source.rolloffMode = AudioRolloffMode.Linear;
        info.source.transform.localPosition = pos;

        // Uses the volume from the voice config, not the last SetVolume value.
        info.source.volume = voiceConfig.voiceVolume;
        // An explicit delay overrides the cached one. Example: delay null with a cached delay of 0
        // plays at once.
        info.source.PlayDelayed(delay != null ? delay.Value : cacheInfo.delay);

        return true;
    }

    public virtual IEnumerator DownloadVoice(int voiceId)
    {
        var voiceElement = GlobalResources.instance.voiceSettingsData.Find(voiceId);

        // Unknown ids and elements without a path end the coroutine without downloading.
        if (voiceElement == null) yield break;
        if (string.IsNullOrEmpty(voiceElement.path)) yield break;

        yield return DownloadVoice(voiceElement);
    }

    public virtual IEnumerator DownloadVoice(VoiceElement voiceElement)
    {
        if (voiceElement == null) yield break;

        if (string.IsNullOrEmpty(voiceElement.path)) yield break;

        if (!isAvailable) yield break;

        // Nothing is evicted here, so downloads are skipped until AutoUnloadVoice frees entries.
        if (voiceCaches.Count > maxCacheCount)
        {
            yield break;
        }

        // The callback caches the AudioSource from the loaded prefab. A null result or a prefab
        // without an AudioSource leaves the cache unchanged.
        yield return AssetBundleManager.LoadResourceCacheOrDownload((error, res) =>
        {
            var obj = res as GameObject;
            if (!obj) return;

            var content = obj.GetComponent<AudioSource>();
            if (!content) return;

            CacheVoice(content, voiceElement.voiceId, voiceElement.resident, System.DateTime.Now.AddSeconds(voiceCacheLifeTime));
        }, voiceElement.path, downloadTimeOut, AssetBundleManager.UnloadTiming.FewSecondsLater);
    }

    public virtual IEnumerator DownloadVoiceWithPlay(byte featyreType, byte sexType, string voiceType, int characterId, Vector3 pos, float? delay = null)
    {
        // Selects the element by feature type, sex type and voice type. A null match ends the next
        // overload at once.
        var voiceElement = GlobalResources.instance.voiceSettingsData.SearchPlayElement(featyreType, sexType, voiceType);

        yield return DownloadVoiceWithPlay(voiceElement, characterId, pos, delay);
    }

    public virtual IEnumerator DownloadVoiceWithPlay(VoiceElement voiceElement, int characterId, Vector3 pos, float? delay = null)
    {
        if (voiceElement == null) yield break;

        yield return DownloadVoiceWithPlay(voiceElement.voiceId, characterId, pos, delay);
    }

    public virtual IEnumerator DownloadVoiceWithPlay(int voiceId, int characterId, Vector3 pos, float? delay)
    {
        // When voice is muted or the volume is close to zero, both the download and the play are
        // skipped.
        if (voiceConfig.isMuteVoice || Mathf.Abs(voiceConfig.voiceVolume) <= 0.001f) yield break;

        yield return DownloadVoice(voiceId);
        // Runs after the download coroutine finishes. If nothing was cached, Play starts another
        // download and returns false.
        Play(voiceId, characterId, pos, delay);
    }



    /// <summary>
    /// 未ダウンロードのボイスを一括でキャッシュしておく
    /// </summary>
    /// <param name="featyreType"></param>
    /// <param name="sexType"></param>
    /// <returns></returns>
    public virtual IEnumerator DownloadVoiceGroup(byte featyreType, byte sexType)
    {
        var voiceElements = GlobalResources.instance.voiceSettingsData.Find(featyreType, sexType);
        // Each download waits for the previous one, and each stops once the cache is over
        // maxCacheCount.
        foreach (var voiceElement in voiceElements)
        {
            yield return DownloadVoice(voiceElement);
        }
    }
}
