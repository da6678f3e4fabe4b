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
    }
}
