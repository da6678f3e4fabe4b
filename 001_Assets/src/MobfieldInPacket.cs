/*
 * Defines the packets for entering, leaving and changing mob fields and for describing one mob.
 * Responses read a fixed leading set of fields, then a run of optional trailing fields, each read
 * only if EndOfStream reports more data. Because each optional read depends on those before it,
 * fields can only be left off from the end, and absent ones keep their initial value or null.
 * MobfieldInResponse hands its portal block to the virtual ReadExPortal, which
 * MobfieldInResponseV2 overrides with a wider per-portal layout. Seat numbers are built in two
 * steps: a low part first, then a high part read later that takes the low part as input.
 */
using System.Xml.Serialization;

using UnityEngine;

public class MobfieldChangeResponsePacket : ResponsePacket
{
    public string inIpAddress = string.Empty;
    public int inPortNo;
    public int mapNo;
    public int charactor_room_no;

    public MobfieldChangeResponsePacket()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Reads, in order, the address string, port, map number and room number, with no optional
        // fields.
        inIpAddress = response.ReadStdString(false);
        inPortNo = response.ReadInt();
        mapNo = response.ReadInt();
        charactor_room_no = response.ReadInt();

        return true;
    }
}

public class MobfieldInRequest : RequestPacket
{
    private bool joinParty;
    private bool isLogin;
    private int world_channel;
    private int character_no;
    private int character_room_no;

    /// <summary>
    /// character_room_no defaults to 0 when the caller leaves it out.
    /// </summary>
    public MobfieldInRequest(bool joinParty, bool isLogin, int world_channel, int character_no, int character_room_no = 0)
    {
        this.joinParty = joinParty;
        this.isLogin = isLogin;
        this.world_channel = world_channel;
        this.character_no = character_no;
        this.character_room_no = character_room_no;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_MOBFIELDIN_V2;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteBool(joinParty);
        request.WriteBool(isLogin);
        // The channel goes out as a single byte, so only its low 8 bits are sent; for example 257
        // is written as 1.
        request.WriteByte((byte)world_channel);
        request.WriteInt(character_no);
        request.WriteInt(character_room_no);
    }
}

public class MobfieldInResponse : ResponsePacket
{
    // 入室結果.
    public MapApiResult inResult;

    // 入室キャラクターのキャラクター番号.
    public int inCharacterNumber;

    // 入室シート番号.
    [XmlElement(Type = typeof(int))]
    public SeatNo inSeatNumber;

    // 入室フィールド番号.
    public int inFieldNumber;

    // 入室フィールドのジオメトリ番号
    public int inFieldGeometryNumber;
    
    // 入室位置.
    public Vector3 inPos;

    // 入室向き.
    public Vector3 inRot;

    // ランダムフロア要因追加機能で必要な情報.
    public int? maxRandomFloor = null;
    /// <summary>
    /// Like maxRandomFloor, this stays null unless the server sends it, so callers can tell "not
    /// sent" from 0.
    /// </summary>
    public int? maxRandomFloor2 = null;

    // 配置情報のワールドチャンネルとして指定した値.
    public int? in_world_channel = null;

    // 入室ポート番号.
    public int inPort;

    // フィールド配置のMOBの開始シート番号.
    public int? startMobSeatNo = null;

    // 拡張情報.
    public int etcAttrFlags = 0;
    public bool isEnableHomeReturnIcon = false;

    /// <summary>
    /// Empty arrays rather than null, so callers can loop over portals and mob IDs even when no
    /// portal block arrived.
    /// </summary>
    public ExtendFieldInfoPacket.PortalInfo[] portalInfoS = new ExtendFieldInfoPacket.PortalInfo[0];
    public int[] mob_idS = new int[0];

    public MobfieldInResponse()
    {
    }

