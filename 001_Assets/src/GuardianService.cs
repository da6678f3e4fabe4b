/*
 * Decodes guardian replies: a result-only rebirth reply and two guardian lists. Both lists read a
 * 32-bit count and the same fixed per-guardian record: a 64-bit uid, mob number, name, then ten
 * 32-bit values. Only the first list may carry a trailing block of status texts, one per guardian,
 * sent after all records.
 */
using System.Linq.Expressions;

public class GuildGuardianRebirthResponse : ResponsePacket
{
    public ServerApiResult result;
    public GuildGuardianRebirthResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true; 
    }
}

public class GuildGuardianGetInfoLAlliResponse : ResponsePacket
{
    public GuardianData[] infoS = new GuardianData[0];
    
    public GuildGuardianGetInfoLAlliResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        // This count is a full 32-bit int, unlike the 16-bit counts used by most other lists.
        this.infoS = new GuardianData[response.ReadInt()];
        
        for (int i = 0; i < this.infoS.Length; i++) 
        {
            GuardianData info;
            // Each record is built in a local and then stored, so a partly read record never
            // reaches infoS.
            info = new GuardianData();
            info.uid = response.ReadLongLong();
            info.mob_no = response.ReadInt();
            info.name = response.ReadStdString();
            info.lock_flg = response.ReadInt();
            info.taking_state = response.ReadInt();
            info.mhp = response.ReadInt();
            info.atk = response.ReadInt();
            info.matk = response.ReadInt();
            info.def = response.ReadInt();
            info.mdef = response.ReadInt();
            info.cri = response.ReadInt();
            info.exp = response.ReadInt();
            this.infoS[i] = info;
        }

        // The status text block is all-or-nothing, checked once: if bytes remain after the
        // records, one string is read for each guardian in the same order.
        if(!response.EndOfStream()) {
            for(int i=0; i<this.infoS.Length; i++)
                this.infoS[i].status_text = response.ReadStdString(/* skip */ true);
        }

        return true; 
    }
}

public class GuildGuardianGetInfoLAllAllianceResponse : ResponsePacket
{
    public GuardianData[] infoS = new GuardianData[0];
    
    public GuildGuardianGetInfoLAllAllianceResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        // Same record layout as GuildGuardianGetInfoLAlliResponse but with no trailing status text
        // section, so status_text keeps its default.
        this.infoS = new GuardianData[response.ReadInt()];
        
        for (int i = 0; i < this.infoS.Length; i++) 
        {
            GuardianData info;
            info = new GuardianData();
            info.uid = response.ReadLongLong();
            info.mob_no = response.ReadInt();
            info.name = response.ReadStdString();
            info.lock_flg = response.ReadInt();
            info.taking_state = response.ReadInt();
            info.mhp = response.ReadInt();
            info.atk = response.ReadInt();
            info.matk = response.ReadInt();
            info.def = response.ReadInt();
            info.mdef = response.ReadInt();
            info.cri = response.ReadInt();
            info.exp = response.ReadInt();
            this.infoS[i] = info;
        }

        return true; 
    }
}
