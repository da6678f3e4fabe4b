/*
 * Fills this list with initial equipment item numbers. It reads a header, then an int count, then
 * that many ints, and returns true.
 */
using System.Collections.Generic;
using Avabel;

public class CharacterCreateEquipData : List<int>, ICreate
{
	/// 作成処理
	public bool Create(byte[] bytes)
	{
		var bais   = new ByteArrayInputStream(bytes, bytes.Length);
		var stream = new FileDataInputStream(bais);

		stream.readHeader();
		int count = stream.readInt();
		for (int i = 0; i < count; i++)
		{
			// 初期装備
			int itemNo = stream.readInt();
			// Items are appended without clearing, so calling Create twice keeps the earlier
			// entries.
			Add(itemNo);
		}

		return true;
	}
}
