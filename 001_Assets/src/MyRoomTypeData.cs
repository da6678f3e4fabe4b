/*
 * Reads room-type records from a versioned binary stream into the elements array inherited from
 * MasterData. When the language is not Japanese, each record's name and description are then
 * replaced with entries from StringTable.XlsDataDictionary. Find looks records up by
 * myroom_type_id.
 */
using System;

public class MyRoomTypeData : MasterData<MyRoomTypeElement>
{
	public MyRoomTypeElement[] elements => base.elements;

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// The new array is assigned to base.elements first, so the records filled in below are the
		// ones later returned by elements and Find.
		MyRoomTypeElement[] array = (base.elements = new MyRoomTypeElement[element_count]);
		MyRoomTypeElement[] array2 = array;
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			MyRoomTypeElement myRoomTypeElement = (array2[i] = new MyRoomTypeElement());
			myRoomTypeElement.myroom_type_id = dis.readInt();
			myRoomTypeElement.type_name = dis.readUtf8Len1();
			myRoomTypeElement.description = dis.readUtf8Len2();
			myRoomTypeElement.field_id = dis.readInt();
			myRoomTypeElement.edit_field_id = dis.readInt();
			myRoomTypeElement.cost_level = dis.readInt();
			myRoomTypeElement.cost_money = dis.readInt();
			// room_size_id is read only from format version 1 on; older data leaves it at its
			// default.
			if (version >= 1)
			{
				myRoomTypeElement.room_size_id = dis.readInt();
			}
		}
		if (StringTable.languageType == LanguageType.Japanese)
		{
			return;
		}
		for (int j = 0; j < element_count; j++)
		{
			MyRoomTypeElement myRoomTypeElement2 = array2[j];
			// The nine-digit zero-padded key is tried before the unpadded one: for id 42 that is
			// "MyRoomType000000042_1", then "MyRoomType42_1". Suffix _1 replaces type_name and _2
			// replaces description.
			if (StringTable.XlsDataDictionary.TryGetValue("MyRoomType" + $"{myRoomTypeElement2.myroom_type_id:000000000}" + "_1", out var value) || StringTable.XlsDataDictionary.TryGetValue("MyRoomType" + myRoomTypeElement2.myroom_type_id + "_1", out value))
			{
				myRoomTypeElement2.type_name = value;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("MyRoomType" + $"{myRoomTypeElement2.myroom_type_id:000000000}" + "_2", out value) || StringTable.XlsDataDictionary.TryGetValue("MyRoomType" + myRoomTypeElement2.myroom_type_id + "_2", out value))
			{
				myRoomTypeElement2.description = value;
			}
		}
	}

	public MyRoomTypeElement Find(int id)
	{
		MyRoomTypeElement[] array = base.elements;
		if (array == null)
		{
			return null;
		}
		// Returns the first match in array order, so a later record with the same id is never
		// reached.
		int num = Array.FindIndex(array, (MyRoomTypeElement element) => element.myroom_type_id == id);
		if (0 <= num)
		{
			return array[num];
		}
		return null;
	}
}
