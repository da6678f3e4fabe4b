using System.Linq;
using Config.Window;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.Config
{
    [Collection("Field")]
    public class ConfigJobTests
    {
        [Fact]
        public void PushNotificationChoiceMadeInConfigIsSavedAndSentToTheServerOnClose()
        {
            FieldWorld.Enter();
            // the account as the server stand-in keeps it
            GameServer.Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
            int before = account.PushNotificationMode;
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.CONFIG);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<ConfigCategoryCell>().Any(c => c.index == 4 && c.gameObject.activeInHierarchy), 10f));
                // the notification page, then "guild members only" for the push notifications
                Player.Click(Object.FindObjectsOfType<ConfigCategoryCell>().First(c => c.index == 4 && c.gameObject.activeInHierarchy).button.gameObject);
                // the page's last choice is who may send push notifications
                System.Func<ConfigComponent_RadioBox> push = () => Object.FindObjectsOfType<ConfigWindow_Page>().Where(p => p.gameObject.activeInHierarchy)
                    .SelectMany(p => p.GetComponentsInChildren<ConfigComponent_RadioBox>()).LastOrDefault();
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<ConfigWindow_Page>().Count(p => p.gameObject.activeInHierarchy) == 1 && push() != null && push().boxes.Length == 4, 5f));
                Player.Click(push().boxes[(int)global::Config.NotifyConfig.PushNoticeType.Guild]);

                Player.Click(Object.FindObjectOfType<ConfigWindow_Main>().closeButton.gameObject);
                // the server keeps the account's choice
                Assert.True(FieldWorld.Run(() => account.PushNotificationMode == (int)global::Config.NotifyConfig.PushNoticeType.Guild, 10f));
                Assert.Equal(global::Config.NotifyConfig.PushNoticeType.Guild, SceneManager.inst.notifyConfig.userPushNotify);
                Assert.Equal((int)global::Config.NotifyConfig.PushNoticeType.Guild, PlayerPrefs.GetInt("OptionControlPushNotifyReceiveType", -1));
                Assert.True(FieldWorld.Run(() => GameSystem.inst.nowWindowManager == null && UIManager.MainUIVisible, 5f));
            }
            finally { account.PushNotificationMode = before; FieldWorld.Leave(); }
        }
    }
}
