/*
 * Holds graphics options stored in PlayerPrefs and answers per-character questions about avatar,
 * pet and effect quality, damage number visibility and image scaling. The preset property drives
 * the six per-category quality values. Assigning it reruns LoadQualityDetail, which either fills
 * them from the preset or, for Custom, reads them from storage, so the preset must be set before
 * any individual quality. Quality setters clamp their input. The query methods compare QualityType
 * values and relationship data (party, guild, friends) against the current player from
 * PlayerController.inst. Nothing is persisted until Save.
 */
using UnityEngine;

namespace Config
{
    public class GraphicConfig : ConfigBase
    {
        /// <summary>
        /// The quality fields start at Middle through initializers, which run before the base
        /// constructor, so Default and Load already see these values as fallbacks.
        /// </summary>
        private PresetType _preset;
        private QualityType _quality_MyPlayer = QualityType.Middle;
        private QualityType _quality_Guild = QualityType.Middle;
        private QualityType _quality_Friend = QualityType.Middle;
        private QualityType _quality_Party = QualityType.Middle;
        private QualityType _quality_OtherPlayer = QualityType.Middle;
        private QualityType _quality_Image = QualityType.Middle;

        public PresetType preset
        {
            get { return _preset; }
            set
            {
                _preset = value;
                // Every preset assignment overwrites all six quality values, including the ones
                // made in Load, Default, Replace and SetForceLowSetting.
                LoadQualityDetail(value);
            }
        }

        public QualityType quality_MyPlayer
        {
            get { return _quality_MyPlayer; }
            // Player-category qualities accept only High or Middle; Low, None or an out-of-range
            // value becomes Middle.
            set { _quality_MyPlayer = Clamp2Step(value); }
        }

        public QualityType quality_Guild
        {
            get { return _quality_Guild; }
            set { _quality_Guild = Clamp2Step(value); }
        }

        public QualityType quality_Friend
        {
            get { return _quality_Friend; }
            set { _quality_Friend = Clamp2Step(value); }
        }

        public QualityType quality_Party
        {
            get { return _quality_Party; }
            set { _quality_Party = Clamp2Step(value); }
        }

        public QualityType quality_OtherPlayer
        {
            get { return _quality_OtherPlayer; }
            set { _quality_OtherPlayer = Clamp2Step(value); }
        }

        public QualityType quality_Image
        {
            get { return _quality_Image; }
            // Image quality keeps High, Middle or Low; None or an out-of-range value becomes Low.
            set { _quality_Image = Clamp3Step(value); }
        }

        public DrawScopeType drawScope_Effect { get; set; }
        public DrawScopeType drawScope_DamageValue { get; set; }
        public DrawScopeType drawScope_Pet { get; set; }
        public DrawNumType drawNum { get; set; }
        public DrawDistanceType drawDistance { get; set; }
        public ScreenResolution.ScreenSizeType screenSize { get; set; }
        public bool dispDamageEffect { get; set; }
        /// <summary>
        /// Set by SetForceLowSetting; Default never resets it, so it keeps its loaded or assigned
        /// value.
        /// </summary>
        public bool forceLowApplied { get; set; }

        public override void Load()
        {
            // The preset is read first because its setter loads the quality values; for Custom
            // this also reads the six GraphicQuality keys.
            preset = (PresetType)PlayerPrefs.GetInt("GraphicQualityPreset", (int)preset);
            drawScope_Effect = (DrawScopeType)PlayerPrefs.GetInt("GraphicDrawScope_Effect", (int)drawScope_Effect);
            drawScope_DamageValue = (DrawScopeType)PlayerPrefs.GetInt("GraphicDrawScope_DamageValue", (int)drawScope_DamageValue);
            drawScope_Pet = (DrawScopeType)PlayerPrefs.GetInt("GraphicDrawScope_Pet", (int)drawScope_Pet);
            drawNum = (DrawNumType)PlayerPrefs.GetInt("OptionGraphicPersonNum", (int)drawNum);
            drawDistance = (DrawDistanceType)PlayerPrefs.GetInt("OptionGraphicDistance", (int)drawDistance);
            screenSize = (ScreenResolution.ScreenSizeType)PlayerPrefs.GetInt("OptionGraphicScreenSize", (int)screenSize);
            dispDamageEffect = PlayerPrefs.GetInt("OptionDamageEffect", dispDamageEffect ? 1 : 0) == 1;
            // Read like the other flags: true only for a stored 1.
            forceLowApplied = PlayerPrefs.GetInt("OptionGraphicForceLow", forceLowApplied ? 1 : 0) == 1;
        }

