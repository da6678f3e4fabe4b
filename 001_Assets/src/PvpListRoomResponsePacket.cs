/*
 * Parses PvP room listings: a reserve map uid, a short count and fixed room records, followed by
 * up to six optional tails that each give one value or pair per room in list order. Tails are read
 * only while bytes remain, and the mission tail also needs a leading true flag.
 */
using UnityEngine;

public class PvpListRoomResponsePacket : ResponsePacket
{
    public long reserve_map_uid;
    public int infoCount;
    public PvpRoomInfo[] infoS = new PvpRoomInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.reserve_map_uid = response.ReadLongLong();
        this.infoCount = response.ReadShortAsInt();
        // Mathf.Max turns a negative count into an empty array, while infoCount keeps the raw
        // value.
        this.infoS = new PvpRoomInfo[Mathf.Max(this.infoCount, 0)];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            PvpRoomInfo info;
            info = new PvpRoomInfo();
            info.room_uid = response.ReadLongLong();
            info.display_no = response.ReadInt();
            info.map_no = response.ReadInt();
            info.maximum_join = response.ReadInt();
            info.duration_sec = response.ReadInt();
            info.waitTime_sec = response.ReadInt();
            info.comment = response.ReadStdString(true);
            info.current_join = response.ReadInt();
            info.has_password = response.ReadBool();
            info.rule = (FieldVsRule) response.ReadInt();
            info.rule_option = response.ReadInt();
            // Derived, not read: a 300-second duration plus a 60-second wait gives 360.
            info.rest_time_sec = info.duration_sec + info.waitTime_sec;
            this.infoS[i] = info;
        }
        // A false flag skips the mission numbers, which stay zero.
        if (!response.EndOfStream() && response.ReadBool())
        {
            for (int j = 0; j < this.infoS.Length; j++)
            {
                this.infoS[j].mission_no = response.ReadInt();
            }
        }
        // Team capacity and team amount arrive as a byte pair per room.
        if (!response.EndOfStream())
        {
            for (int k = 0; k < this.infoS.Length; k++)
            {
                this.infoS[k].team_capacity = response.ReadByteAsInt();
                this.infoS[k].team_amount = response.ReadByteAsInt();
            }
        }
        if (!response.EndOfStream())
        {
            for (int m = 0; m < this.infoS.Length; m++)
            {
                this.infoS[m].inspection_ok = response.ReadBool();
            }
        }
        // Team type and the find-ally flag are interleaved per room.
        if (!response.EndOfStream())
        {
            for (int n = 0; n < this.infoS.Length; n++)
            {
                this.infoS[n].teamType = (PvRuleElement.TeamType) response.ReadByte();
                this.infoS[n].find_ally = response.ReadBool();
            }
        }
        if (!response.EndOfStream())
        {
            for (int num2 = 0; num2 < this.infoS.Length; num2++)
            {
                this.infoS[num2].roomName = response.ReadStdString(true);
            }
        }

        // Campaign ids form the last optional tail.
        if (!response.EndOfStream())
        {
            for (int j = 0; j < this.infoS.Length; j++)
            {
                this.infoS[j].campaign_id = response.ReadInt();
            }
        }
        return true;
    }
}
