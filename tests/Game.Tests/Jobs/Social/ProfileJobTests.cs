using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class ProfileJobTests
    {
        [Fact]
        public void ProfileShowsTheIntroductionTheServerKeepsAndClosingSavesTheEditedOne()
        {
            FieldWorld.Enter();
            int asked = -1;
            FieldWorld.Server.Answer(PacketType.PARTY_CHARACTER_PROFILE_GET, PacketType.PARTY_CHARACTER_PROFILE_GET, (rq, so) =>
            {
                asked = rq.ReadInt();
                so.WriteInt(asked);
                so.WriteStdString("Alice", false);
                so.WriteByte(1);
                so.WriteShort(1);
                so.WriteShort(1);
                so.WriteInt(0);
                so.WriteStdString("", false);
                so.WriteShort(0);
                so.WriteInt(0);
                so.WriteStdString("I like fishing", true);
                so.WriteInt(0);
                so.WriteInt(0);
                so.WriteBool(false);
                so.WriteInt(0);
                so.WriteLongLong(1700000000L);
            });
            string saved = null;
            FieldWorld.Server.Answer(PacketType.PARTY_CHARACTER_PROFILE_SET, PacketType.PARTY_CHARACTER_PROFILE_SET, (rq, so) =>
            {
                rq.ReadInt();
                saved = rq.ReadStdString(true);
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.PROFILE);
                UIInput introduction = window.transform.Find("IntroductionInput").GetComponent<UIInput>();
                Assert.True(FieldWorld.Run(() => introduction.text == "I like fishing", 10f));
                Assert.Equal(PlayerController.inst.fieldPlayer.playerNo, asked);

                introduction.text = "Looking for a guild";
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 10f));
                Assert.Equal("Looking for a guild", saved);
                Assert.True(UIManager.MainUIVisible);
            }
            finally { FieldWorld.Leave(); }
        }
    }
}
