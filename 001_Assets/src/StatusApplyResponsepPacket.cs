/*
 * Reads the stat apply reply as one raw byte, which the nested Result enum names as 0x10 for OK
 * and 0 for failure.
 */
using UnityEngine;

public class StatusApplyResponsepPacket : ResponsePacket
{
    public enum Result
    {
        OK = 0x10,
        FAILED = 0x00
    }
    public StatusApplyResponsepPacket()
    {
    }

    public override bool ReadResponse( BinaryInputStream response )
    {
        inResult = response.ReadByte();
        return true;
    }

    public byte inResult; //result
}
