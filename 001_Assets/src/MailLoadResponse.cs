/*
 * Decodes one page of mail for a single group: the group byte, then a short-counted list where
 * each mail has a 64-bit number, sender number and name, message, protect flag and an optional
 * attached item. After that come up to four optional trailing parts, each checked with EndOfStream
 * in a fixed order: titles and read flags, creation times with source item numbers, multi-post
 * flags, and finally isRestExist. A later part can be present only when every earlier one is.
 */
using System;

/// <summary>
///メール情報レスポンスパケット
/// </summary>
public class MailLoadResponse : ResponsePacket
{
    public MailGroup group;
    public MailInfo[] infoS = new MailInfo[0];
    public bool isRestExist;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MailLoadResponse() : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.group = (MailGroup) response.ReadByteAsInt();
        this.infoS = new MailInfo[ response.ReadShortAsInt() ];
        for(int j=0;j< this.infoS.Length ; j++) {

            var dat = new MailInfo();
            // Every mail takes the group read once from the header.
            dat.group                   = this.group;
            dat.mail_no                 = response.ReadLongLong();
            dat.player_no               = response.ReadInt();
            dat.player_name             = response.ReadStdString(false);
            dat.messsage                = response.ReadStdString();
            dat.protected_flg           = response.ReadBool();
            // Item number and count follow only when this flag is true; otherwise both keep their
            // defaults.
            if (response.ReadBool()) {
                dat.appended_item_no    = response.ReadInt();
                dat.appended_item_count = response.ReadShortAsInt();
            }

            this.infoS[ j ] = dat;
        }

        if ( !response.EndOfStream() ) {
            for ( int j = 0; j < this.infoS.Length; j++ ) {
                this.infoS[j].title = response.ReadStdString(false);
                this.infoS[j].is_already_read = response.ReadBool();
            }
        }

        if ( !response.EndOfStream() ) {
            for ( int j = 0; j < this.infoS.Length; j++ ) {
                var time = response.ReadLongLong();
                // Non-positive times become a default DateTime instead of a converted millisecond
                // timestamp.
                if ( time > 0 ) {
                    this.infoS[ j ].create_time = CommonUtilBase.UnixTimeStampToDateTime_msec( time );
                } else {
                    this.infoS[ j ].create_time = new DateTime();
                }
                this.infoS[ j ].src_append_item_no = response.ReadInt();
            }
        }
        if (!response.EndOfStream()) {
            for (int j = 0; j < this.infoS.Length; j++) {
                this.infoS[j].multi_post_flg = response.ReadBool();
            }
        }
        if (!response.EndOfStream()) {
            this.isRestExist = response.ReadBool();
        }
        return true;
    }
}
