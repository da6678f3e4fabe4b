/*
 * Holds the details of one shop product, filled in from a JSON object by SetData. Each value is
 * looked up by key and assigned only when the key exists, so a missing key leaves the field as it
 * was (zero, false or null on a fresh instance). Numbers come from the node's numeric value, flags
 * from its boolean value, and most strings pass through CommonApiBase.GetWebAPIResponseText. The
 * sale limit date is parsed from a fixed text format and stored only when that parse succeeds.
 */
using System;

namespace PaidShop
{
    /// <summary>
    /// 決済商品詳細データクラス
    /// </summary>
    public class ProductDetailData
    {
        /// <summary>
        /// These defaults are what callers see for any key the JSON lacks, because SetData never
        /// writes a field whose key is absent.
        /// </summary>
        public int product_id = 0;
        public string name = null;
        public int game_product_id = 0;
        public int game_id = 0;
        public string category = null;
        public string sub_category = null;
        public string product_type = null;
        public string explain1 = null;
        public string explain2 = null;
        public string explain3 = null;
        public string explain4 = null;
        public bool new_flg = false;
        public bool campaign_flg = false;
        public bool recommend_flg = false;
        public bool popular_flg = false;
        public int price = 0;
        public int stack = 0;
        public string game_product_unit_code = null;
        public string game_product_name = null;
        public int purchase_limit = 0;
        public int purchase_number = 0;
        public int refine = 0;
        public string grade = null;
        public int slot = 0;
        public string product_obtain_code = null;
        public int coin = 0;
        /// <summary>
        /// Null means the JSON had no sale_limit_date or its text did not match the expected
        /// format.
        /// </summary>
        public DateTime? sale_limit_date = null;
        public string icon_img_url = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProductDetailData()
        {
            // 処理なし
        }

        /// <summary>
        /// jsonをデータに設定
        /// </summary>
        public void SetData(JSONObject json)
        {
            JSONObject field = null;

            // One variable is reused for every lookup; the cast to int drops any fractional part,
            // so 12.9 becomes 12.
            field = json.GetField("product_id");
            if (field != null) { product_id = ((int)field.n); }
            // The JSON key is product_name, but the value is stored in name.
            field = json.GetField("product_name");
            if (field != null) { name = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("game_product_id");
            if (field != null) { game_product_id = ((int)field.n); }
            field = json.GetField("game_id");
            if (field != null) { game_id = ((int)field.n); }
            field = json.GetField("category");
            if (field != null) { category = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("sub_category");
            if (field != null) { sub_category = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("product_type");
            if (field != null) { product_type = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("explain1");
            if (field != null) { explain1 = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("explain2");
            if (field != null) { explain2 = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("explain3");
            if (field != null) { explain3 = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("explain4");
            if (field != null) { explain4 = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("new_flg");
            // Flags take the node's boolean value directly, with no text conversion.
            if (field != null) { new_flg = field.b; }
            field = json.GetField("campaign_flg");
            if (field != null) { campaign_flg = field.b; }
            field = json.GetField("recommend_flg");
            if (field != null) { recommend_flg = field.b; }
            field = json.GetField("popular_flg");
            if (field != null) { popular_flg = field.b; }
            field = json.GetField("price");
            if (field != null) { price = ((int)field.n); }
            field = json.GetField("stack");
            if (field != null) { stack = ((int)field.n); }
            field = json.GetField("game_product_unit_code");
            if (field != null) { game_product_unit_code = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("game_product_name");
            if (field != null) { game_product_name = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("refine");
            if (field != null) { refine = ((int)field.n); }
            field = json.GetField("grade");
            if (field != null) { grade = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("slot");
            if (field != null) { slot = ((int)field.n); }
            field = json.GetField("product_obtain_code");
            if (field != null) { product_obtain_code = CommonApiBase.GetWebAPIResponseText(field.str); }
            field = json.GetField("coin");
            if (field != null) { coin = ((int)field.n); }
            field = json.GetField("sale_limit_date");
            // Unlike the other fields, the date is set to null when its key is missing, so calling
            // SetData again on the same instance cannot keep an earlier date.
            if (field != null) {
                //日時型に変換
                string strDate = field.str;
                DateTime outDateTime;
                // The exact pattern needs a four-digit year, two-digit month, day, hour, minute
                // and second, slashes and colons, and a 24-hour clock; text with a one-digit month
                // fails, and the invariant culture keeps parsing the same whatever the device's
                // culture settings.
                if (DateTime.TryParseExact(strDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out outDateTime))
                {
                    // The stored value is what PaidShopUtil.GetDispTime returns for the parsed
                    // time, not the parsed time itself.
                    sale_limit_date = PaidShopUtil.GetDispTime(outDateTime);
                }
                else
                {
                    sale_limit_date = null;
                }
            }
            else
            {
                sale_limit_date = null;
            }

            field = json.GetField("icon_img_url");
            // The icon URL is stored as the raw string, without the GetWebAPIResponseText
            // conversion applied to the other text fields.
            if (field != null) { icon_img_url = field.str; }
        }
    }
}
