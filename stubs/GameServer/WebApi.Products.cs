// Stand-in for the game's servers: the products the AC shop sells at one place of the game (/product/situation/) and on
// its pages (/product/number/, /product/), as IndividualWebItemBuyDialog, ACShopDirectPurchaseWindow and the paid shop read
// them, and their purchase (/product/purchase/). Nothing is paid here: the account holds no coins.
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    // /product/situation/ with situation_code -> the products on sale there, each
    //   {"product_id","product_name","game_id","category","price","stack","coin_expense_type_id"}
    // (an empty list for a place that sells nothing). The game item (game_id) is a row of Items.json.
    // /product/number/ -> {"page_number"}: one page holding the products of no place (situation code ""), /product/ (page)
    // -> that page's products. /product/purchase/ (product_id) -> {"product_obtain_code"}: 20003 (coins short) for a
    // product on sale, as none is affordable with no coins; 20001 (not on sale) for another.
    public partial class WebApi
    {
        // situation code ("": on the shop's pages), product id, product name, game item, category, price in coins, items a
        // product gives
        static readonly object[][] s_Products =
        {
            new object[] { "dp_repair", 31, "DP回復薬", 5100, "item", 100, 1 },
            new object[] { "farm", 32, "時の砂時計", 5210, "item", 50, 1 },
            new object[] { "inventory_expand", 41, "所持枠拡張チケット", 5110, "item", 300, 1 },
            new object[] { "inventory_expand", 42, "重量拡張チケット", 5111, "item", 300, 1 },
            new object[] { "furniture_create", 33, "家具の砂時計", 5211, "item", 50, 1 },
            new object[] { "dp_repair", 35, "参戦証回復薬", 5120, "item", 100, 1 },
            new object[] { "", 51, "復活の羽", 5130, "item", 100, 1 },
            new object[] { "", 52, "キャラクター枠拡張チケット", 5131, "item", 500, 1 },
            new object[] { "inventory_expand", 53, "属性の石保管枠拡張チケット", 5132, "item", 200, 1 },
            new object[] { "inventory_expand", 54, "クリスタル保管枠拡張チケット", 5133, "item", 200, 1 },
            new object[] { "hair_salon", 55, "化粧石", 5134, "item", 100, 1 },
            new object[] { "skill", 56, "モデルルームの家具セット", 7001, "item", 300, 1 },
            new object[] { "second_job_change", 57, "転職の証", 5135, "item", 300, 1 },
            new object[] { "", 58, "鑑定の書", 5136, "item", 100, 1 },
            new object[] { "dp_repair", 59, "スタミナ回復薬", 5121, "item", 100, 1 },
        };

        static string ProductPageNumber()
        {
            return "{\"page_number\":" + (Products("") == "[]" ? 0 : 1) + "}";
        }

        static string PageProducts(Dictionary<string, string> fields)
        {
            string page;
            fields.TryGetValue("page", out page);
            return page == "1" ? Products("") : "[]";
        }

        static string Purchase(Dictionary<string, string> fields)
        {
            string id;
            fields.TryGetValue("product_id", out id);
            foreach (object[] product in s_Products)
            {
                if (product[1].ToString() == id)
                {
                    return "{\"product_obtain_code\":\"20003\"}";
                }
            }
            return "{\"product_obtain_code\":\"20001\"}";
        }

        static string SituationProducts(Dictionary<string, string> fields)
        {
            string situation;
            fields.TryGetValue("situation_code", out situation);
            return string.IsNullOrEmpty(situation) ? "[]" : Products(situation);
        }

        static string Products(string situation)
        {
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
