using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class NpcTalkJobTests
    {
        // the gatekeeper of field 1 (NPC 2: no service) speaks his line under his name when the player talks to him;
        // once read, the talk is reported to the server, which counts it for the title of talks to him (Acheivements 8), and the
        // player is given back the field
        [Fact]
        public void TalkingToAnNpcShowsItsWordsThenReportsTheTalk()
        {
            FieldWorld.Enter();
            var alice = ItemServer.Alice;
            long talks = Talks(alice);
            try
            {
                FieldNpc.Talk(2);
                Text message = null;
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated()
                    && (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text != string.Empty, 5f), "the NPC said nothing");
                Assert.Equal("ようこそ、はじまりの町へ。", message.text);
                Assert.Equal("<color=#3A3535FF>門番ガイ</color>", GameObject.Find("npcNameText").GetComponent<Text>().text);

                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => Talks(alice) > talks && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the talk did not end");
                Assert.Equal(talks + 1, Talks(alice));
            }
            finally
            {
                UGUI.PagedMessageWindow.DestroyWindow();
                FieldWorld.Leave();
            }
        }

        // the server's count of the character's talks to the gatekeeper (the title 8's)
        static long Talks(GameServer.Character alice)
        {
            long count;
            lock (alice.AchieveCounts) alice.AchieveCounts.TryGetValue(8, out count);
            return count;
        }
    }
}
