using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests.MasterData
{
    // InitGameSystem downloads dat.zip and hands it to GlobalResourceLoader.LoadSystemData, which fills
    // GlobalResources.instance table by table.
    [Collection("Engine")]
    public class GlobalResourceLoaderTests
    {
        // Every table LoadSystemData reads; the dat.zip the server hands out holds all of them.
        static readonly string[] DatTables = {
            "AttackCollisions", "AttackCollisionGroup", "Effects", "Monsters", "NPCs", "WeaponCategories",
            "MotionMoves", "Motions", "SkillMotions", "Skills", "SkillItems", "Sysmotions", "FieldMonsters",
            "FieldPortals", "Fields", "Items", "ShopItems", "WordNGChats", "WordOKs", "MainTowerTransport", "Tips",
            "HelpBook", "Recipes", "GuildSkills", "PvRules", "Acheivements", "SkillTreeNodes", "Consts", "Emotion",
            "GuildRankUp", "FieldEntrances", "FixedCameraSettings", "Voice", "FieldSpecials", "ItemLevels",
            "AISkillSet", "GuildStyle", "NpcTexts", "Quests", "EvolutionDungeon", "BuffEx", "SecondFeatureSettings",
            "OfficialPv", "OfficialPvRules", "GuildStyleLevel", "ItemAvatarSets", "LoginBonuss", "SlotBuff",
            "RandomFieldMonsters", "Elements", "SiegeTimeTable", "SiegeObjects", "WebViewUrl", "HairSalonTypeList",
            "HairSalonColorList", "HairSalonFaceList", "HairSalonSkinColorList", "CollectBookItems",
            "OfficialPvtounament", "ChallengeDungeon", "ChallengeDungeonFloor", "SheatheSettings", "TechnicalBattle",
            "TechnicalBattleReward", "TechnicalBattleRankingReward", "CharaCreateEquips", "AddSpecialTextToName",
            "Pets", "PetLevels", "PetCollects", "MobBook", "MonsterDrops", "WvWObjects", "WvWTransport",
            "WvWControlObjectMenu", "WvWfield", "WvWTimeTable", "WvWRank", "SiegeForts", "UserRaids",
            "GuildGuardian", "PetFoodItems", "GuardianLevels", "GuildGuardianInfoList", "GuildGuardianFacility",
            "GuildGuardianFacilityExp", "ItemArousals", "StatusUpDefs", "GameGachas", "AvatarRecycle2",
            "MonsterRaces", "ItemTypeEnhances", "BuffIcons", "LeaguePointReward", "LeaguePvRankingReward",
            "LeagueGvRankingReward", "GuildRoomFacility", "GuildRoomFarmLevelUptable", "GuildRoomRentalSection",
            "GuildRoomFacilityLevelUpTable", "GuildRoomSeedItemTable", "GuildRoomItemTable",
            "GuildRoomFarmPlacement", "GuildRoomFarmEffect", "Furnitures", "PickupEvent", "FurniturePlacements",
            "PreviewSettings", "GuildRoomHouseCategory", "GuildRoomHouseLevelUptable", "GuildRoomHouseRecipe",
            "GuildRoomHouseSlot", "SwitchActions", "EmotionEffects", "TutorialMovie", "DefaultShortcut",
            "AppTutorialMovie", "FixedShortcut", "FixedShortcutSettings", "FieldStatus", "FieldObject", "CustomNPC",
            "MyRoomRecipe", "MyRoomRecipeCategory", "MyRoomShopItem", "MyRoomShopItemCategory", "MyRoomType",
            "MyRoomHousingStatus", "MyRoomSize", "MyRoomFurniturePlacements", "MyRoomLevelUpTable",
            "ReincarnationTrigger", "ReincarnationLevelCost", "ReincarnationBonus", "NPCUrls", "ItemElementFixEquip",
            "GuideLine", "ItemAstraStockExp", "TutorialText", "SkillCoolTimeReduceExclude", "NPCFilter",
            "QuestTransportRequestEquip", "QuestGroup", "WvWForceObject", "ItemExchangeCategory",
            "ItemExchangeLineup", "MyRoomModelRoom", "RecoveryInvalidField", "ReincarnationBonusSkill",
            "LeagueRankingReward", "RecycleShop", "WvWWeapon", "WvWWeaponSkillTable", "SkillBoostTable",
            "ContentInvite", "Features", "FeatureDefaultShortcut", "FeatureDefaultSkill", "FeatureExampleAvatars",
            "Defense", "DefenseMission", "DefenseReward", "DefenseRankingReward", "RescueableQuest", "Campaign",
            "VirtualCurrencyEvent", "Avatars", "RoutineCampaign", "ObjectCollisions", "TotalPointRankingEvent",
            "TotalPointRankingEventRoom", "TotalPointRankingEventRankingReward", "TotalPointRankingEventPointReward",
            "HairRGBs", "SkinRGBs", "Hairtypes", "Facetypes", "CameraShake", "CameraZoom", "Stamp", "EventDefines",
            "AvatarSetPreviewCategory", "AvatarSetPreviewItem", "ServerMappings", "AccountAchieveTelmerexPoint",
            "CharaCreateFacetypes", "CharaCreateHairRGBs", "CharaCreateHairtypes", "CharaCreateSkinRGBs"
        };

        static Dictionary<string, byte[]> EmptyDat()
        {
            var dat = new Dictionary<string, byte[]>();
            foreach (var name in DatTables) dat[name] = new MasterDataWriter().ToBytes();
            return dat;
        }

        [Fact]
        public void LoadSystemDataFillsTheTablesFromDatZip()
        {
            var dat = EmptyDat();
            dat["Consts"] = new MasterDataWriter()
                .Row().Str1("CharacterDailyDelete").Str2("3").Str2("").Str2("")
                .Row().Str1("LayoutMapNo").Str2("1001").Str2("").Str2("")
                .ToBytes();
            dat["ServerMappings"] = new MasterDataWriter()
                .Row().Int(120).Str1("127.0.0.1").Int(32200).Int(0).Int(0)
                .Row().Int(120).Str1("127.0.0.2").Int(32201).Int(5000).Int(0)
                .ToBytes();
            var achievement = new MasterDataWriter().Row().Int(7).Str1("Battle").Str1("First blood").Str2("Defeat a monster").Byte(1)
                .Str1("1").Str1("").Byte(0).Int(100).Int(0).Int(0).Int(0).Int(0).Int(0);
            for (int i = 0; i < 3; i++) achievement.Int(i == 0 ? 5001 : 0).Int(i == 0 ? 2 : 0);
            dat["Acheivements"] = achievement.Int(0).Int(0).Str1("").Str1("").Str1("").Str1("").ToBytes();
            dat["AccountAchieveTelmerexPoint"] = new MasterDataWriter().Row().Int(7).Int(30).ToBytes();

            float progress = 0f;
            MasterDataWriter.Run(GlobalResourceLoader.LoadSystemData(null, MasterDataWriter.Zip(dat), p => progress = p));

            var gr = GlobalResources.instance;
            Assert.Equal(1f, progress);
            Assert.Equal(3, gr.constData.GetIntValueTry("CharacterDailyDelete"));
            Assert.Equal("1001", gr.constData.Find("LayoutMapNo").value[0]);

            ServerInfo.currentServerInfo = new ServerInfo(false, 120, "local", "127.0.0.1", 32200, "http://127.0.0.1/", "res/", "127.0.0.1");
            HostAndPort[] titleHosts = gr.serverMappingInfoList.GetTitleServerHostArray(false);
            Assert.Single(titleHosts);
            Assert.Equal(new HostAndPort("127.0.0.1", 32200), titleHosts[0]);

            AchievementElement ele = gr.achievementData.find(7);
            Assert.Equal("First blood", ele.name);
            Assert.Equal(new[] { "Battle" }, gr.achievementData.AllCategoryNames);
            Assert.Equal(5001, ele.rewardItems[0].item_no);
            Assert.Equal(30, ele.kp);
        }

        // a ReincarnationBonus row of version 1 and later holds the mob defence bonus, then the mob endurance bonus
        [Fact]
        public void LoadSystemDataReadsTheReincarnationBonusMobDefenceAndEnduranceApart()
        {
            var dat = EmptyDat();
            dat["Consts"] = new MasterDataWriter().Row().Str1("LayoutMapNo").Str2("1001").Str2("").Str2("").ToBytes();
            dat["ReincarnationBonus"] = new MasterDataWriter().Row().Int(1).Int(10).Int(160).Int(0).Int(0)
                .Int(Bits(1f)).Int(Bits(1f)).Int(Bits(1.2f)).Int(Bits(1.5f)).Int(Bits(2f)).ToBytes();

            MasterDataWriter.Run(GlobalResourceLoader.LoadSystemData(null, MasterDataWriter.Zip(dat), p => { }));

            ReincarnationBonusElement ele = GlobalResources.instance.reincarnationBonusData.find(1);
            Assert.Equal((1.2f, 1.5f, 2f), (ele.rein_mob_atk_bonus, ele.rein_mob_def_bonus, ele.rein_hp_sp_bonus));
        }

        static int Bits(float f) { return BitConverter.SingleToInt32Bits(f); }
    }
}
