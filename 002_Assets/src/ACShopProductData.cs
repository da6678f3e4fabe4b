/// <summary>
/// Holds one shop product and builds it from a string-keyed dictionary of web API values. Each
/// field is set only when its key is present; a missing key leaves the field's default. Whole
/// numbers go through int.TryParse, so a value that is present but not numeric sets the field to 0.
/// Text and flag values go through CommonApiBase.GetWebAPIResponseText, and a flag is true only
/// when that text is exactly "true", so "True" or "1" give false. The product name is read from the
/// key "product_name", not "name". The key "product_contents" holds a JSON array, and each element
/// becomes one PackContentType at the same index. The parameterless constructor leaves
/// product_contents null, while the dictionary constructor always sets it to an array, empty if the
/// key is missing or the dictionary is null. sale_limit_date stays null when its key is absent and
/// becomes 0 when the value cannot be parsed, so a null date and a zero date mean different things.
/// </summary>
[System.Serializable]
public class ACShopProductData
{
    /// <summary>ACショッププロダクトID</summary>
    public int product_id;
    /// <summary>ACショププロダクト名</summary>
    public string name;
    /// <summary>ゲーム54プロダクトID</summary>
    public int game_product_id;
    /// <summary>ゲームID</summary>
    public int game_id;
    /// <summary>アイコンID</summary>
    public int icon_id;
    /// <summary>カテゴリ</summary>
    public string category;
    /// <summary>サブカテゴリ</summary>
    public string sub_category;
    /// <summary>プロダクト種別</summary>
    public string product_type;
    /// <summary>説明文1</summary>
    public string explain1;
    /// <summary>説明文2</summary>
    public string explain2;
    /// <summary>説明文3</summary>
    public string explain3;
    /// <summary>説明文4</summary>
    public string explain4;
    /// <summary>「NEW」ラベルの有無</summary>
    public bool new_flg;
    /// <summary>「キャンペーン中」ラベルの有無</summary>
    public bool campaign_flg;
    /// <summary>「おすすめ」ラベルの有無</summary>
    public bool recommend_flg;
    /// <summary>「人気」ラベルの有無</summary>
    public bool popular_flg;
    /// <summary>必要なプラチナコイン数</summary>
    public int price;
    /// <summary>1プロダクトあたりの個数</summary>
    public int stack;
    /// <summary>ゲーム54プロダクト単位</summary>
    public string game_product_unit_code;
    /// <summary>ゲーム54プロダクト名</summary>
    public string game_product_name;
    /// <summary>購入可能製</summary>
    public int purchase_limit;
    public int purchase_number;
    /// <summary>精練値</summary>
    public int refine;
    /// <summary>レアリティ</summary>
    public string grade;
    /// <summary>スロット数</summary>
    public int slot;
    /// <summary>獲得タイプ</summary>
    public string product_obtain_code;
    /// <summary>コイン</summary>
    public int coin;
    public PackContentType[] product_contents;
    /// <summary>期間限定 販売終了日時</summary>
    public int? sale_limit_date;
    public ACShopProductData() { }
    public ACShopProductData(CompactDictionary<string, string> dictionary)
    {
            product_contents = new PackContentType[0];
        if (dictionary != null)
        {
            //ACショッププロダクトID
            if (dictionary.ContainsKey("product_id"))
            {
                int.TryParse(dictionary["product_id"], out product_id);
            }
            //ACショププロダクト名
            if (dictionary.ContainsKey("product_name"))
            {
                name = CommonApiBase.GetWebAPIResponseText(dictionary["product_name"]);
            }
            //ゲーム54プロダクトID
            if (dictionary.ContainsKey("game_product_id"))
            {
                int.TryParse(dictionary["game_product_id"], out game_product_id);
            }
            //ゲームID
            if (dictionary.ContainsKey("game_id"))
            {
                int.TryParse(dictionary["game_id"], out game_id);
            }
            //アイコンID
            if (dictionary.ContainsKey("icon_id"))
            {
                int.TryParse(dictionary["icon_id"], out icon_id);
            }
            //カテゴリ
            if (dictionary.ContainsKey("category"))
            {
                category = CommonApiBase.GetWebAPIResponseText(dictionary["category"]);
            }
            //サブカテゴリ
            if (dictionary.ContainsKey("sub_category"))
            {
                sub_category = CommonApiBase.GetWebAPIResponseText(dictionary["sub_category"]);
            }
            //プロダクト種別
            if (dictionary.ContainsKey("product_type"))
            {
                product_type = CommonApiBase.GetWebAPIResponseText(dictionary["product_type"]);
            }
            //説明文1
            if (dictionary.ContainsKey("explain1"))
            {
                explain1 = CommonApiBase.GetWebAPIResponseText(dictionary["explain1"]);
            }
            //説明文2
            if (dictionary.ContainsKey("explain2"))
            {
                explain2 = CommonApiBase.GetWebAPIResponseText(dictionary["explain2"]);
            }
            //説明文3
            if (dictionary.ContainsKey("explain3"))
            {
                explain3 = CommonApiBase.GetWebAPIResponseText(dictionary["explain3"]);
            }
            //説明文4
            if (dictionary.ContainsKey("explain4"))
            {
                explain4 = CommonApiBase.GetWebAPIResponseText(dictionary["explain4"]);
            }
            //「NEW」ラベルの有無
            if (dictionary.ContainsKey("new_flg"))
            {
                new_flg = CommonApiBase.GetWebAPIResponseText(dictionary["new_flg"]) == "true" ? true : false;
            }
            //「キャンペーン中」ラベルの有無
            if (dictionary.ContainsKey("campaign_flg"))
            {
                campaign_flg = CommonApiBase.GetWebAPIResponseText(dictionary["campaign_flg"]) == "true" ? true : false;
            }
            //「おすすめ」ラベルの有無
            if (dictionary.ContainsKey("recommend_flg"))
            {
                recommend_flg = CommonApiBase.GetWebAPIResponseText(dictionary["recommend_flg"]) == "true" ? true : false;
            }
            //「人気」ラベルの有無
            if (dictionary.ContainsKey("popular_flg"))
            {
                popular_flg = CommonApiBase.GetWebAPIResponseText(dictionary["popular_flg"]) == "true" ? true : false;
            }
            //必要なプラチナコイン数
            if (dictionary.ContainsKey("price"))
            {
                int.TryParse(dictionary["price"], out price);
            }
            //1プロダクトあたりの個数
            if (dictionary.ContainsKey("stack"))
            {
                int.TryParse(dictionary["stack"], out stack);
            }
            //ゲーム54プロダクト単位
            if (dictionary.ContainsKey("game_product_unit_code"))
            {
                game_product_unit_code = CommonApiBase.GetWebAPIResponseText(dictionary["game_product_unit_code"]);
            }
            //ゲーム54プロダクト名
            if (dictionary.ContainsKey("game_product_name"))
            {
                game_product_name = CommonApiBase.GetWebAPIResponseText(dictionary["game_product_name"]);
            }
            //購入可能製
            if (dictionary.ContainsKey("purchase_limit"))
            {
                int.TryParse(dictionary["purchase_limit"], out purchase_limit);
            }
            if (dictionary.ContainsKey("purchase_number"))
            {
                int.TryParse(dictionary["purchase_number"], out purchase_number);
            }
            //精練値
            if (dictionary.ContainsKey("refine"))
            {
                int.TryParse(dictionary["refine"], out refine);
            }
            //レアリティ
            if (dictionary.ContainsKey("grade"))
            {
                grade = CommonApiBase.GetWebAPIResponseText(dictionary["grade"]);
            }
            //スロット数
            if (dictionary.ContainsKey("slot"))
            {
                int.TryParse(dictionary["slot"], out slot);
            }
            //獲得タイプ
            if (dictionary.ContainsKey("product_obtain_code"))
            {
                product_obtain_code = CommonApiBase.GetWebAPIResponseText(dictionary["product_obtain_code"]);
            }
            //コイン
            if (dictionary.ContainsKey("coin"))
            {
                int.TryParse(dictionary["coin"], out coin);
            }
            if(dictionary.ContainsKey("product_contents"))
            {
                JSONObject tmp_json = new JSONObject(dictionary["product_contents"]);
                this.product_contents = new PackContentType[tmp_json.list.Count];
                for(int i = this.product_contents.Length - 1; 0 <= i; i--)
                {
                    JSONObject _json = tmp_json.list[i];
                    this.product_contents[i] = new PackContentType(_json.ToDictionary());
                }
            }
            //期間限定 販売終了日時
            if(dictionary.ContainsKey("sale_limit_date"))
            {
                int tmp = 0;
                int.TryParse(dictionary["sale_limit_date"], out tmp);
                this.sale_limit_date = tmp;
            }
        }
    }
}
