/*
 * Defines the league and guild-battle packets. Each request class reports a fixed PacketType and
 * writes its body to a BinaryOutputStream, and each response class fills public fields by reading
 * a BinaryInputStream in a fixed order. Request bodies are empty except for the GvG status
 * request, which writes one int, and the ranking request, which writes an int and then a bool.
 * Several responses read their leading fields unconditionally and check EndOfStream before later
 * groups, so a shorter payload leaves those fields at their defaults. Variable-length lists are
 * prefixed by a short count, and every ReadResponse shown returns true.
 */
using System;

/// <summary>
/// リーグ処理で使用するパケットクラス郡
/// </summary>

// 初期化リクエストパケットクラス.
public class LeagueGvDataInitRequest : RequestPacket
{
    public LeagueGvDataInitRequest()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_LEAGUE_GV_INIT;
        }
    }

    /// <summary>
    /// Writes nothing, so the request is identified by packetType alone.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}

/// <summary>
/// 入場登録リクエストパケットクラス
/// </summary>
public class LeagueGvEntryReadyRequest : RequestPacket
{
    public LeagueGvEntryReadyRequest()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_LEAGUE_GV_ENTRY_READY_START;
        }
    }

    /// <summary>
    /// Empty body, like the init request; only the packet type distinguishes entry-ready from its
    /// cancel and info requests.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}

/// <summary>
/// 入場登録中取消パケットクラス
/// </summary>
public class LeagueGvEntryReadyCancelRequest : RequestPacket
{
    public LeagueGvEntryReadyCancelRequest()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_LEAGUE_GV_ENTRY_READY_CANCEL;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}

/// <summary>
/// 入場登録時情報リクエストパケットクラス
/// </summary>
public class LeagueGvEntryReadyInfoRequest : RequestPacket
{
    public LeagueGvEntryReadyInfoRequest()
    {
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_LEAGUE_GV_ENTRY_READY_INFO;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
    }
}

/// <summary>
/// GvG状態取得リクエストパケットクラス
/// </summary>
public class LeagueGvStatusGetRequest : RequestPacket
{
    /// <summary>
    /// Captured once at construction and sent as the only body field.
    /// </summary>
    private int guild_no;

    public LeagueGvStatusGetRequest(int guild_no)
    {
        this.guild_no = guild_no;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_LEAGUE_GV_GET_STATUS;
        }
    }

    public void WriteRequestBody(BinaryOutputStream request)
    {
        // The body is exactly one int, the guild number given to the constructor.
        request.WriteInt(guild_no);
    }
}

/// <summary>
/// ランキングリクエストパケットクラス
/// </summary>
public class LeagueGvRankingRequest : RequestPacket
{
    /// <summary>
    /// Passed through unchanged as the first body field.
    /// </summary>
    private int type;
    private bool is_last;

    public LeagueGvRankingRequest(int type, bool is_last)
    {
        this.type = type;
        this.is_last = is_last;
    }

    public PacketType packetType
    {
        get
        {
            return PacketType.PACKET_TYPE_LEAGUE_GVG_RANKING;
        }
    }

    /// <summary>
    /// The field order is the wire layout: the int type precedes the bool is_last, and swapping the
    /// two writes would change the bytes sent.
    /// </summary>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        request.WriteInt(type);
        request.WriteBool(is_last);
    }
    
}

/// <summary>
/// 初期化レスポンスパケットクラス
/// </summary>
public class LeagueDataInitResponse : ResponsePacket
{
    public ServerApiResult result;

    public LeagueDataInitResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Only a result code is read. Casting an int to an enum does not validate it, so an
        // unlisted code is kept as its raw value.
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// 状態取得レスポンスパケットクラス
/// </summary>
public class LeagueStatusGetResponse : ResponsePacket
{
    public int stamina;
    /// <summary>
    /// Built from a whole number of seconds on the wire.
    /// </summary>
    public TimeSpan staminaRecoverTime;
    public int month_point;
    public int rank;
    public int week_point;
    public int[] point_reward_receive;
    public int rank_point;
    public int total_ranking_rank;
    public int feture_ranking_rank;
    public int ticket_use_count;

