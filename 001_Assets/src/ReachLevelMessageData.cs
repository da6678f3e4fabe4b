/// <summary>
/// 実機周知メッセージ情報
/// </summary>
public class ReachLevelMessageData : MasterData<ReachLevelMessageElement>
{
	/// <summary>
	/// 配列作成
	/// </summary>
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// The array is assigned to elements before it is filled. Each record is read after seeking
		// to its index, as two ints in order: character level, then reincarnation count.
		ReachLevelMessageElement[] work = new ReachLevelMessageElement[element_count];
		elements = work;

		for (int i=0; i < element_count; ++i)
		{
			dis.seekElementAt(i);
			ReachLevelMessageElement element = work[i] = new ReachLevelMessageElement();

			element.character_level		= dis.readInt();
			element.reincarnation_count	= dis.readInt();
		}
	}

	public ReachLevelMessageElement			Find(int character_level, int reincarnation_count)
	{
		// The callback keeps whatever record the base Find passes to it, and null is returned if
		// none is passed. The predicate needs both the level and the reincarnation count to match
		// exactly.
		ReachLevelMessageElement reach_level_message = null;
		Find(
			(ReachLevelMessageElement result)=>{ reach_level_message = result; },
			(ReachLevelMessageElement element)=>{ return (element.character_level==character_level && element.reincarnation_count==reincarnation_count); } );
		return reach_level_message;
	}
}

/// <summary>
/// 実機周知メッセージ
/// </summary>
public class ReachLevelMessageElement
{
	public int character_level;
	public int reincarnation_count;
};
