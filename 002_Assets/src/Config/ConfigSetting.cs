/*
 * Builds and drives the options screen. It owns editable working copies of nine config objects and
 * turns them into ten pages of UI elements whose setter and getter lambdas read and write those
 * copies. Save pushes the copies to the shared SceneManager configs. Load must run first as a
 * coroutine: it fetches the shortcut page limit, builds one page per frame and fills data only at
 * its end. Default resets the copies and refreshes every element in data, so it depends on Load
 * having finished. Buttons only raise the public UnityEvents, and Dispose clears their listeners
 * and calls Load on the shared sound config.
 */
namespace Config
{
    using UnityEngine;
    using UnityEngine.Events;
    using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Holds the options screen state for one use. Disposing it removes every listener from its four
/// events, so a new instance needs its subscribers added again.
/// </summary>
public class ConfigSetting : IDisposable
{
    /// <summary>
    /// All pages built by Load. It stays null until Load's last step, and it puts padEditPage last
    /// although that page is built fourth.
    /// </summary>
    public ConfigPage[] data { get; private set; }
    public ConfigPage graphicPage { get; private set; }
    public ConfigPage soundPage { get; private set; }
    public ConfigPage controlPage { get; private set; }
    public ConfigPage padEditPage { get; private set; }
    public ConfigPage uiPage { get; private set; }
    public ConfigPage notifyPage { get; private set; }
    public ConfigPage chatPage { get; private set; }
    public ConfigPage minimapPage { get; private set; }
    public ConfigPage screenshotPage { get; private set; }
    public ConfigPage systemPage { get; private set; }
    /// <summary>
    /// Number of entries in the skill and emotion shortcut page steppers. It is written by the
    /// callback passed in Load and read by GetControlPage, and it is 0 until that callback runs.
    /// </summary>
    private int shortcutPageMax { get; set; }


    public readonly bool fromTitle;
    /// <summary>
    /// Working copies that the page elements edit. The shared SceneManager instances receive them
    /// only in Save, except BGM volume and mute, which the sound page also writes live.
    /// </summary>
    public readonly GraphicConfig graphicConfig = new GraphicConfig();
    public readonly ControlConfig controlConfig = new ControlConfig();
    public readonly MainUIConfig mainUIConfig = new MainUIConfig();
    public readonly SoundConfig soundConfig = new SoundConfig();
    public readonly VoiceConfig voiceConfig = new VoiceConfig();
    public readonly UISoundConfig uiSoundConfig = new UISoundConfig();
    public readonly UIConfig uiConfig = new UIConfig();
    public readonly NotifyConfig notifyConfig = new NotifyConfig();
    public readonly EtcConfig etcConfig = new EtcConfig();
    /// <summary>
    /// UnityEvent that carries the PadInput.Axes of the pad edit button that was pressed.
    /// </summary>
    public class EditPadSelectEvent : UnityEvent<PadInput.Axes> { }

    /// <summary>
    /// Each event is held in a private field behind a getter-only property. Listeners can be added
    /// from outside, but the event object itself is not replaced. Page buttons bind to these
    /// instances when the pages are built.
    /// </summary>
    private UnityEvent _onClickDefault = new UnityEvent();
    public UnityEvent onClickDefault { get { return _onClickDefault; } }
    private UnityEvent _onClickClearCache = new UnityEvent();
    public UnityEvent onClickClearCache { get { return _onClickClearCache; } }
    private UnityEvent _onClickPadDefault = new UnityEvent();
    public UnityEvent onClickPadDefault { get { return _onClickPadDefault; } }
    private EditPadSelectEvent _onClickPadEdit = new EditPadSelectEvent();
    public EditPadSelectEvent onClickPadEdit { get { return _onClickPadEdit; } }

    /// <summary>
    /// Editable-state function shared by elements that are never locked. Elements that can be
    /// locked get their own function instead, such as custom, isApply or the mute checks.
    /// </summary>
    private readonly Func<ConfigEditableType> alwaysEditFunc = () => ConfigEditableType.Ok;

    public ConfigSetting(bool fromTitle)
    {
        this.fromTitle = fromTitle;
    }

    public void Dispose()
    {
        // While editing, the sound page's BGM setters write straight into the shared
        // SceneManager.inst.soundConfig, and Load is called on that shared object here.
        SceneManager.inst.soundConfig.Load();

        // Listeners are removed from all four events so that a disposed instance no longer calls
        // back into its subscribers.
        this.onClickDefault.RemoveAllListeners();
        this.onClickClearCache.RemoveAllListeners();
        this.onClickPadDefault.RemoveAllListeners();
        this.onClickPadEdit.RemoveAllListeners();
    }

