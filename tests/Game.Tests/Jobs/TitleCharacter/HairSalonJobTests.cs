using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The hair salon NPC (127): the first visit explains the salon, then the salon menu lists the hair styles of the
    // character's gender (HairSalonTypeList); choosing another one sums its price, OK asks and changes it on the server
    // (HAIR_SALON_MODIFY) for that money, and "finish" closes the salon. Its makeup stone button offers the AC shop's stone
    // (Consts HairSalonMakeupStoneNo, hair_salon) for 100 coins; back leads to the salon, the looks unchanged. With the stone
    // held, the button asks whether to use it, and yes changes the looks for the stone instead of the money.
    [Collection("Field")]
    public class HairSalonJobTests
    {
        [Fact]
        public void TheSalonChangesTheHairStyleForItsPrice()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            ItemServer.Hold();
            int hair = alice.HairStyle;
            alice.Money = 5000;                        // money a new character does not hold
            PlayerPrefs.DeleteKey("HairSalonIsFirst");
            try
            {
                FieldNpc.Talk(127);
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f), "the NPC said nothing");
                FieldNpc.ReadToTheEnd();
                OkWindowExec guide = null;
                Assert.True(FieldWorld.Run(() => (guide = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "no explanation");
                Player.Click(guide.transform.Find("Button").gameObject);

                HairSalonMenu menu = null;
                HairSalonBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<HairSalonMenu>()) != null
                    && (bars = Object.FindObjectsOfType<HairSalonBar>().Where(b => b.gameObject.activeSelf && b.SalonElement != null).ToArray()).Length == 2, 20f), "no hair styles");
                Assert.Equal("5,000G", menu.transform.Find("HaveMoney").GetComponent<UILabel>().text);
                HairSalonBar other = bars.Single(b => b.SalonElement.ID != hair);
                // the salon is ready once its model is dressed (no connecting dialog, no fade over it)
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && UGUI.FadeView.instance.isIdle, 10f), "the salon did not settle");
                // its category list is shown by its button only, and closed by it again
                System.Func<string[]> categories = () => menu.GetComponentsInChildren<CategoryBar>(true).Where(b => b.gameObject.activeInHierarchy).Select(b => b.CategoryName).ToArray();
                Assert.Empty(categories());
                Player.Click(menu.transform.Find("SalonCategoryButton").gameObject);
                Assert.True(FieldWorld.Run(() => categories().SequenceEqual(new[] { "髪型", "髪の色", "顔", "肌の色" }), 5f), "the category list did not open");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(menu.transform.Find("SalonCategoryButton").gameObject);
                Assert.True(FieldWorld.Run(() => categories().Length == 0, 5f), "the category list did not close");
                Player.RunFrames(1);
                Player.Click(other.gameObject);
                Assert.True(FieldWorld.Run(() => menu.transform.Find("SumMoney").GetComponent<UILabel>().text == "1,000G"
                    && menu.transform.Find("OKButton").GetComponent<BoxCollider>().enabled && ConnectingDialogBase.Inst == null, 10f), "the price was not summed");
                Player.RunFrames(1);

                Player.Click(menu.transform.Find("StoneBuyButton").gameObject);
                AcShopBuy.AsksForCoinsAndGoesBack(AcShopBuy.Shows<HairSalonMakeupStoneBuyDialog>("化粧石", 100));
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null, 5f));
                Assert.Equal((hair, 5000), ((int)alice.HairStyle, alice.Money));
                Player.RunFrames(1);

                Player.Click(menu.transform.Find("OKButton").gameObject);
                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null && question.gameObject.activeSelf, 5f), "not asked");
                Player.Click(question.transform.Find("YesButton").gameObject);
                YesNoWindow more = null;
                Assert.True(FieldWorld.Run(() => (more = Object.FindObjectsOfType<YesNoWindow>().FirstOrDefault(w => w != question && w.gameObject.activeSelf)) != null, 15f), "the change was not done");
                Assert.Equal(other.SalonElement.ID, alice.HairStyle);
                Assert.Equal(4000, alice.Money);
                Assert.Equal("4,000G", menu.transform.Find("HaveMoney").GetComponent<UILabel>().text);

                // the stone held (bought before), the salon goes on: the first style back for the stone
                BagItem stone = ItemServer.Hold((5134, 1))[0];
                Player.Click(more.transform.Find("YesButton").gameObject);
                HairSalonBar first = null;
                Assert.True(FieldWorld.Run(() => more == null && ConnectingDialogBase.Inst == null && UGUI.FadeView.instance.isIdle
                    && (first = Object.FindObjectsOfType<HairSalonBar>().FirstOrDefault(b => b.gameObject.activeSelf && b.SalonElement != null && b.SalonElement.ID == hair)) != null, 20f), "the salon did not go on");
                // the model is dressed again after the salon went on: the bar takes the tap once it is
                Assert.True(FieldWorld.Run(() =>
                {
                    if (menu.transform.Find("SumMoney").GetComponent<UILabel>().text == "1,000G") return ConnectingDialogBase.Inst == null;
                    Player.Click(first.gameObject);
                    return false;
                }, 10f), "the price was not summed");
                Player.RunFrames(1);
                Player.Click(menu.transform.Find("StoneBuyButton").gameObject);
                YesNoExec use = null;
                Assert.True(FieldWorld.Run(() => (use = Object.FindObjectOfType<YesNoExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the stone's use was not asked");
                Assert.EndsWith("化粧石", use.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(use.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => (more = Object.FindObjectsOfType<YesNoWindow>().FirstOrDefault(w => w.gameObject.activeSelf)) != null, 15f), "the change was not done");
                Assert.Equal((hair, 4000), ((int)alice.HairStyle, alice.Money));
                Assert.Null(alice.FindItem(stone.Uid));

                Player.Click(more.transform.Find("NoButton").gameObject);
                Assert.True(FieldWorld.Run(() => HairSalonManager.Instance == null && UIManager.MainUIVisible, 15f), "the salon did not close");
            }
            finally
            {
                alice.HairStyle = (byte)hair;
                alice.Money = 0;
                if (HairSalonManager.Instance != null) GameSystem.inst.StartCoroutine(HairSalonManager.Instance.Close());
                FieldWorld.Run(() => HairSalonManager.Instance == null, 5f);
                ItemServer.Leave();
            }
        }
    }
}
