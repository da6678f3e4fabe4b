/// <summary>
/// マイルーム：部屋情報取得 レスポンス.
/// </summary>
public class MyRoomGetLayoutInfoResponsePacket : ResponsePacket
{
	private ServerApiResult		result;			///<リザルト
	private MyRoomLayoutInfo[]	infos;			///<家具情報配列	
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MyRoomGetLayoutInfoResponsePacket()
		: base()

	{
	}
	
	/// <summary>
	/// リザルト取得
	/// </summary>
	public ServerApiResult Result
	{
		get{ return result; }
	}
	
	///<summary>
	///家具情報配列取得
	///</summary>
	public MyRoomLayoutInfo[] Infos
	{
		get{ return infos;  }
	}
	
	///<summary>
	///レスポンスパケット読み込み
	///</summary>
	///<param name="response">
	///バイナリレスポンスボディ
	///</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		
		int length; // 取得数
		length = response.ReadInt();
		infos = new MyRoomLayoutInfo[length];
		for ( int plusNum = 0; plusNum < length; ++plusNum)
		{
			long item_unique_id; //アイテムID
			item_unique_id = response.ReadLongLong();
			
			int direction;   //向き
			direction = response.ReadInt();
			
			long parent_item_unique_id;	//配置場所のアイテムID
			parent_item_unique_id = response.ReadLongLong();
			
			int placement_no;	//配置場所番号
			placement_no = response.ReadInt();
			
			int item_no;		//アイテム種類ID
			item_no = response.ReadInt();

			int client_pos_x;	//クライアント側　バストパネル位置x
			client_pos_x = response.ReadInt();

			int client_pos_y;	//クライアント側　バストパネル位置y
			client_pos_y = response.ReadInt();
			
			infos[plusNum] = new MyRoomLayoutInfo( item_unique_id, direction, parent_item_unique_id, placement_no, item_no,client_pos_x,client_pos_y);
		}
		
		return true;
	}
}
