using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class UserRaidJobTests
    {
        // the raid reception of field 1 (NPC 4) asks the server which raid is open (7), offers the challenge, and on
        // "yes" asks for a world-boss raid room of that raid; the server's refusal (no UserRaids row gives raid 7 a map) is
        // shown and the field given back
        [Fact]
        public void RaidReceptionAsksForARoomOfTheOpenRaid()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_USER_RAID_START_UID, PacketType.PACKET_TYPE_USER_RAID_START_UID, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(7);
            });
            try
            {
                FieldNpc.Talk(4);
                FieldNpc.ReadToTheEnd();
                YesNoExec offer = null;
                Assert.True(FieldWorld.Run(() => (offer = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the challenge was not offered");
                Player.Click(offer.transform.Find("Yes").gameObject);

                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the refusal was not shown");
                Assert.Equal("通信エラーが発生しました。通信環境の良い場所で再度お試しください。", refusal.transform.Find("MessageLabel").GetComponent<UILabel>().text);

                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<UserRaidTransfer>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f),
                    "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }
    }
}
