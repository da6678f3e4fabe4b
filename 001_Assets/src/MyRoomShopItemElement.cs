/// <summary>
/// Shop entry; item_element looks up item_id in global item data on each read.
/// </summary>
public class MyRoomShopItemElement
{
    public int id;

    public int category;

    public int item_id;

    public int purchase_price;

    public ItemElement item_element
    {
        get
        {
            return GlobalResources.instance.itemData.find(this.item_id);
        }
    }
}
