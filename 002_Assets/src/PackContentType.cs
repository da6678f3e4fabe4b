/// <summary>
/// Holds one pack item's fields and fills them from a dictionary of string response values. The
/// dictionary constructor copies each key that is present, running text fields through
/// CommonApiBase.GetWebAPIResponseText and parsing the three numeric fields with int.TryParse.
/// </summary>
[System.Serializable]
public class PackContentType
{
    public int product_id; //商品ID
    public string name; //品名
    public string game_id; //ゲーム内ID
    public int icon_id; //アイコンID
    public string refine; //精錬内容
    public string grade; //ランク
    public string slot; //付加品枠
    public string explain1; //説明1
    public string explain2; //説明2
    public string explain3; //説明3
    public int stack; //所持数

    //デフォルトコンストラクタ利用を明示する
    public PackContentType() { }

    /// <summary>
    /// A null dictionary or a missing key leaves the field at its default: null for strings, 0 for
    /// numbers.
    /// </summary>
    public PackContentType(CompactDictionary<string, string> dictionary)
    {
        if (dictionary != null)
        {
            // int.TryParse writes 0 to the field when the text is not a valid integer, so
            // unparsable input reads as 0.
            if (dictionary.ContainsKey("product_id")) int.TryParse(dictionary["product_id"], out this.product_id);
            // The name field is filled from the key product_name, not from a key called name.
            if (dictionary.ContainsKey("product_name")) this.name = CommonApiBase.GetWebAPIResponseText(dictionary["product_name"]);
            if (dictionary.ContainsKey("game_id")) this.game_id = CommonApiBase.GetWebAPIResponseText(dictionary["game_id"]);
            if (dictionary.ContainsKey("icon_id")) int.TryParse(dictionary["icon_id"], out this.icon_id);
            if (dictionary.ContainsKey("refine")) this.refine = CommonApiBase.GetWebAPIResponseText(dictionary["refine"]);
            if (dictionary.ContainsKey("grade")) this.grade = CommonApiBase.GetWebAPIResponseText(dictionary["grade"]);
            if (dictionary.ContainsKey("slot")) this.slot = CommonApiBase.GetWebAPIResponseText(dictionary["slot"]);
            if (dictionary.ContainsKey("explain1")) this.explain1 = CommonApiBase.GetWebAPIResponseText(dictionary["explain1"]);
            if (dictionary.ContainsKey("explain2")) this.explain2 = CommonApiBase.GetWebAPIResponseText(dictionary["explain2"]);
            if (dictionary.ContainsKey("explain3")) this.explain3 = CommonApiBase.GetWebAPIResponseText(dictionary["explain3"]);
            if (dictionary.ContainsKey("stack")) int.TryParse(dictionary["stack"], out this.stack);
        }
    }

    public void SetParameters(CompactDictionary<string, string> dictionary)
    {
    }
}
