using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class WvWRankJobTests
    {
        // the WvW rank NPC lists the ranks, lets the next one be chosen and offers it once the player's counts reach its
        // conditions; its Yes registers the rank on the server. The WvW battles Alice fought (players defeated, cores, time)
        // are set on the server stand-in: a new character has fought none
        [Fact]
        public void RankNpcRegistersTheNextRankOnceTheCountsReachIt()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.WvWDefeatedPlayers = 3;
            alice.WvWCores = 4;
            alice.WvWSecondsPlayed = 600;
            WvWRank.RankGetWindow window = null;
            try
            {
                NpcTalk.To(158);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvWRank.RankGetWindow>()) != null
                    && window.GetComponentsInChildren<WvWRank.RankBar>().Length == 2, 10f));
                WvWRank.RankBar[] bars = window.GetComponentsInChildren<WvWRank.RankBar>();
                Assert.Equal(new[] { "冒険者", "研究者" }, bars.Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text).ToArray());
                // only the rank that follows the player's own can be chosen
                Assert.Equal(new[] { true, false }, bars.Select(b => b.GetComponent<Collider>().enabled).ToArray());

                Player.Click(bars[0].gameObject);
                Transform getWindow = window.transform.Find("GetWindow");
                Assert.True(FieldWorld.Run(() => getWindow.gameObject.activeSelf && getWindow.Find("TitleLabel").GetComponent<UILabel>().text == "冒険者", 5f));
                // 4 of the 5 cores the rank asks for: it cannot be taken yet; with the fifth it can
                UITextButton getButton = window.transform.Find("GetButton").GetComponent<UITextButton>();
                Assert.False(getButton.is_enabled);
                // (off, a tap on it asks nothing)
                Player.Click(getButton.gameObject);
                FieldWorld.Run(() => false, 0.3f);
                Assert.Null(Object.FindObjectOfType<YesNoWindowWithMultiMessage>());
                alice.WvWCores = 5;
                Player.Click(bars[0].gameObject);
                Assert.True(FieldWorld.Run(() => getButton.is_enabled, 5f));

                FieldWorld.Run(() => false, 0.3f);
                Player.Click(getButton.gameObject);
                YesNoWindowWithMultiMessage ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f));
                Player.Click(ask.YesButtonLabel.transform.parent.gameObject);
                OKWindowWithMultiMessage done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f));
                string registered = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_RANK_UPDATE_SUB_TITLE), "冒険者");
                Assert.Equal(registered, done.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.NotEqual("冒険者", registered);
                Assert.Equal(2, alice.WvWRank);
                Player.Click(done.transform.Find("OKButton").gameObject);
                // the close button ends the talk
                FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f), "the window did not close");
            }
            finally
            {
                alice.WvWRank = 1;
                alice.WvWDefeatedPlayers = alice.WvWCores = alice.WvWSecondsPlayed = 0;
                foreach (var ok in Object.FindObjectsOfType<OKWindowWithMultiMessage>()) Object.Destroy(ok.gameObject);
                if (window != null) window.OnBackKey();
                FieldWorld.Leave();
            }
        }
    }
}
