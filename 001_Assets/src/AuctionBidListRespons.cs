/// <summary>
/// Parses an auction bid list: a repeat flag, then a count and that many fixed-size bid records,
/// each read field by field into a new AuctionBidInfo that replaces the empty default array.
/// </summary>
public class AuctionBidListRespons : ResponsePacket
{
    public bool exist_repeat;
    public AuctionBidInfo[] infoS = new AuctionBidInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.exist_repeat = response.ReadBool();
        // The count is a single byte, so one response holds at most 255 bids.
        this.infoS = new AuctionBidInfo[response.ReadByte()];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            AuctionBidInfo info;
            info = new AuctionBidInfo();
            info.bid_no = (AuctionBidNo) response.ReadLongLong();
            info.display_no = (AuctionDisplayNo) response.ReadLongLong();
            info.item_no = response.ReadInt();
            info.item_count = response.ReadInt();
            info.unitprice = response.ReadInt();
            info.seller_no = response.ReadInt();
            info.buyer_no = response.ReadInt();
            this.infoS[i] = info;
        }
        return true;
    }
}
