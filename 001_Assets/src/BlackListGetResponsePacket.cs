
/// <summary>
///ブラックリスト情報レスポンスパケット
/// </summary>
public class BlackListGetResponsePacket : ResponsePacket
{
    /// <summary>情報リスト</summary>
    public BlackListElement[] infoS = new BlackListElement[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BlackListGetResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // The first pass reads a short count, then per entry a character number and a name.
        this.infoS = new BlackListElement[response.ReadShortAsInt()];
        for(int j = 0; j < this.infoS.Length; j++) {
            var info = new BlackListElement();
            info.charactor_no           = response.ReadInt();
            info.name                   = response.ReadStdString(false);
            this.infoS[j]               = info;
        }
        // When data remains, a second block gives a short level and a byte job number for each
        // entry, in the same order as the first pass. When the stream has already ended, both
        // fields keep their defaults.
        if ( !response.EndOfStream() ) {
            for ( int j = 0; j < this.infoS.Length; j++ ) {
                this.infoS[j].level = response.ReadShort();
                this.infoS[j].job_no = response.ReadByte();
            }
        }

        return true;
    }
}
