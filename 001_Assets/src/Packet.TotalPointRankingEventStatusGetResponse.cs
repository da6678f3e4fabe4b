/// <summary>
/// Reads the ranking-event status as five ints in fixed order: stamina, its maximum, event id,
/// points and rank. Unlike most replies here, no result code is read first.
/// </summary>
public class TotalPointRankingEventStatusGetResponse : ResponsePacket
{
	public TotalPointRankingEventStatusGetResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.stamina = response.ReadInt();
		this.stamina_max = response.ReadInt();
		this.event_id = response.ReadInt();
		this.ranking_point = response.ReadInt();
		this.ranking_rank = response.ReadInt();
		return true;
	}

	public int stamina;

	public int stamina_max;

	public int event_id;

	public int ranking_point;

	public int ranking_rank;
}
