/*
 * Reads active traps with owner team and seat, skill, position and a local start time, then
 * optional seat updates and a target flag for each trap.
 */
using UnityEngine;

public class TrapInfoResponsePacket : ResponsePacket
{
    public TrapInfo[] trapInfoS = new TrapInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.trapInfoS = new TrapInfo[response.ReadShortAsInt()];
        for (int i = 0; i < this.trapInfoS.Length; i++)
        {
            TrapInfo info;
            info = new TrapInfo();
            info.trap_uid = response.ReadInt();
            info.owner_teamType = (GameConstants.TeamType) response.ReadByteAsInt();
            info.owner_seatId = response.ReadSeatNoLo();
            info.skill_id = response.ReadInt();
            info.position = response.ReadVector3();
            // The stream gives a delay in seconds, and adding Time.time turns it into local game
            // time, so 12.5 plus 2.0 gives 14.5.
            info.invokeStartTime = Time.time + response.ReadFloat();
            this.trapInfoS[i] = info;
        }
        if (!response.EndOfStream())
        {
            for (int j = 0; j < this.trapInfoS.Length; j++)
            {
                // ReadSeatNoHi is passed the seat read in the main loop and its result replaces
                // it.
                this.trapInfoS[j].owner_seatId = response.ReadSeatNoHi(this.trapInfoS[j].owner_seatId);
            }
        }
        if (!response.EndOfStream())
        {
            for (int k = 0; k < this.trapInfoS.Length; k++)
            {
                this.trapInfoS[k].ownerTargetPostSelected = response.ReadBool();
            }
        }
        return true;
    }
}
