/// <summary>
/// Accepts an item only when arousal_count has a value above zero.
/// </summary>
public class ItemFindRuleArousal : ItemFindRule {
	public ItemFindRuleArousal() {
	}

	public bool IsOK(FullItemInfo item) {
		return item.arousal_count.HasValue ? item.arousal_count.Value > 0 : false;
	}
}
