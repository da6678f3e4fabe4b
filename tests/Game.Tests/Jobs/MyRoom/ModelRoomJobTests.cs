using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class ModelRoomJobTests
    {
        // in the own room, the housing menu's model room button lists the model rooms of MyRoomModelRoom; entering one
        // changes the field to it (24), where its guide (NPC 161) offers the room's furniture
        [Fact]
        public void ModelRoomListLeadsIntoTheModelRoomAndItsGuide()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_model_room_button").gameObject);
                global::MyRoom.ModelRoomBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::MyRoom.ModelRoomBar>()) != null, 10f), "the model rooms were not listed");
                Assert.Equal(GlobalResources.instance.fieldData.find(24).field_jname, bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.Click("ModelRoomMenuWindow/EnterRoomButton");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no question to go");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 24 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && GuildWorld.Npc(161) != null, 30f), "the model room was not entered");

                GuildWorld.Talk(161);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<ModelRoom.BulkPurchaseDialog>() != null, 10f), "the guide's dialog did not open");
            }
            finally
            {
                GuildWorld.Close("HousingMenuWindow", "ModelRoomMenuWindow", "YesNoWindow", "BulkPurchaseDialog");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
