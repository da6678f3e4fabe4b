/*
 * Plays short 2D UI sounds by type through a single AudioSource on the UISoundManager instance,
 * loading clips from asset paths on demand. UISoundButton forwards pointer clicks to the static
 * PlaySound. Each type maps to a path and an optional unload delay: a null delay marks a clip that
 * LoadSystem2DSound preloads and that is never unloaded by time, while the others load on first
 * play and are unloaded by Update once their delay passes with no replay. A first play waits for
 * the load and is dropped if it takes 0.3 seconds or more. Mute and volume come from the scene's
 * UI sound config.
 */
using Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISoundButton : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    [SerializeField]
    private UISoundManager.SoundType _soundType = UISoundManager.SoundType.MenuSelect;

    public UISoundManager.SoundType soundType
    {
        get { return _soundType; }
        set { _soundType = value; }
    }

    /// <summary>
    /// While false, a Yes or No button plays MenuSelect instead; the property itself is
    /// overwritten, so that button keeps MenuSelect even after the flag is turned on.
    /// </summary>
    public static bool enableYesNoSound = false;


    private void OnClick()
    {
        // A disabled component plays nothing on click.
        if (enabled)
        {
            if ((soundType == UISoundManager.SoundType.Yes || soundType == UISoundManager.SoundType.No) && !enableYesNoSound)
            {
                soundType = UISoundManager.SoundType.MenuSelect;
            }
            UISoundManager.PlaySound(soundType);
        }
    }

    #region Interface

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        OnClick();
    }

    #endregion
}


public class UISoundManager : MonoBehaviour
{
    /// <summary>
    /// MAX_COUNT only sizes the path table; MenuOpen, MenuClose and MenuDrawer have no entry there,
    /// so Play returns silently for them.
    /// </summary>
    public enum SoundType
    {
        Yes,            // はい
        No,                     // いいえ
        Title,          // タイトル
        Login,          // ログイン時
        MenuOpen,       // メニュー
        MenuClose,
        MenuSelect,
        MenuDrawer,
        SendChat,       // チャット送信
        NpcText,        // NPCお話中
        Buy,            // お買い上げ時
        QuestOrder,     // クエスト
        QuestClear,
        QuestResult, // クエスト完了時
        LevelUp, // レベルアップ
        JobChange, //戦士クラスへジョブチェンジした場合も適用
        SatusUp,
        GuildeLine,
        Sparkle, // キラキラ(属性変更時, 雑魚表示, レア表示, いい感じのコメント)
        Gacha, // ガチャで触れた時、動き出した時、結果が出た時
        BuildUp, // 建造系のボタン押下
        SkillLearn, // スキル習得
        Equipment, // 装備
        Disarmament, // 装備解除
        Transport, // 部屋移動
        RareItem, // レアアイテム取得
        LoginBonus, // ログインボーナス
        BossWarning, // ボスメッセージ
        MAX_COUNT,
    }


    private class SettingPack
    {
        private SettingPack()
        { }

        /// <summary>
        /// unloadTime is seconds after the last play before the clip is unloaded; null means it is
        /// preloaded and kept.
        /// </summary>
        public SettingPack(string path, float? unloadTime = 15.0f)
        {
            this.path = path;
            this.unloadTime = unloadTime;
        }

        public readonly string path;
        public readonly float? unloadTime;
    }

    /// <summary>
    /// Largest delay between requesting a not-yet-loaded sound and its load finishing for which it
    /// is still played.
    /// </summary>
    private const float PlayDelayTimeMax = 0.3f;
    private const float LoadWaitTimeMax = 60.0f;

    private const float DefaultUnloadTime = 15.0f;

