/*
 * Holds one process-wide set of client data tables and asset caches, reached through the static
 * instance field. Every table object is built by a field initializer when the private constructor
 * runs, so each field already holds an object before any caller reads it; nothing in this class
 * fills the tables. The fields are public and writable, so a value stored here by one part of the
 * client is seen by every other part that reads through instance. dispose tears the set down field
 * by field: it calls the cleanup method each type offers (Clear, dispose or Dispose) and, for most
 * of them, then sets the field to null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The constructor is private and the only instance lives in a static readonly field, so exactly
/// one object of this class ever exists. Because that field cannot be reassigned, a call to dispose
/// leaves the same instance in place with its released fields set to null. Code that runs after
/// teardown reads those nulls through instance.
/// </summary>
public class GlobalResources
{
    /// <summary>
    /// The CLR runs this static initializer once, under its type-initialization lock, before the
    /// first access to a static field of the class. Every table constructor therefore runs at that
    /// point. If any of them throws, C# raises TypeInitializationException, and it raises it again
    /// on every later access to instance, so one failing table constructor makes the whole set
    /// unreachable.
    /// </summary>
    public static readonly GlobalResources instance = new GlobalResources();

    /// <summary>
    /// xls/datの更新日時
    /// </summary>
    public static string XlsDatDateInfo;

    /// <summary>
    /// The first table released by dispose, which empties it with Clear and then sets the field to
    /// null. Like every field here it is public and not readonly, so other code can replace the
    /// object; dispose acts on whatever object the field holds at that moment.
    /// </summary>
    public AttackCollisionData attackCollisionData = new AttackCollisionData();
    public AttackCollisionGroupData attackCollisionGroupData = new AttackCollisionGroupData();
    /// <summary>
    /// Released in dispose through its lowercase dispose method rather than Clear. When this
    /// field's type changes, the call in dispose has to follow the method the new type actually
    /// exposes.
    /// </summary>
    public EffectData effectData = new EffectData();
    public MonsterData monsterData = new MonsterData();
    public NPCData npcData = new NPCData();
    public SkillData skillData = new SkillData();
    public SkillItemData skillItemData = new SkillItemData();
    public SysmotionData sysMotionData = new SysmotionData();
    public FieldMonsterData fieldMonsterData = new FieldMonsterData();
    public FieldPortalData fieldPortalData = new FieldPortalData();
    public FieldData fieldData = new FieldData();
    /// <summary>
    /// Released in dispose through the capitalised Dispose. The three spellings of the cleanup call
    /// in dispose follow each field's type, so a new table must be paired with whichever method its
    /// type declares.
    /// </summary>
    public ItemData itemData = new ItemData();
    public WeaponCategoryData weaponCategoryData = new WeaponCategoryData();
    /// <summary>
    /// dispose does not reference this field, so it keeps its object after teardown. The separate
    /// features tables declared further down are released there.
    /// </summary>
    public FeaturesData featuresData = new FeaturesData();

    /// <summary>
    /// dispose does not reference this field; it still holds its object after teardown.
    /// </summary>
    public SkillTreeNodeList skillTreeNodeList = new SkillTreeNodeList();
    /// <summary>
    /// This field and the next share one type and differ only in the string passed to the
    /// constructor, which each object receives at construction. dispose references neither of them,
    /// so both keep their objects after teardown.
    /// </summary>
    public CharactorColorData charaHairColorList = new CharactorColorData("HairRGBs");
    public CharactorColorData charaSkinColorList = new CharactorColorData("SkinRGBs");
    /// <summary>
    /// Same pattern as the colour pair above: one type, two instances, distinguished only by the
    /// constructor string. dispose leaves both of them in place.
    /// </summary>
    public CharactorPartsData charaHairTypeList = new CharactorPartsData("Hairtypes");
    public CharactorPartsData charaFaceTypeList = new CharactorPartsData("Facetypes");
    public ShopItemData shopItemData = new ShopItemData();
    public WordOKData wordOKData = new WordOKData();
    public MainTowerTransportData mainTowerTransportData = new MainTowerTransportData();
    public WordNGChatData wordNGChatData = new WordNGChatData();
    /// <summary>
    /// dispose does not reference this field or motionData on the next line, although
    /// skillMotionData two lines below is cleared and nulled there.
    /// </summary>
    public MotionMoveData motionMoveData = new MotionMoveData();
    public MotionData motionData = new MotionData();
    public SkillMotionData skillMotionData = new SkillMotionData();

    /// <summary>
    /// ヘルプブック
    /// </summary>
    public HelpBookData helpBookData = new HelpBookData();
    public EmotionData emotionData = new EmotionData();
    /// <summary>
    /// 説明文
    /// </summary>
    public TutorialTextData tutorialTextData = new TutorialTextData();
    /// <summary>
    /// クライアント側
    /// </summary>
    public ClientRecipesData clientRecipesData = new ClientRecipesData();

    /// <summary>
    /// Maps a string key to a Unity AnimationClip. At the end of dispose the only step taken is
    /// setting this field to null: the dictionary is not cleared and the clips it held are not
    /// destroyed or unloaded by this code, so they stay alive while anything else still references
    /// them.
    /// </summary>
    public CompactDictionary<string, AnimationClip> motionAnimClip = new CompactDictionary<string, AnimationClip>();
    /// <summary>
    /// Maps a string key to a Unity AudioClip. It is torn down like motionAnimClip: the field is
    /// set to null at the end of dispose, with no Clear call and no action on the clips themselves.
    /// </summary>
    public CompactDictionary<string, AudioClip> audioClip = new CompactDictionary<string, AudioClip>();
    /// <summary>
    /// dispose does not reference this field; after teardown it still holds its object.
    /// </summary>
    public CharacterCreateSelectionData charCreateSelDat = new CharacterCreateSelectionData();
    public GuildSkillData guildSkillData = new GuildSkillData();
    public PvRuleData pvRuleData = new PvRuleData();
    public AchievementData achievementData = new AchievementData();
    public ConstData constData = new ConstData();
    /// <summary>
    /// dispose does not reference this field or fieldSpecialInfoList two lines below; both keep
    /// their objects after teardown.
    /// </summary>
    public ServerMappingInfoList serverMappingInfoList = new ServerMappingInfoList();
    public FieldEntranceData fieldEntranceData = new FieldEntranceData();
    public FieldSpecials fieldSpecialInfoList = new FieldSpecials();
    public ItemLevelData itemLevelData = new ItemLevelData();
    /// <summary>
    /// Released in dispose with its lowercase dispose method, and nulled afterwards.
    /// </summary>
    public AISkillSetData aiSkillSetData = new AISkillSetData();
    public GuildStyleData guildStyleData = new GuildStyleData();
    public NpcTextData npcTextData = new NpcTextData();
    public QuestData questData = new QuestData();
    public EvolutionDungeonData evoDungeonData = new EvolutionDungeonData();
    public BuffExData buffExData = new BuffExData();
    /// <summary>
    /// 二番目の特徴に関するテーブル
    /// </summary>
    public SecondFeatureSettingData secondFeatureSettingData = new SecondFeatureSettingData();
    /// <summary>
    /// 正式版PV
    /// </summary>
    public OfficialPvData officialPvData = new OfficialPvData();
    /// <summary>
    /// 正規PV
    /// </summary>
    public OfficialPvRulesData officialPvRuleData = new OfficialPvRulesData();
    /// <summary>
    /// Released in dispose with Dispose and then nulled, in the same block sequence as the other
    /// guild style table.
    /// </summary>
    public GuildStyleLevelData guildStyleLevelData = new GuildStyleLevelData();
    /// <summary>
    /// 揃いの装備の装備組み合わせと必要数のデータ
    /// </summary>
    public ItemAvatarSetsData itemAvatarSetsData = new ItemAvatarSetsData();
    /// <summary>
    /// 武器装備の種別データ
    /// </summary>
    public WeaponTypeData wepTypeData = new WeaponTypeData();
    /// <summary>
    /// ギルドランク上げに関するデータ
    /// </summary>
    public GuildRankUpData guildRankUpData = new GuildRankUpData();
    /// <summary>
    /// 連続ログインボーナスの情報を管理するデータ
    /// </summary>
    public LoginBonussData loginBonussData = new LoginBonussData();
    /// <summary>
    /// スロットバフに関するテーブル
    /// </summary>
    public SlotBuffData slotBuffData = new SlotBuffData();

    /// <summary>
    /// ランダムに発生するフィールドモンスター
    /// </summary>
    public RandomFieldMonsterData randomFieldMonsterData = new RandomFieldMonsterData();

    /// <summary>
    /// Emptied with Clear in dispose and then nulled.
    /// </summary>
    public ElementData elementData = new ElementData();
    /// <summary>
    /// 攻城とりのデータ
    /// </summary>
    public SiegeFortsData siegeFortsData = new SiegeFortsData();
    /// <summary>
    /// 攻城戦のスケジュール
    /// </summary>
    public SiegeTimeTableData siegeTimeTableData = new SiegeTimeTableData();
    /// <summary>
    /// 拠点・制圧拠点・機動要塞が持つ攻城戦当日のデータ
    /// </summary>
    public SiegeObjectData siegeObjectData = new SiegeObjectData();

    /// <summary>
    /// 重要なWebViewのURL集
    /// </summary>
    public WebViewUrlData webViewUrlData = new WebViewUrlData();

    /// <summary>
    /// This field and the three hair salon tables after it are released next to each other in
    /// dispose, each with Dispose followed by null. When a fifth one is added, its cleanup block
    /// belongs with theirs.
    /// </summary>
    public HairSalonColorListData hairSalonColorData = new HairSalonColorListData();
    public HairSalonTypeListData hairSalonTypeData = new HairSalonTypeListData();
    public HairSalonFaceListData hairSalonFaceTypeData = new HairSalonFaceListData();
    public HairSalonSkinColorListData hairSalonSkinColorData = new HairSalonSkinColorListData();
    /// <summary>
    /// 図鑑で使うアイテムのデータ
    /// </summary>
    public CollectBookItemData collectBookItemData = new CollectBookItemData();
    /// <summary>
    /// Released with Dispose and nulled in dispose, just after the collection book table.
    /// </summary>
    public OfficialPvTournamentData officialPvTournamentData = new OfficialPvTournamentData();
    /// <summary>
    /// チャレンジダンジョン
    /// </summary>
    public ChallengeDungeonData challeDungeonData = new ChallengeDungeonData();
    /// <summary>
    /// チャレンジダンジョンフロア
    /// </summary>
    public ChallengeDungeonFloorData challeDungeonFloorData = new ChallengeDungeonFloorData();
    /// <summary>
    /// 納刀に関する設定
    /// </summary>
    public SheatheSettingsData sheatheSettingsData = new SheatheSettingsData();
    /// <summary>
    /// This table and the two technical battle reward tables after it are released with different
    /// calls in dispose: Clear for this one, lowercase dispose for the reward table, and Clear
    /// again for the ranking reward table.
    /// </summary>
    public TechnicalBattleData technicalBattleData = new TechnicalBattleData();
    /// <summary>
    /// 技術戦
    /// </summary>
    public TechnicalBattleRewardData technicalBattleRewardData = new TechnicalBattleRewardData();
    public TechnicalBattleRankingRewardData technicalBattleRankingRewardData = new TechnicalBattleRankingRewardData();
    /// <summary>
    /// dispose does not reference this field; it keeps its object after teardown.
    /// </summary>
    public CharacterCreateEquipData charaCreateEquips = new CharacterCreateEquipData();
    public AddSpecialTextToName addSpecialTextToName = new AddSpecialTextToName();

    /// <summary>
    /// ペット
    /// </summary>
    public PetsData petsData = new PetsData();
    /// <summary>
    /// ペットレベル
    /// </summary>
    public PetLevelsData petLevelsData = new PetLevelsData();
    /// <summary>
    /// ペット図鑑
    /// </summary>
    public PetCollectsData petCollectsData = new PetCollectsData();
    /// <summary>
    /// モンスター図鑑
    /// </summary>
    public MonsterCollectsData monsterCollectsData = new MonsterCollectsData();
    /// <summary>
    /// Released with Dispose in dispose, whereas the monster collection table above it is emptied
    /// with Clear.
    /// </summary>
    public MonsterDropData monsterDropData = new MonsterDropData();

    /// <summary>
    /// WvWオブジェクト
    /// </summary>
    public WvWObjectData wvwObjectData = new WvWObjectData();

    /// <summary>
    /// WvW移動装置
    /// </summary>
    public WvWTransportData wvwTransportData = new WvWTransportData();

    /// <summary>
    /// WvW画面左下操作オブジェクトメニュー
    /// </summary>
    public WvWControlObjectMenuData wvwControlObjectMenuData = new WvWControlObjectMenuData();

    /// <summary>
    /// wvw拠点データ
    /// </summary>
    public WvWFieldData wvwFieldData = new WvWFieldData();

    /// <summary>
    /// dispose does not reference this field. The WvW object, transport, menu, field and rank
    /// tables around it are each cleared and nulled there.
    /// </summary>
    public WvWTimeTableData wvwTimeTableData = new WvWTimeTableData();
    /// <summary>
    /// WvWランキング
    /// </summary>
    public WvWRankData wvwRankData = new WvWRankData();
    /// <summary>
    /// ユーザーレイド
    /// </summary>
    public UserRaidData userRaidData = new UserRaidData();
    /// <summary>
    /// ギルドガーディアン
    /// </summary>
    public GuildGuardianData guildGuardianData = new GuildGuardianData();
    /// <summary>
    /// ペット餌
    /// </summary>
    public PetFoodItemData petFoodItemData = new PetFoodItemData();
    /// <summary>
    /// ガーディアンレベル
    /// </summary>
    public GuardianLevelsData guardianLevelsData = new GuardianLevelsData();
    /// <summary>
    /// ギルドガーディアン
    /// </summary>
    public GuildGuardianInfoListData guildGuardianInfoListData = new GuildGuardianInfoListData();
    /// <summary>
    /// ギルドガーディアン
    /// </summary>
    public GuildGuardianFacilityData guildGuardianFacilityData = new GuildGuardianFacilityData();
    /// <summary>
    /// ギルドガーディアン
    /// </summary>
    public GuildGuardianFacilityExpData guildGuardianFacilityExpData = new GuildGuardianFacilityExpData();
    /// <summary>
    /// 覚醒
    /// </summary>
    public ItemArousalsData itemArousalData = new ItemArousalsData();

    /// <summary>
    /// Released in dispose with its lowercase dispose method and then nulled.
    /// </summary>
    public StatusUpDefsData statusUpDefsData = new StatusUpDefsData();

    /// <summary>
    /// ガチャ
    /// </summary>
    public GameGachasData gameGachasData = new GameGachasData();

    /// <summary>
    /// 強化ポイント交換
    /// </summary>
    public AvatarRecycle2Data avatarRecycle2Data = new AvatarRecycle2Data();

    /// <summary>
    /// dispose does not reference this field; it keeps its object after teardown.
    /// </summary>
    public MonsterRaceData monsterRaceData = new MonsterRaceData();

    public ItemTypeEnhanceData itemTypeEnhanceData = new ItemTypeEnhanceData();
    /// <summary>
    /// Emptied with Clear and nulled in dispose, between the enhance table and the tips table.
    /// </summary>
    public BuffIconData buffIconData = new BuffIconData();

    public TipsData tipsData = new TipsData();

    public LeaguePointRewardData leaguePointRewardData = new LeaguePointRewardData();

    public LeaguePvRankingRewardData leaguePvRankingRewardData = new LeaguePvRankingRewardData();

    public LeagueGvRankingRewardData leagueGvRankingRewardData = new LeagueGvRankingRewardData();

    /// <summary>
    /// フィールド別でカメラの基準位置、追従する速度の初期設定を持つデータ
    /// </summary>
    public FixedCameraSettingsData fixedCameraSettingsData = new FixedCameraSettingsData();
    /// <summary>
    /// ギルドルーム拠点経営
    /// </summary>
    public GuildRoomFacilityData guildRoomFacilityData = new GuildRoomFacilityData();
    /// <summary>
    /// This table and the two after it are each released with lowercase dispose and then nulled. In
    /// dispose the facility level-up table comes before the rental section table, the reverse of
    /// the order in which they are declared here.
    /// </summary>
    public GuildRoomFarmLevelUpData guildRoomFarmLevelUpData = new GuildRoomFarmLevelUpData();
    public GuildRoomRentalSectionData guildRoomRentalSectionData = new GuildRoomRentalSectionData();
    public GuildRoomFacilityLevelUpData guildRoomFacilityLevelUpData = new GuildRoomFacilityLevelUpData();
       
    /// <summary>
    /// 種
    /// </summary>
    public GuildRoomSeedItemData guildRoomSeedItemData = new GuildRoomSeedItemData();
    /// <summary>
    /// 種抽選
    /// </summary>
    public GuildRoomSeedLotteryData guildRoomSeedLotteryData = new GuildRoomSeedLotteryData();
    /// <summary>
    /// 農園の配置
    /// </summary>
    public GuildRoomFarmPlacementData guildRoomFarmPlacementData = new GuildRoomFarmPlacementData();
    /// <summary>
    /// 栽培レベル毎の設定
    /// </summary>
    public GuildRoomFarmEffectData guildRoomFarmEffectData = new GuildRoomFarmEffectData();

    /// <summary>
    /// 家具
    /// </summary>
    public FurnitureData furnitureData = new FurnitureData();

    /// <summary>
    /// Declared between the two furniture tables, but released in dispose only after both of them,
    /// with lowercase dispose.
    /// </summary>
    public PreviewSettingData previewSettingData = new PreviewSettingData();

    /// <summary>
    /// 家具配置
    /// </summary>
    public FurniturePlacementData furniturePlacementData = new FurniturePlacementData();

    /// <summary>
    /// ギルドルーム拠点住宅
    /// </summary>
    public GuildRoomHouseCategoryData guildRoomHouseCategoryData = new GuildRoomHouseCategoryData();
    /// <summary>
    /// This table and the next two, together with the house category table above them, are released
    /// in a row in dispose, each with lowercase dispose and then null.
    /// </summary>
    public GuildRoomHouseLevelUpData guildRoomHouseLevelUpData = new GuildRoomHouseLevelUpData();
    public GuildRoomHouseRecipeData guildRoomHouseRecipeData = new GuildRoomHouseRecipeData();
    public GuildRoomHouseSlotData guildRoomHouseSlotData = new GuildRoomHouseSlotData();

    /// <summary>
    /// ボイスの設定
    /// </summary>
    public VoiceData voiceSettingsData = new VoiceData();

    /// <summary>
    /// This table and emotionEffectData on the next line are both released with lowercase dispose
    /// and nulled.
    /// </summary>
    public SwitchActionData switchActionData = new SwitchActionData();
    public EmotionEffectData emotionEffectData = new EmotionEffectData();

    public TutorialMovieData tutorialMovieData = new TutorialMovieData();
    /// <summary>
    /// dispose does not reference this field; it keeps its object after teardown.
    /// </summary>
    public DefaultShortcutData defaultShortcutData = new DefaultShortcutData();
    public AppTutorialMovieData appTutorialMovieData = new AppTutorialMovieData();

    /// <summary>
    /// dispose references neither this field nor fixedShortcutSettingsData on the next line, so
    /// both keep their objects after teardown.
    /// </summary>
    public FixedShortcutData fixedShortcutData = new FixedShortcutData();
    public FixedShortcutSettingsData fixedShortcutSettingsData = new FixedShortcutSettingsData();

    /// <summary>
    /// Released with lowercase dispose and nulled, right after the two tutorial movie tables.
    /// </summary>
    public FieldStatusData fieldStatusData = new FieldStatusData();

    /// <summary>
    /// 街配置制作用の配置物データ
    /// </summary>
    public FieldObjectData fieldObjectData = new FieldObjectData();
    /// <summary>
    /// カスタムNPCデータ
    /// </summary>
    public CustomNPCData customNPCData = new CustomNPCData();
    /// <summary>
    /// わが家 制作レシピ
    /// </summary>
    public MyRoomRecipeData myRoomRecipeData = new MyRoomRecipeData();
    /// <summary>
    /// わが家 制作レシピ カテゴリ
    /// </summary>
    public MyRoomRecipeCategoryData myRoomRecipeCategoryData = new MyRoomRecipeCategoryData();
    /// <summary>
    /// わが家 家具ショップ
    /// </summary>
    public MyRoomShopItemData myRoomShopItemData = new MyRoomShopItemData();
    /// <summary>
    /// わが家 家具ショップ カテゴリ
    /// </summary>
    public MyRoomShopItemCategoryData myRoomShopItemCategoryData = new MyRoomShopItemCategoryData();
    /// <summary>
    /// わが家 施設タイプ
    /// </summary>
    public MyRoomTypeData myRoomTypeData = new MyRoomTypeData();
    /// <summary>
    /// わが家 施設ステータス
    /// </summary>
    public MyRoomHousingStatusData myRoomHousingStatusData = new MyRoomHousingStatusData();
    /// <summary>
    /// わが家 住宅サイズ
    /// </summary>
    public MyRoomSizeData myRoomSizeData = new MyRoomSizeData();
    /// <summary>
    /// わが家 家具配置
    /// </summary>
    public MyRoomFurniturePlacementData myRoomFurniturePlacementData = new MyRoomFurniturePlacementData();
    /// <summary>
    /// わが家 建築レベル ステータス補正データ
    /// </summary>
    public MyRoomLevelUpTableData myRoomLevelUpTableData = new MyRoomLevelUpTableData();
    /// <summary>
    /// 転生 発動条件
    /// </summary>
    public ReincarnationTriggerData reincarnationTriggerData = new ReincarnationTriggerData();
    /// <summary>
    /// 転生 レベルコスト
    /// </summary>
    public ReincarnationLevelCostData reincarnationLevelCostData = new ReincarnationLevelCostData();
    /// <summary>
    /// 転生 ステータス補正
    /// </summary>
    public ReincarnationBonusData reincarnationBonusData = new ReincarnationBonusData();


    /// <summary>
    /// NPCに設定されているurl集
    /// </summary>
    public NPCUrlData npcUrlData = new NPCUrlData();


    /// <summary>
    /// This table and the tables declared after it up to the exchange lineup table are each
    /// released in dispose with Dispose, except the cool-time exclude table, which uses lowercase
    /// dispose.
    /// </summary>
    public ItemElementFixEquipData itemElementFixEquipData = new ItemElementFixEquipData();

    public GuideLineData guideLineData = new GuideLineData();

    public ItemAstraStockExpData itemAstraStockExpData = new ItemAstraStockExpData();

    public SkillCoolTimeReduceExcludeData skillCoolTimeReduceExcludeData = new SkillCoolTimeReduceExcludeData();

    public NPCFilterData npcFilterData = new NPCFilterData();

    public QuestTransportRequestEquipData questTransportRequestEquipData = new QuestTransportRequestEquipData();

    public QuestGroupData questGroupData = new QuestGroupData();

    public WvWForceObjectData wvwForceObjectData = new WvWForceObjectData();

    public ItemExchangeCategoryData itemExchangeCategoryData = new ItemExchangeCategoryData();

    public ItemExchangeLineupData itemExchangeLineupData = new ItemExchangeLineupData();

    /// <summary>
    /// 部屋ごとの部屋情報モデルを持つデータ
    /// </summary>
    public MyRoomModelRoomData myRoomModelRoomData = new MyRoomModelRoomData();

    /// <summary>
    /// 復帰時に特定のフィールドにいる場合、デフォルトのフィールドが指定されるデータ
    /// </summary>
    public RecoveryInvalidFieldData recoveryInvalidFieldData = new RecoveryInvalidFieldData();

    /// <summary>
    /// 転生 ブースト
    /// </summary>
    public ReincarnationBonusSkillData reincarnationBonusSkillData = new ReincarnationBonusSkillData();

    /// <summary>
    /// Released with Dispose and nulled in dispose, after the reincarnation bonus skill table.
    /// </summary>
    public LeagueRankingRewardData leagueRankingRewardData = new LeagueRankingRewardData();

    /// <summary>
    /// リサイクルショップ
    /// </summary>
    public RecycleShopData recycleShopData = new RecycleShopData();

    /// <summary>
    /// 表示条件を満たすと表示されるメッセージ
    /// </summary>
    public ReachLevelMessageData reachLevelMessageData = new ReachLevelMessageData();

    /// <summary>
    /// WvW武器データ
    /// </summary>
    public WvWWeaponData wvwWeaponData = new WvWWeaponData();

    /// <summary>
    /// WvW武器に付与するスキルのテーブル
    /// </summary>
    public WvWWeaponSkillTableData wvwWeaponSkillTableData = new WvWWeaponSkillTableData();

    /// <summary>
    /// スキルブーストのテーブル
    /// </summary>
    public SkillBoostTableData skillBoostTableData = new SkillBoostTableData();

    /// <summary>
    /// 勧誘用のデータ
    /// </summary>
    public ContentInviteData contentInviteData = new ContentInviteData();

    /// <summary>
    /// チュートリアルから導線を辿っていない場合に使われるショートカット
    /// </summary>
    public FeaturesDefaultShortcutData featuresDefaultShortcutData = new FeaturesDefaultShortcutData();
    /// <summary>
    /// This table and featuresExampleAvatarData on the next line are released in dispose together
    /// with the default shortcut table declared just above them.
    /// </summary>
    public FeaturesDefaultSkillData featuresDefaultSkillData = new FeaturesDefaultSkillData();
    public FeaturesExampleAvatarData featuresExampleAvatarData = new FeaturesExampleAvatarData();

    /// <summary>
    /// 防衛戦のフィールドやモンスター出現情報データ
    /// </summary>
    public DefenseData defenseData = new DefenseData();
    /// <summary>
    /// 防衛戦のミッションのデータ
    /// </summary>
    public DefenseMissionData defenseMissionData = new DefenseMissionData();
    /// <summary>
    /// 防衛戦の報酬情報データ
    /// </summary>
    public DefenseRewardData defenseRewardData = new DefenseRewardData();
    /// <summary>
    /// 防衛戦の報酬情報データ
    /// </summary>
    public DefenseRankingRewardData defenseRankingRewardData = new DefenseRankingRewardData();
    /// <summary>
    /// 救助連絡可能クエスト情報データ
    /// </summary>
    public RescueableQuestData rescueableQuestData = new RescueableQuestData();

    /// <summary>
    /// キャンペーン情報 アイテムランキング
    /// </summary>
    public CampaignData campaignData = new CampaignData();
    /// <summary>
    /// キャンペーン情報 ユニット出現クエスト挑戦数ボーナス
    /// </summary>
    public UnitCampaignData unitCampaignData = new UnitCampaignData();
    /// <summary>
    /// dispose does not reference this field; it keeps its object after teardown.
    /// </summary>
    public AvatarsData avatarsData = new AvatarsData();
    /// <summary>
    /// ルーティーンダンジョンのキャンペーン対象ダンジョン情報データ
    /// </summary>
    public RoutineCampaignData routineCampaignData = new RoutineCampaignData();
    /// <summary>
    /// Emptied with Clear and nulled near the end of dispose, just before the two camera tables.
    /// </summary>
    public PickupEventData pickupEventData = new PickupEventData();

    /// <summary>
    /// オブジェクトの当たり判定データ
    /// </summary>
    public ObjectCollisionData objectCollisionData = new ObjectCollisionData();

    /// <summary>
    /// 総合ポイントランキングイベント情報データ
    /// </summary>
    public TotalPointRankingEventData totalPointRankingEventData = new TotalPointRankingEventData();

    /// <summary>
    /// 総合ポイントランキングイベントルーム情報データ
    /// </summary>
    public TotalPointRankingEventRoomData totalPointRankingEventRoomData = new TotalPointRankingEventRoomData();

    /// <summary>
    /// 総合ポイントランキングランキング報酬データ
    /// ※ランキング報酬とは別で参加報酬があるので
    /// 区別できるように名称にRankingをつける
    /// </summary>
    public TotalPointRankingEventRankingRewardData totalPointRankingEventRankingRewardData = new TotalPointRankingEventRankingRewardData();

    /// <summary>
    /// 総合ポイントランキングポイント報酬データ
    /// </summary>
    public TotalPointRankingEventPointRewardData totalPointRankingEventPointRewardData = new TotalPointRankingEventPointRewardData();

    /// <summary>
    /// カメラズーム値(近距離感)データ
    /// </summary>
    public CameraZoomData cameraZoomData = new CameraZoomData();

    /// <summary>
    /// Released with Dispose and nulled, directly after the camera zoom table.
    /// </summary>
    public CameraShakeData cameraShakeData = new CameraShakeData();

    /// <summary>
    /// スタンプ画像データ
    /// </summary>
    public StampData stampData = new StampData();

    /// <summary>
    /// 定義
    /// </summary>
    public EventDefinesData eventDefinesData = new EventDefinesData();

    /// <summary>
    /// 着せ替えプレビュー 中カテゴリーデータ
    /// </summary>
    public AvatarSetPreviewCategoryData avatarSetPreviewCategoryData = new AvatarSetPreviewCategoryData();

    /// <summary>
    /// 着せ替えプレビュー 小カテゴリーデータ
    /// </summary>
    public AvatarSetPreviewItemData avatarSetPreviewItemData = new AvatarSetPreviewItemData();

    /// <summary>
    /// Every field initializer in the class runs here, top to bottom, in declaration order. Because
    /// the constructor is private, only the static instance field can create an object, so each
    /// table constructor runs exactly once per process.
    /// </summary>
    private GlobalResources()
    {
    }

    /// <summary>
    /// Tears the shared tables down one block at a time. Each block first checks for null, because
    /// the fields are public and could already be null, calls the type's own cleanup method, and
    /// then drops the reference. A block whose field an earlier call set to null is skipped on a
    /// later call. The class declares no interface, so the lowercase name is reached only by direct
    /// calls, never by a using statement.
    /// </summary>
    public void dispose()
    {
        // The cleanup call has to come before the field is set to null. In the other order, the
        // object could no longer be reached from here and its contents would never be emptied.
        if (attackCollisionData != null)
        {
            attackCollisionData.Clear();
            attackCollisionData = null;
        }

        if (attackCollisionGroupData != null)
        {
            attackCollisionGroupData.Clear();
            attackCollisionGroupData = null;
        }

        if (effectData != null)
        {
            // This is the first block to call lowercase dispose rather than Clear; the method name
            // in each block follows the declared type of its field.
            effectData.dispose();
            effectData = null;
        }

        if (monsterData != null)
        {
            monsterData.Clear();
            monsterData = null;
        }

        // Released with lowercase dispose and nulled; the next several blocks switch between
        // dispose and Clear according to each field's type.
        if (npcData != null)
        {
            npcData.dispose();
            npcData = null;
        }

        if (weaponCategoryData != null)
        {
            weaponCategoryData.dispose();
            weaponCategoryData = null;
        }

        if (skillMotionData != null)
        {
            skillMotionData.Clear();
            skillMotionData = null;
        }

        if (skillData != null)
        {
            skillData.Clear();
            skillData = null;
        }

        if (skillItemData != null)
        {
            skillItemData.Clear();
            skillItemData = null;
        }

        if (sysMotionData != null)
        {
            sysMotionData.dispose();
            sysMotionData = null;
        }

        if (fieldMonsterData != null)
        {
            fieldMonsterData.Clear();
            fieldMonsterData = null;
        }

        if (fieldPortalData != null)
        {
            fieldPortalData.dispose();
            fieldPortalData = null;
        }

        if (fieldData != null)
        {
            fieldData.Clear();
            fieldData = null;
        }

        // The first block to call the capitalised Dispose; the pattern is otherwise the same:
        // check for null, release, then set to null.
        if (itemData != null)
        {
            itemData.Dispose();
            itemData = null;
        }

        if (weaponCategoryData != null)
        {
            weaponCategoryData.dispose();
            weaponCategoryData = null;
        }

        if (shopItemData != null)
        {
            shopItemData.Clear();
            shopItemData = null;
        }

        if (wordOKData != null)
        {
            wordOKData.dispose();
            wordOKData = null;
        }

        if (mainTowerTransportData != null)
        {
            mainTowerTransportData.dispose();
            mainTowerTransportData = null;
        }

        if (wordNGChatData != null)
        {
            wordNGChatData.dispose();
            wordNGChatData = null;
        }

        if (helpBookData != null)
        {
            helpBookData.dispose();
            helpBookData = null;
        }

        if (emotionData != null)
        {
            emotionData.dispose();
            emotionData = null;
        }

        if (tutorialTextData != null)
        {
            tutorialTextData.Clear();
            tutorialTextData = null;
        }

        if (clientRecipesData != null)
        {
            clientRecipesData.Dispose();
            clientRecipesData = null;
        }

        // Emptied with Clear and nulled, after the client recipes table.
        if (guildSkillData != null)
        {
            guildSkillData.Clear();
            guildSkillData = null;
        }

        if (pvRuleData != null)
        {
            pvRuleData.dispose();
            pvRuleData = null;
        }

        if (achievementData != null)
        {
            achievementData.dispose();
            achievementData = null;
        }

        // Released with lowercase dispose and nulled; the server mapping table declared next to it
        // is not released here.
        if (constData != null)
        {
            constData.dispose();
            constData = null;
        }


        if (fieldEntranceData != null)
        {
            fieldEntranceData.Clear();
            fieldEntranceData = null;
        }

        if (itemLevelData != null)
        {
            itemLevelData.Clear();
            itemLevelData = null;
        }

        if (aiSkillSetData != null)
        {
            aiSkillSetData.dispose();
            aiSkillSetData = null;
        }

        if (guildStyleData != null)
        {
            guildStyleData.Dispose();
            guildStyleData = null;
        }

        if (npcTextData != null)
        {
            npcTextData.dispose();
            npcTextData = null;
        }

        // The quest table and the evolution dungeon table after it are both emptied with Clear and
        // then nulled.
        if (questData != null)
        {
            questData.Clear();
            questData = null;
        }

        if (evoDungeonData != null)
        {
            evoDungeonData.Clear();
            evoDungeonData = null;
        }

        if (buffExData != null)
        {
            buffExData.dispose();
            buffExData = null;
        }

        if (secondFeatureSettingData != null)
        {
            secondFeatureSettingData.Clear();
            secondFeatureSettingData = null;
        }

        if (officialPvData != null)
        {
            officialPvData.Clear();
            officialPvData = null;
        }

        if (officialPvRuleData != null)
        {
            officialPvRuleData.Dispose();
            officialPvRuleData = null;
        }

        if (guildStyleLevelData != null)
        {
            guildStyleLevelData.Dispose();
            guildStyleLevelData = null;
        }

        if (itemAvatarSetsData != null)
        {
            itemAvatarSetsData.Dispose();
            itemAvatarSetsData = null;
        }

        if (wepTypeData != null)
        {
            wepTypeData.dispose();
        }

        if (guildRankUpData != null)
        {
            guildRankUpData.Dispose();
            guildRankUpData = null;
        }

        if (loginBonussData != null)
        {
            loginBonussData.dispose();
            loginBonussData = null;
        }

        if (slotBuffData != null)
        {
            slotBuffData.Clear();
            slotBuffData = null;
        }

        if (elementData != null)
        {
            elementData.Clear();
            elementData = null;
        }

        // The two siege tables here use lowercase dispose, while the siege object table that
        // follows uses Clear.
        if (siegeFortsData != null)
        {
            siegeFortsData.dispose();
            siegeFortsData = null;
        }

        if (siegeTimeTableData != null)
        {
            siegeTimeTableData.dispose();
            siegeTimeTableData = null;
        }

        if (siegeObjectData != null)
        {
            siegeObjectData.Clear();
            siegeObjectData = null;
        }

        if (webViewUrlData != null)
        {
            webViewUrlData.dispose();
            webViewUrlData = null;
        }

        // The four hair salon tables are released together, each with Dispose followed by null.
        if (hairSalonColorData != null)
        {
            hairSalonColorData.Dispose();
            hairSalonColorData = null;
        }
        if (hairSalonTypeData != null)
        {
            hairSalonTypeData.Dispose();
            hairSalonTypeData = null;
        }
        if (hairSalonFaceTypeData != null)
        {
            hairSalonFaceTypeData.Dispose();
            hairSalonFaceTypeData = null;
        }

        if (hairSalonSkinColorData != null)
        {
            hairSalonSkinColorData.Dispose();
            hairSalonSkinColorData = null;
        }

        if (collectBookItemData != null)
        {
            collectBookItemData.Dispose();
            collectBookItemData = null;
        }

        if (officialPvTournamentData != null)
        {
            officialPvTournamentData.Dispose();
            officialPvTournamentData = null;
        }

        if (challeDungeonData != null)
        {
            challeDungeonData.Dispose();
            challeDungeonData = null;
        }

        if (challeDungeonFloorData != null)
        {
            challeDungeonFloorData.Dispose();
            challeDungeonFloorData = null;
        }

        if (sheatheSettingsData != null)
        {
            sheatheSettingsData.dispose();
            sheatheSettingsData = null;
        }

        // The technical battle tables are released with mixed calls, Clear then dispose then
        // Clear, as their types require. Each one is nulled whichever call it uses.
        if (technicalBattleData != null)
        {
            technicalBattleData.Clear();
            technicalBattleData = null;
        }

        if(technicalBattleRewardData != null)
        {
            technicalBattleRewardData.dispose();
            technicalBattleRewardData = null;
        }

        if (technicalBattleRankingRewardData != null)
        {
            technicalBattleRankingRewardData.Clear();
            technicalBattleRankingRewardData = null;
        }

        if (addSpecialTextToName != null)
        {
            addSpecialTextToName.dispose();
            addSpecialTextToName = null;
        }

        // The pet and monster collection tables are all emptied with Clear and nulled, one after
        // another.
        if (petsData != null)
        {
            petsData.Clear();
            petsData = null;
        }

        if (petLevelsData != null)
        {
            petLevelsData.Clear();
            petLevelsData = null;
        }

        if (petCollectsData != null)
        {
            petCollectsData.Clear();
            petCollectsData = null;
        }

        if (monsterCollectsData != null)
        {
            monsterCollectsData.Clear();
            monsterCollectsData = null;
        }

        if(monsterDropData != null)
        {
            monsterDropData.Dispose();
            monsterDropData = null;
        }

        // The WvW object, transport, control menu, field and rank tables are released here with
        // Clear. The WvW time-table field is not among them.
        if (wvwObjectData != null)
        {
            wvwObjectData.Clear();
            wvwObjectData = null;
        }

        if (wvwTransportData != null)
        {
            wvwTransportData.Clear();
            wvwTransportData = null;
        }

        if (wvwControlObjectMenuData != null)
        {
            wvwControlObjectMenuData.Clear();
            wvwControlObjectMenuData = null;
        }


        if (wvwFieldData != null)
        {
            wvwFieldData.Clear();
            wvwFieldData = null;
        }

        if (wvwRankData != null)
        {
            wvwRankData.Clear();
            wvwRankData = null;
        }

        if (userRaidData != null)
        {
            userRaidData.Clear();
            userRaidData = null;
        }

        // The guardian-related tables in this stretch use Dispose, except the pet food table in
        // between, which is emptied with Clear.
        if (guildGuardianData != null)
        {
            guildGuardianData.Dispose();
            guildGuardianData = null;
        }

        if (petFoodItemData != null)
        {
            petFoodItemData.Clear();
            petFoodItemData = null;
        }

        if (guardianLevelsData != null)
        {
            guardianLevelsData.Dispose();
            guardianLevelsData = null;
        }

        if (guildGuardianInfoListData != null)
        {
            guildGuardianInfoListData.Dispose();
            guildGuardianInfoListData = null;
        }

        if (guildGuardianFacilityData != null)
        {
            guildGuardianFacilityData.Dispose();
            guildGuardianFacilityData = null;
        }

        if (guildGuardianFacilityExpData != null)
        {
            guildGuardianFacilityExpData.Dispose();
            guildGuardianFacilityExpData = null;
        }

        if (itemArousalData != null)
        {
            itemArousalData.Clear();
            itemArousalData = null;
        }

        if (statusUpDefsData != null)
        {
            statusUpDefsData.dispose();
            statusUpDefsData = null;
        }

        if (gameGachasData != null)
        {
            gameGachasData.Clear();
            gameGachasData = null;
        }

        if (avatarRecycle2Data != null)
        {
            avatarRecycle2Data.Dispose();
            avatarRecycle2Data = null;
        }
        if (itemTypeEnhanceData != null)
        {
            itemTypeEnhanceData.dispose();
            itemTypeEnhanceData = null;
        }

        if (buffIconData != null)
        {
            buffIconData.Clear();
            buffIconData = null;
        }
        if (tipsData != null)
        {
            tipsData.dispose();
            tipsData = null;
        }

        if (leaguePointRewardData != null)
        {
            leaguePointRewardData.Dispose();
            leaguePointRewardData = null;
        }

        if(leaguePvRankingRewardData != null)
        {
            leaguePvRankingRewardData.Dispose();
            leaguePvRankingRewardData = null;
        }

        if (leagueGvRankingRewardData != null)
        {
            leagueGvRankingRewardData.Dispose();
            leagueGvRankingRewardData = null;
        }

        if (fixedCameraSettingsData != null)
        {
            fixedCameraSettingsData.dispose();
            fixedCameraSettingsData = null;
        }

        // The guild room facility, farm, rental and seed tables are released with lowercase
        // dispose; the farm placement and farm effect tables after them use Clear.
        if (guildRoomFacilityData != null)
        {
            guildRoomFacilityData.dispose();
            guildRoomFacilityData = null;
        }

        if (guildRoomFarmLevelUpData != null)
        {
            guildRoomFarmLevelUpData.dispose();
            guildRoomFarmLevelUpData = null;
        }

        if (guildRoomFacilityLevelUpData != null)
        {
            guildRoomFacilityLevelUpData.dispose();
            guildRoomFacilityLevelUpData = null;
        }

        if (guildRoomRentalSectionData != null)
        {
            guildRoomRentalSectionData.dispose();
            guildRoomRentalSectionData = null;
        }

        if (guildRoomSeedItemData != null)
        {
            guildRoomSeedItemData.dispose();
            guildRoomSeedItemData = null;
        }

        if (guildRoomSeedLotteryData != null)
        {
            guildRoomSeedLotteryData.dispose();
            guildRoomSeedLotteryData = null;
        }

        if (guildRoomFarmPlacementData != null)
        {
            guildRoomFarmPlacementData.Clear();
            guildRoomFarmPlacementData = null;
        }

        if (guildRoomFarmEffectData != null)
        {
            guildRoomFarmEffectData.Clear();
            guildRoomFarmEffectData = null;
        }

        if (furnitureData != null)
        {
            furnitureData.dispose();
            furnitureData = null;
        }

        if (furniturePlacementData != null)
        {
            furniturePlacementData.dispose();
            furniturePlacementData = null;
        }

        if (previewSettingData != null)
        {
            previewSettingData.dispose();
            previewSettingData = null;
        }

        // The four guild room house tables are released back to back with lowercase dispose, each
        // then set to null.
        if (guildRoomHouseCategoryData != null)
        {
            guildRoomHouseCategoryData.dispose();
            guildRoomHouseCategoryData = null;
        }

        if (guildRoomHouseLevelUpData != null)
        {
            guildRoomHouseLevelUpData.dispose();
            guildRoomHouseLevelUpData = null;
        }

        if (guildRoomHouseRecipeData != null)
        {
            guildRoomHouseRecipeData.dispose();
            guildRoomHouseRecipeData = null;
        }

        if (guildRoomHouseSlotData != null)
        {
            guildRoomHouseSlotData.dispose();
            guildRoomHouseSlotData = null;
        }

        if(voiceSettingsData != null)
        {
            voiceSettingsData.Dispose();
            voiceSettingsData = null;
        }

        if (switchActionData != null)
        {
            switchActionData.dispose();
            switchActionData = null;
        }

        if (emotionEffectData != null)
        {
            emotionEffectData.dispose();
            emotionEffectData = null;
        }

        if (tutorialMovieData != null)
        {
            tutorialMovieData.dispose();
            tutorialMovieData = null;
        }

        if (appTutorialMovieData != null)
        {
            appTutorialMovieData.dispose();
            appTutorialMovieData = null;
        }

        if (fieldStatusData != null)
        {
            fieldStatusData.dispose();
            fieldStatusData = null;
        }

        if (fieldObjectData != null)
        {
            fieldObjectData.Dispose();
            fieldObjectData = null;
        }

        if (customNPCData != null)
        {
            customNPCData.Dispose();
            customNPCData = null;
        }

        // The my-room tables are released with Dispose. Each category table is released just
        // before the table of the entries it groups, recipe category before recipe and shop
        // category before shop item.
        if (myRoomRecipeCategoryData != null)
        {
            myRoomRecipeCategoryData.Dispose();
            myRoomRecipeCategoryData = null;
        }

        if (myRoomRecipeData != null)
        {
            myRoomRecipeData.Dispose();
            myRoomRecipeData = null;
        }

        if (myRoomShopItemCategoryData != null)
        {
            myRoomShopItemCategoryData.Dispose();
            myRoomShopItemCategoryData = null;
        }

        if (myRoomShopItemData != null)
        {
            myRoomShopItemData.Dispose();
            myRoomShopItemData = null;
        }

        if (myRoomTypeData != null)
        {
            myRoomTypeData.Dispose();
            myRoomTypeData = null;
        }

        if (myRoomHousingStatusData != null)
        {
            myRoomHousingStatusData.Dispose();
            myRoomHousingStatusData = null;
        }

        if (myRoomSizeData != null)
        {
            myRoomSizeData.Dispose();
            myRoomSizeData = null;
        }

        if (myRoomFurniturePlacementData != null)
        {
            myRoomFurniturePlacementData.Dispose();
            myRoomFurniturePlacementData = null;
        }

        if (myRoomLevelUpTableData != null)
        {
            myRoomLevelUpTableData.Dispose();
            myRoomLevelUpTableData = null;
        }

        // The three reincarnation tables are released in the same order as they are declared, each
        // with Dispose and then null.
        if (reincarnationTriggerData != null)
        {
            reincarnationTriggerData.Dispose();
            reincarnationTriggerData = null;
        }

        if (reincarnationLevelCostData != null)
        {
            reincarnationLevelCostData.Dispose();
            reincarnationLevelCostData = null;
        }

        if (reincarnationBonusData != null)
        {
            reincarnationBonusData.Dispose();
            reincarnationBonusData = null;
        }

        if (npcUrlData != null)
        {
            npcUrlData.dispose();
            npcUrlData = null;
        }

        if(itemElementFixEquipData != null)
        {
            itemElementFixEquipData.Dispose();
            itemElementFixEquipData = null;
        }

        if (guideLineData != null)
        {
            guideLineData.Dispose();
            guideLineData = null;
        }

        if (itemAstraStockExpData != null)
        {
            itemAstraStockExpData.Dispose();
            itemAstraStockExpData = null;
        }

        if (skillCoolTimeReduceExcludeData != null)
        {
            skillCoolTimeReduceExcludeData.dispose();
            skillCoolTimeReduceExcludeData = null;
        }

        if (npcFilterData != null)
        {
            npcFilterData.Dispose();
            npcFilterData = null;
        }

        if (questTransportRequestEquipData != null)
        {
            questTransportRequestEquipData.Dispose();
            questTransportRequestEquipData = null;
        }

        if (questGroupData != null)
        {
            questGroupData.Dispose();
            questGroupData = null;
        }

        // The WvW force object table is released here with Dispose, apart from the other WvW
        // tables, which use Clear.
        if (wvwForceObjectData != null)
        {
            wvwForceObjectData.Dispose();
            wvwForceObjectData = null;
        }

        if(itemExchangeCategoryData != null)
        {
            itemExchangeCategoryData.Dispose();
            itemExchangeCategoryData = null;
        }

        if (itemExchangeLineupData != null)
        {
            itemExchangeLineupData.Dispose();
            itemExchangeLineupData = null;
        }

        if (myRoomModelRoomData != null)
        {
            myRoomModelRoomData.Dispose();
            myRoomModelRoomData = null;
        }


        if (reincarnationBonusSkillData != null)
        {
            reincarnationBonusSkillData.Dispose();
            reincarnationBonusSkillData = null;
        }

        if (leagueRankingRewardData != null)
        {
            leagueRankingRewardData.Dispose();
            leagueRankingRewardData = null;
        }

        if(recycleShopData != null)
        {
            recycleShopData.Dispose();
            recycleShopData = null;
        }

        if (reachLevelMessageData != null)
        {
            reachLevelMessageData.Dispose();
            reachLevelMessageData = null;
        }

        if (helpBookData != null)
        {
            helpBookData.dispose();
            helpBookData = null;
        }

        // The WvW weapon table and its skill table are released together with Dispose, followed by
        // the skill boost table.
        if (wvwWeaponData != null)
        {
            wvwWeaponData.Dispose();
            wvwWeaponData = null;
        }

        if (wvwWeaponSkillTableData != null)
        {
            wvwWeaponSkillTableData.Dispose();
            wvwWeaponSkillTableData = null;
        }

        if (skillBoostTableData != null)
        {
            skillBoostTableData.Dispose();
            skillBoostTableData = null;
        }

        if (featuresDefaultShortcutData != null)
        {
            featuresDefaultShortcutData.Dispose();
            featuresDefaultShortcutData = null;
        }

        if (featuresDefaultSkillData != null)
        {
            featuresDefaultSkillData.Dispose();
            featuresDefaultSkillData = null;
        }

        if (featuresExampleAvatarData != null)
        {
            featuresExampleAvatarData.Dispose();
            featuresExampleAvatarData = null;
        }

        // Emptied with Clear rather than Dispose and then nulled; the camera tables that follow
        // use Dispose.
        if (pickupEventData != null)
        {
            pickupEventData.Clear();
            pickupEventData = null;
        }

        if(cameraZoomData != null)
        {
            cameraZoomData.Dispose();
            cameraZoomData = null;
        }

        if (cameraShakeData != null)
        {
            cameraShakeData.Dispose();
            cameraShakeData = null;
        }

        // 定義
        if(eventDefinesData != null)
        {
            // The last table released. After this block only the two clip dictionaries remain, and
            // they are dropped simply by setting their fields to null.
            eventDefinesData.Clear();
            eventDefinesData = null;
        }

        // モーション
        motionAnimClip = null;

        // 音
        audioClip = null;
    }
}
