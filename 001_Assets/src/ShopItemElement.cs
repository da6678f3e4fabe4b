/// <summary>
/// One row that links a shop number to one of its item numbers.
/// </summary>
public class ShopItemElement
{
	public int shopNo;
	public int shopItemNo;
}