    public LeagueStatusGetResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        stamina = response.ReadInt();
        // For example, a wire value of 90 becomes a TimeSpan of 1 minute 30 seconds.
        staminaRecoverTime = TimeSpan.FromSeconds(response.ReadInt());
        month_point = response.ReadInt();
        rank = response.ReadInt();
        // From here on, each group is optional and checked in order. If the stream ends after
        // rank, then week_point, rank_point and both ranking ranks stay 0, and
        // point_reward_receive stays null.
        if (!response.EndOfStream())
        {
            week_point = response.ReadInt();
        }
        if (!response.EndOfStream())
        {
            // Reads a short count followed by that many ints. For example, count 2 followed by 10
            // and 20 gives [10, 20]; count 0 gives an empty array rather than null.
            point_reward_receive = new int[response.ReadShortAsInt()];
            for (int i = 0; i < point_reward_receive.Length; ++i)
            {
                point_reward_receive[i] = response.ReadInt();
            }
        }
        if (!response.EndOfStream())
        {
            rank_point = response.ReadInt();
        }
        // The two ranking ranks are one group under a single check, so the second int is read
        // without its own EndOfStream test.
        if (!response.EndOfStream())
        {
            total_ranking_rank = response.ReadInt();
            feture_ranking_rank = response.ReadInt();
        }
        if (!response.EndOfStream())
		{
			ticket_use_count = response.ReadInt();
		}

		// Returns true even when trailing groups are absent; missing data shows up only as default
		// field values.
		return true;
    }
}

public class LeagueEntryResponse : ResponsePacket
{
    public ServerApiResult result;
	public int waitDuration_sec;

	public LeagueEntryResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        // Read unconditionally after the result, so the payload must hold both ints whatever the
        // result code.
        waitDuration_sec = response.ReadInt();

        return true;
    }
}

public class LeagueEntryCancelResponse : ResponsePacket
{
    public ServerApiResult result;
    
    public LeagueEntryCancelResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        
        return true;
    }
}

public class LeaguePvRankingResponse : ResponsePacket
{
    /// <summary>
    /// Starts as an empty array, so callers see Length 0 instead of null before a response is
    /// parsed.
    /// </summary>
    public PvpTotalRanking[] infoS = new PvpTotalRanking[0];

    public LeaguePvRankingResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Each entry is laid out as an int point, an int character number, a job byte, a level
        // short, a name string and an int league rank.
        infoS = new PvpTotalRanking[response.ReadShortAsInt()];
        for (int i = 0; i < infoS.Length; ++i)
        {
            PvpTotalRanking info = new PvpTotalRanking();
            info.pvp_point = response.ReadInt();
            info.character_no = response.ReadInt();
            info.job_no = response.ReadByteAsInt();
            info.level = response.ReadShortAsInt();
            info.name = response.ReadStdString(false);
            info.league_rank = response.ReadInt();
            // league_response marks entries built by a league packet. sort_index keeps the
            // server's order, so the first entry gets 0.
            info.league_response = true;
            info.sort_index = i;
            infoS[i] = info;
        }
        // An optional trailer of one int per entry, in the same order as the entries, supplies
        // league_RankingRank. Without the trailer, each entry keeps its default.
        if (!response.EndOfStream())
        {
            for (int i = 0; i < infoS.Length; ++i)
            {
                infoS[i].league_RankingRank = response.ReadInt();
            }
        }
        return true;
    }
}

public class LeagueListEntryResponse : ResponsePacket
{
    public LeagueEntryInfo[] infoS = new LeagueEntryInfo[0];

