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

        // the room list's "make a room" lists the battles of the first course (TechnicalBattle: one); the battle chosen, its
        // settings shown (10 DP), "make" has the server make the room and take the player into the battle's field (30003), where
        // the battle's controller runs with the HUD back, 10 of the 100 DP spent
        [Fact]
        public void MakingARoomTakesThePlayerIntoTheBattle()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(130);
                FieldNpc.ReadToTheEnd();
                TechBattleRoomSelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<TechBattleRoomSelectMenu>()) != null
                    && menu.GetComponentsInChildren<TechBattleRoomBar>().Any(b => b.gameObject.activeSelf), 10f), "the room list did not open");
                Player.Click(menu.transform.Find("CreateButton").gameObject);

                TechBattleRoomCreateBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectsOfType<TechBattleRoomCreateBar>().FirstOrDefault(b => b.Idx == 0)) != null, 10f), "no battle listed");
                Assert.Equal("はじまりのバトルステージ", bar.LeftText);
                Player.Click(bar.gameObject);

                TechBattleRoomCreateSettingMenu settings = null;
                Assert.True(FieldWorld.Run(() => (settings = Object.FindObjectOfType<TechBattleRoomCreateSettingMenu>()) != null, 5f), "the settings did not open");
                Assert.Equal("10DP", settings.transform.Find("CostLabel").GetComponent<UILabel>().text);
                Player.Click(settings.transform.Find("CreateButton").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 30003 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the battle was not entered");
                Assert.NotNull(Object.FindObjectOfType<TechBattleRoomController>());
                Assert.Equal(90, FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Dp);
            }
            finally
            {
                FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Dp = 100;
                if (NetManager.inst.channelFieldNo != 1)
                {
                    CommonApi.MapChange(1);
                    FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f);
                }
                FieldWorld.Leave();
            }
        }
    }
}
