/*
 * Loads the game's master data tables, its language text and its system motion clips, each as a
 * Unity coroutine that reports progress through a float callback. LoadSystemData pairs each table
 * on the GlobalResources singleton with a data path, reads each blob through
 * BundleResourceLoadBin, which prefers the zip over the AssetBundle, and passes the bytes to that
 * table's Create. It yields whenever about 8 ms have passed, then reads a few extra blobs and
 * closes the zip, so any other reader of that ZipFile must run before it ends.
 * LoadMultilingualData picks text and wording paths from StringTable.languageType. LoadSysmotions
 * fetches missing clips for gr.sysMotionData, retrying each until it loads.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

public class GlobalResourceLoader
{
    /// <summary>
    /// Holds the asset path of the most recent motion that failed to load in LoadSysmotions; it is
    /// also passed to the failure dialog, and nothing in this class clears it after a later
    /// success.
    /// </summary>
    public static string pathDownloadFailure;

    /// <summary>
    /// Backing value for getProgress; within this class it is only given its initial value of zero.
    /// </summary>
    static int m_progress = 0;

    /// <summary>
    /// Every member this class uses is static, so an instance carries no state of its own.
    /// </summary>
    public GlobalResourceLoader()
    {

    }

    public static int getProgress()
    {
        return m_progress;
    }

    /// <summary>
    /// Returns the raw bytes of one data blob, or null when there is no source or the zip has no
    /// such entry. A non-null zip always wins, even when a bundle is also given, so the bundle is
    /// only consulted when zip is null. Both branches drop the directory part of the path, so blobs
    /// are matched by file name alone.
    /// </summary>
    static byte[] BundleResourceLoadBin(ZipFile zip, AssetBundle bundle, string path)
    {
        if (zip != null)
        {
            // Entries are looked up by file name plus ".bytes": for example "data/Items" becomes
            // the entry "Items.bytes"; the "data/" prefix plays no part in the lookup.
            ZipEntry entry = zip.GetEntry(Path.GetFileName(path) + ".bytes");

            if (entry == null)
            {
                return null;
            }

            // The buffer is sized from the entry's recorded uncompressed size, and ReadFully keeps
            // reading until the whole array is filled.
            byte[] data = new byte[(int)entry.Size];

            // Disposing only the entry stream leaves the ZipFile open, so later calls can read
            // further entries from the same archive.
            using (Stream s = zip.GetInputStream(entry))
            {
                StreamUtils.ReadFully(s, data);
            }

            return data;
        }
        else if (bundle != null)
        {
            // The bundle asset is named by file name only, without an extension, e.g. "data/Items"
            // loads the asset "Items", and its raw bytes are taken from the TextAsset.
            return (bundle.LoadAsset(Path.GetFileName(path)) as TextAsset).bytes;
        }

        return null;
    }

    /// <summary>
    /// Builds the ordered list of table and path pairs, then loads them one by one in list order,
    /// reporting progress after each table. Work is cut into slices of about 8 ms so a long load
    /// does not freeze a frame. After the list it loads blobs that feed other structures, reports
    /// 1.0 and closes the zip if one was given.
    /// </summary>
    public static IEnumerator LoadSystemData(AssetBundle datBundle, ZipFile zip, Action<float> dst)
    {
        // Floats so that the progress division below yields a fraction rather than integer zero.
        float progCount = 0.0f;
        float progMax = 0.0f;
        // All tables filled here live on this singleton; each pack keeps a reference to an
        // existing table object, and Create fills it in place.
        GlobalResources gr = GlobalResources.instance;

        // List order is load order, so a table whose Create reads another table must be added
        // after that table.
        List<MasterInitPack> masterInitList = new List<MasterInitPack>();

        // Avaとアセットはzip.
        masterInitList.Add(new MasterInitPack(gr.attackCollisionData, "data/AttackCollisions"));
        masterInitList.Add(new MasterInitPack(gr.attackCollisionGroupData, "data/AttackCollisionGroup"));
        masterInitList.Add(new MasterInitPack(gr.effectData, "data/Effects"));
        masterInitList.Add(new MasterInitPack(gr.monsterData, "data/Monsters"));
        masterInitList.Add(new MasterInitPack(gr.npcData, "data/NPCs"));
        masterInitList.Add(new MasterInitPack(gr.weaponCategoryData, "data/WeaponCategories"));
        masterInitList.Add(new MasterInitPack(gr.motionMoveData, "data/MotionMoves"));
        masterInitList.Add(new MasterInitPack(gr.motionData, "data/Motions"));
        masterInitList.Add(new MasterInitPack(gr.skillMotionData, "data/SkillMotions"));
        masterInitList.Add(new MasterInitPack(gr.skillData, "data/Skills"));
        masterInitList.Add(new MasterInitPack(gr.skillItemData, "data/SkillItems"));
        masterInitList.Add(new MasterInitPack(gr.sysMotionData, "data/Sysmotions"));
        masterInitList.Add(new MasterInitPack(gr.fieldMonsterData, "data/FieldMonsters"));
        masterInitList.Add(new MasterInitPack(gr.fieldPortalData, "data/FieldPortals"));
        masterInitList.Add(new MasterInitPack(gr.fieldData, "data/Fields"));
        masterInitList.Add(new MasterInitPack(gr.itemData, "data/Items"));
        masterInitList.Add(new MasterInitPack(gr.shopItemData, "data/ShopItems"));
        masterInitList.Add(new MasterInitPack(gr.wordNGChatData, "data/WordNGChats"));
        masterInitList.Add(new MasterInitPack(gr.wordOKData, "data/WordOKs"));
        masterInitList.Add(new MasterInitPack(gr.mainTowerTransportData, "data/MainTowerTransport"));
        masterInitList.Add(new MasterInitPack(gr.tipsData, "data/Tips"));
        masterInitList.Add(new MasterInitPack(gr.helpBookData, "data/HelpBook"));
        masterInitList.Add(new MasterInitPack(gr.clientRecipesData, "data/Recipes"));
        masterInitList.Add(new MasterInitPack(gr.guildSkillData, "data/GuildSkills"));
        masterInitList.Add(new MasterInitPack(gr.pvRuleData, "data/PvRules"));
        masterInitList.Add(new MasterInitPack(gr.achievementData, "data/Acheivements"));
        masterInitList.Add(new MasterInitPack(gr.skillTreeNodeList, "data/SkillTreeNodes"));
        masterInitList.Add(new MasterInitPack(gr.constData, "data/Consts"));
        masterInitList.Add(new MasterInitPack(gr.emotionData, "data/Emotion"));
        masterInitList.Add(new MasterInitPack(gr.guildRankUpData, "data/GuildRankUp"));
        masterInitList.Add(new MasterInitPack(gr.fieldEntranceData, "data/FieldEntrances"));
        masterInitList.Add(new MasterInitPack(gr.fixedCameraSettingsData, "data/FixedCameraSettings"));
        masterInitList.Add(new MasterInitPack(gr.voiceSettingsData, "data/Voice"));
        masterInitList.Add(new MasterInitPack(gr.fieldSpecialInfoList, "data/FieldSpecials"));
        masterInitList.Add(new MasterInitPack(gr.itemLevelData, "data/ItemLevels"));
        masterInitList.Add(new MasterInitPack(gr.aiSkillSetData, "data/AISkillSet"));
        masterInitList.Add(new MasterInitPack(gr.guildStyleData, "data/GuildStyle"));
        masterInitList.Add(new MasterInitPack(gr.npcTextData, "data/NpcTexts"));
        masterInitList.Add(new MasterInitPack(gr.questData, "data/Quests"));
        masterInitList.Add(new MasterInitPack(gr.evoDungeonData, "data/EvolutionDungeon"));
        masterInitList.Add(new MasterInitPack(gr.buffExData, "data/BuffEx"));
        masterInitList.Add(new MasterInitPack(gr.secondFeatureSettingData, "data/SecondFeatureSettings"));
        masterInitList.Add(new MasterInitPack(gr.officialPvData, "data/OfficialPv"));
        masterInitList.Add(new MasterInitPack(gr.officialPvRuleData, "data/OfficialPvRules"));
        masterInitList.Add(new MasterInitPack(gr.guildStyleLevelData, "data/GuildStyleLevel"));
        masterInitList.Add(new MasterInitPack(gr.itemAvatarSetsData, "data/ItemAvatarSets"));
        masterInitList.Add(new MasterInitPack(gr.loginBonussData, "data/LoginBonuss"));
        masterInitList.Add(new MasterInitPack(gr.slotBuffData, "data/SlotBuff"));
        masterInitList.Add(new MasterInitPack(gr.randomFieldMonsterData, "data/RandomFieldMonsters"));
        masterInitList.Add(new MasterInitPack(gr.elementData, "data/Elements"));
        masterInitList.Add(new MasterInitPack(gr.siegeTimeTableData, "data/SiegeTimeTable"));
        masterInitList.Add(new MasterInitPack(gr.siegeObjectData, "data/SiegeObjects"));
        masterInitList.Add(new MasterInitPack(gr.webViewUrlData, "data/WebViewUrl"));
        masterInitList.Add(new MasterInitPack(gr.hairSalonTypeData, "data/HairSalonTypeList"));
        masterInitList.Add(new MasterInitPack(gr.hairSalonColorData, "data/HairSalonColorList"));
        masterInitList.Add(new MasterInitPack(gr.hairSalonFaceTypeData, "data/HairSalonFaceList"));
        masterInitList.Add(new MasterInitPack(gr.hairSalonSkinColorData, "data/HairSalonSkinColorList"));
        masterInitList.Add(new MasterInitPack(gr.collectBookItemData, "data/CollectBookItems"));
        masterInitList.Add(new MasterInitPack(gr.officialPvTournamentData, "data/OfficialPvtounament"));
        masterInitList.Add(new MasterInitPack(gr.challeDungeonData, "data/ChallengeDungeon"));
        masterInitList.Add(new MasterInitPack(gr.challeDungeonFloorData, "data/ChallengeDungeonFloor"));
        masterInitList.Add(new MasterInitPack(gr.sheatheSettingsData, "data/SheatheSettings"));
        masterInitList.Add(new MasterInitPack(gr.technicalBattleData, "data/TechnicalBattle"));
        masterInitList.Add(new MasterInitPack(gr.technicalBattleRewardData, "data/TechnicalBattleReward"));
        masterInitList.Add(new MasterInitPack(gr.technicalBattleRankingRewardData, "data/TechnicalBattleRankingReward"));
        masterInitList.Add(new MasterInitPack(gr.charaCreateEquips, "data/CharaCreateEquips"));
        masterInitList.Add(new MasterInitPack(gr.addSpecialTextToName, "data/AddSpecialTextToName"));
        masterInitList.Add(new MasterInitPack(gr.petsData, "data/Pets"));
        masterInitList.Add(new MasterInitPack(gr.petLevelsData, "data/PetLevels"));
        masterInitList.Add(new MasterInitPack(gr.petCollectsData, "data/PetCollects"));
        masterInitList.Add(new MasterInitPack(gr.monsterCollectsData, "data/MobBook"));
        masterInitList.Add(new MasterInitPack(gr.monsterDropData, "data/MonsterDrops"));
        masterInitList.Add(new MasterInitPack(gr.wvwObjectData, "data/WvWObjects"));
        masterInitList.Add(new MasterInitPack(gr.wvwTransportData, "data/WvWTransport"));
        masterInitList.Add(new MasterInitPack(gr.wvwControlObjectMenuData, "data/WvWControlObjectMenu"));
        masterInitList.Add(new MasterInitPack(gr.wvwFieldData, "data/WvWfield"));
        masterInitList.Add(new MasterInitPack(gr.wvwTimeTableData, "data/WvWTimeTable"));
        masterInitList.Add(new MasterInitPack(gr.wvwRankData, "data/WvWRank"));
        masterInitList.Add(new MasterInitPack(gr.siegeFortsData, "data/SiegeForts"));
        masterInitList.Add(new MasterInitPack(gr.userRaidData, "data/UserRaids"));
        masterInitList.Add(new MasterInitPack(gr.guildGuardianData, "data/GuildGuardian"));
        masterInitList.Add(new MasterInitPack(gr.petFoodItemData, "data/PetFoodItems"));
        masterInitList.Add(new MasterInitPack(gr.guardianLevelsData, "data/GuardianLevels"));
        masterInitList.Add(new MasterInitPack(gr.guildGuardianInfoListData, "data/GuildGuardianInfoList"));
        masterInitList.Add(new MasterInitPack(gr.guildGuardianFacilityData, "data/GuildGuardianFacility"));
        masterInitList.Add(new MasterInitPack(gr.guildGuardianFacilityExpData, "data/GuildGuardianFacilityExp"));
        masterInitList.Add(new MasterInitPack(gr.itemArousalData, "data/ItemArousals"));
        masterInitList.Add(new MasterInitPack(gr.statusUpDefsData, "data/StatusUpDefs"));
        masterInitList.Add(new MasterInitPack(gr.gameGachasData, "data/GameGachas"));
        masterInitList.Add(new MasterInitPack(gr.avatarRecycle2Data, "data/AvatarRecycle2"));
        masterInitList.Add(new MasterInitPack(gr.monsterRaceData, "data/MonsterRaces"));
        masterInitList.Add(new MasterInitPack(gr.itemTypeEnhanceData, "data/ItemTypeEnhances"));
        masterInitList.Add(new MasterInitPack(gr.buffIconData, "data/BuffIcons"));
        masterInitList.Add(new MasterInitPack(gr.leaguePointRewardData, "data/LeaguePointReward"));
        masterInitList.Add(new MasterInitPack(gr.leaguePvRankingRewardData, "data/LeaguePvRankingReward"));
        masterInitList.Add(new MasterInitPack(gr.leagueGvRankingRewardData, "data/LeagueGvRankingReward"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomFacilityData, "data/GuildRoomFacility"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomFarmLevelUpData, "data/GuildRoomFarmLevelUptable"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomRentalSectionData, "data/GuildRoomRentalSection"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomFacilityLevelUpData, "data/GuildRoomFacilityLevelUpTable"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomSeedItemData, "data/GuildRoomSeedItemTable"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomSeedLotteryData, "data/GuildRoomItemTable"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomFarmPlacementData, "data/GuildRoomFarmPlacement"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomFarmEffectData, "data/GuildRoomFarmEffect"));
        masterInitList.Add(new MasterInitPack(gr.furnitureData, "data/Furnitures"));
        masterInitList.Add(new MasterInitPack(gr.pickupEventData, "data/PickupEvent"));
        masterInitList.Add(new MasterInitPack(gr.furniturePlacementData, "data/FurniturePlacements"));
        masterInitList.Add(new MasterInitPack(gr.previewSettingData, "data/PreviewSettings"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomHouseCategoryData, "data/GuildRoomHouseCategory"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomHouseLevelUpData, "data/GuildRoomHouseLevelUptable"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomHouseRecipeData, "data/GuildRoomHouseRecipe"));
        masterInitList.Add(new MasterInitPack(gr.guildRoomHouseSlotData, "data/GuildRoomHouseSlot"));
        masterInitList.Add(new MasterInitPack(gr.switchActionData, "data/SwitchActions"));
        masterInitList.Add(new MasterInitPack(gr.emotionEffectData, "data/EmotionEffects"));
        masterInitList.Add(new MasterInitPack(gr.tutorialMovieData, "data/TutorialMovie"));
        masterInitList.Add(new MasterInitPack(gr.defaultShortcutData, "data/DefaultShortcut"));
        masterInitList.Add(new MasterInitPack(gr.appTutorialMovieData, "data/AppTutorialMovie"));
        masterInitList.Add(new MasterInitPack(gr.fixedShortcutData, "data/FixedShortcut"));
        masterInitList.Add(new MasterInitPack(gr.fixedShortcutSettingsData, "data/FixedShortcutSettings"));
        masterInitList.Add(new MasterInitPack(gr.fieldStatusData, "data/FieldStatus"));
        masterInitList.Add(new MasterInitPack(gr.fieldObjectData, "data/FieldObject"));
        masterInitList.Add(new MasterInitPack(gr.customNPCData, "data/CustomNPC"));
        masterInitList.Add(new MasterInitPack(gr.myRoomRecipeData, "data/MyRoomRecipe"));
        masterInitList.Add(new MasterInitPack(gr.myRoomRecipeCategoryData, "data/MyRoomRecipeCategory"));
        masterInitList.Add(new MasterInitPack(gr.myRoomShopItemData, "data/MyRoomShopItem"));
        masterInitList.Add(new MasterInitPack(gr.myRoomShopItemCategoryData, "data/MyRoomShopItemCategory"));
        masterInitList.Add(new MasterInitPack(gr.myRoomTypeData, "data/MyRoomType"));
        masterInitList.Add(new MasterInitPack(gr.myRoomHousingStatusData, "data/MyRoomHousingStatus"));
        masterInitList.Add(new MasterInitPack(gr.myRoomSizeData, "data/MyRoomSize"));
        masterInitList.Add(new MasterInitPack(gr.myRoomFurniturePlacementData, "data/MyRoomFurniturePlacements"));
        masterInitList.Add(new MasterInitPack(gr.myRoomLevelUpTableData, "data/MyRoomLevelUpTable"));
        masterInitList.Add(new MasterInitPack(gr.reincarnationTriggerData, "data/ReincarnationTrigger"));
        masterInitList.Add(new MasterInitPack(gr.reincarnationLevelCostData, "data/ReincarnationLevelCost"));
        masterInitList.Add(new MasterInitPack(gr.reincarnationBonusData, "data/ReincarnationBonus"));
        masterInitList.Add(new MasterInitPack(gr.npcUrlData, "data/NPCUrls"));
        masterInitList.Add(new MasterInitPack(gr.itemElementFixEquipData, "data/ItemElementFixEquip"));
        masterInitList.Add(new MasterInitPack(gr.guideLineData, "data/GuideLine"));
        masterInitList.Add(new MasterInitPack(gr.itemAstraStockExpData, "data/ItemAstraStockExp"));
        masterInitList.Add(new MasterInitPack(gr.tutorialTextData, "data/TutorialText"));
        masterInitList.Add(new MasterInitPack(gr.skillCoolTimeReduceExcludeData, "data/SkillCoolTimeReduceExclude"));
        masterInitList.Add(new MasterInitPack(gr.npcFilterData, "data/NPCFilter"));
        masterInitList.Add(new MasterInitPack(gr.questTransportRequestEquipData, "data/QuestTransportRequestEquip"));
        masterInitList.Add(new MasterInitPack(gr.questGroupData, "data/QuestGroup"));
        masterInitList.Add(new MasterInitPack(gr.wvwForceObjectData, "data/WvWForceObject"));
        masterInitList.Add(new MasterInitPack(gr.itemExchangeCategoryData, "data/ItemExchangeCategory"));
        masterInitList.Add(new MasterInitPack(gr.itemExchangeLineupData, "data/ItemExchangeLineup"));
        masterInitList.Add(new MasterInitPack(gr.myRoomModelRoomData, "data/MyRoomModelRoom"));
        masterInitList.Add(new MasterInitPack(gr.recoveryInvalidFieldData, "data/RecoveryInvalidField"));
        masterInitList.Add(new MasterInitPack(gr.reincarnationBonusSkillData, "data/ReincarnationBonusSkill"));
        masterInitList.Add(new MasterInitPack(gr.leagueRankingRewardData, "data/LeagueRankingReward"));
        masterInitList.Add(new MasterInitPack(gr.recycleShopData, "data/RecycleShop"));
        masterInitList.Add(new MasterInitPack(gr.wvwWeaponData, "data/WvWWeapon"));
        masterInitList.Add(new MasterInitPack(gr.wvwWeaponSkillTableData, "data/WvWWeaponSkillTable"));
        masterInitList.Add(new MasterInitPack(gr.skillBoostTableData, "data/SkillBoostTable"));
        masterInitList.Add(new MasterInitPack(gr.contentInviteData, "data/ContentInvite"));
        masterInitList.Add(new MasterInitPack(gr.featuresData, "data/Features"));
        masterInitList.Add(new MasterInitPack(gr.featuresDefaultShortcutData, "data/FeatureDefaultShortcut"));
        masterInitList.Add(new MasterInitPack(gr.featuresDefaultSkillData, "data/FeatureDefaultSkill"));
        masterInitList.Add(new MasterInitPack(gr.featuresExampleAvatarData, "data/FeatureExampleAvatars"));
        masterInitList.Add(new MasterInitPack(gr.defenseData, "data/Defense"));
        masterInitList.Add(new MasterInitPack(gr.defenseMissionData, "data/DefenseMission"));
        masterInitList.Add(new MasterInitPack(gr.defenseRewardData, "data/DefenseReward"));
        masterInitList.Add(new MasterInitPack(gr.defenseRankingRewardData, "data/DefenseRankingReward"));
        masterInitList.Add(new MasterInitPack(gr.rescueableQuestData, "data/RescueableQuest"));
        masterInitList.Add(new MasterInitPack(gr.campaignData, "data/Campaign"));
        masterInitList.Add(new MasterInitPack(gr.unitCampaignData, "data/VirtualCurrencyEvent"));
        masterInitList.Add(new MasterInitPack(gr.avatarsData, "data/Avatars"));
        masterInitList.Add(new MasterInitPack(gr.routineCampaignData, "data/RoutineCampaign"));
        masterInitList.Add(new MasterInitPack(gr.objectCollisionData, "data/ObjectCollisions"));
        masterInitList.Add(new MasterInitPack(gr.totalPointRankingEventData, "data/TotalPointRankingEvent"));
        masterInitList.Add(new MasterInitPack(gr.totalPointRankingEventRoomData, "data/TotalPointRankingEventRoom"));
        masterInitList.Add(new MasterInitPack(gr.totalPointRankingEventRankingRewardData, "data/TotalPointRankingEventRankingReward"));
        masterInitList.Add(new MasterInitPack(gr.totalPointRankingEventPointRewardData, "data/TotalPointRankingEventPointReward"));
        masterInitList.Add(new MasterInitPack(gr.charaHairColorList, "data/HairRGBs"));
        masterInitList.Add(new MasterInitPack(gr.charaSkinColorList, "data/SkinRGBs"));
        masterInitList.Add(new MasterInitPack(gr.charaHairTypeList, "data/Hairtypes"));
        masterInitList.Add(new MasterInitPack(gr.charaFaceTypeList, "data/Facetypes"));
        masterInitList.Add(new MasterInitPack(gr.cameraShakeData, "data/CameraShake"));
        masterInitList.Add(new MasterInitPack(gr.cameraZoomData, "data/CameraZoom"));
        masterInitList.Add(new MasterInitPack(gr.stampData, "data/Stamp"));
        masterInitList.Add(new MasterInitPack(gr.eventDefinesData, "data/EventDefines"));
        masterInitList.Add(new MasterInitPack(gr.avatarSetPreviewCategoryData, "data/AvatarSetPreviewCategory"));
        masterInitList.Add(new MasterInitPack(gr.avatarSetPreviewItemData, "data/AvatarSetPreviewItem"));
        masterInitList.Add(new MasterInitPack(gr.serverMappingInfoList, "data/ServerMappings"));

        // Hands one frame back to Unity after building the list and before any blob is read.
        yield return null;

        byte[] bytes = null;
        // With N packs each finished pack reports k/N; for example with 4 packs the second reports
        // 2/4 = 0.5.
        progMax = masterInitList.Count;

        // The stopwatch measures the current time slice; once it reaches 8 ms the coroutine yields
        // a frame and starts a new slice.
        Stopwatch sw = new Stopwatch();
        sw.Start();
        for (int i = 0; i < masterInitList.Count; i++)
        {
            MasterInitPack initInfo = masterInitList[i];

            // bytes is null when neither source has the blob, and it is handed to Create as it is.
            bytes = BundleResourceLoadBin(zip, datBundle, initInfo.datPath);

            // Checked between reading and parsing, so a slow read does not push a long parse into
            // the same frame.
            if (sw.ElapsedMilliseconds >= 8)
            {
                yield return null;
                // Reset then Start begins a fresh 8 ms budget for the new frame.
                sw.Reset();
                sw.Start();
            }

            initInfo.master.Create(bytes);

            // Checked again after parsing, because a single Create can use up the slice on its
            // own.
            if (sw.ElapsedMilliseconds >= 8)
            {
                yield return null;
                sw.Reset();
                sw.Start();
            }

            // Pre-increment so the first pack reports 1/N rather than 0, and the last reports
            // exactly 1.0.
            dst(++progCount / progMax);
        }

        // Runs after the list loop, so the achievement table has already received its own blob
        // from the list before this extra data is merged into it.
        bytes = BundleResourceLoadBin(zip, datBundle, "data/AccountAchieveTelmerexPoint");
        gr.achievementData.MargeMargeAccountAchieveTelmerexPoint(bytes);

        // This table is built without any blob, after every list table has been loaded.
        gr.wepTypeData.create();

        // The four character-creation id lists are read outside the timed loop, so no frame is
        // yielded between them.
        bytes = BundleResourceLoadBin(zip, datBundle, "data/CharaCreateFacetypes");
        int[] ccFacetypes = CreateIdsFromByte(bytes);

        bytes = BundleResourceLoadBin(zip, datBundle, "data/CharaCreateHairRGBs");
        int[] ccHairRGBs = CreateIdsFromByte(bytes);

        bytes = BundleResourceLoadBin(zip, datBundle, "data/CharaCreateHairtypes");
        int[] ccHairtypes = CreateIdsFromByte(bytes);

        bytes = BundleResourceLoadBin(zip, datBundle, "data/CharaCreateSkinRGBs");
        int[] ccSkinRGBs = CreateIdsFromByte(bytes);

        // All four arrays are set in a single call, after every one of them has been read.
        gr.charCreateSelDat.SetDatas(ccFacetypes, ccHairRGBs, ccHairtypes, ccSkinRGBs);

        // Reported again because the extra reads after the loop did not update progress.
        dst(1.0f);

        // Closing here ends the zip's use for this call; a caller that reuses this ZipFile
        // elsewhere has to do so before this point.
        if (zip != null)
        {
            zip.Close();
        }
    }

    /// <summary>
    /// Loads animation clips for system motions that have a file path but no clip yet, optionally
    /// keeping only the motion types listed in motionTypes; null or empty keeps every type. Clips
    /// are fetched through AssetBundleManager with per-motion retry and shared through two caches.
    /// It reads gr.sysMotionData, which LoadSystemData fills from its Sysmotions blob, so that load
    /// is expected to have run first. Finally it releases every loaded resource and reports 1.0.
    /// </summary>
    public static IEnumerator LoadSysmotions(string[] motionTypes, Action<float> dst, bool useDlFailDialog)
    {
        int prog_num = 0;
        var assetBundleManager = AssetBundleManager.inst;
        var gr = GlobalResources.instance;

        // Counts every load attempt, retries included.
        int countLoadingForGC = 0;

        //ダウンロードが必要なモーションリストを作る
        List<SysmotionElement> dlList = new List<SysmotionElement>();

        // First pass: collect the elements that still need a clip, so the progress count below
        // covers only real downloads.
        for (int i = 0; i < gr.sysMotionData.element_count; ++i)
        {
            SysmotionElement se = gr.sysMotionData.elements[i];

            var filePath = se.file_path;
            // Elements that already have a clip, or have an empty path, are skipped, so calling
            // again only loads what is still missing.
            if (se.animClip != null || filePath.Length <= 0)
            {
                continue;
            }

            // IndexOf returns -1 for a type not in the list; for example with motionTypes {2} only
            // elements whose motion_type is 2 are kept.
            if (motionTypes != null && motionTypes.Length > 0 && System.Array.IndexOf(motionTypes, se.motion_type) < 0)
            {
                continue;
            }

            dlList.Add(se);
        }

        //ダウンロードがある場合は数合わせの為加算
        prog_num = dlList.Count;

        // 同じパスの拡張子違いで保持しているモーションを先に取得できた場合の対応
        var cacheAnimClip = new Dictionary<string, AnimationClip>();
        // cacheAnimClip is keyed by each motion's own path, while cacheAnimCom is keyed by the
        // shared bundle path, so several motions stored in one bundle need only one load and each
        // picks its clip by name.
        var cacheAnimCom = new Dictionary<string, Animation>();

        for (int i = 0; i < dlList.Count; i++)
        {
            SysmotionElement se = dlList[i];

            //対象パスを取得
            var assetPath = se.file_path;
            string err = null;

            // cache対応は同一URLであることが前提
            var assetPathIntegrate = CommonUtilBase.GetMotionAssetBundlePath(assetPath);
            // An exact path already loaded in this call reuses that clip.
            if (cacheAnimClip.ContainsKey(assetPath))
            {
                se.animClip = cacheAnimClip[assetPath];
                dst(i / (float)prog_num);
                continue;
            }
            // Another motion from the same bundle was loaded earlier; this one takes its clip by
            // the name derived from its own path.
            if (cacheAnimCom.ContainsKey(assetPathIntegrate))
            {
                se.animClip = cacheAnimCom[assetPathIntegrate].GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(assetPath));
                dst(i / (float)prog_num);
                continue;
            }

            UnityEngine.Object loadObj = null;

            //モーション毎にリトライ処理を行う
            while (true)
            {
                // The task hands back its result through the callback; success is judged below
                // only by whether the returned object is a GameObject.
                yield return assetBundleManager.StartCoroutine(assetBundleManager.loadResourceTask((arg1, arg2) => { err = arg1; loadObj = arg2; }, assetPathIntegrate));
                countLoadingForGC++;

                GameObject gameObj = loadObj as GameObject;
                // Unity's implicit bool test is false for both a null reference and a destroyed
                // object, as well as for a non-GameObject result.
                if (gameObj)
                {
                    Animation anime = gameObj.GetComponent<Animation>();
                    AnimationClip ac = anime.GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(assetPath));
                    se.animClip = ac;
                    // Both keys were checked as absent before this attempt, so these Add calls
                    // cannot collide.
                    cacheAnimCom.Add(assetPathIntegrate, anime);
                    cacheAnimClip.Add(assetPath, ac);

                    // Success is the only way out of the retry loop; each failure goes round again
                    // for the same path.
                    break;
                }

                //失敗したものを記録しておく
                pathDownloadFailure = assetPath;

                // Without the dialog the loop retries right after the failed attempt; with it, the
                // next try waits for the dialog coroutine to finish.
                if (useDlFailDialog)
                {
                    // ここにはメニュー画面から来たときに必要な処理が書かれているので、
                    // バードビュー画面から来たときにアセットローディングに失敗するタイミングでは通らない
                    // つまりある意味ダウンロードダイアログを閉じるまで無限ループしている
                    MonoBehaviour parentObj = GameObject.Find("UI Root (2D)").GetComponent<MonoBehaviour>();
                    // The dialog is raised through a MonoBehaviour found on the "UI Root (2D)"
                    // object, and the loop resumes once its coroutine ends.
                    yield return parentObj.StartCoroutine(InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 50.ToString(), pathDownloadFailure, true));
                }
            }

            //モーションのリストにいくつかの失敗したモーションがあってもダウンロードのみ進捗させる
            dst(i / (float)prog_num);
        }

        // Releases each bundle that was loaded in this call, one per frame; clips were already
        // assigned to their elements before this point.
        foreach (var c in cacheAnimCom.Keys)
        {
            AssetBundleManager.inst.removeResource(c, false);
            yield return null;
        }

        // Dropping both caches leaves no references held by this coroutine.
        cacheAnimClip = null;
        cacheAnimCom = null;

        // Final report, so callers always see 1.0, including when nothing was downloaded.
        dst(1.0f);
    }

    /// <summary>
    /// Same parsing as CreateIdsFromByte.
    /// </summary>
    static int[] CreateJobIds(byte[] bytes)
    {
        return CreateIdsFromByte(bytes);
    }

    /// <summary>
    /// Parses a blob laid out as a header, an int count and then one element per id. For each index
    /// it seeks to element i and reads a single byte as that id, so a count of 3 yields a
    /// three-element array and a count of 0 an empty one.
    /// </summary>
    static int[] CreateIdsFromByte(byte[] bytes)
    {
        var bais = new ByteArrayInputStream(bytes, bytes.Length);
        var fdis = new FileDataInputStream(bais);
        fdis.readHeader();
        int num = fdis.readInt();
        int[] ids = new int[num];
        for (int i = 0; i < num; i++)
        {
            fdis.seekElementAt(i);
            ids[i] = fdis.readByte();
        }
        return ids;
    }

    /// <summary>
    /// Chooses text and wording blob paths for the current language, loads the text table for every
    /// language except Japanese, and always loads the wordings, passing dst on to the wording load
    /// for progress.
    /// </summary>
    public static IEnumerator LoadMultilingualData(AssetBundle datBundle, ZipFile zip, MonoBehaviour parent, Action<float> dst)
    {
        // Japanese sets only a wording path, so textPath stays empty for it; a language not listed
        // in the switch leaves both paths empty.
        string textPath = string.Empty;
        string wordingPath = string.Empty;

        switch (StringTable.languageType)
        {
            case LanguageType.Japanese:
                {
                    wordingPath = "data/JapaneseWordings";
                    break;
                }
            case LanguageType.Korean:
                {
                    textPath = "data/HangulTexts";
                    wordingPath = "data/KoreanWordings";
                    break;
                }
            case LanguageType.Chinese:
                {
                    textPath = "data/ChineseTexts";
                    wordingPath = "data/ChineseWordings";
                    break;
                }
            case LanguageType.Taiwanese:
                {
                    textPath = "data/TaiwaneseTexts";
                    wordingPath = "data/TaiwaneseWordings";
                    break;
                }
            case LanguageType.Thai:
                {
                    textPath = "data/ThaiTexts";
                    wordingPath = "data/ThaiWordings";
                    break;
                }
            case LanguageType.French:
                {
                    textPath = "data/FrenchTexts";
                    wordingPath = "data/FrenchWordings";
                    break;
                }
            case LanguageType.German:
                {
                    textPath = "data/GermanTexts";
                    wordingPath = "data/GermanWordings";
                    break;
                }
            case LanguageType.Portuguese:
                {
                    textPath = "data/PortugueseTexts";
                    wordingPath = "data/PortugueseWordings";
                    break;
                }
            case LanguageType.Russian:
                {
                    textPath = "data/RussianTexts";
                    wordingPath = "data/RussianWordings";
                    break;
                }
            case LanguageType.Spanish:
                {
                    textPath = "data/SpanishTexts";
                    wordingPath = "data/SpanishWordings";
                    break;
                }
            case LanguageType.English:
                {
                    textPath = "data/EnglishTexts";
                    wordingPath = "data/EnglishWordings";
                    break;
                }
        }

        byte[] bytes;

        // テキストモード発動！
        if (StringTable.languageType != LanguageType.Japanese)
        {
            bytes = BundleResourceLoadBin(zip, datBundle, textPath);
            if (bytes == null)
            {
                StringTable.languageType = LanguageType.Japanese;  // なかったら設定をJapaneseに切り替える.
            }
            else
            {
                yield return StringTable.StringTableLoad(bytes, bytes.Length);
            }
        }

        bytes = BundleResourceLoadBin(zip, datBundle, wordingPath);
        // The wording blob is loaded for every language, Japanese included, and dst receives its
        // progress.
        yield return StringTable.WordingDataLoad(bytes, bytes.Length, dst);
    }

    /// <summary>
    /// Pairs one table to be filled with the path of its data blob; both fields are readonly, so a
    /// pack is fixed once built.
    /// </summary>
    class MasterInitPack
    {
        /// <summary>
        /// Receives the blob bytes through Create.
        /// </summary>
        public readonly Avabel.ICreate master;
        public readonly string datPath;

        /// <summary>
        /// Private, so a pack can only be made with both a table and a path.
        /// </summary>
        private MasterInitPack() { }

        public MasterInitPack(Avabel.ICreate master, string datPath)
        {
            this.master = master;
            this.datPath = datPath;
        }
    }
}
