/*
 * Holds one item won from a gacha purchase, filled by SetData from one element of the purchase
 * response's obtain_product array; keys missing from the JSON leave their fields unchanged.
 */
namespace PaidShop{
	/// <summary>
	/// ガチャ購入結果、獲得割引券データクラス
	/// </summary>
	public class GachaProductObtain
	{

		public string product_obtain_code=null;
		public int product_id=0;
		public string product_name=null;
		public int game_id=0;

		public int icon_id = 0;
		public int rare=0;
        /// <summary>
        /// [Act.4299] レアアイテム獲得した場合の追加ステータス付与情報
        /// </summary>
        public InventoryListResponsePacket.AdditionalStatus_New[] addStatusInfos;
        /// <summary>
        /// addStatusInfosの受け取りが完了したかどうか
        /// </summary>
        public bool isReceivedAddStatus;
        /// <summary>
        /// [Act.4299] ガチャ結果表示で利用するrareの値を保持する
        /// </summary>
        public int dispRare;

		/// <summary>
		/// データを設定
		/// </summary>
		/// <param name="json">Json object.</param>
		public void SetData(JSONObject json)
		{

			JSONObject field = null;

			field = json.GetField("product_obtain_code");
			// The obtain code is kept as the raw string, without the unescaping applied to
			// product_name.
			if(field != null){ product_obtain_code = field.str; }
			field = json.GetField("product_id");
			if(field != null){ product_id = ((int)field.n); }
			field = json.GetField("product_name");
			if(field != null){
				product_name = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%")));
			}
			field = json.GetField("game_id");
			if (field != null)
			{
				if(field.str != null)
				{
					// int.Parse throws FormatException on a non-numeric string, where
					// GachaPrize.SetData stores 0 instead.
					game_id = int.Parse(field.str);
				}
				else
				{
					game_id = ((int)field.n);
				}
			}
			field = json.GetField("icon_id");
			if(field != null){ icon_id = ((int)field.n); }
			field = json.GetField("rare");
			// SetData never fills addStatusInfos, isReceivedAddStatus or dispRare; they stay at
			// their defaults until other code sets them.
			if(field != null){ rare = ((int)field.n); }
		}
	}
}
