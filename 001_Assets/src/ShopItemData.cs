/*
 * Loads pairs of shop number and item number into a list store keyed by shopNo, and returns the
 * item numbers for a shop.
 */
using System.Collections.Generic;
using Avabel;

public class ShopItemData : DataListAbstract<int , ShopItemElement>
{
	public override bool Create( byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}
	
	private int KeyGet(ShopItemElement element)
	{
		return element.shopNo;
	}
	
	private int ReadKey(BinaryStreamReader  reader)
	{
		return reader.ReadInt();
	}
	
	private ShopItemElement ReadElement( BinaryStreamReader reader)
	{
		ShopItemElement element = new ShopItemElement()
		{
			shopNo = reader.ReadInt (),
			shopItemNo = reader.ReadInt (),
		};
		
		return element;
		
	}
	
	
	public System.Collections.Generic.List<int> find ( int shopNo)
	{
		// FindInternal yields the rows for the shop, and ConvertAll keeps their order while
		// mapping each row to its shopItemNo.
		return FindInternal(shopNo).ConvertAll<int>(item => item.shopItemNo);
	}
}
