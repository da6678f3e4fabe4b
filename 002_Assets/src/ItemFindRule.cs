/**
 * アイテムが条件に合うかを判定するルール.
 */
public interface ItemFindRule {
	bool IsOK(FullItemInfo item);
}
