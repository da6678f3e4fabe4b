/// <summary>
/// コレクションブックの画面で扱うデータ
/// </summary>
public class CollectBookUI
{
	/// <summary>
	/// 登録アイテム 1 件（アイテム番号と解析率）
	/// </summary>
	public struct CollectBookItemInfo
	{
		public int itemNo;
		/// <summary>解析率（100 で解析完了）</summary>
		public int analysisVal;
	}
}
