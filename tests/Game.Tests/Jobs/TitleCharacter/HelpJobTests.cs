using System.IO;
using System.Linq;
using Game.Tests.Support;
using Garnorex.Plugin.WebView;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // HELP_BOOK of the main menu: the help book opens in the web view, signed in to the web shop (the server stand-in's
    // /shop/login/) and led on to the help book index of the master data (const HelpBookIndexURL), whose page lists the help
    // items (HelpBook) and opens one by its link; its close button brings the main UI back.
    [Collection("Field")]
    public class HelpJobTests
    {
        [Fact]
        public void HelpBookOpensTheHelpIndexInTheWebViewAndClosesBackToTheMainUi()
        {
            FieldWorld.Enter();
            PaidShop.PaidShopWebViewWindow window = null;
            try
            {
                MainMenuExec.CreateUIManager(MainMenuExec.UIManagerKind.HELP_BOOK);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PaidShop.PaidShopWebViewWindow>()) != null && window.IsOpenWebView, 5f));
                Assert.False(UIManager.MainUIVisible);

                WebViewPlugin page = null;
                Assert.True(FieldWorld.Run(() => (page = WebViewPlugin.Shown) != null && !page.IsLoading, 5f), "no page shown");
                Assert.Equal("http://" + GameConstants.WebAPIHttpHost + "/help_book/", page.Url);
                Assert.Equal("ヘルプ 基本操作 ステータス スキル レベルアップ", page.Text);
                Assert.True(page.Press("スキル"));
                Assert.True(FieldWorld.Run(() => !page.IsLoading && page.Url.EndsWith("/help_book/5/"), 5f), "the item's page did not open");
                Assert.Equal("スキル ジョブ経験値でスキルを習得し、パレットに登録すると戦闘で使えます。", page.Text);

                FieldWorld.Run(() => false, 1f);
                Player.Click(window.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible && WebViewPlugin.Shown == null, 5f));
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // a help item opened for the first time tells it on the HUD (the status window's, help 4); the message's tap opens the
        // in-game help book (HelpBookExec), which lists the items opened, the new one marked NEW; its bar opens the item's page
        // in the web view, whose close gives the book back; its movie icon opens the tutorial movie library, and the book's
        // close gives the HUD back. The status window's help button
        // (ContentInvite: the status window, help 4) opens that page too.
        [Fact]
        public void HelpReleaseMessageOpensTheHelpBookAndTheStatusWindowsHelpButtonItsPage()
        {
            FieldWorld.Enter();
            HelpBookManager.m_inst.HelpBookAllOff();                // the help items not yet opened, as on a new device
            HelpBookExec book = null;
            try
            {
                Social.FriendJobTests.NoticesEnded();
                GameObject status = FieldWorld.Open(MainMenuExec.UIManagerKind.STATUS);
                ApplyMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<ApplyMessage>()) != null, 10f), "the help's opening was not told");
                GameObject message = told.transform.Find("BackGroundButton").gameObject;
                Assert.Equal("新しいヘルプが追加されました。\nヘルプから確認できます。", message.GetComponentInChildren<UnityEngine.UI.Text>().text);
                Player.Click(message);
                Assert.True(FieldWorld.Run(() => (book = Object.FindObjectOfType<HelpBookExec>()) != null && status == null, 10f), "no help book");
                HelpItemBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = book.GetComponentsInChildren<HelpItemBar>().Where(b => b.gameObject.activeSelf).ToArray()).Length == 1, 5f));
                Assert.Equal("ステータス", bars[0].transform.Find("HelpName").GetComponent<UILabel>().text);
                Assert.True(bars[0].transform.Find("NewLabel").GetComponent<UILabel>().enabled);

                FieldWorld.Tap(bars[0].gameObject);
                WebViewPlugin page = null;
                Assert.True(FieldWorld.Run(() => (page = WebViewPlugin.Shown) != null && !page.IsLoading && page.Url.EndsWith("/help_book/4/"), 10f), "the item's page did not open");
                Assert.Equal("ステータス レベルアップで得たステータスポイントを振り分けると、キャラクターが強くなります。", page.Text);
                Assert.False(book.gameObject.activeSelf);
                CloseWebView();
                Assert.True(FieldWorld.Run(() => book.gameObject.activeSelf, 5f), "the book did not come back");
                Assert.False(bars[0].transform.Find("NewLabel").GetComponent<UILabel>().enabled);
                // its movie icon opens the tutorial movie library, whose close gives the book back
                FieldWorld.Tap(book.transform.Find("DescIcon").gameObject);
                TutorialMovieMenu movies = null;
                Assert.True(FieldWorld.Run(() => (movies = Object.FindObjectOfType<TutorialMovieMenu>()) != null && !book.gameObject.activeSelf, 5f), "no movie library");
                FieldWorld.Tap(movies.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => movies == null && book.gameObject.activeSelf, 5f), "the book did not come back");
                FieldWorld.Tap(book.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => book == null && UIManager.MainUIVisible, 5f), "the book did not close");

                // the status window's help button
                status = FieldWorld.Open(MainMenuExec.UIManagerKind.STATUS);
                StatusMainWindow main = null;
                Assert.True(FieldWorld.Run(() => (main = Object.FindObjectOfType<StatusMainWindow>()) != null, 10f));
                FieldWorld.Tap(main.transform.Find("HelpBookButton").gameObject);
                Assert.True(FieldWorld.Run(() => (page = WebViewPlugin.Shown) != null && !page.IsLoading && page.Url.EndsWith("/help_book/4/"), 10f), "the help button opened no page");
                Assert.False(main.gameObject.activeSelf);
                CloseWebView();
                Assert.True(FieldWorld.Run(() => main.gameObject.activeSelf, 5f), "the status window did not come back");
                // its close gives the HUD back (left open, its focus took the talk key from the tests after)
                Player.Click(main.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => StatusWindowManager.Inst == null && main == null && UIManager.MainUIVisible, 5f), "the status window did not close");
            }
            finally
            {
                if (StatusWindowManager.Inst != null) StatusWindowManager.Inst.CloseAll();
                if (book != null) Object.Destroy(book.gameObject);
                FieldWorld.Leave();
            }
        }

        // reaching level 5 opens help 13: a level 4 character 5 exp short of level 5 gains the 10 exp of
        // はじめの一歩 from the achievements' get button (the server's EXP tells the new level) and the HUD tells the new help
        [Fact]
        public void ReachingLevelFiveTellsTheNewHelp()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            int money = alice.Money, exp = alice.Exp;
            var achievements = alice.Achievements.ToArray();
            string saved = PlayerPrefs.GetString("HelpBook");
            (alice.Level, alice.Exp) = (4, 395);
            lock (alice.Achievements) { alice.Achievements.Clear(); alice.Achievements.Add(new System.Collections.Generic.KeyValuePair<int, bool>(2, false)); }
            GameObject window = null;
            try
            {
                CommonApi.GetCharaStatusStart(res => { });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 4, 5f));
                Social.FriendJobTests.NoticesEnded();
                window = FieldWorld.Open(MainMenuExec.UIManagerKind.ACHIEVE);
                Assert.True(FieldWorld.Run(() => window.transform.Find("GetButton").GetComponent<BoxCollider>().enabled, 10f));
                Player.Click(window.transform.Find("GetButton").gameObject);
                ApplyMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<ApplyMessage>()) != null, 10f), "the new help was not told");
                Assert.Equal("新しいヘルプが追加されました。\nヘルプから確認できます。", told.transform.Find("BackGroundButton").GetComponentInChildren<UnityEngine.UI.Text>().text);
                Assert.Equal((5, 5, HelpBookManager.ReleaseState.NEW), (alice.Level, (int)PlayerController.inst.playerStatus.level, HelpBookManager.m_inst.HelpFlagDict[13]));
            }
            finally
            {
                AchieveAllGainResultMenu result = Object.FindObjectOfType<AchieveAllGainResultMenu>();
                if (result != null) Player.Click(result.transform.Find("OKButton").gameObject);
                if (window != null) FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f);
                (alice.Level, alice.Exp, alice.Money) = (1, exp, money);
                lock (alice.Achievements) { alice.Achievements.Clear(); alice.Achievements.AddRange(achievements); }
                HelpBookManager.m_inst.HelpFlagDict[13] = HelpBookManager.ReleaseState.NON;
                PlayerPrefs.SetString("HelpBook", saved);
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                FieldWorld.Leave();
            }
        }

        // the HUD's tutorial movie icon (Consts TutorialMovieIcon, below TutorialMovieLv) opens the movie library
        // (TutorialMovie); its movie, played in the game (play style Local), asks first, then whether to download it: its file
        // comes from the resource server into the cache and plays (the movie player ends at once), and the library is back;
        // its close gives the HUD back
        [Fact]
        public void TutorialMovieIconOpensTheLibraryWhichDownloadsAndPlaysItsMovie()
        {
            FieldWorld.Enter();
            string file = Path.Combine(Application.temporaryCachePath, "tutorial_movie_01.mp4");
            if (File.Exists(file)) File.Delete(file);
            TutorialMovieMenu menu = null;
            try
            {
                UGUI.MenuIcon icon = null;
                Assert.True(FieldWorld.Run(() => (icon = Object.FindObjectsOfType<UGUI.MenuIcon>()
                    .FirstOrDefault(i => i.type == MenuIconDatas.IconKind.TutorialVideo && i.gameObject.activeInHierarchy)) != null, 10f), "no tutorial movie icon");
                FieldWorld.Tap(icon.gameObject);
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<TutorialMovieMenu>()) != null, 5f), "no movie library");
                TutorialMovieBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = menu.GetComponentsInChildren<TutorialMovieBar>().Where(b => b.gameObject.activeSelf).ToArray()).Length == 1, 5f));
                Assert.Equal("はじめての冒険", bars[0].CategoryName);
                Assert.False(UIManager.MainUIVisible);

                FieldWorld.Tap(bars[0].gameObject);
                YesNoExec play = null;
                Assert.True(FieldWorld.Run(() => (play = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the play was not asked");
                Player.Click(play.transform.Find("Yes").gameObject);
                YesNoExec download = null;
                Assert.True(FieldWorld.Run(() => (download = Object.FindObjectOfType<YesNoExec>()) != null && download != play, 5f), "the download was not asked");
                Player.Click(download.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeSelf && File.Exists(file), 15f), "the movie was not downloaded and played");

                FieldWorld.Tap(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible, 5f), "the library did not close");
            }
            finally
            {
                if (menu != null) Object.Destroy(menu.gameObject);
                FieldWorld.Leave();
            }
        }

        // the web view window's close button, once the page has stood a moment
        static void CloseWebView()
        {
            PaidShop.PaidShopWebViewWindow window = Object.FindObjectOfType<PaidShop.PaidShopWebViewWindow>();
            FieldWorld.Run(() => false, 1f);
            Player.Click(window.transform.Find("DispRoot/CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => window == null && WebViewPlugin.Shown == null, 5f), "the web view did not close");
        }
    }
}
