/// <summary>
/// Holds one product's data as plain public fields, marked serializable so a serializer can read
/// and write them.
/// </summary>
[System.Serializable]
public class packObtainProductType
{
    public int product_id;
    public string product_name;
    public int game_id;
    public int icon_id;
    public string product_type;
    public string explain1;
    public string explain2;
    public string explain3;
    public int price;
    public int stack;
    public int total_stack;
    public string game_product_unit_code;
    public string game_product_name;
    public int purchase_limit;
    public int total_purchase_number;
    public int refine;
    public string grade;
    public int slot;
    /// <summary>
    /// The empty parameterless constructor leaves every field at its default, zero or null.
    /// </summary>
    public packObtainProductType() { }
}
