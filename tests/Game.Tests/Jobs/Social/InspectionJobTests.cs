using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using InspectionRanking;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class InspectionJobTests
    {
        // the inspection board NPC (174) shows the board the server ranks from its characters' inspection results, and the
        // player's own place on it, with the player's level: Alice's 戦闘力 is kept from her status, and the bronze sword worn
        // from the bag (its window reads 装備 over 装備しました。) raises it on the HUD by its attack (10~14) above Ivo's, who stood
        // just above her bare hands
        [Fact]
        public void InspectionBoardNpcShowsTheTopRanksAndThePlayersOwnRank()
        {
            FieldWorld.Enter();
            // the inspection results the server keeps: two other players'
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_inspection"));
            int inezNo, ivoNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Inez", Level = 40, Inspection = 9000 }, 4, out inezNo);
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Ivo", Level = 35 }, 4, out ivoNo);
            GameServer.BagItem[] held = Items.ItemServer.Hold((2001, 1));
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.Inspection = 0;                      // her 戦闘力 kept anew at the next report (CHRSTAT) of her status as it is now
            InspectionRankingWindow window = null;
            try
            {
                ItemBagWindow bag = Items.ItemBagJobTests.OpenBag(1);
                Text hud = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar/_inspectionIndexText").GetComponent<Text>();
                int bare = int.Parse(hud.text);
                FieldWorld.Server.Accounts.FindCharacter(ivoNo).Inspection = bare + 1;
                Player.Click(Items.ItemBagJobTests.ClickBar(bag, held[0].Uid).transform.Find("UseButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);
                EquipFailureWindow worn = null;
                Assert.True(FieldWorld.Run(() => (worn = Object.FindObjectOfType<EquipFailureWindow>()) != null, 5f), "the sword was not worn");
                Player.RunFrames(2);
                Assert.Equal(("装備", "装備しました。"), (worn.transform.Find("TitleLabel").GetComponent<UILabel>().text, worn.transform.Find("message2Label").GetComponent<UILabel>().text));
                Player.Click(worn.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag.gameObject.activeInHierarchy && bag.IsWeaponEquip(held[0].Uid), 10f), "the bag did not come back");
                Assert.Equal((bare + 24).ToString(), hud.text);
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null, 5f));

                FieldNpc.Talk(174);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<InspectionRankingWindow>()) != null, 5f));
                InspectionRankingBar mine = window.transform.Find("MyRankingBar").GetComponent<InspectionRankingBar>();
                Assert.True(FieldWorld.Run(() => mine.MetaData != null, 10f));
                Assert.Equal(("2", "Alice", "Lv1", (bare + 24).ToString()), (Label(mine, "RankingLabel"), Label(mine, "NameLabel"), Label(mine, "LevelLabel"),
                    Label(mine, "InspectionLabel")));
                // the board's rows, as shown
                System.Func<InspectionRankingBar[]> rows = () => window.transform.Find("RankingList").GetComponentsInChildren<InspectionRankingBar>()
                    .Where(b => b.gameObject.activeInHierarchy).ToArray();
                Assert.True(FieldWorld.Run(() => rows().Length == 3, 5f), "the board shows no rows");
                Assert.Equal(new[] { "Inez", "Alice", "Ivo" }, rows().Select(b => Label(b, "NameLabel")));
                Assert.Equal(new[] { "1", "2", "3" }, rows().Select(b => Label(b, "RankingLabel")));
                // its close button gives the field back
                FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f), "the board did not close");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                Items.ItemServer.Hold();               // bare hands again
                alice.Inspection = 0;
                FieldWorld.Server.Accounts.FindCharacter(inezNo).Inspection = 0;
                FieldWorld.Server.Accounts.FindCharacter(ivoNo).Inspection = 0;
                Items.ItemServer.Leave();
            }
        }

        static string Label(InspectionRankingBar bar, string name)
        {
            return bar.transform.Find(name).GetComponent<UILabel>().text;
        }
    }
}