        public override void Save()
        {
            PlayerPrefs.SetInt("GraphicQualityPreset", (int)preset);
            // Per-category qualities are written only for Custom, since other presets rebuild them
            // on load; values stored earlier under Custom stay in storage untouched.
            if (preset == PresetType.Custom)
            {
                PlayerPrefs.SetInt("GraphicQuality_MyPlayer", (int)quality_MyPlayer);
                PlayerPrefs.SetInt("GraphicQuality_Guild", (int)quality_Guild);
                PlayerPrefs.SetInt("GraphicQuality_Friend", (int)quality_Friend);
                PlayerPrefs.SetInt("GraphicQuality_Party", (int)quality_Party);
                PlayerPrefs.SetInt("GraphicQuality_OtherPlayer", (int)quality_OtherPlayer);
                PlayerPrefs.SetInt("GraphicQuality_Image", (int)quality_Image);
            }
            PlayerPrefs.SetInt("GraphicDrawScope_Effect", (int)drawScope_Effect);
            PlayerPrefs.SetInt("GraphicDrawScope_DamageValue", (int)drawScope_DamageValue);
            PlayerPrefs.SetInt("GraphicDrawScope_Pet", (int)drawScope_Pet);
            PlayerPrefs.SetInt("OptionGraphicPersonNum", (int)drawNum);
            PlayerPrefs.SetInt("OptionGraphicDistance", (int)drawDistance);
            PlayerPrefs.SetInt("OptionGraphicScreenSize", (int)screenSize);
            PlayerPrefs.SetInt("OptionDamageEffect", dispDamageEffect ? 1 : 0);
            PlayerPrefs.SetInt("OptionGraphicForceLow", forceLowApplied ? 1 : 0);
        }

        public override void Default()
        {
            // The High preset sets all six qualities to High, and screen size comes from
            // ScreenResolution. forceLowApplied is left as it is.
            preset = PresetType.High;
            drawScope_Effect = DrawScopeType.All;
            drawScope_DamageValue = DrawScopeType.All;
            drawScope_Pet = DrawScopeType.All;
            drawNum = DrawNumType.Middle;
            drawDistance = DrawDistanceType.Short;
            screenSize = ScreenResolution.GetDefaultScreenSizeType();
            dispDamageEffect = true;
        }

        public override void Replace(ConfigBase config)
        {
            // Throws InvalidCastException for a non-GraphicConfig; forceLowApplied is not copied.
            GraphicConfig other = (GraphicConfig)config;
            // Assigning the preset already rebuilds the qualities, reading them from storage when
            // the preset is Custom. The Custom branch then overwrites them with the other config's
            // values, which may not be saved yet.
            preset = other.preset;
            if (preset == PresetType.Custom)
            {
                quality_MyPlayer = other.quality_MyPlayer;
                quality_Guild = other.quality_Guild;
                quality_Friend = other.quality_Friend;
                quality_Party = other.quality_Party;
                quality_OtherPlayer = other.quality_OtherPlayer;
                quality_Image = other.quality_Image;
            }
            drawScope_Effect = other.drawScope_Effect;
            drawScope_DamageValue = other.drawScope_DamageValue;
            drawScope_Pet = other.drawScope_Pet;
            drawNum = other.drawNum;
            drawDistance = other.drawDistance;
            screenSize = other.screenSize;
            dispDamageEffect = other.dispDamageEffect;
        }

        /// <summary>
        /// 再ログインが必要な変更があるか
        /// </summary>
        public bool IsRequestRelogin(GraphicConfig newConfig)
        {
            // Only the six quality values count; the preset, draw scopes and screen size never
            // request a relogin. Example: if only quality_Image differs, Middle versus High, the
            // result is true.
            bool changed = false;
            changed |= quality_MyPlayer != newConfig.quality_MyPlayer;
            changed |= quality_Guild != newConfig.quality_Guild;
            changed |= quality_Friend != newConfig.quality_Friend;
            changed |= quality_Party != newConfig.quality_Party;
            changed |= quality_OtherPlayer != newConfig.quality_OtherPlayer;
            changed |= quality_Image != newConfig.quality_Image;
            return changed;
        }

