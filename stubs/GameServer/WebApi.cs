// Stand-in for the game's servers: the web API the client posts to (WWWUtil.WebAPIRequestTask), answering "not paid".
using System;
using System.Collections.Generic;

namespace GameServer
{
    // Form posts with garnorex_id, garnorex_token, platform_code, distribution_code. An id and token the sign-in
    // service did not issue together -> 401 (the client then refreshes its token). Answers, as the client parses them:
    //   /ignition/gamemaintenance/          {"is_game_maintenance":false}   this server is not in maintenance
    //   /ignition/openbrowser/              {"is_open_browser":false,...}   no web registration step to open
    //   /ignition/displaytitle/             {"is_display_title":true}       the account may go on to the title
    //   /utility/shop_information_update/   {}                              no shop information published
    //   /utility/usercourse_integration/    []                              no paid course on the account
    //   /ignition/shopmaintenance/          {"is_shop_maintenance":false}   the web shop is open
    //   /utility/getcoin/                   {"coin":0,...}                  nothing paid: no coins, no gacha points
    //   /gacha/ (category)                  [{daily free gacha}]            the gachas of that category: "free" (the login's
    //                                                                       check for a free spin) and none gives the daily free one
    //   /gacha/detail/                      [{daily free gacha},{equipment}] the daily free gacha, today's spin used, and the
    //                                                                       equipment gacha, a spin for gems (the account has none)
    //   /product/number/, /product/ (page)  {"page_number":1}, [{product},...] the products of the shop's pages (WebApi.Products.cs)
    //   /product/situation/ (situation_code) [{product},...]                 the products sold at that place (WebApi.Products.cs)
    //   /product/purchase/ (product_id)     {"product_obtain_code":"20003"} coins short (WebApi.Products.cs)
    //   /utility/serial_code/               {"result_code":"10001"}         this server issued no serial code: invalid
    // and the web shop's pages (WebApi.Pages.cs).
    public partial class WebApi
    {
        // the gacha every account is offered: one free spin a day (category 2), none left today
        const string FreeGacha = "[{\"gacha_id\":1,\"name\":\"Daily free gacha\",\"category_id\":2,\"free_remaining\":0,"
            + "\"gacha_set\":[{\"set_id\":1,\"price\":0,\"stack\":1,\"is_purchase_available\":false,\"coin_expense_type_id\":0}]}]";

        // the gacha paid with gems (category 9, equipment): 30 gems a spin; its lineup, a bronze sword and a potion
        const string EquipGacha = "{\"gacha_id\":2,\"name\":\"Equipment gacha\",\"category_id\":9,\"sub_category\":\"Equipment\","
            + "\"gacha_prize\":[{\"product_id\":21,\"product_name\":\"ブロンズソード\",\"game_id\":2001,\"rare\":1},"
            + "{\"product_id\":22,\"product_name\":\"ポーション\",\"game_id\":1001,\"rare\":0}],\"gacha_prize_count\":2,"
            + "\"gacha_set\":[{\"set_id\":2,\"price\":30,\"stack\":1,\"is_purchase_available\":true,\"is_coin_available\":true,\"coin_expense_type_id\":0}]}";

        readonly Server m_Server;

        public WebApi(Server server)
        {
            m_Server = server;
        }

        // the answer, or null when the path is not part of the web API
        public HttpResponseData Handle(HttpRequestData request)
        {
            string answer;
            switch (request.Path.TrimEnd('/'))
            {
                case "/ignition/gamemaintenance": answer = "{\"is_game_maintenance\":false}"; break;
                case "/ignition/openbrowser": answer = "{\"is_open_browser\":false,\"open_browser_parameter\":\"\"}"; break;
                case "/ignition/displaytitle": answer = "{\"is_display_title\":true}"; break;
                case "/utility/shop_information_update": answer = "{}"; break;
                case "/utility/usercourse_integration": answer = "[]"; break;
                case "/ignition/shopmaintenance": answer = "{\"is_shop_maintenance\":false}"; break;
                case "/utility/getcoin": answer = "{\"coin\":0,\"paid_coin\":0,\"free_coin\":0,\"gacha_point\":0}"; break;
                case "/gacha": answer = Gachas(request.Fields()); break;
                case "/gacha/detail": answer = FreeGacha.TrimEnd(']') + "," + EquipGacha + "]"; break;
                case "/product/number": answer = ProductPageNumber(); break;
                case "/product": answer = PageProducts(request.Fields()); break;
                case "/product/purchase": answer = Purchase(request.Fields()); break;
                case "/product/situation": answer = SituationProducts(request.Fields()); break;
                case "/utility/serial_code": answer = "{\"result_code\":\"10001\"}"; break;
                default: return Page(request);
            }
            Dictionary<string, string> fields = request.Fields();
            string id, token;
            fields.TryGetValue("garnorex_id", out id);
            fields.TryGetValue("garnorex_token", out token);
            if (m_Server.Accounts.FindSignedIn(id, token) == null)
            {
                m_Server.Log("[webapi] " + request.Path + ": " + id + " is not signed in with that token");
                return HttpResponseData.Text(401, "{\"error\":\"invalid garnorex id or token\"}", "application/json; charset=utf-8");
            }
            return HttpResponseData.Json(answer);
        }

        // the gachas of the category asked: the daily free gacha is the one gacha, free of charge
        static string Gachas(Dictionary<string, string> fields)
        {
            string category;
            fields.TryGetValue("category", out category);
            return string.IsNullOrEmpty(category) || category == "free" ? FreeGacha : "[]";
        }
    }
}
