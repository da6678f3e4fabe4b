/// <summary>
/// Builds an ItemFinderOr holding six rules: rare 3, build level 2, arousal, element, monster type
/// and slot. CreateInstance must run before AddItemFindRule, and item_finder returns null until
/// CreateInstance has run.
/// </summary>
public class ValuableItemFinderBuilder : ItemFinderBuilder {
	private ItemFinder m_item_finder;

	public void CreateInstance() {
		m_item_finder = new ItemFinderOr();
	}

	public void AddItemFindRule() {
		m_item_finder.AddItemFindRule(new ItemFindRuleRare(3));
		m_item_finder.AddItemFindRule(new ItemFindRuleBuildLevel(2));
		m_item_finder.AddItemFindRule(new ItemFindRuleArousal());

		// 属性素材なので、/10.0した数は端数がでる。
		// 1 / 10.0 == 0.1
		// 10 / 10.0 == 1
		// 10 % 10 == 0
		// 51 / 10.0 == 5.1
		// 51 % 10 == 1
		m_item_finder.AddItemFindRule(new ItemFindRuleElement());

		m_item_finder.AddItemFindRule(new ItemFindRuleMonsterType());

		m_item_finder.AddItemFindRule(new ItemFindRuleSlot());
	}

	public ItemFinder item_finder{
		get{
			return m_item_finder;
		}
	}
}
