using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class TechBattleJobTests
    {
        // the battle stage reception of field 1 (NPC 130, type TechBattle) opens the technical battle's room list: nobody
        // recruits, so its one bar says there is no mission; the player's DP (full) is shown; its close gives the field back
        [Fact]
        public void ReceptionListsNoRoomAndClosesBackToTheField()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(130);
                FieldNpc.ReadToTheEnd();
                TechBattleRoomSelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<TechBattleRoomSelectMenu>()) != null
                    && menu.GetComponentsInChildren<TechBattleRoomBar>().Any(b => b.gameObject.activeSelf), 10f), "the room list did not open");
                Assert.Equal("テクニカルバトル", menu.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                TechBattleRoomBar bar = Assert.Single(menu.GetComponentsInChildren<TechBattleRoomBar>().Where(b => b.gameObject.activeSelf));
                Assert.Equal("ミッションなし", bar.transform.Find("CourseLabel").GetComponent<UILabel>().text);
                Assert.Equal("DP\n\n上限 100P", menu.transform.Find("DungeonPointLabel").GetComponent<UILabel>().text);

                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }
    }
}
