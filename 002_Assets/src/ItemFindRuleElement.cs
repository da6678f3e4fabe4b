/// <summary>
/// Accepts items whose element_item_no ends in a decimal digit above zero, e.g. 1203 passes, 1200
/// fails.
/// </summary>
public class ItemFindRuleElement : ItemFindRule {
	public ItemFindRuleElement() {
	}

	public bool IsOK(FullItemInfo item) {
		return item.element_item_no % 10 > 0;
	}
}
