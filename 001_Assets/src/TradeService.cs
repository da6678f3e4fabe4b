/*
 * Decodes trade replies: three result-only replies for upload, download and exchange, and the
 * trade listing. The listing reads a repeat flag, a 16-bit count and per trade a fixed header plus
 * a byte-counted item list. After all trades, up to three column-wise sections may follow, in this
 * order: finished flags, premium flags per item, and commission amounts. Each section is read only
 * if bytes remain at its start, so the sender can drop later sections but not skip an earlier one.
 */
using System;
using UnityEngine;
using System.Linq.Expressions;

public class TradeUploadResponse : ResponsePacket
{
    /// ID_TRADE_ERROR_***
    public ServerApiResult result;
	
	public TradeUploadResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class TradeDownloadResponse : ResponsePacket
{
    /// ID_TRADE_ERROR_***
    public ServerApiResult result;

	public TradeDownloadResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class TradeExchangeResponse : ResponsePacket
{
    /// ID_TRADE_ERROR_***
    public ServerApiResult result;
	
	public TradeExchangeResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class TradeListResponse : ResponsePacket
{
    public struct TradeDisplayInfo
    {
        public long display_no;
        public long exchange_display_no;
        public long request_display_no;
        public int money;
        public int owner_player_no;
        public int limit_player_no;
        public DateTime create_date;
        public MinimumItemInfo[] itemS;

        /// <summary>
        /// A trade counts as refused when its exchange number equals its own display number.
        /// </summary>
        public bool refused {
            get { 
                return (display_no == exchange_display_no); 
            }
        }

        public bool finished;

        public bool[] used_premium_flgS;

        public int commission_amount;
    }

    public bool exist_repeat /* whether repeatly exchange or not */;
    public TradeDisplayInfo[] infoS = new TradeDisplayInfo[0];
	
	public TradeListResponse () {}
	public override bool ReadResponse (BinaryInputStream response) 
	{
        this.exist_repeat = response.ReadBool();

        // The count is passed straight from a signed 16-bit read.
        this.infoS = new TradeDisplayInfo[response.ReadShort()];

        for (int i = 0; i < this.infoS.Length; i++) 
        {
            // Wire order is display, request, owner, limit, then exchange number, which differs
            // from the field declaration order.
            this.infoS[i].display_no = response.ReadLongLong();
            this.infoS[i].request_display_no = response.ReadLongLong();
            this.infoS[i].owner_player_no = response.ReadInt();
            this.infoS[i].limit_player_no = response.ReadInt();
            this.infoS[i].exchange_display_no = response.ReadLongLong();
            // The 32-bit value is passed without scaling, whereas FortInfoListResponse divides its
            // 64-bit value by 1000 first.
            this.infoS[i].create_date = CommonUtilBase.UnixTimeStampToDateTime(response.ReadInt());
            this.infoS[i].money = response.ReadInt();

            // A one-byte count limits a trade to 255 items; each item is a 32-bit number, 16-bit
            // amount and 64-bit uid.
            this.infoS[i].itemS = new MinimumItemInfo[response.ReadByte()];
            for (int j = 0; j < this.infoS[i].itemS.Length; j++) 
            {
                this.infoS[i].itemS[j].item_no = response.ReadInt();
                this.infoS[i].itemS[j].item_amount = response.ReadShort();
                this.infoS[i].itemS[j].item_uid = response.ReadLongLong();
            }
        }

        if (!response.EndOfStream())
            for (int i = 0; i < this.infoS.Length; i++)
                this.infoS[i].finished = response.ReadBool();

        // This section holds one flag per item across all trades, trade by trade, e.g. trades with
        // 2 and 3 items give 5 flags in a row.
        if (!response.EndOfStream())
            for (int i = 0; i < this.infoS.Length; i++)
            {
                // Sized from the item list read above, so it always matches itemS in length.
                this.infoS[i].used_premium_flgS = new bool[this.infoS[i].itemS.Length];
                for(int j = 0; j < this.infoS[i].itemS.Length; j++)
                    this.infoS[i].used_premium_flgS[j] = response.ReadBool();
            }

        // Without this section every commission_amount stays 0.
        if (!response.EndOfStream())
            for (int i = 0; i < this.infoS.Length; i++)
                this.infoS[i].commission_amount = response.ReadInt();

		return true;
	}
}