    /// <summary>
    /// Coroutine that must run to completion before the pages, data or Default are used. It yields
    /// one frame after each page, so the ten pages take at least ten frames after the shortcut
    /// query.
    /// </summary>
    public IEnumerator Load()
    {
        // Waits on the enumerator returned by the shortcut page query, whose callback stores the
        // result in shortcutPageMax. GetControlPage reads that value later in this sequence. If
        // the callback never runs, the two shortcut steppers get an empty label array.
        yield return CommonApi.GetShortcutPageMax(
            (dst) => shortcutPageMax = dst,
            GameSystem.inst
            );

        // The builders close only over the working copies and events, not over other pages, so
        // each page stands alone. The yields spread construction across frames.
        this.graphicPage = this.GetGraphicPage();
        yield return null;

        this.soundPage = this.GetSoundPage();
        yield return null;

        this.controlPage = this.GetControlPage();
        yield return null;

        this.padEditPage = this.GetPadPage();
        yield return null;

        this.uiPage = this.GetUIPage();
        yield return null;

        this.notifyPage = this.GetNotifyPage();
        yield return null;

        this.chatPage = this.GetChatPage();
        yield return null;

        this.minimapPage = this.GetMinimapPage();
        yield return null;

        this.screenshotPage = this.GetScreenshotPage();
        yield return null;

        this.systemPage = this.GetSystemPage();
        yield return null;

        // Order of data: graphic, sound, control, UI, notify, chat, minimap, screenshot, system,
        // then pad edit. Default walks this array, so a page left out here would not be refreshed
        // by it.
        this.data = new[]{
                this.graphicPage,
                this.soundPage,
                this.controlPage,
                this.uiPage,
                this.notifyPage,
                this.chatPage,
                this.minimapPage,
                this.screenshotPage,
                this.systemPage,
                this.padEditPage
            };
    }

    /// <summary>
    /// Copies the edits into the shared SceneManager configs and saves them. All nine Replace calls
    /// come before any Save, in the same order for both passes. The coroutine yields once, after
    /// all of it.
    /// </summary>
    public IEnumerator Save()
    {
        SceneManager.inst.graphicConfig.Replace(this.graphicConfig);
        SceneManager.inst.mainUIConfig.Replace(this.mainUIConfig);
        SceneManager.inst.soundConfig.Replace(this.soundConfig);
        SceneManager.inst.uiSoundConfig.Replace(this.uiSoundConfig);
        SceneManager.inst.voiceConfig.Replace(this.voiceConfig);
        SceneManager.inst.controlConfig.Replace(this.controlConfig);
        SceneManager.inst.notifyConfig.Replace(this.notifyConfig);
        SceneManager.inst.uiConfig.Replace(this.uiConfig);
        SceneManager.inst.etcConfig.Replace(this.etcConfig);

        SceneManager.inst.graphicConfig.Save();
        SceneManager.inst.mainUIConfig.Save();
        SceneManager.inst.soundConfig.Save();
        SceneManager.inst.uiSoundConfig.Save();
        SceneManager.inst.voiceConfig.Save();
        SceneManager.inst.controlConfig.Save();
        SceneManager.inst.notifyConfig.Save();
        SceneManager.inst.uiConfig.Save();
        SceneManager.inst.etcConfig.Save();

        // The single yield comes after all work, so a caller that waits on this coroutine resumes
        // one frame after the saves.
        yield return null;
    }

    /// <summary>
    /// Resets the nine working copies, waits a frame, then calls ValueUpdate on every element of
    /// every page in data. It needs Load finished: while data is still null, the loop throws a
    /// NullReferenceException. The shared SceneManager configs are not touched until Save.
    /// </summary>
    public IEnumerator Default()
    {
        // Only the working copies are reset here, in the same order that Save uses for them.
        this.graphicConfig.Default();
        this.mainUIConfig.Default();
        this.soundConfig.Default();
        this.uiSoundConfig.Default();
        this.voiceConfig.Default();
        this.controlConfig.Default();
        this.notifyConfig.Default();
        this.uiConfig.Default();
        this.etcConfig.Default();

        yield return null;

        // Walks pages, then elements. A page whose elements array is empty contributes nothing.
        for (int i = 0; i < this.data.Length; i++)
        {
            ConfigPage page = this.data[i];
            for (int j = 0; j < page.elements.Length; j++)
            {
                page.elements[j].ValueUpdate();
            }
        }
    }
    
    /// <summary>
    /// Passes the edited graphic copy to IsRequestRelogin on the shared graphic config and returns
    /// its answer unchanged.
    /// </summary>
    public bool IsNeedRelogin()
    {
        return SceneManager.inst.graphicConfig.IsRequestRelogin(this.graphicConfig);
    }
    
    /// <summary>
    /// Called on the working copy with the shared graphic config as the argument, which is the
    /// reverse direction of IsNeedRelogin.
    /// </summary>
    public void RevertReloginSetting()
    {
        this.graphicConfig.RevertReloginSetting(SceneManager.inst.graphicConfig);
    }