        public void RevertReloginSetting(GraphicConfig newConfig)
        {
            // Reassigning the preset rebuilds the qualities from that preset, or from the stored
            // keys for Custom. Custom qualities therefore come from storage, not from newConfig's
            // unsaved values.
            preset = newConfig.preset;
        }

        public void SetBatterySafeSetting()
        {
            // Lowers draw range, character count, damage numbers and effects in memory only. Pet
            // scope and qualities stay as they are, and nothing is saved.
            drawDistance = DrawDistanceType.Short;
            drawNum = DrawNumType.Low;
            drawScope_DamageValue = DrawScopeType.Nobody;
            drawScope_Effect = DrawScopeType.Nobody;
            dispDamageEffect = false;
        }

        public void RevertBatterySafeSetting()
        {
            // Restores by rerunning Default and Load, so any change not yet saved is lost along
            // with the battery-safe values.
            Default();
            Load();
        }

        public void SetForceLowSetting()
        {
            // The Low preset maps every quality to Middle, because LoadQualityDetail treats Low
            // like Middle. These changes, including forceLowApplied, persist only after Save.
            preset = PresetType.Low;
            drawScope_Effect = DrawScopeType.Own;
            drawScope_DamageValue = DrawScopeType.Own;
            drawScope_Pet = DrawScopeType.Own;
            drawNum = DrawNumType.Low;
            drawDistance = DrawDistanceType.Short;
            screenSize = ScreenResolution.ScreenSizeType.Low;
            dispDamageEffect = false;
            forceLowApplied = true;
        }

        private void LoadQualityDetail(PresetType type)
        {
            // Custom reads each stored quality with the current value as fallback and passes it
            // through the clamping setters. High sets all six to High. Low, Middle and any other
            // value set all six to Middle.
            switch (type)
            {
                case PresetType.Custom:
                    quality_MyPlayer = (QualityType)PlayerPrefs.GetInt("GraphicQuality_MyPlayer", (int)quality_MyPlayer);
                    quality_Guild = (QualityType)PlayerPrefs.GetInt("GraphicQuality_Guild", (int)quality_Guild);
                    quality_Friend = (QualityType)PlayerPrefs.GetInt("GraphicQuality_Friend", (int)quality_Friend);
                    quality_Party = (QualityType)PlayerPrefs.GetInt("GraphicQuality_Party", (int)quality_Party);
                    quality_OtherPlayer = (QualityType)PlayerPrefs.GetInt("GraphicQuality_OtherPlayer", (int)quality_OtherPlayer);
                    quality_Image = (QualityType)PlayerPrefs.GetInt("GraphicQuality_Image", (int)quality_Image);
                    break;
                case PresetType.High:
                    quality_MyPlayer = QualityType.High;
                    quality_Guild = QualityType.High;
                    quality_Friend = QualityType.High;
                    quality_Party = QualityType.High;
                    quality_OtherPlayer = QualityType.High;
                    quality_Image = QualityType.High;
                    break;
                case PresetType.Low:
                case PresetType.Middle:
                default:
                    quality_MyPlayer = QualityType.Middle;
                    quality_Guild = QualityType.Middle;
                    quality_Friend = QualityType.Middle;
                    quality_Party = QualityType.Middle;
                    quality_OtherPlayer = QualityType.Middle;
                    quality_Image = QualityType.Middle;
                    break;
            }
        }

        private QualityType Clamp3Step(QualityType quality)
        {
            switch (quality)
            {
                case QualityType.High:
                case QualityType.Middle:
                case QualityType.Low:
                    return quality;
            }
            return QualityType.Low;
        }

        private QualityType Clamp2Step(QualityType quality)
        {
            switch (quality)
            {
                case QualityType.High:
                case QualityType.Middle:
                    return quality;
                default:
                    return QualityType.Middle;
            }
        }

        /// <summary>
        /// Suffix chosen from image quality: empty for High, _mid for Middle, _low otherwise.
        /// </summary>
        public string LowImageSuffix
        {
            get
            {
                if (quality_Image == QualityType.High) return string.Empty;
                return quality_Image == QualityType.Middle ? "_mid" : "_low";
            }
        }

