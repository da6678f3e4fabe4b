using System;
namespace GuildRoom
{
	public class IndividualWebItemBuyWindow : IndividualWebItemBuyDialog
	{
		public static readonly string kResourcePath = "ui/GuildRoom/IndividualWebItemBuyWindow";

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="result">（コールバック関数）OK/NG/リソースエラー時</param>
		/// <param name="item_no">チェックを行うアイテム番号</param>
		public void Init(Action<GameConstants.WindowResult> result, int item_no)
		{
			// コールバック
			m_Result = result;
			// アイテム番号設定
			m_ItemNo = item_no;
			// 状況 = 家具作成
			SetStuetion(ProductSituationCodeType.furniture_create);
			// 通知取得開始
			StartCoroutine(InfoUpdate());
		}
	}
}
