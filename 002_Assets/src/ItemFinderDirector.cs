/// <summary>
/// Has the builder create the finder, then add its rules, and returns it.
/// </summary>
public class ItemFinderDirector {
	public ItemFinder Create(ItemFinderBuilder builder) {
		builder.CreateInstance();
		builder.AddItemFindRule();
		return builder.item_finder;
	}
}
