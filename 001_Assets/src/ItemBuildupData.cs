/*
 * Holds upgrade rules for equipment. Each row is keyed by equipment kind, level and upgrade count
 * and gives an increase, a success rate, a cost and a required item. create reads a header and a
 * count and then each record in turn. find scans linearly for the matching row.
 */
using UnityEngine;

public class ItemBuildupData
{
	public int element_count;
	public ItemBuildupElement[] elements;

	public ItemBuildupData()
	{
		element_count = 0;
		elements = null;
	}

	// 配列を指定してデータ生成
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if (bis == null) { return false; }

		bool bRes = create(bis);

		bis = null;

		return bRes;
	}

	// 指定ストリームからデータを生成
	public bool create(InputStream ist)
	{
		// Old rows are dropped first; a count of zero or less leaves elements null, and find then
		// returns null.
		dispose();
		
		FileDataInputStream dis = new FileDataInputStream(ist);

		dis.readHeader();

		element_count = dis.readInt();
		if (0 < element_count)
		{
			elements = new ItemBuildupElement[element_count];
		}

		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);

			ItemBuildupElement element = elements[i] = new ItemBuildupElement();
			element.equipKind = dis.readByte();
			element.equipLv = dis.readByte();
			element.upgradeNum = dis.readByte();
			element.increase = dis.readShort();
			element.success = dis.readFloat();
			element.cost = dis.readFloat();
			element.useItemNo = dis.readInt();
			element.useItemCount = dis.readByte();
		}

		return true;
	}

	// 削除処理
	public void dispose()
	{
		if (elements != null)
		{
			for (int i = 0; i < element_count; i++)
			{
				if (elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	public ItemBuildupElement find(
		ItemBuildupElement.EquipKind	inItemKind,
		byte							inItemLv,
		int								inUpgradeNum)
	{
		for (int i = 0; i < element_count; i++)
		{
			// The arguments are cast to byte before comparison, so an upgrade count of 257 matches
			// a row stored as 1.
			if (elements[i].equipKind  == (byte)inItemKind &&
				elements[i].equipLv    == inItemLv &&
				elements[i].upgradeNum == (byte)inUpgradeNum)
			{
				return elements[i];
			}
		}
		return null;
	}
}

public class ItemBuildupElement
{
	public byte equipKind;
	public byte equipLv;
	public byte upgradeNum;
	public short increase;
	public float success;
	public float cost;
	public int useItemNo;
	public byte useItemCount;

	/// <summary>
	/// These values are compared against the byte stored in equipKind, for weapons and clothing.
	/// </summary>
	public enum EquipKind
	{
		WEAPON	= 2,
		CLOTH	= 3,
	}
}
