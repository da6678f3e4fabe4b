/// <summary>
/// チュートリアルで使う定義
/// </summary>
public static class Def
{
	/// <summary>
	/// メインメニューのガイドフォーカス先 (カテゴリ番号 * 10 + ボタン番号。ボタン番号 0 はカテゴリのボタン)
	/// </summary>
	public static class MAIN_MENU_BUTTON
	{
		public const int INFO = 10;			// キャラクターメニュー(ステータスUP)
		public const int BATTLE_INFO = 10;	// キャラクターメニュー(おすすめ装備)
	}
}
