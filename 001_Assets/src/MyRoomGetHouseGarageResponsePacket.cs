/// <summary>
/// マイルーム：家具一覧取得 レスポンス.
/// </summary>
public class MyRoomGetHouseGarageResponsePacket : ResponsePacket
{
	private int		capacity; //家具好感度
	private InventoryListResponsePacket.Bag[] bagItems = new InventoryListResponsePacket.Bag[0];	//家具一覧 // 所持アイテム(Bag数分)
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomGetHouseGarageResponsePacket()
		: base()
	{
	}
	/// <summary>
	/// 家具好感度取得.
	/// </summary>
	public int Capaciy
	{
		get{ return capacity; }
	}
	
	///	<summary>
	///	家具一覧情報
	///	</summary>
	public InventoryListResponsePacket.Bag[] BagItems
	{
		get { return bagItems; }
	}
	
	/// <summary>
	/// レスポンスのボディをパース
	/// </summary>
	/// <param name="response">レスポンスのボディで受信データを格納したバイナリストリーム</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		//家具好感度解析
		capacity = response.ReadInt();
		
		//家具一覧解析
		bagItems = new InventoryListResponsePacket.Bag[response.ReadInt()];	// 所持アイテム(Bag数分)
		for(int i = 0; i < bagItems.Length; i++)
		{
			//所持家具Unique_ID
			bagItems[i].itemUniqueNo = response.ReadLongLong();
			//所持家具ID
			bagItems[i].itemNo = response.ReadInt();		
			//所持数
			bagItems[i].itemCount = response.ReadInt();		   
		}	
		
		return true;
	}
}
