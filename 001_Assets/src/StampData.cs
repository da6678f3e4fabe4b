/*
 * Loads stamp records from a binary table into the DataDicAbstract base, keyed by id, and finds
 * them by id or by predicate. Each record holds an image name, an unlock type and id, and a
 * display name. When the language is not Japanese, the name is replaced by the
 * StringTable.XlsDataDictionary entry for Stamp{id}_1, unpadded, if one exists.
 */
using System;
using System.Collections.Generic;
using Avabel;

public class StampData : DataDicAbstract<int, StampElement>
{
	public StampData()
	{
	}

	public override bool Create(byte[] bytes)
	{
		return Create(bytes,
			(r) => ReadKey(r),
			(r) => ReadElement(r),
			(element) => KeyGet(element)
		);
	}

	int KeyGet(StampElement element)
	{
		return element.id;
	}

	int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	StampElement ReadElement(BinaryStreamReader reader)
	{
		StampElement element = new StampElement();

		element.id = reader.ReadInt();
		element.imageName = reader.ReadShortString();
		// Any int is cast as is, so a code outside UnlockType stays a bare number.
		element.unlockType = (StampElement.UnlockType)reader.ReadInt();
		element.unlockId = reader.ReadInt();
		element.stampName = reader.ReadShortString();

		// 言語別
		if (StringTable.languageType != LanguageType.Japanese)
		{
			string stampName = string.Empty;
			if (StringTable.XlsDataDictionary.TryGetValue(string.Format("Stamp{0}_1", element.id), out stampName))
				element.stampName = stampName;				
		}
		return element;
	}

	public StampElement Find(int id)
	{
		return FindInternal(id);
	}

	public List<StampElement> FindAll(Predicate<StampElement> predicate)
	{
		return FindAllInternal(predicate);
	}
}

public class StampElement
{
	public int id;
	public string imageName;
	public UnlockType unlockType;
	public int unlockId;
	public string stampName;

	public enum UnlockType
	{
		None = 0,
		Default = 1,
		Quest = 2,
		Item = 3,
		ENABLE_UNLOCK = 4,
	}
}