    private CompactDictionary<SoundType, SettingPack> _resourcePathDic;
    /// <summary>
    /// Built on first access, with MAX_COUNT as the initial capacity.
    /// </summary>
    private CompactDictionary<SoundType, SettingPack> resourcePathDic
    {
        get
        {
            if (_resourcePathDic == null)
            {
                _resourcePathDic = new CompactDictionary<SoundType, SettingPack>((int)SoundType.MAX_COUNT);
                _resourcePathDic[SoundType.Yes] = new SettingPack("Sound/102_SYS_YES", DefaultUnloadTime);
                _resourcePathDic[SoundType.No] = new SettingPack("Sound/102_SYS_NO", DefaultUnloadTime);
                _resourcePathDic[SoundType.Title] = new SettingPack("Sound/100_SYS_TITLE", DefaultUnloadTime);
                _resourcePathDic[SoundType.Login] = new SettingPack("Sound/100_SYS_LOGIN", DefaultUnloadTime);
                _resourcePathDic[SoundType.MenuSelect] = new SettingPack("Sound/101_SYS_MENU_SELECT", null);
                _resourcePathDic[SoundType.SendChat] = new SettingPack("Sound/103_SYS_CHAT", null);
                _resourcePathDic[SoundType.NpcText] = new SettingPack("Sound/104_SYS_TEXT", null);
                _resourcePathDic[SoundType.Buy] = new SettingPack("Sound/105_SYS_BUY", DefaultUnloadTime);
                _resourcePathDic[SoundType.QuestOrder] = new SettingPack("Sound/106_SYS_QUEST_ORDER", DefaultUnloadTime);
                _resourcePathDic[SoundType.QuestClear] = new SettingPack("Sound/042_SYS_QUEST_CLEAR", DefaultUnloadTime);
                _resourcePathDic[SoundType.QuestResult] = new SettingPack("Sound/106_SYS_QUEST_RESULT", DefaultUnloadTime);
                _resourcePathDic[SoundType.LevelUp] = new SettingPack("Sound/004_SYS_LVUP", DefaultUnloadTime);
                _resourcePathDic[SoundType.JobChange] = new SettingPack("Sound/107_SYS_JOBCHANGE", DefaultUnloadTime);
                _resourcePathDic[SoundType.SatusUp] = new SettingPack("Sound/108_SYS_STATUSUP", DefaultUnloadTime);
                _resourcePathDic[SoundType.GuildeLine] = new SettingPack("Sound/109_SYS_GUIDELINE", DefaultUnloadTime);
                _resourcePathDic[SoundType.Sparkle] = new SettingPack("Sound/110_SYS_SPARKLE", DefaultUnloadTime);
                _resourcePathDic[SoundType.Gacha] = new SettingPack("Sound/111_SYS_GACHA", DefaultUnloadTime);
                _resourcePathDic[SoundType.BuildUp] = new SettingPack("Sound/112_SYS_BUILDUP", DefaultUnloadTime);
                _resourcePathDic[SoundType.SkillLearn] = new SettingPack("Sound/113_SYS_LEARNING", DefaultUnloadTime);
                _resourcePathDic[SoundType.Equipment] = new SettingPack("Sound/114_SYS_EQUIPMENT", DefaultUnloadTime);
                _resourcePathDic[SoundType.Disarmament] = new SettingPack("Sound/114_SYS_DISARMAMENT", DefaultUnloadTime);
                _resourcePathDic[SoundType.Transport] = new SettingPack("Sound/115_SYS_TRANSPORT", DefaultUnloadTime);
                _resourcePathDic[SoundType.RareItem] = new SettingPack("Sound/118_SYS_RAREGET", null);
                _resourcePathDic[SoundType.LoginBonus] = new SettingPack("Sound/001_SYS_YES", DefaultUnloadTime);
                _resourcePathDic[SoundType.BossWarning] = new SettingPack("Sound/050_SYS_warning", DefaultUnloadTime);
            }
            return _resourcePathDic;
        }
    }

    /// <summary>
    /// An entry is added before its load finishes, so a null clip means loading is still under way;
    /// the entry also keeps a second load from starting for the same type.
    /// </summary>
    private class LoadedSound
    {
        public readonly SoundType type;
        public AudioClip clip;

        /// <summary>
        /// Absolute deadline in Time.unscaledTime seconds; null never expires.
        /// </summary>
        public float? unloadTime;

        private LoadedSound()
        { }

        public LoadedSound(SoundType type)
        {
            this.type = type;
        }
    }


    /// <summary>
    /// Set in Awake, so the most recently awakened manager receives every static PlaySound call.
    /// </summary>
    private static UISoundManager instance { get; set; }


    private Config.UISoundConfig soundConfig
    {
        get { return SceneManager.inst.uiSoundConfig; }
    }

    private AudioSource audioSource { get; set; }


    private List<LoadedSound> loadedList { get; set; }
    private float nextUnloadCheckTime { get; set; }

    public static bool isPlaying
    {
        // False when no manager exists.
        get { return instance && instance.audioSource.isPlaying; }
    }

    // ==========================================================
    void Awake()
    {
        instance = this;

        audioSource = gameObject.AddComponent<AudioSource>();
        // A spatialBlend of 0 makes the source fully 2D, so UI sounds do not depend on listener
        // position.
        audioSource.spatialBlend = 0;
        audioSource.priority = 128;
        loadedList = new List<LoadedSound>();
    }

