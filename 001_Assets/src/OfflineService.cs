/*
 * Decodes offline replies; clearing and start carry only a result code. The mob data reply reads a
 * result and a mode flag, and the flag picks one of two mob layouts. In online mode it also reads
 * a separate respawn area table and copies each mob's area into the mob by index. Both modes then
 * share a drop item list and an optional summon list; when the summon list is missing, a single
 * placeholder entry is used.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

public class OfflineClearingResponse : ResponsePacket
{
    /// ID_OFFLINE_ERROR_***
    public ServerApiResult result;

	public OfflineClearingResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
        return true;
	}
}

public class OfflineStartResponse : ResponsePacket
{
    /// ID_OFFLINE_ERROR_***
    public ServerApiResult result;

	public OfflineStartResponse() {}
	public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();
        return true;
	}
}

public class OfflineMobdataResponse : ResponsePacket
{
    public struct MobData 
    {
        public Int32 no;
        public Int32 status_no;
        public Int32 status_lv;
        public Int32 cond_status;
        public Int32 respawn_index;
        public Vector3 respawn_begin;
        public Vector3 respawn_end;
    }

    public struct MobDropItem 
    {
        public Int32 item_no;
        public Int32 item_count;
        public Int32 mob_index;
    }

    /// <summary>
    /// Used only while decoding, to hold the respawn table before it is copied into each MobData.
    /// </summary>
    public struct MobRespawnData
    {
        public Vector3 begin;
        public Vector3 end;
    }

    public ServerApiResult result;

    public MobData[] mob;
    public MobDropItem[] mobDropItem;
    public MobData[] summonMob;

    public OfflineMobdataResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
	{
        this.result = (ServerApiResult)response.ReadInt();

        // The flag decides which mob layout follows: true sends only number and condition, false
        // sends full status and respawn data.
        bool is_offline = response.ReadBool();

        if(is_offline) 
        {
            // In this branch status_no, status_lv, respawn_index and both respawn vectors keep
            // their zero defaults.
            this.mob = new MobData[response.ReadShortAsInt()];
            for (Int32 i=0; i<this.mob.Length; ++i) 
            {
                this.mob[i].no = response.ReadInt();
                this.mob[i].cond_status = response.ReadByteAsInt();
            }
        }
        else 
        {
            this.mob = new MobData[response.ReadShortAsInt()];
            for (Int32 i=0; i<this.mob.Length; ++i) 
            {
                this.mob[i].no = response.ReadInt();
                this.mob[i].status_no = response.ReadInt();
                this.mob[i].status_lv = response.ReadInt();
                this.mob[i].cond_status = response.ReadByteAsInt();
                // The byte indexes the respawn table read next, which is why it is matched only
                // after that table is complete.
                this.mob[i].respawn_index = response.ReadByteAsInt();
            }
            
            float x, y, z;
            var respawn = new MobRespawnData[response.ReadShortAsInt()];
            for (Int32 i=0; i<respawn.Length; ++i) 
            {
                // Coordinates arrive as 16-bit integers and are widened to float, so they hold
                // only whole values such as (12, 0, -40).
                x = response.ReadShort(); y = response.ReadShort(); z = response.ReadShort();
                respawn[i].begin = new Vector3(x, y, z);

                x = response.ReadShort(); y = response.ReadShort(); z = response.ReadShort();
                respawn[i].end = new Vector3(x, y, z);
            }

            // A mob takes the respawn entry whose position equals its respawn_index; with 3
            // entries and an index of 1 it gets respawn[1]. An index past the table leaves both
            // vectors at Vector3.zero.
            for(Int32 mi=0; mi<this.mob.Length; ++mi) {
                for(Int32 ri=0; ri<respawn.Length; ++ri) {
                    if(this.mob[mi].respawn_index == ri) {
                        this.mob[mi].respawn_begin = respawn[ri].begin;
                        this.mob[mi].respawn_end   = respawn[ri].end;
                    }
                }
            }
        }

        
        // Drop items follow in both modes; each one names its mob by a one-byte index into mob.
        this.mobDropItem = new MobDropItem[response.ReadShortAsInt()];
        for (Int32 i=0; i<this.mobDropItem.Length; ++i) {
            this.mobDropItem[i].item_no = response.ReadInt();
            // Count and mob index are single bytes, so each is limited to 0 to 255.
            this.mobDropItem[i].item_count = response.ReadByteAsInt();
            this.mobDropItem[i].mob_index = response.ReadByteAsInt();
        }

        // A reply may end before the summon section; that case is handled below.
        if(!response.EndOfStream()) {
            this.summonMob = new MobData[response.ReadShortAsInt()];
            for (Int32 i=0; i<this.summonMob.Length; ++i) {
                this.summonMob[i].no = response.ReadInt();
            }
        }
        else {
            // Without a summon section, summonMob becomes one entry with no 0 rather than null or
            // empty, so readers always find at least one element.
            this.summonMob = new MobData[1];
            this.summonMob[0].no = 0;
        }

        return true;
    }
}
