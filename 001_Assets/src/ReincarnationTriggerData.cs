/// <summary>
/// Loads per-count reincarnation trigger rows, each with a lower level limit and a quest number,
/// from a binary master file, and finds the row for a given count.
/// </summary>
public class ReincarnationTriggerData : MasterData<ReincarnationTriggerElement>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var elements = this.elements = new ReincarnationTriggerElement[element_count];

		for(int i=0; i<element_count; i++)
		{
			dis.seekElementAt(i);

			var ele = elements[i] = new ReincarnationTriggerElement();
			ele.reincarnation_count	= dis.readInt();
			ele.lower_limit_lv		= dis.readInt();
			ele.quest_no			= dis.readInt();
		}
	}

    /// <summary>
    /// 条件取得.
    /// </summary>
    public ReincarnationTriggerElement find(int reincarnation_count)
    {
        var elements = this.elements;
        // A negative count returns null before any scan; otherwise the result is the first row
        // with an equal count, or null.
        if (reincarnation_count < 0)
        {
            return null;
        }

        for (int i = 0, num = elements.Length; i < num; ++i)
        {
            if (elements[i].reincarnation_count == reincarnation_count)
                return elements[i];
        }

        return null;
    }
}
