/*
 * Decodes radar markers: a byte count, then per marker a team byte, the low part of a seat number
 * and three shorts scaled by one tenth into a position (125 becomes 12.5f). Two optional trailing
 * blocks follow in order: high seat parts merged with the low parts, then int team types.
 */
using UnityEngine;

public class MapRadarResponsePacket : ResponsePacket {

    public MapRadarElement[] dataS = new MapRadarElement[0];

    public struct MapRadarElement {
        public SeatNo seatNo;
        public GameConstants.TeamType teamType;
        public Vector3 pos;
    }
    

    /// <summary>
    /// コンストラクタ
    /// サーバーへ渡す引数はありません。
    /// </summary>
    public MapRadarResponsePacket() : base() {
    }

    public override bool ReadResponse( BinaryInputStream response ) {

        this.dataS = new MapRadarElement[response.ReadByteAsInt()];
        for ( int j = 0; j < this.dataS.Length; j++ ) {
            this.dataS[ j ].teamType = (GameConstants.TeamType)response.ReadByteAsInt();
            this.dataS[j].seatNo = response.ReadSeatNoLo();
            this.dataS[ j ].pos.x = response.ReadShort() / 10f;
            this.dataS[ j ].pos.y = response.ReadShort() / 10f;
            this.dataS[ j ].pos.z = response.ReadShort() / 10f;

        }
        if (!response.EndOfStream()) {
            for ( int j = 0; j < this.dataS.Length; j++ ) {
                this.dataS[j].seatNo = response.ReadSeatNoHi(this.dataS[j].seatNo);
            }
        }
        if (!response.EndOfStream()) {
            for ( int j = 0; j < this.dataS.Length; j++ ) {
                // Overwrites the team type read as a byte in the first pass.
                this.dataS[j].teamType = (GameConstants.TeamType)response.ReadInt();
            }
        }
        return true;
    }
}
