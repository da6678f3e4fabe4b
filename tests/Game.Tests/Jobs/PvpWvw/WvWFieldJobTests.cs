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
        // against the leader (the test's answer: points other players' battles scored)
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
                FieldWorld.Server.Answer(PacketType.PACKET_TYPE_WVW_GET_FORCE_INFO, PacketType.PACKET_TYPE_WVW_GET_FORCE_INFO, (rq, so) =>
                {
                    // force (1 red, 2 blue, 3 green), total, today
                    so.WriteShort(3);
                    so.WriteInt(1); so.WriteInt(400); so.WriteInt(10);
                    so.WriteInt(2); so.WriteInt(200); so.WriteInt(20);
                    so.WriteInt(3); so.WriteInt(100); so.WriteInt(30);
                });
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
                FieldWorld.Server.ClearAnswers();
                if (window != null) Object.Destroy(window.gameObject);
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }
    }
}
