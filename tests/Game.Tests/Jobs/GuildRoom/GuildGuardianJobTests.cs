using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildGuardianJobTests
    {
        // the guardian NPC's window counts the guardians the guild employed; its cage button opens the cage, which lists them
        // against the cages a guild has (Consts GuildGuardianCageCount 5)
        [Fact]
        public void GuardianNpcCountsTheGuildsGuardiansAndOpensTheCage()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            // employed earlier with delivered materials, which a new guild cannot have
            guild.Guardians.Add(new GuildGuardian { Uid = 101, MobNo = 501, Name = "guardian1", Taken = true });
            guild.Guardians.Add(new GuildGuardian { Uid = 102, MobNo = 502, Name = "guardian2" });
            try
            {
                GuildWorld.Talk(151);
                GuildGuardianWindow window = null;
                UILabel cage = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<GuildGuardianWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (cage = window.transform.Find("Menu/CageButton/Label").GetComponent<UILabel>()).text.EndsWith("(2)"), 10f), "the guardians were not counted");
                Assert.Equal("守護者一覧(2)", cage.text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(cage.transform.parent.gameObject);
                GuildGuardianCageWindow cageWindow = null;
                Assert.True(FieldWorld.Run(() => (cageWindow = Object.FindObjectOfType<GuildGuardianCageWindow>()) != null && ConnectingDialogBase.Inst == null
                    && cageWindow.transform.Find("TitleLabel").GetComponent<UILabel>().text.Contains("(2/"), 10f), "the cage did not list the guardians");
                Assert.EndsWith("(2/5)", cageWindow.transform.Find("TitleLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                GuildWorld.Close("GuildGuardianCageWindow", "GuildGuardianWindow");
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }

        // the guardian NPC's 雇用 lists the guardian of GuildGuardian (a slime for 3 スライムゼリー) against the items delivered;
        // 納品 opens the delivery, which takes the jelly held from the bag; then 雇用 employs the slime into the cage, not
        // appointed. The cage's 育成 raises it a level for the guild's points, and its 任命 appoints it. Each window is closed by
        // its close button, back to the field
        [Fact]
        public void GuardianIsDeliveredToEmployedAndRaisedFromTheGuardianNpc()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            guild.Points = 1000;            // earned by the members' deliveries, which a new guild cannot have made
            FieldWorld.Server.ClearAnswers();      // an answer an earlier test left (an empty bag) would hide the jelly
            Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            BagItem jelly = alice.Give(4001, 3);   // the slime's jelly, which a new character does not hold
            try
            {
                GuildWorld.Talk(151);
                GuildGuardianWindow npc = null;
                Assert.True(FieldWorld.Run(() => (npc = Object.FindObjectOfType<GuildGuardianWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the guardian window did not open");
                FieldWorld.Tap(npc.transform.Find("Menu/EmployButton").gameObject);
                GuildGuardianEmployWindow employ = null;
                Assert.True(FieldWorld.Run(() => (employ = Object.FindObjectOfType<GuildGuardianEmployWindow>()) != null && ConnectingDialogBase.Inst == null
                    && Label(employ, "ItemDescPanel/DescLabel") == "・スライムゼリー [0/3]\n", 10f), "the guardian's items were not listed");
                Assert.Equal("スライム", employ.GetComponentInChildren<GuildGuardianMobBar>().NameLabel.text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DELIVER), Label(employ, "Menu/OKButton/Label"));
                Player.Click(employ.transform.Find("Menu/OKButton").gameObject);
                GuildGuardianDeliverBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildGuardianDeliverBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the delivery did not open");
                Assert.Equal("スライムゼリー", bar.NameLabel.text);
                for (int i = 0; i < 3; i++) FieldWorld.Tap(bar.transform.Find("CountInput/UpButton").gameObject);
                Assert.Equal(3, bar.ItemAmount);
                Player.Click(Object.FindObjectOfType<GuildGuardianDeliverWindow>().transform.Find("Menu/OKButton").gameObject);
                Told(string.Format(StringTable.GetStringTable((StringTable.TableData)4356), "スライム"));
                Assert.Null(alice.FindItem(jelly.Uid));
                Assert.True(FieldWorld.Run(() => employ.gameObject.activeInHierarchy && Label(employ, "ItemDescPanel/DescLabel") == "・スライムゼリー [3/3]\n", 10f), "the delivery was not counted");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY), Label(employ, "Menu/OKButton/Label"));
                Player.Click(employ.transform.Find("Menu/OKButton").gameObject);
                Told(string.Format(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_EMPLOY_RESULT), "スライム"), true);
                Assert.Equal(101, Assert.Single(guild.Guardians).MobNo);
                Assert.False(guild.Guardians[0].Taken);                          // the cage appoints
                Assert.True(FieldWorld.Run(() => employ.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(employ.transform.Find("Menu/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => npc.gameObject.activeInHierarchy && Label(npc, "Menu/CageButton/Label") == "守護者一覧(1)" && ConnectingDialogBase.Inst == null, 10f), "the guardian window did not come back");

                Player.Click(npc.transform.Find("Menu/CageButton").gameObject);
                GuildGuardianCageWindow cage = null;
                Assert.True(FieldWorld.Run(() => (cage = Object.FindObjectOfType<GuildGuardianCageWindow>()) != null && ConnectingDialogBase.Inst == null
                    && cage.transform.Find("Menu/RaiseButton").GetComponent<Collider>().enabled, 10f), "the cage did not open");
                Assert.Equal("スライム", cage.GetComponentInChildren<GuildGuardianMobBar>().NameLabel.text);
                Player.Click(cage.transform.Find("Menu/RaiseButton").gameObject);
                GuildGuardianRaiseWindow raise = null;
                Assert.True(FieldWorld.Run(() => (raise = Object.FindObjectOfType<GuildGuardianRaiseWindow>()) != null && ConnectingDialogBase.Inst == null
                    && Label(raise, "GPLabel") == "1,000 GP", 10f), "the raise window did not open");
                Player.Click(raise.transform.Find("LevelUpButton").gameObject);
                GuildGuardianRaiseLvUpWindow levelUp = null;
                Assert.True(FieldWorld.Run(() => (levelUp = Object.FindObjectOfType<GuildGuardianRaiseLvUpWindow>()) != null && ConnectingDialogBase.Inst == null
                    && levelUp.transform.Find("YesButton").GetComponent<Collider>().enabled, 10f), "the level-up was not offered");
                Assert.StartsWith("Lv1 ", Label(levelUp, "FrameLabel"));
                Player.Click(levelUp.transform.Find("YesButton").gameObject);
                Told(StringTable.GetStringTable(StringTable.TableData.GUILD_GUARDIAN_RAISE_LV_UP_SUCCEEDED_TEXT));
                Assert.Equal((100, 900L), (guild.Guardians[0].Exp, guild.Points));
                Assert.True(FieldWorld.Run(() => raise.gameObject.activeInHierarchy && Label(raise, "GPLabel") == "900 GP" && ConnectingDialogBase.Inst == null, 10f), "the raise window did not come back");
                Assert.Equal("6", Label(raise, "StatusPointNumLabel"));
                Player.Click(raise.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => cage.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the cage did not come back");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(cage.transform.Find("Menu/AppointButton").gameObject);
                YesNoExec appoint = null;
                Assert.True(FieldWorld.Run(() => (appoint = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the appointing was not asked");
                Player.Click(appoint.transform.Find("Yes").gameObject);
                Told(string.Format(StringTable.GetStringTable(StringTable.TableData.GuardianMenuSendMsgOk), "スライム"));
                Assert.True(guild.Guardians[0].Taken);
                Assert.True(FieldWorld.Run(() => cage.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the cage did not come back");
                Player.Click(cage.transform.Find("Menu/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => npc.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "the guardian window did not come back");
                Player.Click(npc.transform.Find("Menu/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildGuardianWindow>() == null, 5f), "the guardian window did not close");
            }
            finally
            {
                if (alice.FindItem(jelly.Uid) != null) alice.Take(alice.FindItem(jelly.Uid), alice.FindItem(jelly.Uid).Count);
                GuildWorld.Close("GuildGuardianWindow", "GuildGuardianEmployWindow", "GuildGuardianDeliverWindow", "GuildGuardianCageWindow",
                    "GuildGuardianRaiseWindow", "GuildGuardianRaiseLvUpWindow");
                foreach (UGUI.OkDialog dialog in Object.FindObjectsOfType<UGUI.OkDialog>()) Object.Destroy(dialog.gameObject);
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }

        static string Label(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<UILabel>().text;
        }

        // the message box of a result (its text, or its start) is shown; its OK closes it
        static void Told(string text, bool start = false)
        {
            UGUI.OkDialog dialog = null;
            Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<UGUI.OkDialog>()) != null
                && System.Array.Exists(dialog.GetComponentsInChildren<UnityEngine.UI.Text>(true), t => start ? t.text.StartsWith(text) : t.text == text), 10f), "not told: " + text);
            FieldWorld.Run(() => false, 0.3f);
            Player.Click(dialog.transform.Find("_button").gameObject);
        }
    }
}
