using System;
using System.IO;
using System.Linq;
using Game.Tests.Support;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Start
{
    // The start as the host runs it, against the server stand-in in this process: SceneStart, the logo and the boot
    // (settings, sign-in through the SDK's random entry, dat, language, asset bundles), then the new account's character
    // creation, whose back button (and its yes) leads to the title. The title window has opened its labels and buttons.
    [Collection("Engine")]
    public class TitleStartTests
    {
        [Fact]
        public void BootOfANewAccountLeadsThroughCharacterCreationBackToTheTitleReadyToStart()
        {
            AtTheTitle(() =>
            {
                Transform window = TitleWindowExec.m_instance.transform;
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<SceneTitle>());
                Assert.Equal("1.0.0", window.Find("AppVersionLabel").GetComponent<UILabel>().text);
                Assert.Equal("Sample Studio", window.Find("CopyrightLabel").GetComponent<UILabel>().text);
                Assert.True(window.Find("m_touchLabel").GetComponent<UILabel>().enabled);
                Assert.Equal(0, CommonApi.GetInitGameSystemTask().charaCount);
            });
        }

        // config from the title: the menu's option button opens the settings (their pages, titled); a switched setting
        // is kept on close, which gives the title back
        [Fact]
        public void TheTitlesOptionButtonOpensTheSettingsAndKeepsAChange()
        {
            AtTheTitle(() =>
            {
                Runner menu = new Runner();
                menu.steps.Enqueue("MenuButton");
                menu.steps.Enqueue("OptionButton");
                global::Config.Window.ConfigWindow_Main config = null;
                Assert.True(menu.Run(() => (config = UnityEngine.Object.FindObjectOfType<global::Config.Window.ConfigWindow_Main>()) != null
                    && config.GetComponentsInChildren<global::Config.Window.ConfigComponent_Toggle>().Length > 0, 20f), "no settings");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.ConfigTitle), config.transform.Find("TitleLabel").GetComponent<UnityEngine.UI.Text>().text);
                Assert.NotEmpty(config.transform.Find("TitleLabel").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<global::Config.Window.ConfigCategoryCell>().Count(c => c.gameObject.activeSelf));

                // the graphics page's damage effect, switched off
                global::Config.Window.ConfigComponent_Toggle effect = config.GetComponentsInChildren<global::Config.Window.ConfigComponent_Toggle>()
                    .First(t => t.titleLabel.text == StringTable.GetStringTable(StringTable.TableData.OptionDamageEffect));
                bool before = SceneManager.inst.graphicConfig.dispDamageEffect;
                UnityEngine.UI.Toggle toggle = effect.GetComponentInChildren<UnityEngine.UI.Toggle>();
                toggle.isOn = !toggle.isOn;
                Player.Click(config.transform.Find("CloseButton").gameObject);
                Assert.True(new Runner().Run(() => config == null && TitleWindowExec.m_instance.transform.Find("GameStartButton").gameObject.activeInHierarchy, 10f), "the title did not come back");
                Assert.Equal(!before, SceneManager.inst.graphicConfig.dispDamageEffect);
            });
        }

        // inherit: the title's account button offers the hand-over's two ways (register this account, take over another),
        // with their texts; its close button closes it
        [Fact]
        public void TheTitlesAccountButtonOffersTheHandOver()
        {
            AtTheTitle(() =>
            {
                Runner account = new Runner();
                account.steps.Enqueue("AccountButton");
                SelectSignInWindow choice = null;
                Assert.True(account.Run(() => (choice = UnityEngine.Object.FindObjectOfType<SelectSignInWindow>()) != null, 10f), "no choice of the hand-over");
                Assert.Equal(StringTable.LoginUI5, Text(choice, "TitleLabel"));
                Assert.Equal(StringTable.LoginUI8, Text(choice, "RegistButton/Text"));
                Assert.Equal(StringTable.LoginUI9, Text(choice, "CallAccountButton/Text"));
                Assert.NotEmpty(StringTable.LoginUI8);

                // its close button gives the title back
                Player.Click(choice.transform.Find("CloseButton").gameObject);
                Assert.True(account.Run(() => choice == null && StartButtonHittable(), 10f), "the choice did not close");
            });
        }

        // inherit: registering shows this account's take-over code (the sign-in service's page in the web view), whose link
        // back to the game ends it; taking over with the code Bob's account was given on his device (another player's) hands
        // that account over: the game signs in to it, and its start lists Bob
        [Fact]
        public void TheHandOverRegistersACodeAndTakesOverTheAccountOfOne()
        {
            Booted(server =>
            {
                GameServer.Account bob = server.Accounts.FindByToken(server.Accounts.IssueToken("norvelinpf_other"));
                int no;
                server.Accounts.AddCharacter(bob, new GameServer.Character { Name = "Bob" }, 4, out no);
                string bobToken = bob.Token;
                string page = new System.Net.Http.HttpClient().PostAsync("http://127.0.0.1:" + server.HttpPort + "/transid/set/",
                    new System.Net.Http.FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("at", bobToken) })).Result.Content.ReadAsStringAsync().Result;
                string code = System.Text.RegularExpressions.Regex.Match(page, "引き継ぎコード: (\\w+)").Groups[1].Value;

                Runner runner = new Runner();
                foreach (string step in new[] { "BackButton", "YesButton", "AccountButton", "RegistButton" }) runner.steps.Enqueue(step);
                Assert.True(runner.Run(() => Garnorex.Plugin.WebView.WebViewPlugin.Shown != null, 150f), "no registration page");
                Assert.StartsWith("引き継ぎコード: ", Garnorex.Plugin.WebView.WebViewPlugin.Shown.Text);
                Assert.DoesNotContain(code, Garnorex.Plugin.WebView.WebViewPlugin.Shown.Text);
                runner.steps.Enqueue("ゲームに戻る");
                Assert.True(runner.Run(() => Garnorex.Plugin.WebView.WebViewPlugin.Shown == null && UnityEngine.Object.FindObjectOfType<SelectSignInWindow>() == null && StartButtonHittable(), 10f), "the title did not come back");

                foreach (string step in new[] { "AccountButton", "CallAccountButton" }) runner.steps.Enqueue(step);
                runner.steps.Enqueue(new Runner.Typing { name = "code", text = code });
                runner.steps.Enqueue("引き継ぐ");
                Assert.True(runner.Run(() => AccountInfo.inst.unique_id == bob.GarnorexId, 20f), "the account was not taken over");
                Assert.NotEqual(bobToken, bob.Token);          // the code's device no longer signs in with its token
                Assert.Equal(bob.Token, AccountInfo.inst.token);
                runner.steps.Enqueue("GameStartButton");
                Assert.True(runner.Run(() => UnityEngine.Object.FindObjectOfType<CharacterSelectWindowManager>() != null
                    && CharacterSelectWindow.m_ChrListResPacket != null && CharacterSelectWindow.m_ChrListResPacket.inCharaInfo.Select(c => c.inCharaName).SequenceEqual(new[] { "Bob" }), 20f), "the start did not list Bob");
            });
        }

        // the title's web pages: the menu's web shop, notices, inquiry and user registration buttons each open the web shop's
        // login (the server stand-in's), which leads on to its page, shown in the web view; its close button gives the title
        // back, and so does the back key (Escape, a device's back key: no page before in the web view, the game takes it)
        [Fact]
        public void TheTitlesMenuOpensTheWebShopPagesAndClosesBackToTheTitle()
        {
            AtTheTitle(() =>
            {
                foreach (var page in new[] { ("WebButton", "/shop/", "ショップ 所持ジェム: 0 このサーバーではジェムも商品も販売していません。"),
                    ("InformationButton", "/shop_information/", "お知らせ 現在お知らせはありません。"),
                    ("InquiryButton", "/shop_contact/", "お問い合わせ このサーバーにはお問い合わせの窓口がありません。"),
                    ("AffiliateButton", "/user_affiliate/", "ユーザー登録 登録できる提携サービスはありません。") })
                {
                    PaidShop.PaidShopWebViewWindow view = Opened<PaidShop.PaidShopWebViewWindow>("MenuButton", page.Item1);
                    Garnorex.Plugin.WebView.WebViewPlugin shown = null;
                    Assert.True(new Runner().Run(() => (shown = Garnorex.Plugin.WebView.WebViewPlugin.Shown) != null, 5f), page.Item1 + ": no page shown");
                    Assert.Equal("http://" + GameConstants.WebAPIHttpHost + page.Item2, shown.Url);
                    Assert.Equal(page.Item3, shown.Text);
                    Runner back = new Runner();
                    if (page.Item1 == "WebButton") Player.Click(view.transform.Find("DispRoot/CloseButton").gameObject);
                    else back.steps.Enqueue(new Runner.Key { key = KeyCode.Escape });
                    Assert.True(back.Run(() => view == null && StartButtonHittable(), 10f), page.Item1 + ": the title did not come back");
                }
            });
        }

        // the Facebook button: the game's Facebook page, then (closed) the account's first reward from the server, told in an
        // OK window; the page again gives nothing more
        [Fact]
        public void TheTitlesFacebookButtonShowsThePageAndGetsTheRewardOnce()
        {
            AtTheTitle(server =>
            {
                PaidShop.PaidShopWebViewWindow view = Opened<PaidShop.PaidShopWebViewWindow>("FacebookButton");
                Assert.Equal("https://www.facebook.com/example.game", view.URL);
                Player.Click(view.transform.Find("DispRoot/CloseButton").gameObject);
                OKWindow told = null;
                Assert.True(new Runner().Run(() => (told = UnityEngine.Object.FindObjectOfType<OKWindow>()) != null, 10f), "no reward told");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.初回報酬100), told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.True(server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token).FacebookRewardGained);
                Player.Click(told.transform.Find("OKButton").gameObject);

                view = Opened<PaidShop.PaidShopWebViewWindow>("FacebookButton");
                Player.Click(view.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(new Runner().Run(() => view == null && StartButtonHittable(), 10f), "the title did not come back");
                Assert.Null(UnityEngine.Object.FindObjectOfType<OKWindow>());
            });
        }

        // a reward the account already has (received on another device) is refused: no reward told, and the title asks no more
        [Fact]
        public void TheFacebookRewardIsRefusedToAnAccountThatHasIt()
        {
            AtTheTitle(server =>
            {
                server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token).FacebookRewardGained = true;
                PaidShop.PaidShopWebViewWindow view = Opened<PaidShop.PaidShopWebViewWindow>("FacebookButton");
                Player.Click(view.transform.Find("DispRoot/CloseButton").gameObject);
                Assert.True(new Runner().Run(() => view == null && StartButtonHittable() && NetManager.inst.isFacebookGain, 10f), "the title did not come back");
                Assert.Null(UnityEngine.Object.FindObjectOfType<OKWindow>());
            });
        }

        // the serial code: the 16 letters typed, sent to the web API, which issued no such code: the code's refusal
        [Fact]
        public void TheTitlesSerialCodeIsSentAndAnUnknownCodeRefused()
        {
            AtTheTitle(() =>
            {
                InputDialogControl input = Opened<InputDialogControl>("MenuButton", "SerialCodeButton");
                Assert.True(new Runner().Run(() => input.transform.Find("Message").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.セットポイント250), 5f));
                input.transform.Find("Input").GetComponent<UIInput>().text = "ABCD1234EFGH5678";
                Player.Click(input.transform.Find("Enter").gameObject);
                UGUI.OkDialog told = null;
                Assert.True(new Runner().Run(() => (told = UnityEngine.Object.FindObjectOfType<UGUI.OkDialog>()) != null, 10f), "nothing told");
                Assert.Contains(StringTable.GetStringTable(StringTable.TableData.シリアル動作テスト8), told.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
                Player.Click(told.transform.Find("_button").gameObject);
                Assert.True(new Runner().Run(() => told == null && StartButtonHittable(), 10f), "the title did not come back");
            });
        }

        // the icon, client and friend code buttons open the browser at their pages
        [Fact]
        public void TheTitlesLinkButtonsOpenTheBrowser()
        {
            AtTheTitle(() =>
            {
                Runner links = new Runner();
                foreach (string name in new[] { "IconButton", "IrunaButton", "MenuButton", "FriendCodeButton" }) links.steps.Enqueue(name);
                Assert.True(links.Run(() => Player.OpenedUrls.Count == 3, 10f));
                Assert.Equal(new[] { AvabelSetting.Instance.PromotionUrlOnPlatform, "https://play.google.com/store/apps/details?id=com.example.gameclient",
                    AvabelSetting.Instance.GetDataOnPlatform().FriendInvitationUrl }, Player.OpenedUrls);
                Assert.DoesNotContain(null, Player.OpenedUrls);
            });
        }

        // the cache's deletion asks first: no keeps the title; yes empties the downloads' cache and quits the game
        [Fact]
        public void TheTitlesDeleteCacheAsksThenEmptiesTheCacheAndQuits()
        {
            AtTheTitle(() =>
            {
                string cache = Path.Combine(Application.temporaryCachePath, "UnityCache");
                Directory.CreateDirectory(cache);
                UGUI.YesNoDialog ask = Opened<UGUI.YesNoDialog>("MenuButton", "DeleteCacheButton");
                Assert.Contains(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_SENTENCE_1439), ask.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
                Player.Click(ask.transform.Find("_noButton").gameObject);
                Assert.True(new Runner().Run(() => ask == null && StartButtonHittable(), 10f), "the title did not come back");
                Assert.True(Directory.Exists(cache));

                ask = Opened<UGUI.YesNoDialog>("MenuButton", "DeleteCacheButton");
                Player.Click(ask.transform.Find("_yesButton").gameObject);
                Assert.False(new Runner().Run(null, 10f));
                Assert.True(Player.QuitRequested);
                Assert.False(Directory.Exists(cache));
            });
        }

        // the shop button opens the AC shop (nothing bought on this account); closed, the title comes back
        [Fact]
        public void TheTitlesShopButtonOpensTheShop()
        {
            AtTheTitle(() =>
            {
                PaidShop.PaidShopWindow shop = Opened<PaidShop.PaidShopWindow>("ShopButton");
                Assert.True(new Runner().Run(() => shop.currentPage != null, 15f));
                Assert.Equal(PaidShop.PaidShopCategory.Pickup, shop.currentCategory);
                Player.Click(shop.transform.Find("Frame/_closeButton").gameObject);
                Player.Click(Opened<UGUI.YesNoDialog>().transform.Find("_yesButton").gameObject);
                Assert.True(new Runner().Run(() => shop == null && StartButtonHittable(), 10f), "the title did not come back");
            });
        }

        // the resource download waits (the connection dialog up) until the boot's download of the asset bundles is done, then
        // gives the title back
        [Fact]
        public void TheTitlesResourceDownloadWaitsForTheDownloadsAndGivesTheTitleBack()
        {
            AtTheTitle(() =>
            {
                ResourceDownload download = Opened<ResourceDownload>("MenuButton", "ResourceDownloadButton");
                Assert.True(new Runner().Run(() => download == null && StartButtonHittable(), 30f), "the title did not come back");
                Assert.True(SceneManager.dlAssetBundle == null || SceneManager.dlAssetBundle.IsDoneForAll);
            });
        }

        // the window a click (after the earlier ones) opened
        static T Opened<T>(params string[] clicks) where T : Component
        {
            Runner runner = new Runner();
            foreach (string name in clicks) runner.steps.Enqueue(name);
            T window = null;
            Assert.True(runner.Run(() => runner.steps.Count == 0 && (window = UnityEngine.Object.FindObjectOfType<T>()) != null, 10f), "no " + typeof(T).Name);
            return window;
        }

        // char_create: the new account's creation refuses an empty name with the code's message, a name of symbols only
        // (stripped by the keyboard's done) with the same, and a name another account's character has (CHRADD answered
        // NAME_EXIST by the server) with its own; 女性 chosen (the woman's hair and face), the zoom's buttons move the camera
        // in and out, and the character made, typed "Car ol", logs in as a woman named Carol
        [Fact]
        public void CharacterCreationRefusesAnEmptyNameAndATakenOneAndMakesAWoman()
        {
            Booted(server =>
            {
                GameServer.Account other = server.Accounts.FindByToken(server.Accounts.IssueToken("norvelinpf_other"));
                int no;
                server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Bob" }, 4, out no);
                Told();                                // the creation's first notice
                Runner create = new Runner();
                create.steps.Enqueue("CompleteButton");
                NameInputWindow input = null;
                Assert.True(create.Run(() => (input = UnityEngine.Object.FindObjectsOfType<NameInputWindow>().FirstOrDefault(w => w.gameObject.activeInHierarchy)) != null, 60f), "no name input");

                Player.Click(input.transform.Find("OKButton").gameObject);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UI_INPUTCHARANAME), Told());

                Assert.True(new Runner().Run(() => input.gameObject.activeInHierarchy, 5f));
                Runner symbols = new Runner();
                symbols.steps.Enqueue(new Runner.Typing { name = "NameInputWindow/NameInput", text = "[ff0000][-]" });
                Assert.True(symbols.Run(() => symbols.steps.Count == 0, 10f), "not typed");
                Player.Click(input.transform.Find("OKButton").gameObject);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UI_INPUTCHARANAME), Told());

                Assert.True(new Runner().Run(() => input.gameObject.activeInHierarchy, 5f));
                input.transform.Find("NameInput").GetComponent<UIInput>().text = "Bob";
                Player.Click(input.transform.Find("OKButton").gameObject);
                Runner yes = new Runner();
                yes.steps.Enqueue("YesNoWindow/YesButton");
                Assert.True(yes.Run(() => yes.steps.Count == 0, 10f), "no confirmation");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UI_UNABLENAME), Told());
                Assert.Single(server.Accounts.CharactersOf(other));

                CharacterCreateWindowManager manager = UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>();
                Transform window = UnityEngine.Object.FindObjectOfType<CharacterCreateMainWindow>().transform;
                Assert.True(new Runner().Run(() => window.gameObject.activeInHierarchy && !manager.IsAvatarUpdating, 10f));
                Player.Click(window.Find("Gender/FemaleButton").gameObject);
                Assert.True(new Runner().Run(() => manager.m_CharaSetting.curGender == 1 && !manager.IsAvatarUpdating, 30f), "女性 was not chosen");
                Vector3 marker = window.Find("Gender/SelectGenderSprite").localPosition;   // the marker on 女性, off 男性
                Assert.Equal((true, false), (marker == window.Find("Gender/FemaleButton").localPosition, marker == window.Find("Gender/MaleButton").localPosition));
                Transform camera = GameObject.Find("CharaSelectMap(Clone)/CS0001_Main_Camera").transform;
                Vector3 far = camera.localPosition;
                Player.Click(window.Find("Zoom/ZoomInButton").gameObject);
                Assert.True(new Runner().Run(() => !manager.IsCameraMoving && camera.localPosition.z < far.z - 1f, 5f), "the camera did not come near");
                Player.Click(window.Find("Zoom/ZoomOutButton").gameObject);
                Assert.True(new Runner().Run(() => !manager.IsCameraMoving && camera.localPosition == far, 5f), "the camera did not go back");

                Runner carol = new Runner();
                carol.steps.Enqueue("CompleteButton");
                carol.steps.Enqueue(new Runner.Typing { name = "NameInputWindow/NameInput", text = "Car ol" });
                carol.steps.Enqueue("OKButton");
                carol.steps.Enqueue("YesButton");
                Assert.True(carol.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && PlayerController.inst != null, 60f), "Carol did not log in");
                Assert.Equal("Carol", PlayerController.inst.fieldPlayer.playerName);
                Assert.Equal(1, PlayerController.inst.GetAvatar.sex_no);
                Assert.Equal(1, server.Accounts.AllCharacters().Single(c => c.Name == "Carol").Gender);
            });
        }

        // the text of the OK window that tells the refusal (not empty), closed with its button
        static string Told()
        {
            GameObject ok = null;
            Assert.True(new Runner().Run(() => (ok = GameObject.Find("OKWindow")) != null, 10f), "nothing told");
            string text = ok.transform.Find("Message").GetComponent<UILabel>().text;
            Assert.NotEmpty(text);
            Player.Click(ok.transform.Find("OKButton").gameObject);
            return text;
        }

        static string Text(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        // boots a new account to the title, whose start button can be hit, and runs the check there
        static void AtTheTitle(Action check)
        {
            AtTheTitle(server => check());
        }

        static void AtTheTitle(Action<GameServer.Server> check)
        {
            Booted(server =>
            {
                Runner runner = new Runner();
                runner.steps.Enqueue("BackButton");
                runner.steps.Enqueue("YesButton");
                Assert.True(runner.Run(() => TitleWindowExec.m_instance != null && StartButtonHittable(), 150f));
                check(server);
            });
        }

        // the SDK's sign-in shows its entry (its buttons labelled) over the dark background, the start panel and the user
        // protocol hidden; the phone entry opens the login, whose register leads to the register, whose back gives the entry; the
        // login's close gives the start panel, whose start gives the entry again; its guest entry (游客登录) signs in with the
        // device's id (a new account, its character creation), whose back leads to the title
        [Fact]
        public void TheSdksEntryOpensTheLoginAndTheRegisterWhichLeadBack()
        {
            Booted(server =>
            {
                Assert.Equal(16, NorvelinSDK.getInstance().DeviceID.Length);
                Assert.Equal(GameConstants.WebAPIDistributionCode + "_" + NorvelinSDK.getInstance().DeviceID, Avabel.Services.asbAuthService.AuthKey);
                Runner runner = new Runner();
                runner.steps.Enqueue("BackButton");
                runner.steps.Enqueue("YesButton");
                Assert.True(runner.Run(() => TitleWindowExec.m_instance != null && StartButtonHittable(), 60f), "the title did not come");
            }, () =>
            {
                Transform sdk = UnityEngine.Object.FindObjectOfType<NorvelinAccount>().transform;
                Func<string, bool> shown = path => sdk.Find(path).gameObject.activeInHierarchy;
                Action<string> tap = path =>
                {
                    Player.Click(sdk.Find(path).gameObject);
                    Player.RunFrames(1);
                };
                Assert.True(shown("entry") && shown("dark_background"));
                Assert.False(shown("main_login") || shown("user_protocol") || shown("login"));
                Assert.Equal("手机号登录", Text(sdk, "entry/norvelinEntry/Text"));
                tap("entry/norvelinEntry");
                Assert.True(shown("login/mobilePhone") && shown("login/passwd") && shown("login/logon"));
                Assert.False(shown("entry"));
                tap("login/registButton");
                Assert.True(shown("regist/verification") && !shown("login"));
                tap("regist/backButton");
                Assert.True(shown("entry") && !shown("regist"));
                tap("entry/norvelinEntry");
                tap("login/close");
                Assert.True(shown("main_login") && !shown("login") && !shown("dark_background"));
                Assert.Equal("开始游戏", Text(sdk, "main_login/start_game/Text"));
                tap("main_login/start_game");
                Assert.True(shown("entry") && !shown("main_login"));
                Assert.Equal("游客登录", Text(sdk, "entry/guestEntry/Text"));
                tap("entry/guestEntry");
                Assert.True(sdk == null, "the SDK's window did not close");
            });
        }

        // boots a new account (signed in through the SDK's random entry, unless what is given at the SDK's sign-in left its
        // entry) against a server of its own, to its character creation, and runs the check there
        static void Booted(Action<GameServer.Server> check, Action atTheSignIn = null)
        {
            Player.Reset();
            FieldWorld.ForgetDestroyed();
            // as in a new process: no server mappings read yet (the dat's list adds to what is there), no motions loaded yet
            // (the loading adds each motion's clips once)
            GlobalResources.instance.serverMappingInfoList.Clear();
            GlobalResources.instance.motionAnimClip.Clear();
            string data = Path.Combine(Path.GetTempPath(), "avabel-start-test-" + Guid.NewGuid().ToString("N"));
            string oldData = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            HostSettings settings = new HostSettings { gamePort = 0, httpPort = 0 };
            GameServer.Server server = Boot.StartServer(settings);
            try
            {
                Boot.Start(settings);
                if (atTheSignIn != null)
                {
                    Assert.True(new Runner().Run(() => UnityEngine.Object.FindObjectOfType<Norvelin_Entry>()?.gameObject.activeInHierarchy == true, 150f), "no sign-in");
                    atTheSignIn();
                }
                bool entry = UnityEngine.Object.FindObjectOfType<Norvelin_Entry>()?.gameObject.activeInHierarchy == true;
                Assert.True(new Runner { signInRandom = atTheSignIn == null || entry }.Run(() => UnityEngine.Object.FindObjectOfType<CharacterCreateWindowManager>() != null, 150f));
                check(server);
            }
            finally
            {
                Player.Reset();
                server.Stop();
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldData);
                try { Directory.Delete(data, true); } catch (IOException) { }
            }
        }

        static bool StartButtonHittable()
        {
            GameObject start = GameObject.Find("GameStartButton");
            return start != null && start.GetComponent<BoxCollider>().enabled;
        }
    }
}
