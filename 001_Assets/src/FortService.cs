/*
 * Decodes fort lists and single fort details. The list reply is laid out column-wise: all base
 * records first, then every fort's owner change time, then every fort's remaining battle time, so
 * the three loops must run in this order over the same count. The detail reply begins with a
 * presence flag and fills info only when that flag is true. Time values arrive in mixed units:
 * seconds for elapsed battle time, milliseconds for remaining time and owner change time.
 */
using System;
using System.Linq.Expressions;

public class FortInfoListResponse : ResponsePacket
{
    public SiegeFortSimpleInfo[] infoS;

    public FortInfoListResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.infoS = new SiegeFortSimpleInfo[response.ReadShortAsInt()];

        for (int i = 0; i < this.infoS.Length; i++) {
            this.infoS[i].fort_no = response.ReadInt();
            this.infoS[i].channel_no = response.ReadShort();
            this.infoS[i].battle_exist = response.ReadBool();
            // The 64-bit value is taken as seconds, e.g. 90 gives a TimeSpan of 1 minute 30
            // seconds.
            this.infoS[i].battle_past_time = TimeSpan.FromSeconds(response.ReadLongLong());
            this.infoS[i].owner_allience_no = response.ReadInt();
            this.infoS[i].owner_guild_no = response.ReadInt();
            this.infoS[i].owner_guild_name = response.ReadStdString();
        }

        // The second pass assumes the sender writes one 64-bit value per fort after all base
        // records, in the same fort order.
        for (int i = 0; i < this.infoS.Length; i++) {
            // Milliseconds are turned into seconds before conversion, e.g. 1500 becomes 1.5.
            this.infoS[i].owner_change_time = CommonUtilBase.UnixTimeStampToDateTime(response.ReadLongLong() / 1000d);
        }
    
        for (int i = 0; i < this.infoS.Length; i++) {
            // Unlike battle_past_time, this 32-bit value is in milliseconds, so 90000 gives 1
            // minute 30 seconds.
            this.infoS[i].battle_rest_time = TimeSpan.FromMilliseconds(response.ReadInt());
        }

        return true; 
    }
}

public class FortInfoDetailResponse : ResponsePacket
{
    /// <summary>
    /// Nullable: it stays null when the leading flag says no fort data follows.
    /// </summary>
    public SiegeFortDetailInfo? info;

    public FortInfoDetailResponse() {}

    public override bool ReadResponse(BinaryInputStream response) 
    {
        if (response.ReadBool()) {
            SiegeFortDetailInfo detail;
            detail = new SiegeFortDetailInfo();
            detail.fort_no = response.ReadInt();
            detail.channel_no = response.ReadShort();
            detail.battle_exist = response.ReadBool();
            detail.battle_past_time = TimeSpan.FromSeconds(response.ReadLongLong());
            detail.owner_allience_no = response.ReadInt();
            detail.owner_guild_no = response.ReadInt();
            detail.owner_guild_name = response.ReadStdString();
            // The detail layout repeats the list's base fields, then adds defence count, economic
            // value and item flag before the rest time.
            detail.continiou_deffence_count = response.ReadInt();
            detail.economic_value = response.ReadInt();
            detail.exist_item = response.ReadBool();
            detail.battle_rest_time = TimeSpan.FromMilliseconds(response.ReadInt());
            this.info = detail;
        }
        
        return true;
    }
}
