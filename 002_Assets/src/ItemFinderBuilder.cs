/**
 * ItemFinderDirector が ItemFinder を組み立てるための手順.
 */
public interface ItemFinderBuilder {
	void CreateInstance();

	void AddItemFindRule();

	ItemFinder item_finder{
		get;
	}
}
