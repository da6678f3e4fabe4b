/// <summary>
/// Looks up the item's data entry by item_no and accepts it when that entry's rare reaches the
/// boundary, default 3; items without an entry fail.
/// </summary>
public class ItemFindRuleRare : ItemFindRule {
	private byte m_rare_boundary = 3;

	public ItemFindRuleRare() {
	}

	public ItemFindRuleRare(byte rare_boundary) {
		m_rare_boundary = rare_boundary;
	}

	public bool IsOK(FullItemInfo item) {
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.item_no);
		return itemElement == null ? false : itemElement.rare >= m_rare_boundary;
	}

	public byte rare_boundary{
		set{
			m_rare_boundary = value;
		}
	}
}
