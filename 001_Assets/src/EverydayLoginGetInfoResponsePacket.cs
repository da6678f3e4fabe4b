
/// <summary>
///日々ログインボーナス情報取得レスポンスパケット
/// </summary>
public class EverydayLoginGetInfoResponsePacket : ResponsePacket
{
    public int chain_total_gain_count;
    /// <summary>連続でログインしている日数。</summary>
    public int chain_total_login_count;

    // 以下のフラグなし時は表示しないように。

    public int? total_login_gain_count;
    public int? total_login_count;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public EverydayLoginGetInfoResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.chain_total_gain_count     = response.ReadInt();
        this.chain_total_login_count    = response.ReadInt();

        // The two totals come as one optional trailing pair. When the stream ends after the chain
        // counts, both stay null, so a caller can tell an absent total apart from a zero one.
        if ( !response.EndOfStream() ) {
            this.total_login_gain_count     = response.ReadInt();
            this.total_login_count          = response.ReadInt();
        }

        return true;
	}
}
