// Stand-in for the game's servers: the products the AC shop sells at one place of the game (/product/situation/), as
// IndividualWebItemBuyDialog and ACShopDirectPurchaseWindow read them. Nothing is paid here: the account holds no coins.
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    // /product/situation/ with situation_code -> the products on sale there, each
    //   {"product_id","product_name","game_id","category","price","stack","coin_expense_type_id"}
    // (an empty list for a place that sells nothing). The game item (game_id) is a row of Items.json.
    public partial class WebApi
    {
        // situation code, product id, product name, game item, category, price in coins, items a product gives
        static readonly object[][] s_Products =
        {
            new object[] { "dp_repair", 31, "DP回復薬", 5100, "item", 100, 1 },
            new object[] { "farm", 32, "時の砂時計", 5210, "item", 50, 1 },
            new object[] { "inventory_expand", 41, "所持枠拡張チケット", 5110, "item", 300, 1 },
            new object[] { "inventory_expand", 42, "重量拡張チケット", 5111, "item", 300, 1 },
            new object[] { "furniture_create", 33, "家具の砂時計", 5211, "item", 50, 1 },
            new object[] { "dp_repair", 35, "参戦証回復薬", 5120, "item", 100, 1 },
        };

        static string SituationProducts(Dictionary<string, string> fields)
        {
            string situation;
            fields.TryGetValue("situation_code", out situation);
            StringBuilder list = new StringBuilder("[");
            foreach (object[] product in s_Products)
            {
                if ((string)product[0] != situation)
                {
                    continue;
                }
                if (list.Length > 1)
                {
                    list.Append(',');
                }
                list.AppendFormat("{{\"product_id\":{0},\"product_name\":\"{1}\",\"game_id\":{2},\"category\":\"{3}\",\"price\":{4},"
                    + "\"stack\":{5},\"coin_expense_type_id\":0}}", product[1], product[2], product[3], product[4], product[5], product[6]);
            }
            return list.Append(']').ToString();
        }
    }
}