        public QualityType GetAvatarQuality(FieldPlayerController fpc)
        {
            // Without a fieldPlayer the relation checks below can't run, so the other-player
            // quality is used.
            if (!fpc.fieldPlayer)
            {
                return quality_OtherPlayer;
            }

            switch (fpc.fieldPlayer.playerType)
            {
                case GameConstants.PlayerType.Pc:
                    return quality_MyPlayer;
                case GameConstants.PlayerType.Npc:
                    return QualityType.High;
                case GameConstants.PlayerType.Dummy:
                    return QualityType.High;
                default:
                    // Other players start at None and take the highest of the friend, party and
                    // guild qualities that apply, relying on None < Low < Middle < High. Example:
                    // friend Middle and party High gives High. A player with none of these
                    // relations gets the other-player quality.
                    QualityType quality = QualityType.None;
                    if (GameSystem.inst.friendDatas.IsFriend(fpc.fieldPlayer.playerNo))
                    {
                        quality = quality_Friend;
                    }
                    if (fpc.IsPartyMember)
                    {
                        if (quality < quality_Party) quality = quality_Party;
                    }
                    // guildNo must be positive, so a guildNo of 0 never matches even when the own
                    // player's is also 0.
                    if (fpc.fieldPlayer.guildNo > 0 && fpc.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo)
                    {
                        if (quality < quality_Guild) quality = quality_Guild;
                    }
                    if (quality != QualityType.None)
                    {
                        return quality;
                    }
                    return quality_OtherPlayer;
            }
        }

        public QualityType GetPreviewAvatarQuality(FieldPlayerController fpc)
        {
            // Preview ignores the argument and always returns High.
            return QualityType.High;
        }

        public QualityType GetPetQuality(PetController petController)
        {
            // A pet without an owner gets None.
            if (!petController.OwnerPlayer)
            {
                return QualityType.None;
            }
            return GetPetQuality(petController.OwnerPlayer);
        }

        public QualityType GetPetQuality(FieldPlayerController fpc)
        {
            // Pets get only High or None. High is returned when the owner falls inside the pet
            // draw scope: All covers everyone and Own only the local player. Otherwise, including
            // for Nobody, the result is None.
            switch (drawScope_Pet)
            {
                case DrawScopeType.All:
                    return QualityType.High;
                case DrawScopeType.PartyAndGuild:
                    if (fpc.isOwnPC || fpc.IsPartyMember || (fpc.fieldPlayer.guildNo > 0 && fpc.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo))
                    {
                        return QualityType.High;
                    }
                    break;
                case DrawScopeType.Party:
                    if (fpc.isOwnPC || fpc.IsPartyMember)
                    {
                        return QualityType.High;
                    }
                    break;
                case DrawScopeType.Own:
                    if (fpc.isOwnPC)
                    {
                        return QualityType.High;
                    }
                    break;
            }
            return QualityType.None;
        }

        public QualityType GetEffectQualityType(FieldPlayerController fpc)
        {
            // With DevelopFlag set and the scene debug switch on, Low is returned before any scope
            // check.
            if (GameSystemBase.DevelopFlag && SceneManager.inst.dbg_own_eff_low)
            {
                return QualityType.Low;
            }
            if (drawScope_Effect == DrawScopeType.All)
            {
                return QualityType.High;
            }
            if (drawScope_Effect == DrawScopeType.Nobody)
            {
                return QualityType.None;
            }

            // For scopes between Nobody and All, Pc and Npc owners get High and Dummy gets None.
            // Other players need party membership for Party, or party or same guild for
            // PartyAndGuild, so the Own scope gives them None.
            switch (fpc.fieldPlayer.playerType)
            {
                case GameConstants.PlayerType.Pc:
                case GameConstants.PlayerType.Npc:
                    return QualityType.High;
                case GameConstants.PlayerType.Dummy:
                    return QualityType.None;
                default:
                    switch (drawScope_Effect)
                    {
                        case DrawScopeType.PartyAndGuild:
                            if (fpc.IsPartyMember || (fpc.fieldPlayer.guildNo > 0 && fpc.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo))
                            {
                                return QualityType.High;
                            }
                            break;
                        case DrawScopeType.Party:
                            if (fpc.IsPartyMember)
                            {
                                return QualityType.High;
                            }
                            break;
                    }
                    return QualityType.None;
            }
        }

