using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class EquipJobTests
    {
        // the leather cap (DEF 3) worn before; the sword (ATK 10~14) put on raises the HUD's 戦闘力 at once by 24 (the server
        // tells the status, CHRSTAT), the cap taken off lowers it by 3, and the window's close tells the 戦闘力 the HUD shows
        [Fact]
        public void EquippingASwordFromTheWeaponListPutsItOn()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (2001, 1), (1001, 3), (3001, 1));
            ItemServer.Alice.Equip[(int)EquipListResponsePacket.EquipParts.HEAD] = held[3].Uid;
            try
            {
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.EQUIP);
                EquipSetPartsController parts = null;
                Assert.True(FieldWorld.Run(() => (parts = manager.GetComponent<EquipSetPartsController>()) != null
                    && parts.EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT].Count == 2 && parts.AllowClick, 10f));
                // both swords are weapons of the right hand, the potion is no equipment
                Assert.Equal(new long[] { held[0].Uid, held[1].Uid }, parts.EquipItemDic[EquipListResponsePacket.EquipParts.RIGHT].Select(b => b.itemUniqueNo).ToArray());
                UnityEngine.UI.Text hud = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar/_inspectionIndexText").GetComponent<UnityEngine.UI.Text>();
                int power = int.Parse(hud.text);

                // the weapon part, the second sword in its list, OK, yes: the server put it on in the right hand and the window
                // says so; after its OK the weapon part shows it
                OKWindow done = Change(parts, EquipListResponsePacket.EquipParts.RIGHT, held[1].Uid);
                Assert.Equal(held[1].Uid, ItemServer.Alice.Equip[(int)EquipListResponsePacket.EquipParts.RIGHT]);
                Assert.True(FieldWorld.Run(() => hud.text == (power + 24).ToString(), 5f), "the HUD's 戦闘力 reads " + hud.text);
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<EquipPartsBar>().Any(b => b.m_PartsName == EquipListResponsePacket.EquipParts.RIGHT
                    && b.transform.Find("NameLabel").GetComponent<UILabel>().text.Contains("ブロンズソード")), 10f));

                // the head part, the cap worn: taken off
                done = Change(parts, EquipListResponsePacket.EquipParts.HEAD, held[3].Uid);
                Assert.Equal(0L, ItemServer.Alice.Equip[(int)EquipListResponsePacket.EquipParts.HEAD]);
                Assert.True(FieldWorld.Run(() => hud.text == (power + 21).ToString(), 5f), "the HUD's 戦闘力 reads " + hud.text);
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<EquipSetWindow>() != null && Object.FindObjectsOfType<EquipPartsBar>().Any(b => b.m_PartsName
                    == EquipListResponsePacket.EquipParts.HEAD && !b.transform.Find("NameLabel").GetComponent<UILabel>().text.Contains("レザーキャップ")), 10f));

                // closed, into the meadow (field 2), whose entry reads the player's look with the sword in hand: standing still, the
                // player puts the sword away (after 3 s) without an error
                Player.Click(Object.FindObjectOfType<EquipSetWindow>().transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => manager == null, 10f));
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<InspectionMessage>().Any(m => m.GetComponentsInChildren<UnityEngine.UI.Text>()
                    .Select(t => t.text).Where((t, i) => i != 1).SequenceEqual(new[] { "戦闘力", "→", (power + 21).ToString() })), 15f), "no notice of the 戦闘力 the HUD shows");
                CommonApi.MapChange(2);
                Assert.True(FieldWorld.Run(() => !NetManager.inst.isLogin, 10f), "the field change did not start");
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && NetManager.inst.channelFieldNo == 2 && !NetManager.inst.isLoginWorking, 30f));
                var errors = new System.Collections.Generic.List<string>();
                Player.ErrorLogged += errors.Add;
                bool put = FieldWorld.Run(() => (bool)typeof(FieldPlayerController).GetField("isSheathe", System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.NonPublic).GetValue(PlayerController.inst), 10f);
                Player.ErrorLogged -= errors.Add;
                Assert.True(put, "the sword was not put away");
                Assert.Empty(errors);
            }
            finally
            {
                ItemServer.Leave();
                ItemServer.Alice.Equip[(int)EquipListResponsePacket.EquipParts.RIGHT] = 0;   // back in town with bare hands
                FieldWorld.ReturnHome();
            }
        }

        // the equipment window's set button: set 1 holds the sword worn, set 2 (never saved) nothing: the button's next set
        // takes the sword off (EQUIP_SET_EQUIP), and round the three sets back to the first it is worn again; the HUD's 戦闘力 follows
        [Fact]
        public void TheSetButtonWearsWhatEachEquipmentSetHolds()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1));
            Character alice = ItemServer.Alice;
            alice.Equip[(int)EquipListResponsePacket.EquipParts.RIGHT] = held[0].Uid;
            long[] set1 = new long[18];
            set1[3] = held[0].Uid;                     // the first weapon's place in a set
            lock (alice.EquipSets) alice.EquipSets[1] = set1;
            try
            {
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.EQUIP);
                EquipSetPartsController parts = null;
                Assert.True(FieldWorld.Run(() => (parts = manager.GetComponent<EquipSetPartsController>()) != null && parts.AllowClick && Weapon().Contains("ブロンズソード"), 10f));
                EquipSetWindow window = Object.FindObjectOfType<EquipSetWindow>();
                UnityEngine.UI.Text hud = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar/_inspectionIndexText").GetComponent<UnityEngine.UI.Text>();
                int power = int.Parse(hud.text);
                string set = StringTable.GetStringTable(StringTable.TableData.LOCALIZEEXCELSHEET_ID_1_EQUIP_CHANGE);
                string[] buttons = { set + 2, set + 3, set + 1 };
                foreach (string next in buttons)
                {
                    Player.Click(window.transform.Find("ArmorAvatarSetButton").gameObject);
                    Assert.True(FieldWorld.Run(() => window.transform.Find("ArmorAvatarSetButton/Label").GetComponent<UILabel>().text == next
                        && ConnectingDialogBase.Inst == null && parts.AllowClick, 10f), "the set did not change to " + next);
                    Assert.Equal(next == buttons[2], Weapon().Contains("ブロンズソード"));
                    Assert.Equal(next == buttons[2] ? held[0].Uid : 0L, alice.Equip[(int)EquipListResponsePacket.EquipParts.RIGHT]);
                    Assert.True(FieldWorld.Run(() => hud.text == (next == buttons[2] ? power : power - 24).ToString(), 5f), "the HUD's 戦闘力 reads " + hud.text);
                }
            }
            finally
            {
                ItemServer.Leave();
                ItemServer.Hold();                     // nothing worn, no set kept
            }
        }

        // the part's bar, the item's bar in its list (the item worn: taken off), OK, yes; the window that tells the change
        static OKWindow Change(EquipSetPartsController parts, EquipListResponsePacket.EquipParts part, long uid)
        {
            Player.Click(Object.FindObjectsOfType<EquipPartsBar>().First(b => b.m_PartsName == part).gameObject);
            ItemBarBase item = null;
            Assert.True(FieldWorld.Run(() => (item = Object.FindObjectOfType<EquipSelectListWindow>().GetComponentsInChildren<ItemBarBase>()
                .FirstOrDefault(b => !b.IsNoneBar && b.ItemInfo.itemUniqueNo == uid)) != null, 5f));
            Player.Click(item.gameObject);
            EquipChangeConformWindow confirm = null;
            Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<EquipChangeConformWindow>()) != null && parts.AllowClick, 5f));
            Player.Click(confirm.transform.Find("OKButton").gameObject);
            YesNoExec yesNo = null;
            Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
            OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
            Player.Click(yesNo.transform.Find("Yes").gameObject);
            OKWindow done = null;
            Assert.True(FieldWorld.Run(() => (done = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => w.gameObject.activeSelf && !before.Contains(w))) != null, 5f));
            return done;
        }

        static string Weapon()
        {
            EquipPartsBar bar = Object.FindObjectsOfType<EquipPartsBar>().FirstOrDefault(b => b.m_PartsName == EquipListResponsePacket.EquipParts.RIGHT);
            return bar != null ? bar.transform.Find("NameLabel").GetComponent<UILabel>().text : "";
        }

        // the avatar menu: the tops part lists the traveller's shirt of the bag (an armour of the avatar tops kind), which is put
        // on as a look after its preview's OK; the part then names it, and the window closes back to the HUD
        [Fact]
        public void TheAvatarMenuPutsTheShirtOnAsTheTopsLook()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((6002, 1));
            try
            {
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.AVATAR);
                EquipSetWindow window = null;
                AvatarChangePartsBar tops = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<EquipSetWindow>()) != null
                    && (tops = Object.FindObjectsOfType<AvatarChangePartsBar>().FirstOrDefault(b => b.parts == EquipListResponsePacket.AvatarParts.TOP)) != null
                    && window.AllowClick && ConnectingDialogBase.Inst == null, 10f), "the avatar window takes no tap");
                Player.Click(tops.gameObject);
                AvatarChangeBar shirt = null;
                Assert.True(FieldWorld.Run(() => (shirt = Object.FindObjectsOfType<AvatarChangeBar>().FirstOrDefault(b => b.Label.text == "旅人のシャツ")) != null, 5f));
                Player.Click(shirt.gameObject);
                AvatarChangeEquipWindow preview = null;
                Assert.True(FieldWorld.Run(() => (preview = Object.FindObjectOfType<AvatarChangeEquipWindow>()) != null, 5f));
                Player.Click(preview.transform.Find("OKButton").gameObject);

                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Equal(held[0].Uid, ItemServer.Alice.AvatarEquip[(int)EquipListResponsePacket.AvatarParts.TOP]);
                Assert.Equal(0L, ItemServer.Alice.Equip[(int)EquipListResponsePacket.EquipParts.TOP]);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => tops != null && tops.Text.text == "旅人のシャツ" && window.AllowClick, 10f));
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => manager == null && GameSystem.inst.nowWindowManager == null, 10f), "the avatar window did not close");
            }
            finally
            {
                ItemServer.Leave();
                ItemServer.Hold();                     // nothing worn, no set kept
            }
        }

        // a level-1 novice chooses the mithril helm (equip level 50, for all jobs) for its head, a mage the bronze sword (for the
        // novice and the swordsman's line): the server refuses it (EQUIPPUTON FAILED), the failure window says the level is too
        // low (row 1373) or the job may not wear it (row 1374), that alone, and the part stays empty
        [Theory]
        [InlineData(3011, EquipListResponsePacket.EquipParts.HEAD, 1, 1373)]
        [InlineData(2001, EquipListResponsePacket.EquipParts.RIGHT, 3, 1374)]
        public void EquipmentAboveTheLevelOrOfAnotherJobIsRefused(int itemNo, EquipListResponsePacket.EquipParts part, byte job, int reason)
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((itemNo, 1));
            ItemServer.Alice.Job = job;
            EquipFailureWindow failure = null;
            try
            {
                GameObject manager = FieldWorld.Open(MainMenuExec.UIManagerKind.EQUIP);
                EquipSetPartsController parts = null;
                Assert.True(FieldWorld.Run(() => (parts = manager.GetComponent<EquipSetPartsController>()) != null
                    && parts.EquipItemDic[part].Count == 1 && parts.AllowClick, 10f));
                Player.Click(Object.FindObjectsOfType<EquipPartsBar>().First(b => b.m_PartsName == part).gameObject);
                ItemBarBase helm = null;
                Assert.True(FieldWorld.Run(() => (helm = Object.FindObjectOfType<EquipSelectListWindow>().GetComponentsInChildren<ItemBarBase>()
                    .FirstOrDefault(b => !b.IsNoneBar && b.ItemInfo.itemUniqueNo == held[0].Uid)) != null, 5f));
                Player.Click(helm.gameObject);
                EquipChangeConformWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<EquipChangeConformWindow>()) != null && parts.AllowClick, 5f));
                Player.Click(confirm.transform.Find("OKButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => (failure = Object.FindObjectOfType<EquipFailureWindow>()) != null, 5f), "no failure window");
                Player.RunFrames(2);
                string said = StringTable.GetStringTable((StringTable.TableData)reason);
                Assert.NotEmpty(said);
                Assert.Equal(said + "\n", failure.transform.Find("message2Label").GetComponent<UILabel>().text);
                Assert.Equal(0L, ItemServer.Alice.Equip[(int)part]);
                Assert.Equal(StringTable.GetStringTable((StringTable.TableData)11), failure.transform.Find("OKButton/Label").GetComponent<UILabel>().text);
                Player.Click(failure.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => failure == null, 5f));
            }
            finally
            {
                if (failure != null) Object.Destroy(failure.gameObject);
                ItemServer.Alice.Job = 1;
                ItemServer.Leave();
            }
        }
    }
}
