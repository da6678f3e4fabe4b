using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRoomGatherJobTests
    {
        // in the farm, the mine (148) lists its section to dig; dug, the server's 10 stone go into the guild's materials (told),
        // and the mine then grows again for an hour
        [Fact]
        public void MineInTheFarmGivesTheGuildStone()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            try
            {
                GuildWorld.EnterFarm(guild);
                GuildWorld.Talk(148);
                GuildRoomMining.MiningBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildRoomMining.MiningBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the mine's section was not listed");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_action_name), bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.RunFrames(1);                   // the window takes its bar clicks from its first frame (Start)
                Player.Click(bar.gameObject);
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 10f), "the stone was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_material_count), "石材", 10) + "\n",
                    told.transform.Find("Message1").GetComponent<UILabel>().text);
                Assert.Equal(10, guild.Materials[5201]);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildRoomMining.MiningBar>()) != null && ConnectingDialogBase.Inst == null
                    && bar.transform.Find("TimeLabel").gameObject.activeSelf && bar.transform.Find("TimeLabel").GetComponent<UILabel>().text != string.Empty, 10f), "the mine does not grow again");
            }
            finally
            {
                GuildWorld.Close("UIClient", "YesNoWindow2", "MiningWindow", "ItemListWindow");
                GuildWorld.Forget(guild);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
