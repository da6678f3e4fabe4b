using UGUI.Preview;

namespace MyRoom
{
	/// <summary>
	/// 状態プレビューの生成
	/// </summary>
	public interface IStatusPreviewInfoFactory
	{
		/// <summary>
		/// 状態プレビュー情報の生成
		/// </summary>
		StatusPreviewInfo CreateStatusPreviewInfo(int furniture_id);
	}
}
