using Game.Tests.Support;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class ProfileJobTests
    {
        // the profile (main menu) shows the character the server keeps; the introduction typed in is saved on close
        // (PROFILE_SET) and the profile opened again shows it
        [Fact]
        public void ProfileSavesTheEditedIntroductionAndShowsItWhenOpenedAgain()
        {
            FieldWorld.Enter();
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.PROFILE);
                UIInput introduction = window.transform.Find("IntroductionInput").GetComponent<UIInput>();
                FieldWorld.Run(() => false, 1f);   // the status and the profile it shows come first
                introduction.text = "ギルド募集中";
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 10f));
                Assert.Equal("ギルド募集中", ItemServer.Alice.ProfileMessage);

                window = FieldWorld.Open(MainMenuExec.UIManagerKind.PROFILE);
                introduction = window.transform.Find("IntroductionInput").GetComponent<UIInput>();
                Assert.True(FieldWorld.Run(() => introduction.text == "ギルド募集中", 10f));
                FieldWorld.Run(() => false, 1f);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 10f));
            }
            finally { FieldWorld.Leave(); }
        }
    }
}
