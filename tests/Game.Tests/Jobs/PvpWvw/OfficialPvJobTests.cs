using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class OfficialPvJobTests
    {
        // the official PvP NPC names the tournament held for its shop (OfficialPv.json) and opens its menu for a player
        // without a team; the entry makes the player's team, and the NPC then knows it
        [Fact]
        public void OfficialPvNpcEntersThePlayerInTheHeldTournament()
        {
            FieldWorld.Enter();
            OfficialPvMenu menu = null;
            try
            {
                NpcTalk.To(119);
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<OfficialPvMenu>()) != null, 10f));
                Assert.Equal(StringTable.GetStringTable(3316), menu.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(3318), menu.transform.Find("EntryButton/Label").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(menu.transform.Find("EntryButton").gameObject);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(ask.transform.Find("Yes").gameObject);
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal("エントリー完了", done.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal("エントリーしました。\n\n大会の開始までお待ちください。", done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() == null && OfficialPvMenuManager.inst == null, 5f));

                // the player's team now: the menu offers to leave it
                NpcTalk.To(119);
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<OfficialPvMenu>()) != null, 10f));
                Assert.Equal(StringTable.GetStringTable(3319), menu.transform.Find("EntryButton/Label").GetComponent<UILabel>().text);
            }
            finally
            {
                if (menu != null) menu.OnBackKey();
                FieldWorld.Leave();
            }
        }

        // 観戦 outside the tournament's battles tells when they can be watched: the qualifying days with the times of its rule
        // (OfficialPvRules.json); its OK gives the menu back
        [Fact]
        public void WatchingOutsideTheBattlesTellsTheQualifyingDaysAndHours()
        {
            FieldWorld.Enter();
            OfficialPvMenu menu = null;
            try
            {
                NpcTalk.To(119);
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<OfficialPvMenu>()) != null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(menu.transform.Find("WatchingButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Equal("予選期間（12/1 20:00～12/10 22:00）中に観戦できます。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => told == null && menu.gameObject.activeSelf, 5f));
            }
            finally
            {
                if (menu != null) menu.OnBackKey();
                FieldWorld.Leave();
            }
        }
    }
}
