/**
 * 貴重アイテム確認ウィンドウの結果.
 */
public enum ValuableItemConfirmationResult {
	kConfirmationOK,
	kConfirmationCancel,
}
