using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The reincarnation NPC: the first talk shows the reincarnation guide, then the reincarnation window; its close button
    // gives the field back.
    [Collection("Field")]
    public class ReincarnationJobTests
    {
        [Fact]
        public void ReincarnationNpcOpensTheWindowAfterTheGuide()
        {
            FieldWorld.Enter();
            PlayerPrefs.DeleteKey("REINCARNATION");
            ReincarnationWindow window = null;
            OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
            try
            {
                FieldNpc.Talk(7);
                OKWindow guide = null;
                Assert.True(FieldWorld.Run(() => (guide = NewOkWindow(before)) != null, 10f));
                Assert.Null(Object.FindObjectOfType<ReincarnationWindow>());
                Player.Click(guide.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<ReincarnationWindow>()) != null && window.gameObject.activeSelf, 5f));
                Assert.True(PlayerPrefs.HasKey("REINCARNATION"));

                Player.RunFrames(1);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && Object.FindObjectOfType<ReincarnationManager>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                ReincarnationManager manager = Object.FindObjectOfType<ReincarnationManager>();
                if (manager != null) manager.Close();
                FieldWorld.Leave();
            }
        }

        // an OK window opened since (the start path leaves one of its own)
        static OKWindow NewOkWindow(OKWindow[] before)
        {
            foreach (OKWindow w in Object.FindObjectsOfType<OKWindow>())
                if (System.Array.IndexOf(before, w) < 0 && w.gameObject.activeInHierarchy) return w;
            return null;
        }
    }
}
