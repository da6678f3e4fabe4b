using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    // The AC shop's buy dialog (IndividualWebItemBuyDialog) a job opens where it sells its item: the product the web API
    // lists there, its price and the account's coins, none (nothing is paid on this server).
    public static class AcShopBuy
    {
        // the dialog of that kind once it shows the product of that item name and price, and 0 coins
        public static T Shows<T>(string name, int price) where T : IndividualWebItemBuyDialog
        {
            return Shows<T>(name, price.ToString(), "0");
        }

        // the same, with the price and the coins as the dialog words them
        public static T Shows<T>(string name, string price, string coins) where T : IndividualWebItemBuyDialog
        {
            T dialog = null;
            Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<T>()) != null && ConnectingDialogBase.Inst == null
                && dialog.transform.Find("m_BuyItemNameLabel").GetComponent<UILabel>().text != "", 10f), "no product shown");
            Assert.Equal(name, dialog.transform.Find("m_BuyItemNameLabel").GetComponent<UILabel>().text);
            Assert.Equal(price, dialog.transform.Find("m_ItemCostLabel").GetComponent<UILabel>().text);
            Assert.Equal(coins, dialog.transform.Find("m_CoinLabel").GetComponent<UILabel>().text);
            return dialog;
        }

        // buy: the coins are short, the client asks whether to buy coins; no, then back closes the dialog
        public static void AsksForCoinsAndGoesBack(IndividualWebItemBuyDialog dialog)
        {
            FieldWorld.Run(() => false, 0.2f);
            Player.Click(dialog.transform.Find("BuyButton").gameObject);
            YesNoExec ask = null;
            Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no coin question");
            Assert.Equal(StringTable.GetStringTable(StringTable.TableData.BUY_COIN_ALERT), ask.transform.Find("TitleLabel").GetComponent<UILabel>().text);
            Assert.Equal(StringTable.GetStringTable(StringTable.TableData.BUY_COIN_ALERT_2), ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
            Player.Click(ask.transform.Find("No").gameObject);
            Assert.True(FieldWorld.Run(() => ask == null && ConnectingDialogBase.Inst == null, 5f));
            Assert.True(dialog.gameObject.activeInHierarchy);
            FieldWorld.Run(() => false, 0.2f);
            Player.Click(dialog.transform.Find("BackButton").gameObject);
            Assert.True(FieldWorld.Run(() => dialog == null, 5f), "back did not close the dialog");
        }
    }
}
