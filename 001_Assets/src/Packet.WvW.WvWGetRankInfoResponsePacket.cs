/// <summary>
/// Reads WvW rank info after the int result. The four rank counters are read only when the result
/// is GAMEAPIRESULT_OK and bytes remain. playRankTime is read separately whenever bytes are still
/// left, even for a failed result, and any field not read keeps zero. ToString prints all six
/// values only for an OK result, as in "Result:GAMEAPIRESULT_OK rankId:2 ... play_rank_time:30";
/// otherwise it prints just "Result:" and the result, so a playRankTime read on failure is not
/// shown.
/// </summary>
public class WvWGetRankInfoResponsePacket : ResponsePacket
{
	public WvWGetRankInfoResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public int RankId
	{
		get
		{
			return this.rankId;
		}
	}

	public int DefeatPlayerCount
	{
		get
		{
			return this.defeatPlayerCount;
		}
	}

	public int DestroyObeliskCount
	{
		get
		{
			return this.destroyObeliskCount;
		}
	}

	public int DestroyCoreCount
	{
		get
		{
			return this.destroyCoreCount;
		}
	}

	public int PlayRankTime
	{
		get
		{
			return this.playRankTime;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		if (this.result == ServerApiResult.GAMEAPIRESULT_OK && !response.EndOfStream())
		{
			this.rankId = response.ReadInt();
			this.defeatPlayerCount = response.ReadInt();
			this.destroyObeliskCount = response.ReadInt();
			this.destroyCoreCount = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			this.playRankTime = response.ReadInt();
		}
		return true;
	}

	public override string ToString()
	{
		if (this.result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			return string.Concat(new object[]
			{
				"Result:",
				this.result,
				" rankId:",
				this.rankId,
				" defeatPlayerCount:",
				this.defeatPlayerCount,
				" destroyObeliskCount:",
				this.destroyObeliskCount,
				" destroyCoreCount:",
				this.destroyCoreCount,
				" play_rank_time:",
				this.playRankTime
			});
		}
		return "Result:" + this.result;
	}

	private ServerApiResult result;

	private int rankId;

	private int defeatPlayerCount;

	private int destroyObeliskCount;

	private int destroyCoreCount;

	private int playRankTime;
}