    public IEnumerator LoadSystem2DSound()
    {
        // When muted at this point nothing is preloaded; those clips then load on their first
        // unmuted play, still with no deadline.
        if (!SceneManager.inst.uiSoundConfig.isMuteUi)
        {
            foreach (var clip in resourcePathDic.GetEnumerable())
            {
                // Only clips with no unload delay that are not already listed or loading are
                // requested.
                if (clip.Value.unloadTime == null && !loadedList.Exists(data => data.type == clip.Key))
                {
                    LoadedSound loadData = new LoadedSound(clip.Key);
                    loadedList.Add(loadData);

                    AssetBundleManager.LoadResourceStart((string error, UnityEngine.Object obj) =>
                    {
                        if (obj)
                        {
                            loadData.clip = ((GameObject)obj).GetComponent<AudioSource>().clip;
                        }
                        // A failed load removes the entry, so a later Play retries it.
                        if (!loadData.clip)
                        {
                            loadedList.Remove(loadData);
                        }
                    }, clip.Value.path);
                }
            }
        }
        // Loads are only started here; the coroutine ends at once without waiting for them.
        yield break;
    }

    void Update()
    {
        // The unload sweep runs at most once per unscaled second.
        if (nextUnloadCheckTime < Time.unscaledTime)
        {
            loadedList.RemoveAll(data =>
            {
                // Drops entries whose clip exists but is not in the Loaded state, or whose
                // deadline has passed; entries still loading have no clip and no deadline, so they
                // are kept. E.g. played at 100 with a 15-second delay gives a deadline of 115, and
                // the first sweep after 115 unloads it.
                if ((data.clip && data.clip.loadState != AudioDataLoadState.Loaded) || (data.unloadTime.HasValue && data.unloadTime.Value < Time.unscaledTime))
                {
                    // 使わなくなったらアンロードする
                    if (data.clip)
                    {
                        Resources.UnloadAsset(data.clip);
                    }
                    data.clip = null;
                    return true;
                }
                return false;
            });
            nextUnloadCheckTime = Time.unscaledTime + 1.0f;
        }
    }

    public static void PlaySound(SoundType type)
    {
        if (instance)
        {
            instance.Play(type);
        }
    }

    void Play(SoundType type)
    {
        if (soundConfig.isMuteUi)
        {
            return;
        }

        SettingPack setting = null;
        if (!resourcePathDic.TryGetValue(type, out setting))
        {
            return;
        }

        // An entry found while still loading has a null clip, so PlayClip returns false, nothing
        // plays and the deadline is unchanged.
        LoadedSound loadData = loadedList.Find(data => data.type == type);
        if (loadData == null)
        {
            // 遅延時間から超えていたら再生を中止
            float loadStartTime = Time.unscaledTime;
            loadData = new LoadedSound(type);
            loadedList.Add(loadData);

            AssetBundleManager.LoadResourceStart((string error, UnityEngine.Object obj) =>
            {
                if (obj)
                {
                    loadData.clip = ((GameObject)obj).GetComponent<AudioSource>().clip;
                    // The sound plays only if the load finished under 0.3 seconds after the
                    // request: started at 10.0 and done at 10.2 it plays, done at 10.4 the clip is
                    // only kept.
                    if (loadStartTime + PlayDelayTimeMax > Time.unscaledTime)
                    {
                        PlayClip(loadData.clip);
                    }
                    // The deadline is set even when the late sound was not played.
                    loadData.unloadTime = setting.unloadTime.HasValue ? (Time.unscaledTime + setting.unloadTime.Value) : null;
                }
                if (!loadData.clip)
                {
                    loadedList.Remove(loadData);
                }
            }, setting.path);
        }
        else if (PlayClip(loadData.clip))
        {
            // The deadline moves only when the clip actually played, so each play of a cached clip
            // restarts its unload countdown.
            loadData.unloadTime = setting.unloadTime.HasValue ? (Time.unscaledTime + setting.unloadTime.Value) : null;
        }
    }


    private bool PlayClip(AudioClip clip)
    {
        // ロード完了
        if (!soundConfig.isMuteUi && clip && clip.loadState == AudioDataLoadState.Loaded)
        {
            // PlayOneShot lets sounds overlap on the shared source instead of cutting off the one
            // already playing.
            audioSource.PlayOneShot(clip, soundConfig.uiVolume);
            return true;
        }
        return false;
    }
}
