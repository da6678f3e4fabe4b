using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class ModelRoomJobTests
    {
        // in the own room, the room's NPC (154, walked up to) opens the housing menu, whose model room button lists the model
        // rooms of MyRoomModelRoom; entering one changes the field to it (24), where its guide (NPC 161, walked up to) offers the
        // room's furniture: its bulk purchase shows the AC shop's product of the room (MyRoomModelRoom acshop_product_id, sold at
        // the model room) for 300 coins; back leads to the guide's dialog again
        [Fact]
        public void ModelRoomListLeadsIntoTheModelRoomAndItsGuide()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.EnterMyRoom();
                Assert.True(FieldNpc.WalkUpAndTalk(154), "the room's NPC was not reached");
                FieldNpc.ReadToTheEnd();
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_model_room_button").gameObject);
                global::MyRoom.ModelRoomBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<global::MyRoom.ModelRoomBar>()) != null, 10f), "the model rooms were not listed");
                Assert.Equal(GlobalResources.instance.fieldData.find(24).field_jname, bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.Click("ModelRoomMenuWindow/EnterRoomButton");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no question to go");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 24 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && GuildWorld.Npc(161) != null, 30f), "the model room was not entered");

                Assert.True(FieldNpc.WalkUpAndTalk(161), "the guide was not reached");
                FieldNpc.ReadToTheEnd();
                ModelRoom.BulkPurchaseDialog guide = null;
                Assert.True(FieldWorld.Run(() => (guide = Object.FindObjectOfType<ModelRoom.BulkPurchaseDialog>()) != null, 10f), "the guide's dialog did not open");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(guide.transform.Find("m_bulk_purchase_button").gameObject);
                AcShopBuy.AsksForCoinsAndGoesBack(AcShopBuy.Shows<ModelRoom.IndividualWebItemBuyWindow>("モデルルームの家具セット",
                    string.Format(StringTable.GetStringTable(StringTable.TableData.WEB_ITEM_BUY_WINDOW_PRICE), 300),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_PURCHASE_WINDOW_HAVE_ROCK_NUM), 0)));
                Assert.True(FieldWorld.Run(() => guide.gameObject.activeInHierarchy, 5f), "the guide's dialog did not come back");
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
