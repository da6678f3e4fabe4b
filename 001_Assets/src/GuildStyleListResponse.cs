/*
 * Decodes the guild style list: a status code, then a short-counted list where each entry has a
 * style number, a 64-bit millisecond remainder and a cancel flag. The remainder is turned into an
 * absolute time from the local clock. An optional trailing list pairs style numbers with
 * experience.
 */
using System;
/// <summary>
///ギルドスタイル一覧レスポンスパケット
/// </summary>
public class GuildStyleListResponse : ResponsePacket
{
    public ServerApiResult result;
    /// <summary>情報リスト</summary>
    public GuildStyleEnableInfo[] infoS = new GuildStyleEnableInfo[0];
    /// <summary>スタイル情報リスト</summary>
    public GuildStyleStatusInfo[] status_infoS = new GuildStyleStatusInfo[0];
    
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GuildStyleListResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        result = (ServerApiResult)response.ReadInt();
        this.infoS = new GuildStyleEnableInfo[response.ReadShortAsInt()];
        for(int j = 0; j < this.infoS.Length; j++) {
            var info                    = new GuildStyleEnableInfo();
            info.style_no               = response.ReadInt();
            // For example, 90000 ms read at 12:00:00 gives a rest_time of 12:01:30 local time, so
            // the value depends on when decoding runs.
            info.rest_time              = DateTime.Now.AddMilliseconds(response.ReadLongLong());
            info.isCancel = response.ReadBool();
            
            this.infoS[j] = info;
        }

        // When this block is absent, status_infoS keeps its current contents, which is an empty
        // array on a new packet.
        if ( !response.EndOfStream() ) {
            this.status_infoS = new GuildStyleStatusInfo[response.ReadShortAsInt()];
            for ( int j = 0; j < this.status_infoS.Length; j++ ) {
                var info = new GuildStyleStatusInfo();
                info.style_no = response.ReadInt();
                info.exp = response.ReadInt();

                this.status_infoS[ j ] = info;
            }
        }

        return true;
	}
}
