/*
 * Decodes a page of guild messages: a short count, then per message a character number, a name and
 * the text. Two optional trailing parts follow, each checked in turn: first one 64-bit millisecond
 * Unix timestamp per message, then the isNext flag.
 */
using System;
using UnityEngine;
/// <summary>
///ギルドメッセージ情報レスポンスパケット
/// </summary>
public class GuildMessageListResponse : ResponsePacket
{
    /// <summary>
    /// Stays false when the response ends before the flag.
    /// </summary>
    public bool isNext;
    /// <summary>情報リスト</summary>
    public GuildMessageElement[] infoS = new GuildMessageElement[0];
    
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GuildMessageListResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.infoS = new GuildMessageElement[response.ReadShortAsInt()];
        for(int j = 0; j < this.infoS.Length; j++) {
            var info = new GuildMessageElement();
            info.charactor_no           = response.ReadInt();
            info.name                   = response.ReadStdString(false);
            info.message                = response.ReadStdString();
            this.infoS[j]               = info;
        }
        if ( !response.EndOfStream() ){
            for ( int j = 0; j < this.infoS.Length; j++ ) {
                var time = response.ReadLongLong();
                // A non-positive timestamp yields a default DateTime instead of the epoch
                // conversion.
                if ( time > 0 ) {
                    this.infoS[ j ].update_date = CommonUtilBase.UnixTimeStampToDateTime_msec( time );
                } else {
                    this.infoS[ j ].update_date = new DateTime();
                }
            }
        }
        if (!response.EndOfStream()) {
            this.isNext = response.ReadBool();
        }
        return true;
    }
}
