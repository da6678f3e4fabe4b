/// <summary>
///近くのキャラクター情報レスポンスパケット
/// </summary>
public class NearCharacterInfoResponse : ResponsePacket
{
    /// <summary> 情報リスト </summary>
    public NearCharacterInfo[] infoS = new NearCharacterInfo[0];
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NearCharacterInfoResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // A short count, then per character a name, a short level, a byte job number, an int
        // player number and the low part of the seat number.
        this.infoS = new NearCharacterInfo[response.ReadShortAsInt()];
        for(int j = 0; j < this.infoS.Length; j++) {
            var info = new NearCharacterInfo();
            info.name                   = response.ReadStdString(false);
            info.level                  = response.ReadShortAsInt();
            info.job_no                 = response.ReadByteAsInt();
            info.player_no              = response.ReadInt();
            info.seat_no                = response.ReadSeatNoLo();
            this.infoS[j] = info;
        }
        // When data remains, one high seat part per character follows in the same order.
        // ReadSeatNoHi merges it with the low part read above.
        if ( !response.EndOfStream() ) {
            for ( int j = 0; j < this.infoS.Length; j++ ) {
                this.infoS[ j ].seat_no = response.ReadSeatNoHi(this.infoS[ j ].seat_no);
            }
        }
        return true;
	}

    /// <summary>
    /// As a struct, infoS[j].seat_no assigns straight into the array element, so the second pass
    /// updates entries without copying them back.
    /// </summary>
    public struct NearCharacterInfo {
        public string name;
        public int player_no;
        public SeatNo seat_no;
        public int level;
        public int job_no;
    }
}
