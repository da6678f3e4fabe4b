/// <summary>
/// Accepts items having at least one positive value in extend_item_noS; a null array fails.
/// </summary>
public class ItemFindRuleSlot : ItemFindRule {
	public ItemFindRuleSlot() {
	}

	public bool IsOK(FullItemInfo item) {
		if (item.extend_item_noS == null) {
			return false;
		}
		foreach (int i in item.extend_item_noS) {
			if (i > 0) {
				return true;
			}
		}
		return false;
	}
}
