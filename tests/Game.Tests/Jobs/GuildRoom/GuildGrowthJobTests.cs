using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildGrowthJobTests
    {
        // the guild info's skill button lists the passive skills of GuildSkills with the guild's contribution points; the leader
        // learns one: its cost is paid from the points and the list shows it learnt
        [Fact]
        public void GuildSkillMenuLearnsAPassiveSkillForItsPoints()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Points = 4321;            // earned by the members' deliveries, which a new guild cannot have made
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("SkillButton").gameObject);
                GuildSkillMenu skills = null;
                GuildSkillBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (skills = Object.FindObjectOfType<GuildSkillMenu>()) != null && ConnectingDialogBase.Inst == null
                    && (bars = Object.FindObjectsOfType<GuildSkillBar>()).Length == 2, 10f), "the passive skills were not listed");
                Assert.Equal("4321", skills.transform.Find("GuildPointLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { "商会研究", "守護神の加護" }, bars.OrderBy(b => b.transform.GetSiblingIndex()).Select(b => b.GetElement().skill_name).ToArray());

                GuildSkillBar research = bars.First(b => b.GetElement().skill_no == 1801);
                Player.Click(research.gameObject);
                Player.Click("GuildSkillDetailWindow/LearnButton");
                Assert.True(FieldWorld.Run(() => Player.Click("GuildSkillLevelUpWindow/LearnButton"), 5f), "no learn window");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                OkWindowExec learnt = null;
                Assert.True(FieldWorld.Run(() => (learnt = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "no result");
                Assert.Equal("習得しました。", learnt.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(learnt.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => skills.transform.Find("GuildPointLabel").GetComponent<UILabel>().text == "3321" && ConnectingDialogBase.Inst == null, 10f), "the points were not paid");
                Assert.Equal(3321, guild.Points);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<GuildSkillBar>().Any(b => b.GetElement().skill_no == 1801 && b.GetLearnFlag()), 5f), "the skill is not shown learnt");
            }
            finally
            {
                GuildWorld.Close("GuildSkillMenuWindow", "GuildSkillDetailWindow", "GuildSkillLevelUpWindow", "YesNoWindow", "OkWindow");
                GuildWorld.Close(GuildWorld.GuildMenuWindows);
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }

        // the guild status's level-up lists the conditions of the guild's next level (its GuildRankUp row: a skill learnt, the
        // members, the points it costs); the leader of a guild meeting them raises the guild a level, which the status then shows
        [Fact]
        public void GuildStatusLevelsUpAGuildMeetingItsConditions()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Skills.Add(1801);         // a skill learnt and points earned, which a new guild cannot have
            guild.Points = 1500;
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("StatusButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.guildStatus.transform.Find("LvUpButton").gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the guild status did not open");
                Player.Click(menu.guildStatus.transform.Find("LvUpButton").gameObject);
                UILabel conditions = menu.guildLvUpInfo.transform.Find("Disp/LvUpInfoFrame/DetailLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => conditions.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the conditions were not shown");
                Assert.Equal(string.Format(StringTable.StringTableGetValue("GuildLevelUpInfoDetailUI9"), "・商会研究\n", 2), conditions.text);
                Assert.NotEmpty(StringTable.StringTableGetValue("GuildLevelUpInfoDetailUI9"));
                GameObject levelUp = menu.guildLvUpInfo.transform.Find("LvUpButton").gameObject;
                Assert.True(levelUp.GetComponent<Collider>().enabled, "the conditions met do not let the guild level up");
                Player.Click(levelUp);
                Transform result = menu.guildLvUp.transform;
                Assert.True(FieldWorld.Run(() => result.Find("OKButton").gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the level-up was not shown");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_00971), 2), result.Find("m_GuildLvUpLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.StringTableGetValue("GuildLevelUpResultDetailUI4"), result.Find("Disp/EnableSkillInfoFrame/SkillLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(result.Find("Disp/EnableSkillInfoFrame/SkillLabel").GetComponent<UILabel>().text);
                Assert.Equal(2, guild.Level);
                Assert.Equal(500, guild.Points);
                Player.Click(result.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.guildStatus.transform.Find("LvUpButton").gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the guild status did not come back");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL5) + 2, menu.guildStatus.transform.Find("m_GuildLvLabel").GetComponent<UILabel>().text);
                Player.Click(menu.guildStatus.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.guildInfo.transform.Find("CloseButton").gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the guild info did not come back");
                Player.Click(menu.guildInfo.transform.Find("CloseButton").gameObject);
            }
            finally
            {
                GuildWorld.Close(GuildWorld.GuildMenuWindows);
                GuildWorld.Close("GuildMenuWindow", "OkWindow");
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }

        // the guild NPC's point delivery: the select window's OK opens the sale window in guild point mode, which starts without
        // an error and lists the coins held; the coins chosen are confirmed and delivered: they leave the bag and the guild's points grow by their payment value
        [Fact]
        public void GuildNpcDeliversCoinsForGuildPoints()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(false);   // the membership of a guild, which a new character does not have
            FieldWorld.Server.ClearAnswers();      // an answer an earlier test left (an empty bag) would hide the coins
            Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            BagItem coins = alice.Give(4002, 3);   // coins of a payment value, which a new character does not hold
            try
            {
                GuildWorld.Talk(104);
                GuildNpcMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<GuildNpcMenu>()) != null && ConnectingDialogBase.Inst == null
                    && menu.transform.Find("PointGetButton").gameObject.activeInHierarchy, 10f), "the guild NPC's menu did not open");
                FieldWorld.Tap(menu.transform.Find("PointGetButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildPointGetSelect>() != null, 5f), "no select window");
                FieldWorld.Run(() => false, 0.2f);
                var errors = new System.Collections.Generic.List<string>();
                System.Action<string> logged = errors.Add;
                Player.ErrorLogged += logged;
                Player.Click("GuildPointGetSelectWindow/OKButton");
                ShopSellSelectWindow sell = null;
                ShopItemBar coinBar = null;
                bool listed = FieldWorld.Run(() => (sell = Object.FindObjectOfType<ShopSellSelectWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (coinBar = Object.FindObjectsOfType<ShopItemBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.m_ItemNo == 4002)) != null, 10f);
                Player.ErrorLogged -= logged;
                Assert.True(listed, "the coins were not listed");
                Assert.Empty(errors);           // the shop's windows started without an error
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(coinBar.gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<ShopItemBar>().Any(b => b.name != coinBar.name && b.m_ItemNo == 4002 && b.m_Count == 3), 5f), "the coins were not chosen");
                Player.Click(sell.transform.Find("OKButton").gameObject);
                ShopSellConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<ShopSellConfirmWindow>()) != null && confirm.gameObject.activeInHierarchy
                    && confirm.transform.Find("Description/DescriptionLabel").GetComponent<UILabel>().text != "", 5f), "the delivery was not confirmed");
                Assert.Equal("古びた金貨 x3\n", confirm.transform.Find("Description/DescriptionLabel").GetComponent<UILabel>().text);
                Player.Click(confirm.transform.Find("ButtonOk").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the delivery was not told");
                Assert.Equal("ギルドポイントに変換しました。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(300, guild.Points);
                Assert.Null(alice.FindItem(coins.Uid));
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() == null && sell.transform.Find("BackButton").gameObject.activeInHierarchy, 10f), "the result did not close");
                Player.Click(sell.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<ShopWindowManager>() == null && menu.transform.Find("CloseButton").gameObject.activeInHierarchy, 10f), "the sale window did not close");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
            }
            finally
            {
                if (alice.FindItem(coins.Uid) != null) alice.Take(alice.FindItem(coins.Uid), alice.FindItem(coins.Uid).Count);
                GuildWorld.Close("GuildNpcMenu", "GuildPointGetSelectWindow", "ShopWindowManager", "ShopSellSelectWindow", "ShopSellConfirmWindow",
                    "ShopSellItemCountWindow", "ShopSellItemDetailCountWindow", "OkWindow");
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }

        // the guild NPC's ギルドの装飾 (a leader of a guild of level 2) guides, then lists the styles of GuildStyle with the guild's
        // points; the first's 使用申請 asks, is paid from the points and shows the style in use; the close gives the NPC's menu back
        [Fact]
        public void GuildNpcStylesAreUsedForThePointsAndGoBack()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Level = 2;                // raised and earned earlier, which a new guild cannot have been
            guild.Points = 5000;
            try
            {
                GuildWorld.Talk(104);
                GuildNpcMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<GuildNpcMenu>()) != null && ConnectingDialogBase.Inst == null
                    && menu.transform.Find("StyleSelectButton").gameObject.activeInHierarchy, 10f), "the guild NPC's menu did not open");
                FieldWorld.Tap(menu.transform.Find("StyleSelectButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("OkWindow/Button"), 5f), "no guide");
                GuildStyleMenuExec styles = null;
                GuildStyleBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (styles = Object.FindObjectOfType<GuildStyleMenuExec>()) != null && ConnectingDialogBase.Inst == null
                    && (bars = Object.FindObjectsOfType<GuildStyleBar>()).Length == 2, 10f), "the styles were not listed");
                Assert.Equal("5000", styles.transform.Find("PointLabel").GetComponent<UILabel>().text);
                Transform detail = GuildStyleDetailExec.instance.transform;
                Assert.Equal("傭兵の装飾", detail.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal("ギルドメンバーの攻撃力が10%上がる。", detail.Find("Disp/StyleDetailFrame/DetailLabel").GetComponent<UILabel>().text);
                Assert.True(FieldWorld.Run(() => detail.Find("UseDisp/CostLabel").GetComponent<UILabel>().text == "1000", 5f), "the cost of a day was not shown");
                Player.Click(detail.Find("UseDisp/OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "the use was not asked");
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the use was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL15), "傭兵の装飾"), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(4000, guild.Points);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => styles.transform.Find("PointLabel").gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null
                    && detail.Find("CancelDisp/CancelButton").gameObject.activeInHierarchy, 10f), "the style is not shown in use");
                Assert.Equal("4000", styles.transform.Find("PointLabel").GetComponent<UILabel>().text);
                Player.Click(styles.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildStyleMenuExec>() == null && Object.FindObjectOfType<GuildStyleDetailExec>() == null
                    && menu.transform.Find("CloseButton").gameObject.activeInHierarchy, 10f), "the NPC's menu did not come back");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
            }
            finally
            {
                GuildWorld.Close("GuildNpcMenu", "GuildStyleMenuWindow", "GuildStyleDetailWindow", "YesNoWindow", "OkWindow");
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }
    }
}
