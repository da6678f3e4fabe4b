/*
 * Maps each chat channel to a display color, a filter bit and a system flag, and defines the
 * records that carry one chat line. ChatTypeInfo objects exist only in a private static table, so
 * callers get them through GetChatTypeInfo and share the same instances. ChatElement and
 * LogTextElement keep a reference to that shared info alongside the speaker name, message text and
 * character numbers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatTypeInfo
{
    public readonly ChatType type;
    public readonly Color color;
    /// <summary>
    /// A single-bit flag that ChatDatas tests against its display bitmask to decide whether a line
    /// of this type is shown.
    /// </summary>
    public readonly int maslBit;
    /// <summary>
    /// ChatDatas.AddLog uses this flag to choose between the system log cap of 50 and the normal
    /// chat cap of 100.
    /// </summary>
    public readonly bool isSystem;
    static readonly string kYellow = "FFFF00";
    static readonly string kWhite = "FFFFFF";
    static readonly string kOrange = "FFA500";
    static readonly string kRed = "FF94C1";
    static readonly string kGreen = "00FF00";
    static readonly string kBlue = "4CCCFF";
    static readonly string kPurple = "9ACD32";
    static readonly string kVermilion = "FF833F";
    /// <summary>
    /// The constructor is private, so the table below is the only source of instances.
    /// NGUITools.ParseColor reads the six hex digits starting at offset 0.
    /// </summary>
    private ChatTypeInfo(ChatType type, string html_color, int mask_bit, bool isSystem)
    {
        this.type = type;
        this.color = NGUITools.ParseColor(html_color, 0);
        this.maslBit = mask_bit;
        this.isSystem = isSystem;
    }
    /// <summary>
    /// GetChatTypeInfo scans this table in order. Each bit from 0x0001 to 0x0400 belongs to one
    /// channel except 0x0100, which the three WVW types share. Showing or hiding any one of them in
    /// a display mask therefore shows or hides all three.
    /// </summary>
    static readonly ChatTypeInfo[] kChatTypeInfos =
    {
        new ChatTypeInfo(ChatType.SYSTEM,	            kYellow,	    0x0001, true),
        new ChatTypeInfo(ChatType.SAY,		            kWhite,		    0x0002, false),
        new ChatTypeInfo(ChatType.SHOUT,	            kOrange,	    0x0004, false),
        new ChatTypeInfo(ChatType.PARTY,	            kGreen,		    0x0008, false),
        new ChatTypeInfo(ChatType.WHIS,		            kRed,		    0x0010, false),
        new ChatTypeInfo(ChatType.GAME_MASTER,	        kYellow,	    0x0020, true),
        new ChatTypeInfo(ChatType.GUILD,	            kBlue,		    0x0040, false),
        new ChatTypeInfo(ChatType.ALLIANCE,	            kPurple,	    0x0080, false),
        new ChatTypeInfo(ChatType.WVWTEAMAll,	        kRed,	        0x0100, true),	//ワールドバージョンのWVWの全体会話
        new ChatTypeInfo(ChatType.WVWFIXED,	            kRed,	        0x0100, true),	//ワールドバージョンのWVWの固定文言
        new ChatTypeInfo(ChatType.WVWFIXED_AREA,	    kWhite,	        0x0100, true),	//ワールドバージョンのWVWの固定文言：呼びかけ系
        new ChatTypeInfo(ChatType.ANNOUNCE,	            kYellow,	    0x0200, true),
        new ChatTypeInfo(ChatType.WORLD,	            kVermilion,	    0x0400, false),
    };


    /// <summary>
    /// This is a linear search by type. A type absent from the table, such as ChatType.ALL, yields
    /// null, so callers must check the result before using it.
    /// </summary>
    public static ChatTypeInfo GetChatTypeInfo(ChatType chat_type)
    {
        int index = System.Array.FindIndex(kChatTypeInfos, (info) => { return info.type == chat_type; });
        if (index >= 0)
        {
            return kChatTypeInfos[index];
        }
        return null;
    }
}

public class ChatElement
{
    /// <summary>
    /// This is the shared table entry. is_gm dereferences it, so it must be non-null.
    /// </summary>
    public ChatTypeInfo chat_type;
    public string name;
    public string message;
    public int character_id;
    public int target_char_id;
    /// <summary>
    /// ChatDatas.AddTextMessage stores -1 here when the caller gives no stamp.
    /// </summary>
    public int stamp_id;
    /// <summary>
    /// 画面下部の常時ログ表示ウィンドウで表示するかどうか
    /// </summary>
    public bool isDisp { get; set; }

    /// <summary> GMのログかどうか </summary>
    public bool is_gm { get { return chat_type.type == ChatType.GAME_MASTER; } }

    public ChatElement(ChatTypeInfo chat_type, string name, string message, int character_id, int target_char_id, int stamp_id)
    {
        this.chat_type = chat_type;
        this.name = name;
        this.message = message;
        this.character_id = character_id;
        this.target_char_id = target_char_id;
        this.stamp_id = stamp_id;
    }
}

/// <summary>
/// ログに残しておくテキストのデータ
/// </summary>
public class LogTextElement
{
    /// <summary>チャットタイプ情報</summary>
    public ChatTypeInfo chatTypeInfo { get; private set; }
    /// <summary>名前</summary>
    public string name { get; private set; }
    /// <summary>メッセージ文章</summary>
    public string message { get; private set; }
    /// <summary>送信者CharaNo</summary>
    public int fromCharaId { get; private set; }
    /// <summary>受信者CharaNo</summary>
    public int toCharaId { get; private set; }

    /// <summary>GMのログかどうか</summary>
    public bool isGM { get { return chatTypeInfo.type == ChatType.GAME_MASTER; } }

    /// <summary>各パラメータ指定のコンストラクタ</summary>
    public LogTextElement(ChatTypeInfo chatTypeInfo, string name,
                            string message, int fromCharaId = 0, int toCharaId = 0)
    {
        // The sender and receiver character numbers default to 0 when they are omitted.
        this.chatTypeInfo = chatTypeInfo;
        this.name = name;
        this.message = message;
        this.fromCharaId = fromCharaId;
        this.toCharaId = toCharaId;
    }
}
