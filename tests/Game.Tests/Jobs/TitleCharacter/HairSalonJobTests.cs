using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The hair salon NPC (127): the first visit explains the salon, then the salon menu lists the hair styles of the
    // character's gender (HairSalonTypeList); choosing another one sums its price, OK asks and changes it on the server
    // (HAIR_SALON_MODIFY) for that money, and "finish" closes the salon. Its makeup stone button offers the AC shop's stone
    // (Consts HairSalonMakeupStoneNo, hair_salon) for 100 coins; back leads to the salon, the looks unchanged.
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
