/// <summary>
/// Loads farm effect records from a binary buffer and picks one by state and bonus. Create passes
/// the base class a key reader, an element reader and a key getter, so records are grouped by kind.
/// Find then searches the list stored under a kind.
/// </summary>
public class GuildRoomFarmEffectData : Avabel.DataListAbstract<
int,
GuildRoomFarmEffectElement
>
{
	public enum State {
		kEmpty = 1,
		kInSeed = 2,
		kHarvest = 3
	}

	public GuildRoomFarmEffectData() {}

	public override bool Create(byte[] bytes)
	{
		return Create(
			bytes,
			(reader) => ReadKey(reader), // キー取得メソッド
			(reader) => ReadElement(reader), // 要素読み込みメソッド
			(element) => KeyGet(element) // 要素からのキー取得メソッド
		);
	}

	int KeyGet(GuildRoomFarmEffectElement element)
	{
		return element.kind;
	}

	int ReadKey(Avabel.BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	GuildRoomFarmEffectElement ReadElement(Avabel.BinaryStreamReader reader)
	{
		// Fields are read in this fixed order, and the order must match the buffer layout.
		return new GuildRoomFarmEffectElement
		{
			kind = reader.ReadInt(),
			state = reader.ReadInt(),
			effect_id = reader.ReadShortString(),
			bonus_value = reader.ReadInt(),
		};
	}

	/// <summary>
	/// An exact state and bonus match wins. Otherwise a positive bonus falls back to that state's
	/// bonus-0 entry, while zero or a negative bonus returns null. For example, bonus 5 with no
	/// bonus-5 row returns the bonus-0 row.
	/// </summary>
	public GuildRoomFarmEffectElement Find(int kind, int state, int bonus_value) {
		var element_list = FindInternal(kind);
		var find_element = element_list.Find(
			check => check.state == state && check.bonus_value == bonus_value
		);
		if (find_element != null) {
			return find_element;
		} else if (bonus_value <= 0) {
			return null;
		}
		find_element = element_list.Find(
			check => check.state == state && check.bonus_value == 0
		);
		if (find_element != null) {
			return find_element;
		} else {
			return null;
		}
	}
}