        public Vector2 GetImageSize(Vector2 originalSize)
        {
            // Each axis is rounded to an int, then scaled. Example: 100 x 50 at Middle gives 75 x
            // 38, since 50 * 0.75 = 37.5 rounds up.
            originalSize.x = GetImageSize(Mathf.RoundToInt(originalSize.x));
            originalSize.y = GetImageSize(Mathf.RoundToInt(originalSize.y));
            return originalSize;
        }

        public int GetImageSize(int originalSize)
        {
            // Scales by image quality, rounding up: High keeps the size, Middle uses 75 percent,
            // and Low or any other value uses 50 percent. Example: 101 at Low gives 51.
            switch (quality_Image)
            {
                case QualityType.High:
                    return originalSize;
                case QualityType.Middle:
                    return Mathf.CeilToInt(originalSize * 0.75f);
                case QualityType.Low:
                default:
                    return Mathf.CeilToInt(originalSize * 0.5f);
            }
        }

        /// <summary>
        /// ダメージ値を表示するか
        /// </summary>
        public bool GetDamageValueDraw(FieldPlayerController targetFPC, int atk_pl_no)
        {
            int targetNo = targetFPC.fieldPlayer.playerNo;
            int ownNo = PlayerController.inst.fieldPlayer.playerNo;

            // Each wider scope includes the narrower ones. First comes the own player as target or
            // attacker, then party membership of either, then same guild for the target or for the
            // attacker. The attacker is looked up through OPCManager, and the guild check is
            // skipped if no attacker is found.
            switch (drawScope_DamageValue)
            {
                case DrawScopeType.All:
                    return true;
                case DrawScopeType.Own:
                    return targetNo == ownNo || atk_pl_no == ownNo;
                case DrawScopeType.Party:
                    if (targetNo == ownNo || atk_pl_no == ownNo)
                    {
                        return true;
                    }
                    return targetFPC.IsPartyMember || PartyManager.inst.IsPartyMember(atk_pl_no);
                case DrawScopeType.PartyAndGuild:
                    if (targetNo == ownNo || atk_pl_no == ownNo)
                    {
                        return true;
                    }
                    if (targetFPC.IsPartyMember || PartyManager.inst.IsPartyMember(atk_pl_no))
                    {
                        return true;
                    }
                    if (targetFPC.fieldPlayer.guildNo > 0 && targetFPC.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo)
                    {
                        return true;
                    }
                    FieldPlayerController attacker = OPCManager.inst.GetOPCByPlayerNo(atk_pl_no);
                    if (attacker && attacker.fieldPlayer.guildNo > 0 && attacker.fieldPlayer.guildNo == PlayerController.inst.fieldPlayer.guildNo)
                    {
                        return true;
                    }
                    return false;
                case DrawScopeType.Nobody:
                // Nobody, or any unlisted value, hides every damage number.
                default:
                    return false;
            }
        }

        public enum DrawDistanceType
        {
            None = 0,
            Short = 1,
            Middle = 2,
            Long = 3,
        }

        public enum DrawNumType
        {
            None = 0,
            Low = 1,
            Middle = 2,
            High = 3,
        }

        /// <summary>
        /// Ordered from narrowest to widest. Values are stored as ints, so renumbering them changes
        /// saved settings.
        /// </summary>
        public enum DrawScopeType
        {
            Nobody = 0,
            Own = 1,
            Party = 2,
            PartyAndGuild = 3,
            All = 4,
        }

        /// <summary>
        /// The preset is stored as this int; None falls into the Middle branch of
        /// LoadQualityDetail.
        /// </summary>
        public enum PresetType
        {
            None = 0,
            Low = 1,
            Middle = 2,
            High = 3,
            Custom = 4,
        }

        /// <summary>
        /// GetAvatarQuality compares these values with &lt;, so the numeric order None &lt; Low
        /// &lt; Middle &lt; High must be kept.
        /// </summary>
        public enum QualityType
        {
            None = 0,
            Low = 1,
            Middle = 2,
            High = 3,
        }
    }
}