    /// <summary>
    /// Builds the graphics page: a preset slider, six quality sliders locked unless the preset is
    /// Custom, a damage effect toggle, three draw scope radio boxes and three more step sliders.
    /// The sliders hold an index while several enums start higher, so each setter adds an offset
    /// and each getter subtracts the same one.
    /// </summary>
    private ConfigPage GetGraphicPage()
    {
        // Editable-state function shared by the six quality sliders. It reads graphicConfig.preset
        // on every call, so changing the preset changes their state without rebuilding the page.
        var custom = new Func<ConfigEditableType>(() => graphicConfig.preset == GraphicConfig.PresetType.Custom ? ConfigEditableType.Ok : ConfigEditableType.Prohibitted);
        // Despite the names, lv3_s2 holds three labels, lv3 holds two and lv5 holds five.
        var lv3_s2 = new[] { StringTable.GetStringTable(StringTable.TableData.OptionLevelLow), StringTable.GetStringTable(StringTable.TableData.OptionLevelMiddle), StringTable.GetStringTable(StringTable.TableData.OptionLevelHigh) };
        var lv3 = new[] { StringTable.GetStringTable(StringTable.TableData.OptionLevelLow), StringTable.GetStringTable(StringTable.TableData.OptionLevelHigh) };
        var lv5 = new[] { StringTable.GetStringTable(StringTable.TableData.OptionScopeA), StringTable.GetStringTable(StringTable.TableData.OptionScopeB), StringTable.GetStringTable(StringTable.TableData.OptionScopeC), StringTable.GetStringTable(StringTable.TableData.OptionScopeD), StringTable.GetStringTable(StringTable.TableData.OptionScopeE) };

        // The player quality sliders use offset 2. Index 0 stores QualityType value 2 and index 1
        // stores 3, one per lv3 label. The getter turns value 3 back into index 1.
        var quality_MyPlayer = new ConfigElement_StepSlider(
            val => this.graphicConfig.quality_MyPlayer = (GraphicConfig.QualityType)(val + 2),
            () => (int)this.graphicConfig.quality_MyPlayer - 2,
            custom,
            StringTable.GetStringTable(StringTable.TableData.OptionQualityMyPlayer),
            lv3);
        var quality_Guild = new ConfigElement_StepSlider(
            val => this.graphicConfig.quality_Guild = (GraphicConfig.QualityType)(val + 2),
            () => (int)this.graphicConfig.quality_Guild - 2,
            custom,
            StringTable.GetStringTable(StringTable.TableData.OptionQualityGuild),
            lv3);
        var quality_Friend = new ConfigElement_StepSlider(
            val => this.graphicConfig.quality_Friend = (GraphicConfig.QualityType)(val + 2),
            () => (int)this.graphicConfig.quality_Friend - 2,
            custom,
            StringTable.GetStringTable(StringTable.TableData.OptionQualityFriend),
            lv3);
        var quality_Party = new ConfigElement_StepSlider(
            val => this.graphicConfig.quality_Party = (GraphicConfig.QualityType)(val + 2),
            () => (int)this.graphicConfig.quality_Party - 2,
            custom,
            StringTable.GetStringTable(StringTable.TableData.OptionQualityParty),
            lv3);
        var quality_OPC = new ConfigElement_StepSlider(
            val => this.graphicConfig.quality_OtherPlayer = (GraphicConfig.QualityType)(val + 2),
            () => (int)this.graphicConfig.quality_OtherPlayer - 2,
            custom,
            StringTable.GetStringTable(StringTable.TableData.OptionQualityOtherPlayer),
            lv3);
        // The image quality slider uses offset 1 with three labels: index 0, 1 and 2 store
        // QualityType values 1, 2 and 3.
        var quality_Image = new ConfigElement_StepSlider(
            val => this.graphicConfig.quality_Image = (GraphicConfig.QualityType)(val + 1),
            () => (int)this.graphicConfig.quality_Image - 1,
            custom,
            StringTable.GetStringTable(StringTable.TableData.OptionQualityImage),
            lv3_s2);

        // The order of the adds below, not the order of creation above, is what goes to the page,
        // so Friend and Party come before Guild.
        var list = new List<IConfigElement>();
        // Preset slider: with offset 2, index 0, 1 and 2 store PresetType values 2, 3 and 4, and
        // the third label is the custom level.
        list.Add(new ConfigElement_StepSlider(
            v =>
        {
            this.graphicConfig.preset = (GraphicConfig.PresetType)(v + 2);

            // After the preset changes, ValueUpdate runs on every quality slider, because their
            // editable state depends on the preset through custom.
            quality_MyPlayer.ValueUpdate();
            quality_Guild.ValueUpdate();
            quality_Friend.ValueUpdate();
            quality_Party.ValueUpdate();
            quality_OPC.ValueUpdate();
            quality_Image.ValueUpdate();
        },
        () => (int)this.graphicConfig.preset - 2,
        alwaysEditFunc,
        StringTable.GetStringTable(StringTable.TableData.OptionPreset),
        new[]
            { StringTable.GetStringTable(StringTable.TableData.OptionLevelLow), StringTable.GetStringTable(StringTable.TableData.OptionLevelHigh), StringTable.GetStringTable(StringTable.TableData.OptionLevelCustom) }
        ));
        list.Add(quality_MyPlayer);
        list.Add(quality_Friend);
        list.Add(quality_Party);
        list.Add(quality_Guild);
        list.Add(quality_OPC);
        list.Add(quality_Image);

        list.Add(new ConfigElement_Toggle(
            val => this.graphicConfig.dispDamageEffect = val,
            () => this.graphicConfig.dispDamageEffect,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDamageEffect)
            ));
        // The draw scope radio boxes cast the index straight to DrawScopeType, so the five lv5
        // labels map to enum values 0 to 4.
        list.Add(new ConfigElement_RadioBox(
            val => this.graphicConfig.drawScope_Effect = (GraphicConfig.DrawScopeType)val,
            () => (int)this.graphicConfig.drawScope_Effect,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDrawScopeEffect),
            lv5
            ));