    // ニコニコ動画コラボあり.
    public bool ExistNicoTeam { get { return (etcAttrFlags & 0x00000001) != 0; } }
    // 蘇芳祭の後夜祭イベントが発生.
    public bool ExistEvent201509 { get { return (etcAttrFlags & 0x00000002) != 0; } }
    // ASFギルド対戦あり.
    public bool ExistAsfGuildBattle { get { return (etcAttrFlags & 0x00000004) != 0; } }

    /// <summary>
    /// The first byte picks the layout. The two entry-failure codes may carry up to two optional
    /// ints. PACKET_RES_OK carries the full entry data. Any other code reads nothing further.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        inResult = (MapApiResult)response.ReadByte();
        // Field number and port are each optional, and port can be present only if field number
        // was read first.
        if (inResult == MapApiResult.MOBFIELDIN_UNRELATED_MAPNO || inResult == MapApiResult.MOBFIELDIN_INVALID)
        {
            //フィールドナンバーはオプションにした
            if (!response.EndOfStream())
            {
                inFieldNumber = response.ReadInt();
            }
            if (!response.EndOfStream())
            {
                inPort = response.ReadInt();
            }
        }
        else if (inResult == MapApiResult.PACKET_RES_OK)
        {
            inCharacterNumber = response.ReadInt();
            inSeatNumber = response.ReadSeatNoLo();
            inFieldNumber = response.ReadInt();
            // Position and rotation are read as three floats each, in x, y, z order.
            inPos.x = response.ReadJavaFloat();
            inPos.y = response.ReadJavaFloat();
            inPos.z = response.ReadJavaFloat();
            inRot.x = response.ReadJavaFloat();
            inRot.y = response.ReadJavaFloat();
            inRot.z = response.ReadJavaFloat();
            // Runs before the optional fields below, so the portal block sits between rotation and
            // maxRandomFloor on the wire.
            ReadExPortal(response);
            if (!response.EndOfStream())
            {
                maxRandomFloor = response.ReadInt();
            }
            if (!response.EndOfStream())
            {
                maxRandomFloor2 = response.ReadInt();
            }
            if (!response.EndOfStream())
            {
                // The byte is read as signed, so 0 and values from 0x80 up (0x80 gives -128)
                // become null, while 3 stays 3.
                in_world_channel = (sbyte)response.ReadByte();
                if (in_world_channel <= 0)
                {
                    in_world_channel = null;
                }
            }

            if (!response.EndOfStream())
            {
                inFieldGeometryNumber = response.ReadInt();
            }
            else
            {
                // When no geometry number is sent, it falls back to the field number.
                inFieldGeometryNumber = inFieldNumber;
            }

            if (!response.EndOfStream())
            {
                startMobSeatNo = response.ReadShortAsInt();
            }

            if (!response.EndOfStream())
            {
                // Must follow ReadSeatNoLo, because it takes the seat value read earlier and
                // returns the completed one.
                inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
            }

            if (!response.EndOfStream())
            {
                // Only one byte is read, so only the low 8 bits of etcAttrFlags can be set. The
                // Exist properties test bits 0 to 2; for example 0x05 makes ExistNicoTeam and
                // ExistAsfGuildBattle true.
                etcAttrFlags = response.ReadByte();
            }

            if (!response.EndOfStream())
            {
                isEnableHomeReturnIcon = response.ReadBool();
            }
        }

        return true;
    }

    /// <summary>
    /// Reads a byte count of portals, each as a Vector3 position then a field number, then a byte
    /// count of mob IDs. Both counts are 0 to 255. The mob list is read only when the portal block
    /// is present.
    /// </summary>
    protected virtual void ReadExPortal(BinaryInputStream response)
    {
        if (!response.EndOfStream())
        {
            portalInfoS = new ExtendFieldInfoPacket.PortalInfo[response.ReadByte()];
            for (int i = 0; i < portalInfoS.Length; ++i)
            {
                portalInfoS[i].pos = response.ReadVector3();
                portalInfoS[i].field_no = response.ReadInt();
            }
            mob_idS = new int[response.ReadByte()];
            for (int i = 0; i < mob_idS.Length; ++i)
            {
                mob_idS[i] = response.ReadInt();
            }
        }
    }
}

