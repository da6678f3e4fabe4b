/// <summary>
/// One filter row for an NPC. It passes only when wvw rank, reincarnation and level each fall
/// within their inclusive range, so a range whose lower limit exceeds its upper limit never passes.
/// </summary>
public class NPCFilterElement
{
	public class Range
	{
		public int lower_limit;

		public int upper_limit;

		public bool IsInRange(int value)
		{
			if (lower_limit <= value)
			{
				return value <= upper_limit;
			}
			return false;
		}
	}

	public int npc_id;

	public Range wvw_rank = new Range();

	public Range reincarnation = new Range();

	public Range level = new Range();

	public bool IsDisplay(int wvw_rank, int reincarnation, int level)
	{
		if (this.wvw_rank.IsInRange(wvw_rank) && this.reincarnation.IsInRange(reincarnation))
		{
			return this.level.IsInRange(level);
		}
		return false;
	}
}
