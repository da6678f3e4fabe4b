/// <summary>
/// マイルーム：家具情報.
/// </summary>
public class MyRoomLayoutInfo
{
	private long item_unique_id;			//アイテムID
	private int direction;					//向き
	private long parent_item_unique_id;		//配置場所のアイテムID
	private int placement_no;				//配置場所番号
	private int item_no;					//アイテム種類ID
	private int client_pos_x;				//クライアント側　バストパネル位置x
	private int client_pos_y;				//クライアント側　バストパネル位置y

	///<summary>
	///コンストラクタ
	/// </summary>
	public MyRoomLayoutInfo(long item_unique_id, int direction, long parent_item_unique_id, int placement_no,int item_no, int client_pos_x, int client_pos_y)
	{
			this.item_unique_id			= item_unique_id;
			this.direction				= direction;
			this.parent_item_unique_id	= parent_item_unique_id;
			this.placement_no			= placement_no;
			this.item_no				= item_no;
			this.client_pos_x			= client_pos_x;
			this.client_pos_y			= client_pos_y;
	}
	
    ///<summary>
    ///アイテムID取得
    /// </summary>
	public long ItemUniqueId
	{
		get{ return item_unique_id; }
	}
	
	///<summary>
	///向き取得
	/// </summary>
	public int Direction
	{
		get{ return direction; }
	}
	
	///<summary>
	///配置場所のアイテムID
	/// </summary>
	public long ParentItemUniqueId
	{
		get{ return parent_item_unique_id; }
	}
	
	///<summary>
	///配置場所番号取得
	/// </summary>
	public int PlacementNo
	{
		get{ return placement_no; }
	}
	
	///<summary>
	///アイテム種類ID取得
	/// </summary>
	public int ItemNo
	{
		get{ return item_no; }
	}
	
	///<summary>
	///クライアント側　バストパネル位置x取得
	/// </summary>
	public int ClientPosX
	{
		get{ return client_pos_x; }
	}
	
	///<summary>
	///クライアント側　バストパネル位置y取得
	/// </summary>
	public int ClientPosY
	{
		get{ return client_pos_y; }
	}

	public string ToStringMembers
	{
		get{ return "ItemUniqueId:" + ItemUniqueId + "  Direction:" + Direction + "  ParentItemUniqueId:" + ParentItemUniqueId + "  PlacementNo:" + PlacementNo + "  ItemNo:" + ItemNo + "  ClientPosX:" + ClientPosX + "  ClientPosY:" + ClientPosY; }
	}
}
