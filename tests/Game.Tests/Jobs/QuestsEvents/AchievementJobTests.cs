using System.Collections.Generic;
using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // The achievements the server keeps for Alice (Acheivements.json): reaching the town clears はじめの一歩, the meadow 草原の見回り,
    // a defeated monster counts for 初めての勝利. A test sets those a new character cannot have cleared (ended ones, staff ones)
    // on the server and puts Alice's back.
    [Collection("Field")]
    public class AchievementJobTests
    {
        static void Cleared(params (int no, bool gained)[] achievements)
        {
            GameServer.Character alice = ItemServer.Alice;
            lock (alice.Achievements)
            {
                alice.Achievements.Clear();
                alice.Achievements.AddRange(achievements.Select(a => new KeyValuePair<int, bool>(a.no, a.gained)));
            }
            lock (alice.AchieveCounts) alice.AchieveCounts.Clear();
        }

        // はじめの一歩 cleared (its reward not gained yet), 初めての勝利 still counting: its category comes first
        [Fact]
        public void AchievementsOpenFromTheMenuWithTheCategoryHoldingAnUngainedRewardFirst()
        {
            FieldWorld.Enter();
            Cleared((2, false));
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                Assert.NotNull(window);
                AchievementCategoryBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = window.GetComponentsInChildren<AchievementCategoryBar>(true)).Length == 2, 10f));
                Assert.Equal(new[] { "冒険", "戦闘" }, bars.Select(b => b.CategoryName).ToArray());
            }
            finally { Cleared((2, false)); FieldWorld.Leave(); }
        }

        // hidden achievements show once cleared (never for staff-only ones), ended ones only while a reward waits,
        // and a category left with nothing to show is not listed
        [Fact]
        public void HiddenAndEndedAchievementsAreLeftOutUnlessClearedWithARewardWaiting()
        {
            FieldWorld.Enter();
            Cleared((2, false), (4, false), (6, true));    // 4 ended, cleared, reward waiting: shown; 6 staff only: never shown
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                Assert.True(FieldWorld.Run(() => AchievementManager.m_inst.GetAchievementInfoList("冒険") != null, 10f));
                Assert.Equal(new[] { 2, 4, 7 }, AchievementManager.m_inst.GetAchievementInfoList("冒険").Select(a => a.element.achive_no).ToArray());
                Assert.Equal(new[] { 1 }, AchievementManager.m_inst.GetAchievementInfoList("戦闘").Select(a => a.element.achive_no).ToArray());
                Assert.Null(AchievementManager.m_inst.GetAchievementInfoList("秘密"));
            }
            finally { Cleared((2, false)); FieldWorld.Leave(); }
        }

        // the get button gains the waiting rewards (はじめの一歩: 100 G, 10 exp, given by the server): the result shows, and
        // the list read again has nothing waiting
        [Fact]
        public void GainingAllRewardsLeavesNoCategoryWithARewardWaiting()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            int money = alice.Money, exp = alice.Exp;
            Cleared((2, false));
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                AchievementCategoryBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = window.GetComponentsInChildren<AchievementCategoryBar>(true)).Length == 2, 10f));
                Assert.True(window.transform.Find("GetButton").GetComponent<BoxCollider>().enabled);
                Player.Click(window.transform.Find("GetButton").gameObject);
                AchieveAllGainResultMenu result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<AchieveAllGainResultMenu>()) != null, 10f));
                Assert.Equal(money + 100, alice.Money);
                Assert.Equal(exp + 10, alice.Exp);
                Assert.Equal(new KeyValuePair<int, bool>(2, true), alice.Achievements.Single());
                Assert.Equal("報酬はすべて受け取りました。", result.MsgText);
                Player.Click(result.transform.Find("OKButton").gameObject);
                // the list is read again: nothing waits, so the categories stand in master-data order and the button is off
                Assert.True(FieldWorld.Run(() => window.activeSelf && !window.transform.Find("GetButton").GetComponent<BoxCollider>().enabled, 10f));
                bars = window.GetComponentsInChildren<AchievementCategoryBar>(true);
                Assert.Equal(new[] { "戦闘", "冒険" }, bars.Select(b => b.CategoryName).ToArray());
            }
            finally { alice.Money = money; alice.Exp = exp; Cleared((2, false)); FieldWorld.Leave(); }
        }

        // a category tapped lists its achievements (はじめの一歩 cleared, its reward waiting, first); the achievement tapped shows
        // its detail, whose reward button gains the reward (100 G from the server) and tells it; the list comes back with the
        // reward gained, its back button gives the categories back and their close button the field
        [Fact]
        public void ACategorysAchievementGainsItsRewardFromItsDetailAndTheWindowsCloseBackToTheField()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            int money = alice.Money, exp = alice.Exp;
            Cleared((2, false));
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                AchievementCategoryBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = window.GetComponentsInChildren<AchievementCategoryBar>()).Length == 2, 10f));
                Player.Click(bars.Single(b => b.CategoryName == "冒険").gameObject);
                AchievementResult list = null;
                AchievementBar[] shown = null;
                Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<AchievementResult>()) != null && ConnectingDialogBase.Inst == null
                    && (shown = list.GetComponentsInChildren<AchievementBar>()).Length == 2, 10f), "the category's list did not show");
                Assert.Equal("冒険", list.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { "はじめの一歩", "草原の見回り" }, shown.Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text));

                Player.Click(shown[0].gameObject);
                AchievementCategory detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<AchievementCategory>()) != null, 5f), "no detail");
                Assert.Equal("はじめの一歩", detail.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                FieldWorld.Tap(detail.transform.Find("RewardButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the reward was not told");
                Assert.Equal(money + 100, alice.Money);
                Assert.Equal(new KeyValuePair<int, bool>(2, true), alice.Achievements.Single());
                FieldWorld.Tap(told.transform.Find("Button").gameObject);
                // read again: the gained one comes last, marked as gained
                string gained = StringTable.GetStringTable(StringTable.TableData.ST_1062);
                Assert.NotEmpty(gained);
                Assert.True(FieldWorld.Run(() => detail == null && list.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null
                    && list.GetComponentsInChildren<AchievementBar>().Last().transform.Find("ClearLabel").GetComponent<UILabel>().text == gained, 10f), "the list did not come back");
                Assert.Equal("はじめの一歩", list.GetComponentsInChildren<AchievementBar>().Last().transform.Find("NameLabel").GetComponent<UILabel>().text);

                FieldWorld.Tap(list.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => list == null && window.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the categories did not come back");
                FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f), "the field did not come back");
            }
            finally { alice.Money = money; alice.Exp = exp; Cleared((2, false)); FieldWorld.Leave(); }
        }

        // reaching a field clears its achievement (kind MapArrival), whose notice shows once the field is on the screen: the
        // meadow (field 2) tells 草原の見回り, the town (field 1) はじめの一歩
        [Fact]
        public void ReachingAFieldShowsItsAchievementsNotice()
        {
            FieldWorld.Enter();
            Cleared();
            try
            {
                BattleJobTests.EnterTheMeadow();
                Assert.True(FieldWorld.Run(() => Told("実績「草原の見回り」を達成しました！"), 20f), "no notice of the meadow's achievement");
                FieldWorld.ReturnHome();
                Assert.True(FieldWorld.Run(() => Told("実績「はじめの一歩」を達成しました！"), 20f), "no notice of the town's achievement");
            }
            finally { Cleared((2, false)); FieldWorld.ReturnHome(); FieldWorld.Leave(); }
        }

        // an achievement's notice on the screen
        static bool Told(string text)
        {
            return Object.FindObjectsOfType<AchieveMessage>().Any(m => m.GetComponentInChildren<UnityEngine.UI.Text>().text == text);
        }

        // another player's achievements: Mika, a friend (made before: the server's state) playing on her own client, with what
        // she cleared (はじめの一歩 at her login, and those set here); the friend menu's bar of hers opens her profile, whose 実績
        // lists her categories: a hidden one shows only if we cleared it too, staff-only and ended ones never; a category tapped
        // lists her achievements in it
        [Fact]
        public void AFriendsAchievementsOpenFromHerProfileListingOnlyWhatWeMaySee()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            using var mika = new OtherPlayer("Mika", 20);
            mika.Character.Achievements.AddRange(new[] { 1, 3, 4, 6 }.Select(no => new KeyValuePair<int, bool>(no, true)));
            alice.Friends.Add(mika.Character.No);
            mika.Character.Friends.Add(alice.No);
            Cleared((3, true));
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.FRIEND);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<FriendBar>().Any(b => b.gameObject.activeInHierarchy) && ConnectingDialogBase.Inst == null, 10f), "Mika is not listed");
                Player.RunFrames(2);
                Player.Click(window.GetComponentsInChildren<FriendBar>().Single(b => b.gameObject.activeInHierarchy).gameObject);
                FriendProfileExec profile = null;
                Assert.True(FieldWorld.Run(() => (profile = Object.FindObjectOfType<FriendProfileExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "no profile");
                Assert.Equal("実績", profile.transform.Find("AchieveButton/Label").GetComponent<UILabel>().text);
                Assert.Equal("名前の変更履歴", profile.transform.Find("NameChangeHistoryButton/Label").GetComponent<UILabel>().text);
                FieldWorld.Tap(profile.transform.Find("AchieveButton").gameObject);

                AchievementOpcCategoryMenu menu = null;
                AchievementCategoryBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<AchievementOpcCategoryMenu>()) != null && ConnectingDialogBase.Inst == null
                    && (bars = menu.GetComponentsInChildren<AchievementCategoryBar>(true)).Length > 0, 10f), "her achievements did not open");
                Assert.Equal(new[] { "冒険", "戦闘", "秘密" }, bars.Select(b => b.CategoryName).OrderBy(n => n).ToArray());
                FieldWorld.Tap(bars.Single(b => b.CategoryName == "冒険").gameObject);
                AchievementOpcResult list = null;
                Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<AchievementOpcResult>()) != null && list.GetComponentInChildren<AchievementBar>() != null, 10f), "the category's list did not show");
                Assert.Equal(new[] { "はじめの一歩" }, list.GetComponentsInChildren<AchievementBar>().Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text));
            }
            finally
            {
                Cleared((2, false));
                alice.Friends.Clear();
                GameSystem.inst.friendDatas.DeleteFriend(mika.Character.No);
                FriendManager.m_inst.AllDelete();
                foreach (var w in Object.FindObjectsOfType<AchievementOpcResult>()) Object.Destroy(w.gameObject);
                foreach (var w in Object.FindObjectsOfType<AchievementOpcCategoryMenu>()) Object.Destroy(w.gameObject);
                foreach (var w in Object.FindObjectsOfType<FriendProfileExec>()) Object.Destroy(w.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
