using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRoomEntryJobTests
    {
        // the guild info's room button opens the guild's room (GuildRoomOpen) and, pressed again, enters it: the field changes
        // to the guild room map (GuildRoomMapNo 20), where the room's NPCs stand, walked up to on the room's floor
        [Fact]
        public void GuildRoomButtonOpensTheRoomAndEntersIt()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("GuildRoomButton").gameObject);
                OkWindowExec opened = null;
                Assert.True(FieldWorld.Run(() => (opened = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the room was not opened");
                Assert.EndsWith("のギルドルームが開放されました。", opened.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(opened.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isGuildRoomOpen, 5f));

                menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open again");
                Player.Click(menu.guildInfo.transform.Find("GuildRoomButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no question to enter");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 20 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the guild room was not entered");
                Assert.True(FieldWorld.Run(() => GuildWorld.Npc(144) != null, 10f), "the guild room's NPC is not there");
                Assert.True(FieldNpc.WalkUpTo(144), "the guild room's NPC was not reached");
                Assert.NotNull(GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager);
            }
            finally
            {
                GuildWorld.Close("OkWindow", "YesNoWindow");
                GuildWorld.Close(GuildWorld.GuildMenuWindows);
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
