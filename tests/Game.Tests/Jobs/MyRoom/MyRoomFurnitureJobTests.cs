using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomFurnitureJobTests
    {
        // in the own room, the housing menu's furniture sale lists the stored furniture the server reports (a new character
        // has none) and leaves the window free to use
        [Fact]
        public void FurnitureSaleListsANewCharactersEmptyGarage()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_sale_button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::MyRoom.FurnitureSaleWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the furniture sale did not open");
                Assert.Empty(Object.FindObjectsOfType<global::GuildRoom.FurnitureBar>());
            }
            finally
            {
                GuildWorld.Close("HousingMenuWindow", "FurnitureListWindow", "FurnitureSaleWindow");
                GuildWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
