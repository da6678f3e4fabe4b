using System.Collections.Concurrent;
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
        // once read, the talk is reported to the server and the player is given back the field
        [Fact]
        public void TalkingToAnNpcShowsItsWordsThenReportsTheTalk()
        {
            FieldWorld.Enter();
            var talks = new ConcurrentQueue<long>();
            try
            {
                FieldNpc.Talk(2);
                FieldWorld.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_EVENT, PacketType.PACKET_TYPE_ACHIEVE_EVENT, (rq, so) =>
                {
                    if (rq.ReadShort() == (short)AchieveEvent.NPC_TALK) talks.Enqueue(rq.ReadLongLong());
                    so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                });
                Text message = null;
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated()
                    && (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text != string.Empty, 5f), "the NPC said nothing");
                Assert.Equal("ようこそ、はじまりの町へ。", message.text);
                Assert.Equal("<color=#3A3535FF>門番ガイ</color>", GameObject.Find("npcNameText").GetComponent<Text>().text);

                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => talks.Count > 0 && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the talk did not end");
                Assert.Equal(new long[] { 2 }, talks.ToArray());
            }
            finally
            {
                UGUI.PagedMessageWindow.DestroyWindow();
                FieldWorld.Leave();
            }
        }
    }
}
