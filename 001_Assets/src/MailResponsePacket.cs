/*
 * Parses mail-list and mail-delete responses into either a MailInfo list or a bare result code.
 * Every ReadResponse reads a ServerApiResult first. The list packets read entries only when the
 * result equals GAMEAPIRESULT_OK; otherwise MailInfos stays null. Each packet class reads its
 * entries in its own field order and builds each MailInfo with a MailGroup and fixed flag
 * arguments. Send dates arrive as millisecond Unix timestamps and are converted through
 * CommonUtilBase.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// [V1]Friendタブ.
/// メールレスポンスパケット.
/// サーバからのデータ例：[ゲーム結果][送信元ID 4byte][受取フラグ 1byte][メール一斉送信日時 8byte][開封フラグ 1byte][総件数 2 byte][取得番号 2byte][
/// データ例：[結果][アイテム番号][個数][アイテム番号][個数]...
/// </summary>
public class FriendMailResponsePacket : ResponsePacket
{
    private ServerApiResult result;
    /// <summary>
    /// Null until a response with an OK result has been parsed.
    /// </summary>
    private List<MailInfo> mailInfos;

    public FriendMailResponsePacket()
    {
    }

    public ServerApiResult Result
    {
        get { return result; }
    }

    public List<MailInfo> MailInfos
    {
        get { return mailInfos; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // A new list is created on each successful read, so parsing again replaces the entries
            // instead of appending to them.
            this.mailInfos = new List<MailInfo>();
            // The count is a signed short, so a zero or negative value leaves the list empty.
            short num = response.ReadShort();
            for (int i = 0; i < num; ++i)
            {
                int no = response.ReadInt();
                int senderId = response.ReadInt();
                string senderName = response.ReadStdString(false);
                string body = response.ReadStdString(true);
                ///℃で入れ替えたのでtrueを入れる
                bool receiveFlag = response.ReadBool();
                int sendNo = response.ReadInt();
                int mailBoxKindId = response.ReadShort();
                string senderGuildName = response.ReadStdString(false);
                bool openFlag = response.ReadBool();
                // The 8-byte value is treated as milliseconds since the Unix epoch.
                System.DateTime mailSendDate = CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong());
				/// @remarks 現在は　受取フラグ＝キャラ選択画面に飛ぶ制限フラグ＝送信ID　なので受取フラグに送信IDを入れる.
                mailInfos.Add(new MailInfo(MailGroup.Friend, no, senderGuildName, senderName, senderId, body, receiveFlag, sendNo, mailBoxKindId, openFlag, mailSendDate, sendNo, false, false, false, false));
            }
        }
        // Returns true for any result code; callers check Result to tell success from failure.
        return true;
    }
}

/// <summary>
/// [V1]Friendタブ.
/// フレンド送信メールレスポンスパケット.
/// サーバからのデータ例：[ゲーム結果][送信ID 4byte][受取フラグ 1byte][メール一斉送信日時 8byte][開封フラグ 1byte][総件数 2 byte][取得番号 2byte][
/// データ例：[結果][アイテム番号][個数][アイテム番号][個数]...
/// </summary>
public class FriendSendMailResponsePacket : ResponsePacket
{
    private ServerApiResult result;
    private List<MailInfo> mailInfos;

    public FriendSendMailResponsePacket()
    {
    }

    public ServerApiResult Result
    {
        get { return result; }
    }

    public List<MailInfo> MailInfos
    {
        get { return mailInfos; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            this.mailInfos = new List<MailInfo>();
            short num = response.ReadShort();
            for (int i = 0; i < num; ++i)
            {
                // Same field order as the Friend inbox up to openFlag.
                int no = response.ReadInt();
                int senderId = response.ReadInt();
                string senderName = response.ReadStdString(false);
                string body = response.ReadStdString(true);
                bool receiveFlag = response.ReadBool();
                int sendNo = response.ReadInt();
                int mailBoxKindId = response.ReadShort();
                string senderGuildName = response.ReadStdString(false);
                bool openFlag = response.ReadBool();
                // This extra flag sits between openFlag and the date, so this entry layout cannot
                // be parsed with the Friend inbox reader.
                bool receiverGuildFlag = response.ReadBool();
                System.DateTime mailSendDate = CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong());
                // sendNo fills both its own slot and a later argument. receiverGuildFlag is passed
                // through, and the last three flags are fixed to false.
                mailInfos.Add(new MailInfo(MailGroup.SelfSend, no, senderGuildName, senderName, senderId, body, receiveFlag, sendNo, mailBoxKindId, openFlag, mailSendDate, sendNo, receiverGuildFlag, false, false, false));
            }
        }
        return true;
    }
}

/// <summary>
/// フレンド送信メールレスポンスパケット.
/// サーバからのデータ例：[ゲーム結果]
/// </summary>
public class DeleteSendFriendMailResponsePacket : ResponsePacket
{
    private ServerApiResult result;

    public DeleteSendFriendMailResponsePacket()
    {
    }

    public ServerApiResult Result
    {
        get { return result; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Delete responses carry only the result code.
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

/// <summary>
/// [V1]Guildタブ.
/// ギルドメールレスポンスパケット.
/// サーバからのデータ例：[ゲーム結果][送信ID 4byte][受取フラグ 1byte][メール一斉送信日時 8byte][開封フラグ 1byte][総件数 2 byte][取得番号 2byte][
/// データ例：[結果][アイテム番号][個数][アイテム番号][個数]...
/// </summary>
public class GuildMailResponsePacket : ResponsePacket
{
    private ServerApiResult result;
    private List<MailInfo> mailInfos;

    public GuildMailResponsePacket()
    {
    }

    public ServerApiResult Result
    {
        get { return result; }
    }

    public List<MailInfo> MailInfos
    {
        get { return mailInfos; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            this.mailInfos = new List<MailInfo>();
            short num = response.ReadShort();
            for (int i = 0; i < num; ++i)
            {
                // The entry layout matches the Friend inbox field for field: number, sender id,
                // name, body, receive flag, send number, box kind, guild name, open flag and date.
                int no = response.ReadInt();
                int senderId = response.ReadInt();
                string senderName = response.ReadStdString(false);
                string body = response.ReadStdString(true);
                bool receiveFlag = response.ReadBool();
                int sendNo = response.ReadInt();
                int mailBoxKindId = response.ReadShort();
                string senderGuildName = response.ReadStdString(false);
                bool openFlag = response.ReadBool();
                System.DateTime mailSendDate = CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong());
                // The MailInfo gets 0 in the send-number, box-kind and later numeric positions,
                // even though sendNo and mailBoxKindId are read above to advance the stream.
                mailInfos.Add(new MailInfo(MailGroup.Guild, no, senderGuildName, senderName, senderId, body, receiveFlag, 0, 0, openFlag, mailSendDate, 0, false, false, false, false));
            }
        }
        return true;
    }
}

/// <summary>
/// [V1]Guildタブ.
/// ギルド送信メールレスポンスパケット.
/// サーバからのデータ例：[ゲーム結果][送信ID 4byte][受取フラグ 1byte][メール一斉送信日時 8byte][開封フラグ 1byte][総件数 2 byte][取得番号 2byte][
/// データ例：[結果][アイテム番号][個数][アイテム番号][個数]...
/// </summary>
public class GuildSendMailResponsePacket : ResponsePacket
{
    private ServerApiResult result;
    private List<MailInfo> mailInfos;

    public GuildSendMailResponsePacket()
    {
    }

    public ServerApiResult Result
    {
        get { return result; }
    }

    public List<MailInfo> MailInfos
    {
        get { return mailInfos; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            this.mailInfos = new List<MailInfo>();
            short num = response.ReadShort();
            for (int i = 0; i < num; ++i)
            {
                // Guild sent mail has a shorter entry: nothing sits between the body and the guild
                // name, and nothing between the guild name and the date.
                int no = response.ReadInt();
                int senderId = response.ReadInt();
                string senderName = response.ReadStdString(false);
                string body = response.ReadStdString(true);
                string senderGuildName = response.ReadStdString(false);
                System.DateTime mailSendDate = CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong());
                // Fields absent from this layout are supplied as false or 0, and the flag in
                // receiverGuildFlag's position is fixed to true.
                mailInfos.Add(new MailInfo(MailGroup.SelfSendGuild, no, senderGuildName, senderName, senderId, body, false, 0, 0, false, mailSendDate, 0, true, false, false, false));
            }
        }
        return true;
    }
}

/// <summary>
/// ギルト送信メールレスポンスパケット.
/// サーバからのデータ例：[ゲーム結果]
/// </summary>
public class DeleteSendGuildMailResponsePacket : ResponsePacket
{
    private ServerApiResult result;

    public DeleteSendGuildMailResponsePacket()
    {
    }

    public ServerApiResult Result
    {
        get { return result; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Only the result code is read, the same layout as DeleteSendFriendMailResponsePacket.
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
