/**
 * ルールに合うアイテムを探す.
 */
public interface ItemFinder {
	void AddItemFindRule(ItemFindRule item_find_rule);

	FullItemInfo[] FindItems(FullItemInfo[] items);
}
