using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the achievements cleared and their progress are the tests' answers: this server counts none
    [Collection("Field")]
    public class AchievementJobTests
    {
        [Fact]
        public void AchievementsOpenFromTheMenuWithTheCategoryHoldingAnUngainedRewardFirst()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST, PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST, (rq, so) =>
            {
                so.WriteShort(1);
                so.WriteInt(1); so.WriteLongLong(0L); so.WriteLongLong(1L);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (rq, so) =>
            {
                so.WriteByte(0);
                so.WriteByte(0);
                so.WriteShort(1);
                so.WriteInt(2); so.WriteBool(false);   // "はじめの一歩" cleared, its reward not gained yet
                so.WriteBool(false);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                Assert.NotNull(window);
                AchievementCategoryBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = window.GetComponentsInChildren<AchievementCategoryBar>(true)).Length == 2, 10f));
                Assert.Equal(new[] { "冒険", "戦闘" }, bars.Select(b => b.CategoryName).ToArray());
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }

        // hidden achievements show once cleared (never for staff-only ones), ended ones only while a reward waits,
        // and a category left with nothing to show is not listed
        [Fact]
        public void HiddenAndEndedAchievementsAreLeftOutUnlessClearedWithARewardWaiting()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST, PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST, (rq, so) => so.WriteShort(0));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (rq, so) =>
            {
                so.WriteByte(0);
                so.WriteByte(0);
                so.WriteShort(3);
                so.WriteInt(2); so.WriteBool(false);
                so.WriteInt(4); so.WriteBool(false);   // ended, cleared, reward waiting: shown
                so.WriteInt(6); so.WriteBool(true);    // staff only: never shown
                so.WriteBool(false);
            });
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                Assert.True(FieldWorld.Run(() => AchievementManager.m_inst.GetAchievementInfoList("冒険") != null, 10f));
                Assert.Equal(new[] { 2, 4 }, AchievementManager.m_inst.GetAchievementInfoList("冒険").Select(a => a.element.achive_no).ToArray());
                Assert.Equal(new[] { 1 }, AchievementManager.m_inst.GetAchievementInfoList("戦闘").Select(a => a.element.achive_no).ToArray());
                Assert.Null(AchievementManager.m_inst.GetAchievementInfoList("秘密"));
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }

        [Fact]
        public void GainingAllRewardsLeavesNoCategoryWithARewardWaiting()
        {
            FieldWorld.Enter();
            bool gained = false, toGarage = true;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST, PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST, (rq, so) => so.WriteShort(0));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (rq, so) =>
            {
                so.WriteByte(0);
                so.WriteByte(0);
                so.WriteShort(1);
                so.WriteInt(2); so.WriteBool(gained);
                so.WriteBool(false);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_GAIN_ALL, PacketType.PACKET_TYPE_ACHIEVE_GAIN_ALL, (rq, so) =>
            {
                toGarage = rq.ReadBool();
                gained = true;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteByte(0);                                    // no items
                so.WriteInt(100); so.WriteInt(10); so.WriteInt(0);  // money, exp, job exp
                so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);     // shop coin, gacha coin, kp
                so.WriteByte(0); so.WriteInt(0);                    // into the bag, nothing failed
                so.WriteByte(0);                                    // no stamps
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                AchievementCategoryBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = window.GetComponentsInChildren<AchievementCategoryBar>(true)).Length == 2, 10f));
                Assert.True(window.transform.Find("GetButton").GetComponent<BoxCollider>().enabled);
                Player.Click(window.transform.Find("GetButton").gameObject);
                AchieveAllGainResultMenu result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<AchieveAllGainResultMenu>()) != null, 10f));
                Assert.True(gained);
                Assert.False(toGarage);
                Player.Click(result.transform.Find("OKButton").gameObject);
                // the list is read again: nothing waits, so the categories stand in master-data order and the button is off
                Assert.True(FieldWorld.Run(() => window.activeSelf && !window.transform.Find("GetButton").GetComponent<BoxCollider>().enabled, 10f));
                bars = window.GetComponentsInChildren<AchievementCategoryBar>(true);
                Assert.Equal(new[] { "戦闘", "冒険" }, bars.Select(b => b.CategoryName).ToArray());
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }

        // another player's achievements (the friend profile's button): a hidden one shows only if we cleared it too,
        // staff-only and ended ones never
        [Fact]
        public void AnotherPlayersAchievementsListOnlyWhatWeMaySee()
        {
            FieldWorld.Enter();
            var asked = new System.Collections.Generic.List<int>();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (rq, so) =>
            {
                rq.ReadBool();
                int target = rq.ReadInt();
                lock (asked) asked.Add(target);
                int[] cleared = target == 2002 ? new[] { 1, 3, 4, 6 } : new[] { 3 };
                so.WriteByte(0);
                so.WriteByte(0);
                so.WriteShort(cleared.Length);
                foreach (int no in cleared) { so.WriteInt(no); so.WriteBool(true); }
                so.WriteBool(false);
            });
            AchievementOpcCategoryMenu menu = AchievementOpcCategoryMenu.Create(res => { }, 2002);
            try
            {
                AchievementCategoryBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = menu.GetComponentsInChildren<AchievementCategoryBar>(true)).Length > 0, 10f));
                Assert.Contains(2002, asked);
                Assert.Equal(new[] { "戦闘", "秘密" }, bars.Select(b => b.CategoryName).OrderBy(n => n).ToArray());
            }
            finally { FieldWorld.Server.ClearAnswers(); Object.Destroy(menu.gameObject); UIManager.MainUIVisible = true; FieldWorld.Leave(); }
        }
    }
}
