public enum AuctionDisplayNo : long
{
    Zero = 0,
}

public enum AuctionBidNo : long
{
    Zero = 0,
}

public enum AuctionOrder
{
    None = 0,
    DisplayNoAsc,
    DisplayNoDesc,
    CategoryAsc,
    CategoryDesc,
    ItemNoAsc,
    ItemNoDesc,
    PriceAsc,
    PriceDesc,
}

public struct AuctionDisplayInfo
{
    public AuctionDisplayNo display_no;	// Key
    public int owner_no;				// Key
    public int item_no;					// Key
    public long item_uid;				// Key
    public int first_item_count;				// 出品個数
    public int current_item_count;			// 出品個数
    public int unitprice;				// 入札額
    public int build_count;				// 入札件数
    public int rest_hour;				// 残り時間
    public int limit_guild_no;			// Key
    public int limit_character_no;		// Key
    public bool has_password;			// Key
    public string password_option;		// Key
    public int uneven_type;				// 出品数が割り切れない場合の挙動
    public bool premium_flg;			// プレミアムな出品
    public bool premium_buyer_flg;			// プレミアムな出品
    public int created_time_span;		// 出品から何日か経過した日数
}

public struct AuctionBidInfo
{
    public AuctionBidNo bid_no;			// Key
    public AuctionDisplayNo display_no;	// Key
    public int item_no;					// Key
    public int item_count;				// 落札数
    public int unitprice;				// 入札額
    public int seller_no;				// 出品者
    public int buyer_no;				// 入札者
}
