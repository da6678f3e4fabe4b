// Stand-in for the game's servers: the web shop's pages that the game's web view opens signed in (PaidShopWebViewWindow.LoginWebShop). The maker's web server is not here: each page is a plain page of this server's own, saying what it is for; none takes a payment.
using System;
using System.Collections.Generic;
using System.Net;

namespace GameServer
{
    // The web view posts the web API's fields (garnorex_id, garnorex_token, platform_code, distribution_code) and the page
    // to show, redirect_page (and version while the app is under review), to /shop/login/ (/shop/login_wv/ for the payment
    // pages). A signed-in account is led on (302) to that page; an id and token the sign-in service did not issue together
    // -> 401. The pages, as the code names them (another -> 404):
    //   /shop/                                              the web shop: no gems held, none for sale
    //   /shop_information/                                  the notices: none published (/utility/shop_information_update)
    //   /shop_contact/                                      the inquiry desk: none here
    //   /user_affiliate/                                    the partner services' registration: none
    //   /invite/                                            the friend invitation: no campaign
    //   /help_book/                                         the help book's index (const HelpBookIndexURL): the HelpBook rows,
    //                                                       each a link to its page
    //   a HelpBook row's url                                that help item: its name and text
    //   a Campaign row's url (its path)                     that campaign: its name, text and period (the campaign NPC's 詳しく見る)
    //   /payment/coin/, /payment/course/, /payment/direct/  gems, courses, a direct purchase: not paid, nothing bought
    public partial class WebApi
    {
        static readonly Dictionary<string, string[]> s_Pages = new Dictionary<string, string[]>
        {
            { "/shop/", new[] { "ショップ", "所持ジェム: 0", "このサーバーではジェムも商品も販売していません。" } },
            { "/shop_information/", new[] { "お知らせ", "現在お知らせはありません。" } },
            { "/shop_contact/", new[] { "お問い合わせ", "このサーバーにはお問い合わせの窓口がありません。" } },
            { "/user_affiliate/", new[] { "ユーザー登録", "登録できる提携サービスはありません。" } },
            { "/invite/", new[] { "友達招待", "招待キャンペーンは行っていません。" } },
            { "/payment/coin/", new[] { "ジェム購入", "このサーバーでは決済できません。ジェムは購入されていません（未課金）。" } },
            { "/payment/course/", new[] { "コース", "このサーバーでは決済できません。コースには加入していません（未課金）。" } },
            { "/payment/direct/", new[] { "購入", "このサーバーでは決済できません。商品は購入されていません（未課金）。" } },
        };

        // the login that leads on to a page, or a page; null when the path is neither
        HttpResponseData Page(HttpRequestData request)
        {
            string path = request.Path.EndsWith("/", StringComparison.Ordinal) ? request.Path : request.Path + "/";
            if (path == "/shop/login/" || path == "/shop/login_wv/")
            {
                Dictionary<string, string> fields = request.Fields();
                string id, token, page;
                fields.TryGetValue("garnorex_id", out id);
                fields.TryGetValue("garnorex_token", out token);
                fields.TryGetValue("redirect_page", out page);
                if (m_Server.Accounts.FindSignedIn(id, token) == null)
                {
                    m_Server.Log("[web] " + request.Path + ": " + id + " is not signed in with that token");
                    return HttpResponseData.Text(401, "<html><body><p>ログインできません。</p></body></html>\n", "text/html; charset=utf-8");
                }
                return HttpResponseData.Redirect(string.IsNullOrEmpty(page) ? "/shop/" : page);
            }
            string[] text;
            if (!s_Pages.TryGetValue(path, out text) && (text = TablePage(path)) == null)
            {
                return null;
            }
            string html = "<html><body>\n<h1>" + WebUtility.HtmlEncode(text[0]) + "</h1>\n";
            for (int i = 1; i < text.Length; i++)
            {
                html += text[i].StartsWith("<a ", StringComparison.Ordinal) ? "<p>" + text[i] + "</p>\n" : "<p>" + WebUtility.HtmlEncode(text[i]) + "</p>\n";
            }
            return HttpResponseData.Html(html + "</body></html>\n");
        }

        // the pages the master data names: the help book's index and items (HelpBook), the campaigns (Campaign); null for none
        string[] TablePage(string path)
        {
            var help = m_Server.Table("HelpBook");
            if (path == "/help_book/")
            {
                var index = new List<string> { "ヘルプ" };
                foreach (var row in help)
                {
                    index.Add("<a href=\"" + WebUtility.HtmlEncode((string)row["url"]) + "\">" + WebUtility.HtmlEncode((string)row["helpItemName"]) + "</a>");
                }
                if (index.Count == 1) index.Add("ヘルプの項目はまだありません。");
                return index.ToArray();
            }
            foreach (var row in help)
            {
                if (PagePath((string)row["url"]) == path) return new[] { (string)row["helpItemName"], (string)row["contentText"] };
            }
            foreach (var row in m_Server.Table("Campaign"))
            {
                if (PagePath((string)row["url"]) == path)
                {
                    return new[] { (string)row["name"], (string)row["description"], "期間: " + (string)row["startDate"] + "～" + (string)row["endDate"] };
                }
            }
            return null;
        }

        // the path of a page's address (a path or an absolute URL), ending in "/"; null for none
        static string PagePath(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;
            Uri absolute;
            string path = Uri.TryCreate(url, UriKind.Absolute, out absolute) ? absolute.AbsolutePath : url;
            return path.EndsWith("/", StringComparison.Ordinal) ? path : path + "/";
        }
    }
}