/// <summary>
/// 機能追加ポータル-MobfieldInパケット用.
/// </summary>
public class MobfieldInResponseV2 : MobfieldInResponse
{
    public MobfieldInResponseV2()
    {
    }

    /// <summary>
    /// Per portal, V2 reads portal_id and player_pos ahead of the position and field number, so a
    /// V1 reader would misplace every later field.
    /// </summary>
    protected override void ReadExPortal(BinaryInputStream response)
    {
        // 拡張ポータル情報.
        if (!response.EndOfStream())
        {
            portalInfoS = new ExtendFieldInfoPacket.PortalInfo[response.ReadByte()];
            for (int i = 0; i < portalInfoS.Length; ++i)
            {
                portalInfoS[i].portal_id = response.ReadInt();
                portalInfoS[i].player_pos = response.ReadVector3();
                portalInfoS[i].pos = response.ReadVector3();
                portalInfoS[i].field_no = response.ReadInt();
            }
            mob_idS = new int[response.ReadByte()];
            for (int i = 0; i < mob_idS.Length; ++i)
            {
                mob_idS[i] = response.ReadInt();
            }
        }
    }
}

public class MobfieldOutRequest : RequestPacket
{
    public MobfieldOutRequest()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_MOBFIELDOUT;
        }
    }

    /// <summary>
    /// The body is empty; the request is told apart only by its PacketType.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}

public class MobfieldOutResponse : ResponsePacket
{
    // 退室シート番号
    public SeatNo seatId;

    public MobfieldOutResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // The high part is optional; when absent, seatId keeps only the low part.
        seatId = response.ReadSeatNoLo();
        if (!response.EndOfStream())
        {
            seatId = response.ReadSeatNoHi(seatId);
        }
        return true;
    }
}

public class MobInfoResponsePacket : ResponsePacket
{
    public SeatNo inSeatNumber;
    public int inMonsterNumber;
    public GameConstants.TeamType? teamType;
    public int? hp_rate_100;
    public int? level;

    /// <summary>
    /// The three speeds default to 1.0 and keep that value when the stream ends before them.
    /// </summary>
    public float moveSpeed = 1.0f;
    public float attackSpeed = 1.0f;
    public float castSpeed = 1.0f;
	/// <summary>
	/// Stays 0 unless it is the last field sent, and is exposed read-only through WvwObjectId.
	/// </summary>
	private int wvwObjectId;

    public int WvwObjectId
    {
        get
        {
            return wvwObjectId;
        }
    }

    public MobInfoResponsePacket()
    {
    }

    /// <summary>
    /// After seat and monster number, each field is optional in a fixed order. teamType,
    /// hp_rate_100 and level stay null when absent, and the seat's high part comes near the end,
    /// just before wvwObjectId.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        inSeatNumber = response.ReadSeatNoLo();
        inMonsterNumber = response.ReadInt();
        if (!response.EndOfStream())
        {
            moveSpeed = response.ReadFloat();
        }
        if (!response.EndOfStream())
        {
            attackSpeed = response.ReadFloat();
        }
        if (!response.EndOfStream())
        {
            castSpeed = response.ReadFloat();
        }
        if (!response.EndOfStream())
        {
            teamType = (GameConstants.TeamType)response.ReadByte();
        }
        if (!response.EndOfStream())
        {
            hp_rate_100 = response.ReadByte();
        }
        if (!response.EndOfStream())
        {
            level = response.ReadShortAsInt();
        }
        if (!response.EndOfStream())
        {
            inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
        }
        if (!response.EndOfStream())
        {
            wvwObjectId = response.ReadInt();
        }
        return true;
    }
}
