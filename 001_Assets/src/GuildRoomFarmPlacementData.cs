/// <summary>
/// Loads farm placement records from a binary buffer, grouped by facility_id through the key getter
/// given to Create. Find narrows one facility's list to a single kind and index.
/// </summary>
public class GuildRoomFarmPlacementData : Avabel.DataListAbstract<
int,
GuildRoomFarmPlacementElement
>
{
	public GuildRoomFarmPlacementData() {}

	public override bool Create(byte[] bytes)
	{
		return Create(
			bytes,
			(reader) => ReadKey(reader), // キー取得メソッド
			(reader) => ReadElement(reader), // 要素読み込みメソッド
			(element) => KeyGet(element) // 要素からのキー取得メソッド
		);
	}

	int KeyGet(GuildRoomFarmPlacementElement element)
	{
		return element.facility_id;
	}

	int ReadKey(Avabel.BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	GuildRoomFarmPlacementElement ReadElement(Avabel.BinaryStreamReader reader)
	{
		// The four ints are read in this fixed order, which must match the buffer layout.
		return new GuildRoomFarmPlacementElement
		{
			facility_id = reader.ReadInt(),
			kind = reader.ReadInt(),
			index = reader.ReadInt(),
			npc_id = reader.ReadInt(),
		};
	}

	public GuildRoomFarmPlacementElement Find(int facility_id, int kind, int index) {
		var element_list = FindInternal(facility_id);
		// Returns the first element matching both kind and index, or null when none matches.
		return element_list.Find(
			check => check.kind == kind && check.index == index
		);
	}
}
