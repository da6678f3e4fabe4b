/*
 * Decodes guild skill numbers, then a short-counted list of index and int millisecond pairs. Each
 * pair sets enable_time on the entry at that index to the local clock at decode time plus the
 * offset; for example, 60000 gives one minute after parsing.
 */
using System;
using UnityEngine;
/// <summary>
///ギルドスキル一覧レスポンスパケット
/// </summary>
public class GuildSkillListResponse : ResponsePacket
{
    /// <summary>情報リスト</summary>
    public GuildSkillInfo[] infoS = new GuildSkillInfo[0];
    
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GuildSkillListResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        this.infoS = new GuildSkillInfo[response.ReadShortAsInt()];
        for(int j=0;j< this.infoS.Length ; j++) {
            var info                    = new GuildSkillInfo();
            info.skill_no               = response.ReadInt();
            this.infoS[j] = info;
        }
        var setCount = response.ReadShortAsInt();
        for ( int j = 0; j < setCount; j++ ) {
            // The index points into infoS as read above and must be below its length. Entries not
            // listed keep their default enable_time.
            var index = response.ReadShortAsInt();
            this.infoS[ index ].enable_time = DateTime.Now.AddMilliseconds( response.ReadInt() );
        }

        return true;
	}
}
