/*
 * Decodes the collection book replies: an analysis rate, item display lists, access permission,
 * and paper registration results. Most replies begin with a 32-bit ServerApiResult. The two
 * display lists share one entry layout, a 64-bit item number plus a one-byte rate, and differ only
 * in the width of their count prefix. Optional trailing data is detected with EndOfStream, and
 * fields then fall back to a fixed default.
 */
using System;
using System.Linq.Expressions;

public class CollectBookAnalyzeResponse : ResponsePacket
{
	public struct Info
	{
        public ServerApiResult api_result;
		public Int32 analyze_rate;
	}

	public Info info;
	
	public CollectBookAnalyzeResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
        info.api_result = (ServerApiResult)response.ReadInt();
        // A reply that ends right after the result code yields an analyze_rate of 0 instead of
        // failing the read.
        if(!response.EndOfStream())
		    info.analyze_rate = response.ReadByteAsInt();
        else
            info.analyze_rate = 0;
		return true;
	}
}

public class CollectBookDisplayListResponse : ResponsePacket
{
    public struct CollectBookItemInfo
    {
        public Int64 item_no;
        public Int32 analyze_rate;
    }

	public CollectBookItemInfo[] infoS;
	
	public CollectBookDisplayListResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
		// The count is a single byte, so this list holds at most 255 entries; the Short variant
		// below reads a 16-bit count for longer lists.
		var count = response.ReadByteAsInt();
		infoS = new CollectBookItemInfo[count];

		for (var i = 0; i < count; i++)
		{
            // Each entry is 9 bytes: a 64-bit item number followed by a one-byte rate.
            infoS[i].item_no = response.ReadLongLong();
			infoS[i].analyze_rate = response.ReadByteAsInt();
		}

		return true;
	}
}

public class CollectBookDisplayListShortResponse : ResponsePacket
{
    public struct CollectBookItemInfo
    {
        public Int64 item_no;
        public Int32 analyze_rate;
    }

	public CollectBookItemInfo[] infoS;
	
	public CollectBookDisplayListShortResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
		// Same entry layout as CollectBookDisplayListResponse; only this 16-bit count prefix
		// differs.
		var count = response.ReadShortAsInt();
		infoS = new CollectBookItemInfo[count];

		for (var i = 0; i < count; i++)
		{
            infoS[i].item_no = response.ReadLongLong();
			infoS[i].analyze_rate = response.ReadByteAsInt();
		}

		return true;
	}
}

public class CollectBookPermissionSetResponse : ResponsePacket
{
    public ServerApiResult result;

    public CollectBookPermissionSetResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class CollectBookPermissionGetResponse : ResponsePacket
{
    /// <summary>
    /// Values match the byte sent on the wire; a byte other than 0 to 2 still casts, giving an
    /// unnamed AccessPermission value.
    /// </summary>
    public enum AccessPermission 
    {
        ACCESS_PUBLIC = 0,
        ACCESS_FRIENDONLY = 1,
        ACCESS_PRIVATE = 2
    }

    public ServerApiResult result;
    public AccessPermission info;

    public CollectBookPermissionGetResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
        // The permission byte is read even when result is not OK, so the reply always carries both
        // fields.
        this.info = (AccessPermission)response.ReadByteAsInt();
		return true;
	}
}

public class CollectBookRegisterPaperResponse : ResponsePacket
{
    public ServerApiResult result;

    public CollectBookRegisterPaperResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class CollectBookGetPaperResisteredIdResponse : ResponsePacket
{
    public ServerApiResult result;
    public Int32 item_id;

    public CollectBookGetPaperResisteredIdResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
        // item_id is always read after the result, whatever the result code is.
        this.item_id = response.ReadInt();
		return true;
	}
}
