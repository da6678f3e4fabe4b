using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class WvWFieldJobTests
    {
        // on the WvW world the HUD carries the WvW icons; the circumstances icon shows the forces' total points as bars
        // against the leader (points other players' battles scored, set on the server stand-in)
        [Fact]
        public void WvWCircumstancesIconShowsTheForcesPointsTheServerSent()
        {
            FieldWorld.Enter();
            WvWMenu.ForceStatusWindow window = null;
            try
            {
                WvWWorld.Enter();
                UGUI.MenuIcon icon = null;
                Assert.True(FieldWorld.Run(() => (icon = Object.FindObjectsOfType<UGUI.MenuIcon>()
                    .FirstOrDefault(i => i.type == MenuIconDatas.IconKind.WvWCircumstances && i.gameObject.activeInHierarchy)) != null, 10f));
                Assert.True(MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.WvWReturn));
                // the forces' points in all and today, kept by the server
                int[,] points = { { 0, 0 }, { 400, 10 }, { 200, 20 }, { 100, 30 } };
                lock (FieldWorld.Server.WvWForcePoints) System.Array.Copy(points, FieldWorld.Server.WvWForcePoints, points.Length);
                Player.Click(icon.gameObject);
                Transform panel = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvWMenu.ForceStatusWindow>()) != null
                    && (panel = window.transform.Find("TotalStatusPanel")).Find("Red/Bar").localScale.x == 200f, 10f));
                Assert.Equal(100f, panel.Find("Blue/Bar").localScale.x);
                Assert.Equal(50f, panel.Find("Green/Bar").localScale.x);
                // its close gives the HUD back
                window.OnBackKey();
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                lock (FieldWorld.Server.WvWForcePoints) System.Array.Clear(FieldWorld.Server.WvWForcePoints, 0, FieldWorld.Server.WvWForcePoints.Length);
                if (window != null) Object.Destroy(window.gameObject);
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }

        // on the WvW world the HUD's return icon asks whether to go back to the lobby (ui/WvW/WvWReturnLobbyWindow, its cost
        // and the crystals held); no closes it; yes takes the copy to its force's lobby (WvWfield: field 32 of the red force,
        // the first) and the world logs in there again, the question and the icon gone; the WvW NPC standing there (233)
        // asks whether to go back to the home world, and yes logs in on the home world's field
        [Fact]
        public void WvWReturnIconTakesTheCopyToItsLobbyWhoseNpcTakesItHome()
        {
            FieldWorld.Enter();
            try
            {
                WvWWorld.Enter();
                WvWReturnLobbyWindow window = Ask();
                Player.Click(window.transform.Find("NoButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f), "the question did not close");

                window = Ask();
                Player.Click(window.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLoginWorking, 10f), "no field change");
                Assert.True(FieldWorld.Run(() => GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && NetManager.inst.isLogin
                    && !NetManager.inst.isLoginWorking && PlayerController.inst != null && NetManager.inst.channelFieldNo == 32, 30f), "not in the lobby");
                Assert.True(window == null);
                Assert.True(FieldWorld.Run(() => MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.WvWCircumstances), 10f));
                Assert.False(MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.WvWReturn));

                NpcTalk.To(233);
                YesNoExec home = null;
                Assert.True(FieldWorld.Run(() => (home = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "not asked to go home");
                Assert.Equal(StringTable.GetStringTable((StringTable.TableData)4186), home.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(home.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && NetManager.inst.isLogin
                    && !NetManager.inst.isLoginWorking && PlayerController.inst != null && NetManager.inst.channelFieldNo == 1, 30f), "not back on the home world");
            }
            finally
            {
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }

        // the HUD's return icon's question, with its buttons
        static WvWReturnLobbyWindow Ask()
        {
            UGUI.MenuIcon icon = null;
            Assert.True(FieldWorld.Run(() => (icon = Object.FindObjectsOfType<UGUI.MenuIcon>()
                .FirstOrDefault(i => i.type == MenuIconDatas.IconKind.WvWReturn && i.gameObject.activeInHierarchy)) != null, 10f), "no return icon");
            Player.Click(icon.gameObject);
            WvWReturnLobbyWindow window = null;
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvWReturnLobbyWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "not asked");
            Assert.Equal(StringTable.GetStringTable(StringTable.TableData.WVW_RETURN_LOBBY_TITLE), window.transform.Find("TitleLabel").GetComponent<UILabel>().text);
            Assert.True(window.transform.Find("YesButton").GetComponent<Collider>().enabled);
            FieldWorld.Run(() => false, 0.2f);
            return window;
        }
    }
}
