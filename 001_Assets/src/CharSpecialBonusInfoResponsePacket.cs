/*
 * Decodes a special-bonus snapshot for one seat: the low part of the seat number, then a float
 * value and float remaining seconds for the drop, experience and status bonuses, in that order.
 * When bytes remain, ReadSeatNoHi combines a trailing high part with the low part already read.
 */
using UnityEngine;
using System.Xml.Serialization;

public class CharSpecialBonusInfoResponsePacket : ResponsePacket {

    /// <summary> 席番号 </summary>
    [XmlElement(typeof(int))]
    public SeatNo seat_no;
    public CharSpecialBonusInfo info;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CharSpecialBonusInfoResponsePacket() : base() {
    }

    public override bool ReadResponse( BinaryInputStream response ) {
        this.seat_no = response.ReadSeatNoLo();
        this.info.dropup_val = response.ReadFloat();
        this.info.dropup_rest_sec = response.ReadFloat();
        this.info.expup_val = response.ReadFloat();
        this.info.expup_rest_sec = response.ReadFloat();
        this.info.statusup_val = response.ReadFloat();
        this.info.statusup_rest_sec = response.ReadFloat();
        if (!response.EndOfStream()) {
            this.seat_no = response.ReadSeatNoHi(this.seat_no);
        }
        return true;
    }
}
