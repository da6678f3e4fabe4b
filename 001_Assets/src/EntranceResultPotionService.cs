/*
 * Decodes a reply carrying a seat number and then a 3D position, both read through ExtensionsApis
 * helpers.
 */
using System.Linq.Expressions;
using UnityEngine;

public class ForceShowSessionResponse : ResponsePacket
{
    public SeatNo seatNo;
    public Vector3 pos;

    //constructor
    public ForceShowSessionResponse() {}

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.seatNo = ExtensionsApis.ReadSeatNoWord(response);
		this.pos = ExtensionsApis.ReadVector3(response);
        return true;
    }
}