    public LeagueListEntryResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // A short count, then four ints per entry in the order rule, rank, current joiners and
        // maximum joiners.
        infoS = new LeagueEntryInfo[response.ReadShortAsInt()];
        for (int i = 0; i < infoS.Length; ++i)
        {
            LeagueEntryInfo info = new LeagueEntryInfo();
            info.entry_rule = response.ReadInt();
            info.rank = response.ReadInt();
            info.cur_join_num = response.ReadInt();
            info.max_join_num = response.ReadInt();
            infoS[i] = info;
        }
        return true;
    }
}

public class LeagueMatchingInfoResponse : ResponsePacket
{
	public ServerApiResult result;
	public int waitDuration_sec;

	public LeagueMatchingInfoResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// Same two-int layout as LeagueEntryResponse: the result code, then the wait in seconds.
		result = (ServerApiResult)response.ReadInt();
		waitDuration_sec = response.ReadInt();
		
		return true;
	}
}

public class LeagueResultGetResponse : ResponsePacket
{
    public int freeDeathMatchTotalPlay;
    public int[] freeDeathMatchMatchRankS;
    public int teamDeathMatchTotalPlay;
    public int teamDeathMatchWin;
    public int teamDeathMatchLose;
    public int rankMatchTotalTotalPlay;
    public int rankMatchTotalWin;
    public int rankMatchTotalLose;
    public int rankMatchTotalDraw;
    public int rankMatchSeasonTotalPlay;
    public int rankMatchSeasonWin;
    public int rankMatchSeasonLose;
    public int rankMatchSeasonDraw;

    public LeagueResultGetResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        freeDeathMatchTotalPlay = response.ReadInt();
        // The rank list sits between the total play count and the team-match counts, so exactly
        // count ints must be consumed for the team fields to line up.
        freeDeathMatchMatchRankS = new int[response.ReadShortAsInt()];
        for (int i = 0; i < freeDeathMatchMatchRankS.Length; ++i)
        {
            freeDeathMatchMatchRankS[i] = response.ReadInt();
        }
        teamDeathMatchTotalPlay = response.ReadInt();
        teamDeathMatchWin = response.ReadInt();
        teamDeathMatchLose = response.ReadInt();
        // The eight rank-match counters form one optional block. All eight are read together or
        // none are, so a partial block is never expected.
        if (!response.EndOfStream())
        {
            rankMatchTotalTotalPlay = response.ReadInt();
            rankMatchTotalWin = response.ReadInt();
            rankMatchTotalLose = response.ReadInt();
            rankMatchTotalDraw = response.ReadInt();
            rankMatchSeasonTotalPlay = response.ReadInt();
            rankMatchSeasonWin = response.ReadInt();
            rankMatchSeasonLose = response.ReadInt();
            rankMatchSeasonDraw = response.ReadInt();
        }
        return true;
    }
}

/// <summary>
/// 初期化レスポンスパケットクラス
/// </summary>
public class LeagueGvDataInitResponse : ResponsePacket
{
    public ServerApiResult result;

    public LeagueGvDataInitResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Only a result code is read, the same layout as LeagueDataInitResponse.
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// 入場登録レスポンスパケットクラス
/// </summary>
public class LeagueGvEntryReadyResponse : ResponsePacket
{
    public ServerApiResult result;
    public int rank;
    public int waitNum;
    public int waitMax;
    public LeagueGvEntryReadyChrInfo[] chrInfoS;
    public int entryStartMinNum;

    public LeagueGvEntryReadyResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        
        //ギルドに所属していれば必ずデータが来る。
        if (response.ReadBool())
        {
            // When the leading flag is false, every later field keeps its default: the ints stay 0
            // and chrInfoS stays null.
            rank = response.ReadInt();
            waitNum = response.ReadInt();
            waitMax = response.ReadInt();
            // Per character, the fields are number, name, level and job. Here level and job are
            // full ints, unlike the byte job and short level in the PvP ranking entries.
            chrInfoS = new LeagueGvEntryReadyChrInfo[response.ReadShortAsInt()];
            for (int i = 0; i < chrInfoS.Length; ++i)
            {
                LeagueGvEntryReadyChrInfo info = new LeagueGvEntryReadyChrInfo();
                info.character_no = response.ReadInt();
                info.name = response.ReadStdString(false);
                info.level = response.ReadInt();
                info.job_no = response.ReadInt();
                chrInfoS[i] = info;
            }

            //必ずデータ入ってる仕様にしないと、データがあるか無いかわからないので、旧式も残しておく。
            entryStartMinNum = 3;
            // entryStartMinNum is set to 3 just before this check. A payload without the trailing
            // int therefore yields 3, and one that carries it overwrites the value.
            if (!response.EndOfStream())
            {
                entryStartMinNum = response.ReadInt();
            }
        }

