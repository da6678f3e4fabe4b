/*
 * Decodes three guild replies: master change ask, master change answer, and sub leader setting.
 * Each reads only one 32-bit result code cast to ServerApiResult.
 */
using System.Linq.Expressions;

public class GuildChangeMasterAskResponse : ResponsePacket
{
    public ServerApiResult result;
    
    public GuildChangeMasterAskResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class GuildChangeMasterAnsResponse : ResponsePacket
{
    public ServerApiResult result;
    
    public GuildChangeMasterAnsResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class GuildSetSubLeaderResponse : ResponsePacket
{
    public ServerApiResult result;
    
    public GuildSetSubLeaderResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
