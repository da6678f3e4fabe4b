/*
 * Parses delivery state per recipe: a result code, then a recipe count, then for each recipe its
 * id, a count of amounts and those amounts. Each entry's length is read from the stream just
 * before its values.
 */
using UnityEngine;

///<summary>
///マイルーム家具作成引渡し情報取得レスポンス
///</summary>
public class MyRoomGetDeliveryInfoResponsePacket : ResponsePacket
{
	ServerApiResult result;
	MyRoomDeliveryInfo[] delivery_info_array;
	public ServerApiResult Result {
		get {
			return result;
		}
	}

	public MyRoomDeliveryInfo[] DeliveryInfoArray {
		get {
			return delivery_info_array;
		}
	}

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">返ってきた情報</param>
	public override bool ReadResponse( BinaryInputStream response )
	{
		this.result = (ServerApiResult)response.ReadInt();
		int deliveryInfoCount = response.ReadInt();
		this.delivery_info_array = new MyRoomDeliveryInfo[deliveryInfoCount];
		for ( int i = 0; i < delivery_info_array.Length; i++) {
			int	recipeId		= response.ReadInt();
			int amount_count        = response.ReadInt();
                        // Example: recipe 5 with amounts 2, 0 and 1 arrives as the ints 5, 3, 2,
                        // 0, 1.
                        int[] amount_array  = new int[amount_count];
			for(int j = 0; j < amount_array.Length; j++) {
				amount_array[j] = response.ReadInt();
			}
			this.delivery_info_array[i] = new MyRoomDeliveryInfo( recipeId, amount_array);
		}

		return true;
	}
}

/// <summary>
/// マイルーム家具引渡し情報.
/// </summary>
public class MyRoomDeliveryInfo
{
	private int recipe_id;
        private int[] amount_array;

        public MyRoomDeliveryInfo(int recipe_id, params int[] amount_array) {
		this.recipe_id		= recipe_id;
		this.amount_array       = amount_array;
	}

	public int RecipeId {
		get {
			return recipe_id;
		}
	}

	public int[] AmountArray {
		get {
			return amount_array;
		}
	}

	/// <summary>
	/// Builds a debug line such as "RecipeID:5 material_0:2 material_1:0 material_2:1". A null
	/// array prints only the recipe id.
	/// </summary>
	public string ToStringMember {
		get {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("RecipeID:");
			sb.Append(RecipeId.ToString());
			if (AmountArray != null) {
				for (int i = 0; i < AmountArray.Length; ++i) {
					sb.Append(" material_");
					sb.Append(i.ToString());
					sb.Append(":");
					sb.Append(AmountArray[i].ToString());
				}
			}
			return sb.ToString();
		}
	}
}
