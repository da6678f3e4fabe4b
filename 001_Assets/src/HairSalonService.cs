/*
 * Decodes the hair salon lineup and the result of a modification. The lineup reply is two byte
 * lists in sequence, types and then colors, each with a one-byte count prefix. The modify reply is
 * only a 32-bit result code.
 */
using System.Linq.Expressions;

public class HairSalonStartResponse : ResponsePacket
{
    public struct Lineup
    {
        public byte[] typeS;
        public byte[] colorS;
    }
    
    public Lineup info;

    public HairSalonStartResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        Lineup lineup;
        lineup = new Lineup();

        // A one-byte count limits each list to 255 entries; a count of 0 gives an empty array and
        // the color count is read next.
        byte itype = response.ReadByte();
        byte[] iTypeS;
        iTypeS = new byte[itype];
        for (int i = 0; i < itype; i++) {
            iTypeS[i] = response.ReadByte();
        }
        lineup.typeS = iTypeS;

        byte icolor = response.ReadByte();
        byte[] iColorS;
        iColorS = new byte[icolor];
        for (int i = 0; i < icolor; i++) {
            iColorS[i] = response.ReadByte();
        }
        lineup.colorS = iColorS;

        // The lineup is built locally and assigned at the end, so info changes only after both
        // lists have been read.
        this.info = lineup;

        return true;
    }
}

public class HairSalonModifyResponse : ResponsePacket
{
    /// ID_HAIRSALON_ERROR_***
    public ServerApiResult result;

    public HairSalonModifyResponse() {}
    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