        list.Add(new ConfigElement_RadioBox(
            val => this.graphicConfig.drawScope_DamageValue = (GraphicConfig.DrawScopeType)val,
            () => (int)this.graphicConfig.drawScope_DamageValue,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDrawScopeDamageValue),
            lv5
            ));
        list.Add(new ConfigElement_RadioBox(
            val => this.graphicConfig.drawScope_Pet = (GraphicConfig.DrawScopeType)val,
            () => (int)this.graphicConfig.drawScope_Pet,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDrawScopePet),
            lv5
            ));

        // Screen size uses no offset, so index 0, 1 and 2 map to ScreenSizeType values 0, 1 and 2.
        // The draw number and draw distance sliders below use offset 1 instead.
        list.Add(new ConfigElement_StepSlider(
            val => this.graphicConfig.screenSize = (ScreenResolution.ScreenSizeType)val,
            () => (int)this.graphicConfig.screenSize,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionScreenSize),
            lv3_s2
            ));
        list.Add(new ConfigElement_StepSlider(
            val => this.graphicConfig.drawNum = (GraphicConfig.DrawNumType)(val + 1),
            () => (int)this.graphicConfig.drawNum - 1,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDrawNum),
            lv3_s2
            ));
        list.Add(new ConfigElement_StepSlider(
            val => this.graphicConfig.drawDistance = (GraphicConfig.DrawDistanceType)(val + 1),
            () => (int)this.graphicConfig.drawDistance - 1,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDrawDistance),
            lv3_s2
            ));

        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageGraphic),
            list.ToArray()
        );
    }

    /// <summary>
    /// Builds the sound page with four groups: BGM, SE, UI and voice. Each group has a header text
    /// line, an on/off toggle and a volume slider, and the voice group adds earshot and voice limit
    /// controls. Each toggle is the inverse of its mute flag and, after writing that flag, calls
    /// ValueUpdate on its slider, whose editable function reads the same flag.
    /// </summary>
    private ConfigPage GetSoundPage()
    {
        // BGM volume is written both to the working copy and to SceneManager.inst.soundConfig. The
        // other volumes touch only the working copies until Save.
        var bgmVol = new ConfigElement_Slider(
            val => { soundConfig.bgmVolume = val; SceneManager.inst.soundConfig.bgmVolume = val; },
            () => soundConfig.bgmVolume,
            () => soundConfig.isMuteBgm ? ConfigEditableType.Prohibitted : ConfigEditableType.Ok,
            StringTable.GetStringTable(StringTable.TableData.OptionVolume),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMin),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMax)
            );
        // A toggle value of true means sound on, so the setter stores the inverse into isMuteBgm
        // on both configs. For example, switching it off stores isMuteBgm = true, and bgmVol's
        // editable function then returns Prohibitted.
        var bgmMute = new ConfigElement_Toggle(
            val => { soundConfig.isMuteBgm = !val; SceneManager.inst.soundConfig.isMuteBgm = !val; bgmVol.ValueUpdate(); },
            () => !soundConfig.isMuteBgm,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionSoundOn)
            );

        // SE, UI and voice follow the BGM pattern of a muted-locks-slider toggle, but they write
        // only the working copies.
        var seVol = new ConfigElement_Slider(
            val => soundConfig.seVolume = val,
            () => soundConfig.seVolume,
            () => soundConfig.isMuteSe ? ConfigEditableType.Prohibitted : ConfigEditableType.Ok,
            StringTable.GetStringTable(StringTable.TableData.OptionVolume),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMin),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMax)
            );
        var seMute = new ConfigElement_Toggle(
            val => { soundConfig.isMuteSe = !val; seVol.ValueUpdate(); },
            () => !soundConfig.isMuteSe,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionSoundOn)
            );

        var uiVol = new ConfigElement_Slider(
            val => uiSoundConfig.uiVolume = val,
            () => uiSoundConfig.uiVolume,
            () => uiSoundConfig.isMuteUi ? ConfigEditableType.Prohibitted : ConfigEditableType.Ok,
            StringTable.GetStringTable(StringTable.TableData.OptionVolume),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMin),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMax)
            );
        var uiMute = new ConfigElement_Toggle(
            val => { uiSoundConfig.isMuteUi = !val; uiVol.ValueUpdate(); },
            () => !uiSoundConfig.isMuteUi,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionSoundOn)
            );

        var voiceVol = new ConfigElement_Slider(
            val => voiceConfig.voiceVolume = val,
            () => voiceConfig.voiceVolume,
            () => voiceConfig.isMuteVoice ? ConfigEditableType.Prohibitted : ConfigEditableType.Ok,
            StringTable.GetStringTable(StringTable.TableData.OptionVolume),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMin),
            StringTable.GetStringTable(StringTable.TableData.OptionVolumeMax)
            );
        var voiceMute = new ConfigElement_Toggle(
            val => { voiceConfig.isMuteVoice = !val; voiceVol.ValueUpdate(); },
            () => !voiceConfig.isMuteVoice,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionSoundOn)
            );

        // The voice limit index is cast directly to VoiceLimitType, so its three labels map to
        // values 0, 1 and 2.
        var typeRadio = new ConfigElement_RadioBox(
            val => voiceConfig.voiceLimitType = (VoiceConfig.VoiceLimitType)val,
            () => (int)voiceConfig.voiceLimitType,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionVoiceLimit),
            StringTable.GetStringTable(StringTable.TableData.OptionVoiceLimitA),
            StringTable.GetStringTable(StringTable.TableData.OptionVoiceLimitB),
            StringTable.GetStringTable(StringTable.TableData.OptionVoiceLimitC)
            );

        // Earshot uses the index as the enum value with no offset, so the short, middle and long
        // labels map to 0, 1 and 2.
        var earshotStep = new ConfigElement_StepSlider(
            val => voiceConfig.earshot = (VoiceConfig.Earshot)val,
            () => (int)voiceConfig.earshot,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionEarshot),
            StringTable.GetStringTable(StringTable.TableData.OptionEarshotShort),
            StringTable.GetStringTable(StringTable.TableData.OptionEarshotMiddle),
            StringTable.GetStringTable(StringTable.TableData.OptionEarshotLong)
            );

        // Elements are added in display groups. Each group starts with a text line that uses the
        // always-editable function.
        var list = new List<IConfigElement>();
        // BGM
        list.Add(new ConfigElement_TextLine(
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionBGM)
            ));
        // Each group lists the toggle before the slider. The voice group then ends with earshot
        // and the limit radio box.
        list.Add(bgmMute);
        list.Add(bgmVol);

        // SE
        list.Add(new ConfigElement_TextLine(
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionSE)
            ));
        list.Add(seMute);
        list.Add(seVol);

        // UI
        list.Add(new ConfigElement_TextLine(
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionUISound)
            ));
        list.Add(uiMute);
        list.Add(uiVol);

        // Voice
        list.Add(new ConfigElement_TextLine(
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionVoice)
            ));
        list.Add(voiceMute);
        list.Add(voiceVol);
        list.Add(earshotStep);
        list.Add(typeRadio);

        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageSound),
            list.ToArray()
        );
    }

    /// <summary>
    /// Builds the control page from inline elements: battle style, auto hunt style, camera type,
    /// camera sensitivity, camera shake, pad scale and two shortcut page steppers. It reads
    /// shortcutPageMax, so it has to run after the query in Load has delivered its result.
    /// </summary>
    private ConfigPage GetControlPage()
    {
        // Labels "1" up to shortcutPageMax, one per shortcut page, and both steppers share this
        // array. With shortcutPageMax 5 there are five labels and indices 0 to 4, which the val +
        // 1 setters store as pages 1 to 5. A negative limit makes the array creation throw.
        var step10 = new string[shortcutPageMax];
        for (var i = 0; i < shortcutPageMax; i++)
        {
            step10[i] = (i + 1).ToString();
        }

        // Mappings: auto hunt style uses offset 1, so index 0 stores value 1. Camera sensitivity
        // multiplies the slider value by 200 and rounds, so 0.5 stores 100 and the getter turns
        // 100 back into 0.5. Pad scale is reversed: index 0 stores PadScaleType value 1 and index
        // 1 stores 0. The shortcut pages store index + 1. The two camera labels are the same
        // string with 1 or 2 appended.
        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageControl),
            new IConfigElement[]{
                new ConfigElement_RadioBox(
                    val => this.controlConfig.battleStyle = (ControlConfig.BattleStyleType)val,
                    () => (int)this.controlConfig.battleStyle,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionBattleStyle),
                    StringTable.GetStringTable(StringTable.TableData.OptionBattleStyleA),
                    StringTable.GetStringTable(StringTable.TableData.OptionBattleStyleB)
                    ),
                // 自動戦闘中の戦闘スタイル
                new ConfigElement_RadioBox(
                    val => this.controlConfig.autoHuntStyle = (ControlConfig.AutoHuntStyle)(val + 1),
                    () => (int)this.controlConfig.autoHuntStyle - 1,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionAutoHuntStyle),
                    StringTable.GetStringTable(StringTable.TableData.OptionAutoHuntStyleA),
                    StringTable.GetStringTable(StringTable.TableData.OptionAutoHuntStyleB),
                    StringTable.GetStringTable(StringTable.TableData.OptionAutoHuntStyleC)
                    ),

                // カメラ視点
                new ConfigElement_RadioBox(
                    val => this.controlConfig.cameraControlType = (ControlConfig.CameraControlType)val,
                    () => (int)this.controlConfig.cameraControlType,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraControl),
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraType)+"1",
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraType)+"2"
                    ),

                // カメラ感度
                new ConfigElement_Slider(
                    val => this.controlConfig.cameraSensitivity = Mathf.RoundToInt(val * 200f),
                    () => this.controlConfig.cameraSensitivity / 200f,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraSensitivity),
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraSensitivityLow),
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraSensitivityHigh)
                    ),

                new ConfigElement_StepSlider(
                    val => this.controlConfig.cameraShakeType = (ControlConfig.CameraShakeType)val,
                    () => (int)this.controlConfig.cameraShakeType,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraShake),
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraShakeA),
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraShakeB),
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraShakeC),
                    StringTable.GetStringTable(StringTable.TableData.OptionCameraShakeD)
                ),
                new ConfigElement_StepSlider(
                    val => this.mainUIConfig.padScaleType = (MainUIConfig.PadScaleType)(1 - val),
                    () => 1 - (int)this.mainUIConfig.padScaleType,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionPadScale),
                    StringTable.GetStringTable(StringTable.TableData.OptionPadScaleSmall),
                    StringTable.GetStringTable(StringTable.TableData.OptionPadScaleLarge)
                    ),
                new ConfigElement_StepSlider(
                    val => this.controlConfig.skillShortcutPage = val + 1,
                    () => this.controlConfig.skillShortcutPage - 1,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionSkillShortcutPage),
                    step10
                ),
                new ConfigElement_StepSlider(
                    val => this.controlConfig.emotionShortcutPage = val + 1,
                    () => this.controlConfig.emotionShortcutPage - 1,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionEmotionShortcutPage),
                    step10
                ),
            }
        );
    }

    /// <summary>
    /// Builds the pad page: one button per listed axis that raises onClickPadEdit with that axis,
    /// then a button that raises onClickPadDefault. Each axis button's label comes from a function
    /// that maps the axis to a button ID and then to its symbol string, evaluated whenever the
    /// label is asked for.
    /// </summary>
    private ConfigPage GetPadPage()
    {
        // Fourteen axes, in the order their buttons are added. Adding an axis here adds a button,
        // and no other list needs updating.
        var axes = new[]
        {
			PadInput.Axes.Fire1,   
			PadInput.Axes.Fire4,   
			PadInput.Axes.Jump,   
			PadInput.Axes.Step,  
			PadInput.Axes.Fire3,    
			PadInput.Axes.Fire2,    
			PadInput.Axes.CurLeft,
			PadInput.Axes.CurUp,  
			PadInput.Axes.CurRight,   
			PadInput.Axes.CurDown,    
			PadInput.Axes.ZoomIn,
			PadInput.Axes.ZoomOut,
            PadInput.Axes.Menu,
            PadInput.Axes.ShortCutChange,
        };

        // The capacity is the axis count plus one for the trailing default button. Each lambda
        // call made by Array.ForEach gets its own axis parameter, so every button's click and
        // label closures keep their own axis.
        var hoge = new List<IConfigElement>(axes.Length + 1);

        // axisに該当するbuttonを設定するボタン.
        Array.ForEach(axes,  axis => hoge.Add(new ConfigElement_Button(
            () => this.onClickPadEdit.Invoke(axis),
            () => PadController.inst.ButtonID2SymbolString(PadInput.Axes2ButtonID(axis)),
            this.alwaysEditFunc,
            PadInput.GetAxisName(axis)
        )));

        // Passes the Invoke method of the onClickPadDefault event, bound to that event instance,
        // so listeners added later still receive the click.
        hoge.Add(
            new ConfigElement_Button(
            this.onClickPadDefault.Invoke,
            () => StringTable.GetStringTable(StringTable.TableData.OptionExecute),
            this.alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionPadDefault)
        ));

        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPagePad),
            hoge.ToArray()
        );
    }

    /// <summary>
    /// Builds the UI page from toggles that copy their bool straight into uiConfig or mainUIConfig,
    /// plus one radio box for dispOpcName.
    /// </summary>
    private ConfigPage GetUIPage()
    {
        // Three of the toggles write mainUIConfig rather than uiConfig. The closing dispOpcName
        // radio box offers three labels with offset 1, so index 0, 1 and 2 store NameDispType
        // values 1, 2 and 3.
        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageUI),
            new IConfigElement[]{
                new ConfigElement_Toggle(
                    val => this.uiConfig.dispEmotionIcon = val,
                    () => this.uiConfig.dispEmotionIcon,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispEmotionIcon)
                    ),
                new ConfigElement_Toggle(
                    val => this.uiConfig.dispHomeReturnIcon = val,
                    () => this.uiConfig.dispHomeReturnIcon,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispHomeReturnIcon)
                    ),
                new ConfigElement_Toggle(
                    val => this.uiConfig.dispQuestListIcon = val,
                    () => this.uiConfig.dispQuestListIcon,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispQuestListIcon)
                    ),
                new ConfigElement_Toggle(
                    val => this.mainUIConfig.rescueBoardButtonEnable = val,
                    () => this.mainUIConfig.rescueBoardButtonEnable,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionRescueBoardButton)
                    ),
                new ConfigElement_Toggle(
                    val => this.uiConfig.dispPartyRecruitPanel = val,
                    () => this.uiConfig.dispPartyRecruitPanel,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispPartyRecruitPanel)
                    ),
                new ConfigElement_Toggle(
                    val => this.mainUIConfig.questProgressPanelEnable = val,
                    () => this.mainUIConfig.questProgressPanelEnable,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionQuestProgressPanel)
                    ),
                new ConfigElement_Toggle(
                    val => this.mainUIConfig.missionPanelEnable = val,
                    () => this.mainUIConfig.missionPanelEnable,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionMissionPanel)
                    ),
                new ConfigElement_Toggle(
                    val => this.uiConfig.dispGuideLine = val,
                    () => this.uiConfig.dispGuideLine,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispGuideLine)
                    ),
                new ConfigElement_Toggle(
                    val => this.uiConfig.dispOwnHpBar = val,
                    () => this.uiConfig.dispOwnHpBar,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispOwnHpBar)
                    ),
                new ConfigElement_Toggle(
                    val => this.uiConfig.dispOwnIcon = val,
                    () => this.uiConfig.dispOwnIcon,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispOwnIcon)
                    ),
                new ConfigElement_RadioBox(
                    val => this.uiConfig.dispOpcName = (UIConfig.NameDispType)(val + 1),
                    () => (int)this.uiConfig.dispOpcName - 1,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionDispOpcName),
                    StringTable.GetStringTable(StringTable.TableData.OptionScopeA),
                    StringTable.GetStringTable(StringTable.TableData.OptionScopeC),
                    StringTable.GetStringTable(StringTable.TableData.OptionScopeE)
                    ),
            }
        );
    }

    /// <summary>
    /// Builds the notification page: four bool toggles, a rare drop radio box and a push
    /// notification radio box, all always editable.
    /// </summary>
    private ConfigPage GetNotifyPage()
    {
        // The rare drop radio box maps index 0 to rareAllDropNotify true and index 1 to false, so
        // its first label is the all-drops choice. The push radio box casts indices 0 to 3
        // directly to PushNoticeType.
        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageNotify),
            new IConfigElement[]{
                new ConfigElement_Toggle(
                    val => this.notifyConfig.enableRaidNotify = val,
                    () => this.notifyConfig.enableRaidNotify,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionRaidNotify)
                    ),
                new ConfigElement_Toggle(
                    val => this.notifyConfig.enableGuerrillaNotify = val,
                    () => this.notifyConfig.enableGuerrillaNotify,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionGuerrillaNotify)
                    ),
                new ConfigElement_Toggle(
                    val => this.notifyConfig.enableTowerAttackNotify = val,
                    () => this.notifyConfig.enableTowerAttackNotify,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionTowerAttackNotify)
                    ),
                new ConfigElement_Toggle(
                    val => this.notifyConfig.powerChangeNotify = val,
                    () => this.notifyConfig.powerChangeNotify,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionPowerChangeNotify)
                    ),
                new ConfigElement_RadioBox(
                    val => this.notifyConfig.rareAllDropNotify = val == 0,
                    () => this.notifyConfig.rareAllDropNotify ? 0 : 1,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionRareDropNotify),
                    StringTable.GetStringTable(StringTable.TableData.OptionRareDropNotifyAll),
                    StringTable.GetStringTable(StringTable.TableData.OptionRareDropNotifyOwn)
                    ),
                new ConfigElement_RadioBox(
                    val => this.notifyConfig.userPushNotify = (NotifyConfig.PushNoticeType)val,
                    () => (int)this.notifyConfig.userPushNotify,
                    alwaysEditFunc,
                    StringTable.GetStringTable(StringTable.TableData.OptionPushNotify),
                    StringTable.GetStringTable(StringTable.TableData.OptionPushNotifyA),
                    StringTable.GetStringTable(StringTable.TableData.OptionPushNotifyB),
                    StringTable.GetStringTable(StringTable.TableData.OptionPushNotifyC),
                    StringTable.GetStringTable(StringTable.TableData.OptionPushNotifyD)
                    ),
            }
        );
    }

    /// <summary>
    /// Builds the chat page: log transparency and text size steppers with offset 1, a log click
    /// radio box, and toggles for chat check and stamp display. The size stepper is added last.
    /// </summary>
    private ConfigPage GetChatPage()
    {
        var list = new List<IConfigElement>();

        // Five numeric labels: indices 0 to 4 store ChatLogAlphaType values 1 to 5.
        var alphaStep = new ConfigElement_StepSlider(
            val => this.mainUIConfig.chatLogAlphaType = (MainUIConfig.ChatLogAlphaType)(val + 1),
            () => (int)this.mainUIConfig.chatLogAlphaType - 1,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionChatLogAlpha), "1", "2", "3", "4", "5"
            );

        // The reverse of the rare drop mapping on the notify page: index 1, the On label, stores
        // true, and index 0 stores false.
        var clickEnable = new ConfigElement_RadioBox(
            val => this.mainUIConfig.isLogClickEnable = val == 1,
            () => this.mainUIConfig.isLogClickEnable ? 1 : 0,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionLogClick),
            StringTable.GetStringTable(StringTable.TableData.OptionLogClickOff),
            StringTable.GetStringTable(StringTable.TableData.OptionLogClickOn)
            );

        var chatCheck = new ConfigElement_Toggle(
            val => this.mainUIConfig.isChatCheck = val,
            () => this.mainUIConfig.isChatCheck,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionChatCheck)
            );

        var stamp = new ConfigElement_Toggle(
            val => this.uiConfig.dispStamp = val,
            () => this.uiConfig.dispStamp,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDispStamp)
            );

        var charaSizeStep = new ConfigElement_StepSlider(
            val => this.mainUIConfig.chatLogCharaSizeType = (MainUIConfig.ChatLogCharaSizeType)(val + 1),
            () => (int)this.mainUIConfig.chatLogCharaSizeType - 1,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionChatLogCharaSize),
            StringTable.GetStringTable(StringTable.TableData.OptionCharaSizeSmall),
            StringTable.GetStringTable(StringTable.TableData.OptionCharaSizeMiddle),
            StringTable.GetStringTable(StringTable.TableData.OptionCharaSizeLarge)
            );

        list.Add(alphaStep);
        list.Add(clickEnable);
        list.Add(chatCheck);
        list.Add(stamp);
        list.Add(charaSizeStep);

        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageChat),
            list.ToArray()
            );
    }

    /// <summary>
    /// Builds the minimap page: a display toggle, then scale and alpha steppers that are locked
    /// while the minimap is disabled.
    /// </summary>
    private ConfigPage GetMinimapPage()
    {
        // Read on every call, so the scale and alpha sliders follow minimapDisable without the
        // page being rebuilt.
        var isApply = new Func<ConfigEditableType>(() => this.mainUIConfig.minimapDisable ? ConfigEditableType.Prohibitted : ConfigEditableType.Ok);

        // Offset 1: index 0 and 1 store MiniMapScale values 1 and 2.
        var scale = new ConfigElement_StepSlider(
            val => this.mainUIConfig.minimapScale = (MainUIConfig.MiniMapScale)(val + 1),
            () => (int)this.mainUIConfig.minimapScale - 1,
            isApply,
            StringTable.GetStringTable(StringTable.TableData.OptionMinimapScale),
            StringTable.GetStringTable(StringTable.TableData.OptionMinimapScaleA),
            StringTable.GetStringTable(StringTable.TableData.OptionMinimapScaleB)
            );
        // Reversed mapping: index 0 stores MiniMapAlpha value 2 and index 1 stores 1. The getter
        // applies 2 minus the value, so value 2 reads back as index 0.
        var alpha = new ConfigElement_StepSlider(
            val => this.mainUIConfig.minimapAlpha = (MainUIConfig.MiniMapAlpha)(2 - val),
            () => 2 - (int)this.mainUIConfig.minimapAlpha,
            isApply,
            StringTable.GetStringTable(StringTable.TableData.OptionMinimapAlpha),
            StringTable.GetStringTable(StringTable.TableData.OptionMinimapAlphaA),
            StringTable.GetStringTable(StringTable.TableData.OptionMinimapAlphaB)
            );

        // Toggle on means shown, so the setter stores the inverse into minimapDisable. It then
        // calls ValueUpdate on alpha and scale, because their editable state has just changed.
        var disable = new ConfigElement_Toggle(
            val =>
            {
                this.mainUIConfig.minimapDisable = !val;
                alpha.ValueUpdate();
                scale.ValueUpdate();
            },
            () => !this.mainUIConfig.minimapDisable,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionMinimapDisp)
            );

        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageMinimap),
            new IConfigElement[]{disable, scale, alpha}
            );
    }

    /// <summary>
    /// Three always-editable toggles, each bound directly to a screenshot flag in etcConfig.
    /// </summary>
    private ConfigPage GetScreenshotPage()
    {
        var elements = new IConfigElement[]{
            new ConfigElement_Toggle(
                val => this.etcConfig.enableScreenshotFPCName = val,
                () => this.etcConfig.enableScreenshotFPCName,
                alwaysEditFunc,
                StringTable.GetStringTable(StringTable.TableData.OptionScreenshotName)
                ),
            new ConfigElement_Toggle(
                val => this.etcConfig.enableScreenshotLog = val,
                () => this.etcConfig.enableScreenshotLog,
                alwaysEditFunc,
                StringTable.GetStringTable(StringTable.TableData.OptionScreenshotLog)
                ),
            new ConfigElement_Toggle(
                val => this.etcConfig.enableScreenshotSE = val,
                () => this.etcConfig.enableScreenshotSE,
                alwaysEditFunc,
                StringTable.GetStringTable(StringTable.TableData.OptionScreenshotSE)
                ),
        };

        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageScreenshot),
            elements
            );
    }

    /// <summary>
    /// Builds the system page: two toggles on etcConfig and two buttons, clear cache and default,
    /// that only raise events and both show the execute label.
    /// </summary>
    private ConfigPage GetSystemPage()
    {
        var blackListPlayerDisp = new ConfigElement_Toggle(
            val => etcConfig.enableBlackListPlayerDisp = val,
            () => etcConfig.enableBlackListPlayerDisp,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionBlackListPlayerDisp)
            );

        var sleepStop = new ConfigElement_Toggle(
            val => etcConfig.enableSleepStop = val,
            () => etcConfig.enableSleepStop,
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionSleepStop)
            );

        // Binds to Invoke on the private event field, so the work is done by whatever subscribed
        // to onClickClearCache.
        var clearCache = new ConfigElement_Button(
            _onClickClearCache.Invoke,
            () => StringTable.GetStringTable(StringTable.TableData.OptionExecute),
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionClearCache)
            );

        // Pressing this only raises onClickDefault. This method does not call Default itself, so
        // any reset comes from listeners of that event.
        var reset = new ConfigElement_Button(
            _onClickDefault.Invoke,
            () => StringTable.GetStringTable(StringTable.TableData.OptionExecute),
            alwaysEditFunc,
            StringTable.GetStringTable(StringTable.TableData.OptionDefault)
            );

        var elements = new List<IConfigElement>();
        elements.Add(blackListPlayerDisp);
        elements.Add(sleepStop);
        elements.Add(clearCache);
        elements.Add(reset);

        return new ConfigPage(
            StringTable.GetStringTable(StringTable.TableData.OptionPageSystem),
            elements.ToArray()
            );
    }
}
}