        return true;
    }
}

/// <summary>
/// 入場登録中取消レスポンスパケットクラス
/// </summary>
public class LeagueGvEntryReadyCancelResponse : ResponsePacket
{
    public ServerApiResult result;

    public LeagueGvEntryReadyCancelResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// 入場登録時情報レスポンスパケットクラス
/// </summary>
public class LeagueGvEntryReadyInfoResponse : ResponsePacket
{
    public ServerApiResult result;
    public int rank;
    public int waitNum;
    public int waitMax;
    public LeagueGvEntryReadyChrInfo[] chrInfoS;
    public int entryStartMinNum;

    public LeagueGvEntryReadyInfoResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Parses exactly the same layout as LeagueGvEntryReadyResponse, field for field, including
        // the flag-guarded block and the fallback to 3.
        result = (ServerApiResult)response.ReadInt();

        //ギルドに所属していれば必ずデータが来る。
        if (response.ReadBool())
        {
            rank = response.ReadInt();
            waitNum = response.ReadInt();
            waitMax = response.ReadInt();
            chrInfoS = new LeagueGvEntryReadyChrInfo[response.ReadShortAsInt()];
            for (int i = 0; i < chrInfoS.Length; ++i)
            {
                LeagueGvEntryReadyChrInfo info = new LeagueGvEntryReadyChrInfo();
                info.character_no = response.ReadInt();
                info.name = response.ReadStdString(false);
                info.level = response.ReadInt();
                info.job_no = response.ReadInt();
                chrInfoS[i] = info;
            }

            //必ずデータ入ってる仕様にしないと、データがあるか無いかわからないので旧式も残しておく。
            entryStartMinNum = 3;
            // Same fallback as in the entry-ready response: the value stays 3 unless a trailing
            // int is present.
            if (!response.EndOfStream())
            {
                entryStartMinNum = response.ReadInt();
            }
        }

        return true;
    }
}

/// <summary>
/// GvG状態取得レスポンスパケットクラス
/// </summary>
public class LeagueGvStatusGetResponse : ResponsePacket
{
    public int month_point;
    public int week_point;
    public int[] point_reward_receive;

    public LeagueGvStatusGetResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Unlike LeagueStatusGetResponse, no field here is guarded by EndOfStream. Both points and
        // the reward list are always read.
        month_point = response.ReadInt();
        week_point = response.ReadInt();
        // A short count and then that many ints. A count of 0 yields an empty array.
        point_reward_receive = new int[response.ReadShortAsInt()];
        for (int i = 0; i < point_reward_receive.Length; ++i)
        {
            point_reward_receive[i] = response.ReadInt();
        }

        return true;
    }
}

/// <summary>
/// ソロランキングレスポンスパケットクラス
/// </summary>
public class LeagueGvRankingResponse : ResponsePacket
{
    public PvpTotalRanking[] infoS = new PvpTotalRanking[0];

    public LeagueGvRankingResponse()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Each entry carries only point, character number and name. Job, level, league rank and
        // sort_index are not assigned here.
        infoS = new PvpTotalRanking[response.ReadShortAsInt()];
        for (int i = 0; i < infoS.Length; ++i)
        {
            PvpTotalRanking info = new PvpTotalRanking();
            info.pvp_point = response.ReadInt();
            info.character_no = response.ReadInt();
            info.name = response.ReadStdString(false);
            info.league_response = true;
            infoS[i] = info;
        }
        return true;
    }
}
