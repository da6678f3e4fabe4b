using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomCreateJobTests
    {
        // in the own room, the housing menu's furniture creation shows the workshop's slots the server reports: a new
        // character makes nothing yet in its one slot (0 of 1, no bar), and the window is free to use
        [Fact]
        public void FurnitureCreationShowsTheWorkshopMakingNothing()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_furniture_create_button").gameObject);
                string count = string.Format(StringTable.GetStringTable(StringTable.TableData.Furniture_SelectMake_MadeSort), 0, 1);
                global::MyRoom.FurnitureCreateMenuWindow create = null;
                Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<global::MyRoom.FurnitureCreateMenuWindow>()) != null && ConnectingDialogBase.Inst == null
                    && create.transform.Find("m_creating_count_label").GetComponent<UILabel>().text == count, 10f), "the workshop's slots were not shown");
                Assert.NotEqual("0/1", count);
                Assert.Empty(Object.FindObjectsOfType<global::MyRoom.FurnitureCreatingBar>());
            }
            finally
            {
                GuildWorld.Close("HousingMenuWindow", "FurnitureCreateMenuWindow");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
