/*
 * Decodes challenge item box lists and three result-only challenge item replies. The list is
 * nested: a 16-bit box count, then per box a floor id, a stack count, a state byte and its own
 * count-prefixed item records. Each item has a fixed layout, so any change to the field order here
 * must match the sender byte for byte. The pay, expert and gain responses each read only one
 * 32-bit result code.
 */
using System;
using Math = System.Math;

public class ChallengeItemListResponse : ResponsePacket
{
    public struct BoxInfo
    {
        /// <summary>
        /// Thresholds are cumulative: state 2 makes both is_readied and is_opened true, state 1
        /// only is_readied, and state 0 neither.
        /// </summary>
        public bool is_readied {get{ return state >= /*CBON_READYED*/1; }}
        public bool is_opened {get{ return state >= /*CBON_OPENED*/2; }}

        public Int32 floor_id; 
        
        public Int32 unknown_stack_count;
        public Int32 state;
        public CatalogItemInfo[] itemS;
    }

    /// <summary>
    /// Starts as an empty array so callers can iterate it before any response has been read.
    /// </summary>
    public BoxInfo[] infoS = new BoxInfo[0];
	
	public ChallengeItemListResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
		var count = response.ReadShortAsInt();
        this.infoS = new BoxInfo[count];

        for (int i = 0; i < count; i++)
        {
            this.infoS[i].floor_id = response.ReadInt();

            this.infoS[i].unknown_stack_count = response.ReadShortAsInt();
            this.infoS[i].state = response.ReadByte();

            // The item array is sized from its own 16-bit count read just before the items, so a
            // box whose count is 0 reads no item bytes and the next box starts right after it.
            this.infoS[i].itemS = new CatalogItemInfo[response.ReadShortAsInt()];
            for (int j = 0; j < this.infoS[i].itemS.Length; j++)
            {
                // Per item: 32-bit number, 16-bit amount, 32-bit build level, then three single
                // bytes, 13 bytes in all.
                this.infoS[i].itemS[j].item_no = response.ReadInt();
                this.infoS[i].itemS[j].item_amount = response.ReadShort();
                this.infoS[i].itemS[j].build_lv = response.ReadInt();
                this.infoS[i].itemS[j].uneven_reduce = response.ReadByte();
                this.infoS[i].itemS[j].slot_capcity = response.ReadByte();
                this.infoS[i].itemS[j].slot_amount = response.ReadByte();
            }
        }
		return true;
	}
}

public class ChallengeItemPayResponse : ResponsePacket
{
    /// ID_CHALLENGEITEM_ERROR_***
    public ServerApiResult result;

    public ChallengeItemPayResponse() { }
    public override bool ReadResponse(BinaryInputStream response) 
	{
        // The raw 32-bit value is cast without checking, so a code that ServerApiResult does not
        // name still becomes an enum value.
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class ChallengeItemExpertResponse : ResponsePacket
{
    /// ID_CHALLENGEITEM_ERROR_***
    public ServerApiResult result;

    public ChallengeItemExpertResponse() { }
    public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class ChallengeItemGainResponse : ResponsePacket
{
    /// ID_CHALLENGEITEM_ERROR_***
    public ServerApiResult result;

    public ChallengeItemGainResponse() { }
    public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
