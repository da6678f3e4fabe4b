using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// the tests share the engine's frame loop and the game's statics: one test at a time, the field world's last
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Game.Tests.Support.FieldLastOrderer", "Game.Tests")]

namespace Game.Tests.Support
{
    // The world the jobs run in, as the host starts it against the server stand-in in this process: a new account signs in
    // through the SDK's random entry, creates the character "Alice", logs in to the tutorial's grassland (field 40) and goes
    // through its exit door to the town (field 1). Booted once and shared by the
    // tests of collection "Field" (again when a test of another collection reset the engine in between).
    public static class FieldWorld
    {
        static HostSettings settings;
        static string dataDir;

        public static GameServer.Server Server { get; private set; }

        // the field the new character logged in to, the welcome it was shown there, the exit door's words and its question's title
        public static (int field, string welcome, string door, string question) Start { get; private set; }

        // enters the field (once) and waits until the main menu takes a choice
        public static void Enter()
        {
            if (InField()) return;
            Player.Reset();
            ForgetDestroyed();
            GlobalResources.instance.serverMappingInfoList.Clear();
            GlobalResources.instance.motionAnimClip.Clear();
            if (Server == null)
            {
                dataDir = Path.Combine(Path.GetTempPath(), "avabel-field-test-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
                settings = new HostSettings { gamePort = 0, httpPort = 0 };
                Server = Boot.StartServer(settings);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Server.Stop();
            }
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Boot.Start(settings);
            Runner runner = new Runner { signInRandom = true, characterName = "Alice" };
            runner.steps.Enqueue("CompleteButton");
            runner.steps.Enqueue("OKButton");
            runner.steps.Enqueue("YesButton");
            Assert.True(runner.Run(InField, 120f), "the start did not reach the field");
            // a new character starts in the tutorial's grassland (field 40), where the guide (NPC 1) speaks at its first login
            // and the tutorial's welcome follows; the exit door (NPC 150) then takes it to the town (field 1), its home from then on
            int field = NetManager.inst.channelFieldNo;
            string welcome = Read("no welcome", GlobalResources.instance.npcData.find(1).message1);
            // the tutorial field hides the main menu, which selects the HUD's chat page's menu button: a tap on the field lets it go
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            Jobs.FieldBattle.FieldNpc.Talk(150);
            string door = Read("the door said nothing");
            YesNoExec ask = null;
            Assert.True(Run(() => (ask = UnityEngine.Object.FindObjectOfType<YesNoExec>()) != null, 10f), "the door did not ask to set out");
            Start = (field, welcome, door, ask.transform.Find("TitleLabel").GetComponent<UILabel>().text);
            Player.Click(ask.transform.Find("Yes").gameObject);
            Assert.True(Run(() => NetManager.inst.channelFieldNo == 1 && InField() && !NetManager.inst.isLoginWorking, 30f), "the door did not lead to the town");
            Assert.True(Run(() => !NetManager.inst.isLoginWorking && UIManager.mainMenuActive && GameSystem.inst.nowWindowManager == null, 30f), "the main menu did not open");
            // the day's first login brings the login bonus into the bag: the tests set the bag after it
            Assert.True(Run(() => Jobs.Items.ItemServer.Alice.LastBonusDay == DateTime.Today && ConnectingDialogBase.Inst == null, 10f), "the day's login bonus was not given");
        }

        // the words of the paged message window once it shows them, read to the end (a window of the words before is tapped away)
        static string Read(string none, string before = null)
        {
            UnityEngine.UI.Text message = null;
            Assert.True(Run(() =>
            {
                if (!UGUI.PagedMessageWindow.IsCreated() || (message = GameObject.Find("messageText")?.GetComponent<UnityEngine.UI.Text>()) == null
                    || message.text == string.Empty) return false;
                if (message.text != before) return true;
                Player.Click("backGroundButton");
                return false;
            }, 30f), none);
            string text = message.text;
            Jobs.FieldBattle.FieldNpc.ReadToTheEnd();
            return text;
        }

        static bool InField()
        {
            return NetManager.inst != null && NetManager.inst.isLogin && PlayerController.inst != null;
        }

        // runs frames, kept to the clock as on a device, until cond() holds (false when it did not within maxSeconds of game time)
        public static bool Run(Func<bool> cond, float maxSeconds)
        {
            return new Runner().Run(cond, maxSeconds);
        }

        // the window a job opened from the main menu, once it is there; closed by Leave. Opened as a user does on the HUD
        // (Resources/UGUI/MainUI): the job's menu button, after the main menu, its menu page and the button's category where
        // they are closed; PROFILE is the status bar's profile button
        public static GameObject Open(MainMenuExec.UIManagerKind kind)
        {
            Transform hud = ((UGUI.MainUI)UIManager.inst.mainUI).transform;
            if (kind == MainMenuExec.UIManagerKind.PROFILE)
            {
                Tap(hud.Find("TopUiRoot/StatusBar/ProfileButton").gameObject);
            }
            else
            {
                GameObject button = hud.GetComponentsInChildren<UGUI.MainMenuButton>(true).First(b => b.type == UGUI.MainMenuButton.Type.Menu && b.menuType == kind).gameObject;
                UGUI.MainMenuCategory menu = hud.Find("MainMenuPanel").GetComponent<UGUI.MainMenuCategory>();
                UGUI.MainMenuCategory.Categoty category = menu.menuCategories.FirstOrDefault(c => button.transform.IsChildOf(c.contentPanel.transform));
                // the menu's page is read once the HUD is back on the screen (a window just closed may still hide it): an open
                // menu may show its chat page (a boarded weapon turns it there), whose button leads to the categories
                if (category.mainMenuButton != null) Run(() => menu.gameObject.activeInHierarchy, 5f);
                if (category.mainMenuButton != null && !button.activeInHierarchy)
                {
                    if (!menu.isOpen) Tap(hud.Find("MainMenuPanel/MainMenuOpenButton").gameObject);
                    if (menu.chatPage.mainMenuButton.gameObject.activeInHierarchy) Tap(menu.chatPage.mainMenuButton.gameObject);
                    Tap(category.mainMenuButton.gameObject);
                }
                Tap(button);
                // a button the menu has switched off (grayed) opens nothing
                if (!button.GetComponent<UGUI.MainMenuButton>().buttonEnable) return null;
            }
            Run(() => GameSystem.inst.nowWindowManager != null, 10f);
            return GameSystem.inst.nowWindowManager;
        }

        // taps the button as a user does: once it has stood on the screen for a moment (a window that just opened may still
        // hide its buttons while it starts)
        public static void Tap(GameObject button)
        {
            int frames = 0;
            Assert.True(Run(() => (frames = button.activeInHierarchy ? frames + 1 : 0) >= 10, 5f), button.name + " is not on the screen");
            Player.Click(button);
            Player.RunFrames(1);
        }

        // talks to an NPC of ServerResources/dat/NPCs.json as a tap on it does (NPCController's dispatch by the NPC's type,
        // with no field object of its own)
        public static void TalkTo(int npcNo)
        {
            GameSystem.inst.StartCoroutine(NPCController.ExecNPCFunctionTask(GlobalResources.instance.npcData.find(npcNo), 0, null));
        }

        // back from another field (a dungeon's, a room's) to the town (field 1), as the game's map change does
        public static void ReturnHome()
        {
            if (NetManager.inst.channelFieldNo == 1) return;
            CommonApi.MapChange(1);
            Run(() => !NetManager.inst.isLogin, 10f);
            Run(() => NetManager.inst.isLogin && NetManager.inst.channelFieldNo == 1 && PlayerController.inst != null && !NetManager.inst.isLoginWorking, 30f);
        }

        // closes what a test left open, so that the next test finds the main menu free
        public static void Leave()
        {
            if (GameSystem.inst != null && GameSystem.inst.nowWindowManager != null)
            {
                UnityEngine.Object.Destroy(GameSystem.inst.nowWindowManager);
                GameSystem.inst.nowWindowManager = null;
            }
            // the HUD back, as closing the window gives it, with nothing of it selected, as a tap on the field leaves it (a
            // selected button of the main menu takes the talk key)
            if (UIManager.inst != null && !UIManager.MainUIVisible) UIManager.MainUIVisible = true;
            if (UnityEngine.EventSystems.EventSystem.current != null) UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            Player.RunFrames(2);
        }

        // A boot runs once a process on a device, so the game keeps what it made in statics (singletons, `x ?? (x = Create())`).
        // After Player.Reset those hold destroyed objects, which a second boot would take for live: as in a new process,
        // every static field of the game and the host that holds a destroyed object is emptied, the sign-in SDK's account
        // cache (kept in memory when the new data folder has none) starts blank and the boot's init steps start at Begin
        // (the shaders, loaded by a static constructor once a process, stay loaded).
        public static void ForgetDestroyed()
        {
            var types = new HashSet<Type>();
            foreach (Assembly assembly in new[] { typeof(NetManager).Assembly, typeof(Boot).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    for (Type t = type; t != null && !t.ContainsGenericParameters; t = t.BaseType)
                    {
                        types.Add(t);
                    }
                }
            }
            foreach (Type type in types)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly || !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)) continue;
                    UnityEngine.Object value = (UnityEngine.Object)field.GetValue(null);
                    if (!ReferenceEquals(value, null) && value == null) field.SetValue(null, null);
                }
            }
            // the system effects' prefabs (the shadow's among them) are kept in a static table that a boot fills once and skips
            // where a path is in it: destroyed with the engine, they are loaded again
            ((CompactDictionary<string, UnityEngine.Object>)typeof(EffectManager).GetField("sysEffectPrehabTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            NorvelinAccount.data = new NorvelinAccount.Account();
            // the NGUI input flags the uGUI dialogs restore are cached once a process, from the first UI camera (none when a
            // dialog opened with no boot): read again from the next boot's camera
            typeof(UGUI.UIUtil).GetField("inputCache", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(UGUI.UIUtil).GetField("inputBlockCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
            typeof(GameSystemBase).GetField("init_state", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, GameSystemBase.sceneInitState.Begin);
        }
    }

    [CollectionDefinition("Field")]
    public class FieldCollection
    {
    }

    // The boot runs once a process in the game, and what it leaves in the game's statics makes a later boot of the title
    // tests stall: the tests of the field world (one shared boot) run after all others.
    public sealed class FieldLastOrderer : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName == "Field" ? 1 : 0);
        }
    }
}
