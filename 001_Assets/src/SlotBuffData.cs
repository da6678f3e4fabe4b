/*
 * Loads slot buff records from a binary table into the DataDicAbstract base, keyed by
 * slot_buff_id, and finds them by id. ReadElement reads each record in file order and keeps the
 * id, overlap flag, info text and crystal-case flag. On non-Japanese languages it replaces the
 * text from StringTable.XlsDataDictionary. SlotBuffElement returns the stored text with a
 * string-table suffix added whenever the buff is not overlapping.
 */
using System;
using Avabel;

public class SlotBuffData : DataDicAbstract<int, SlotBuffElement>
{
	public SlotBuffData()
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

	int KeyGet(SlotBuffElement element)
	{
		return element.slot_buff_id;
	}

	int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	SlotBuffElement ReadElement(BinaryStreamReader reader)
	{
		SlotBuffElement element = new SlotBuffElement();

		element.slot_buff_id = reader.ReadInt();
		// 基礎バフ
		reader.ReadInt();
		// Any nonzero byte counts as overlapping.
		element.isOverlap = reader.ReadByte() == 0 ? false : true;
		element.buff_info_text = reader.ReadShortString();
		// スロット1-5-200
		reader.ReadByte();
		element.isReflectedCrystalCase = reader.ReadInt() > 0;

		// 言語別
		if (StringTable.languageType != LanguageType.Japanese)
		{
			string buffInfoText;
			// The || stops at the first key found. It tries the seven-digit padded form first,
			// "SlotBuff0000042_1" for id 42, and then "SlotBuff42_1".
			if (StringTable.XlsDataDictionary.TryGetValue("SlotBuff" + string.Format("{0:0000000}", element.slot_buff_id) + "_1", out buffInfoText)
				|| StringTable.XlsDataDictionary.TryGetValue("SlotBuff" + element.slot_buff_id + "_1", out buffInfoText))
			{
				element.buff_info_text = buffInfoText;
			}
		}

		return element;
	}

	public SlotBuffElement find(int slot_buff_id)
	{
		return FindInternal(slot_buff_id);
	}
}

public class SlotBuffElement
{
	public int slot_buff_id;
	public bool isOverlap;
	private string _buff_info_text;
	public bool isReflectedCrystalCase;

	public SlotBuffElement()
	{
		slot_buff_id = 0;
		isOverlap = false;
		buff_info_text = String.Empty;
	}

	public string buff_info_text
	{
		get
		{
			// Only the getter adds the suffix, so the setter and the localized text store the bare
			// text.
			if (!isOverlap)
			{
				return _buff_info_text + StringTable.GetStringTable(StringTable.TableData.SlotBuffDataUI1);
			}
			else
			{
				return _buff_info_text;
			}
		}

		set
		{
			_buff_info_text = value;
		}
	}
}
