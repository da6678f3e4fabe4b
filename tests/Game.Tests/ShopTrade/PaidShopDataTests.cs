using PaidShop;
using Xunit;

namespace Game.Tests.ShopTrade
{
    // What the paid shop reads from the web shop's answers.
    public class PaidShopDataTests
    {
        [Fact]
        public void GachaSaleStatusSortsSetsByPullCountAndPairsStockWithPrizes()
        {
            var status = new GachaSaleStatus();
            status.SetData(new JSONObject(
                "{\"gacha_id\":5,\"is_purchase_available\":true," +
                "\"gacha_set\":[{\"set_id\":1,\"stack\":1,\"price\":30},{\"set_id\":2,\"stack\":10,\"price\":300}]," +
                "\"acquired_gacha_prize\":[{\"prize_id\":7}]," +
                "\"gacha_prize_stock\":[{\"prize_id\":7,\"stock\":0},{\"prize_id\":8,\"stock\":4}]," +
                "\"free_remaining\":1,\"total_revolving\":12}"));

            Assert.Equal(5, status.gacha_id);
            Assert.True(status.is_purchase_available);
            // the 10-pull set comes first, as the spin buttons expect
            Assert.Equal(new[] { 2, 1 }, System.Array.ConvertAll(status.gacha_set, set => set.set_id));
            Assert.Equal(new[] { 7 }, status.acquired_gacha_prize);
            Assert.Equal(new[] { 7, 8 }, status.gacha_prize);
            Assert.Equal(new[] { 0, 4 }, status.gacha_prize_stock);
            Assert.Equal(1, status.free_remaining);
            Assert.Equal(12, status.total_revolving);
        }

        [Fact]
        public void ProductPurchaseCodesMapToResultsAndAnUnansweredPurchaseIsNoSuccess()
        {
            var info = new ProductPurchaseInfo();
            info.SetData(new JSONObject("{\"product_obtain_code\":\"10000\"}"));
            Assert.Equal(ProductPurchaseInfo.PurchaseResult.PurchaseOk, info.GetPurchaseResult());

            info.SetData(new JSONObject("{\"product_obtain_code\":\"20003\"}"));
            Assert.Equal(ProductPurchaseInfo.PurchaseResult.PointShortage, info.GetPurchaseResult());

            // a failed request leaves no code: the shop must not treat it as bought
            Assert.Equal(ProductPurchaseInfo.PurchaseResult.Non, new ProductPurchaseInfo().GetPurchaseResult());
        }

        [Fact]
        public void FreeGachaBadgeChangesOnlyWhenSpinsRunOutOrComeBack()
        {
            var remain = new FreeGachaRemainData(2);
            var changes = new System.Collections.Generic.List<bool>();
            remain.onSpinChanged.AddListener(changes.Add);

            remain.remainCount--;
            Assert.Empty(changes);
            remain.remainCount--;
            Assert.Equal(new[] { false }, changes);
            Assert.False(remain.isRemaining);
            remain.remainCount = 3;
            Assert.Equal(new[] { false, true }, changes);
        }
    }
}
