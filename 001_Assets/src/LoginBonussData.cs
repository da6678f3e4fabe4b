/*
 * Parses a versioned binary table of per-day bonus entries into an array and remembers the entry
 * with the highest day. Create(byte[]) wraps the bytes in a stream and passes it to
 * create(InputStream). That method first clears earlier results with dispose, then reads a header
 * version and an element count, then reads each element after seeking to it. find and getFinalDay
 * only read what the last load stored, and GetBonusDetailInfo chooses between an element's two
 * reward sets.
 */
using Avabel;

/// <summary>
/// LoginBonussデータ
/// </summary>
public class LoginBonussData : Avabel.ICreate
{
public int						element_count;
public LoginBonussElement[]		elements;
/// <summary>
/// Entry with the largest day seen during the last load; it stays null while nothing is loaded and
/// is reset by dispose.
/// </summary>
LoginBonussElement finalDayData;

public LoginBonussData()
{
	element_count	= 0;
	elements		= null;
	finalDayData = null;
}

public bool Create(byte[] bytes)
{
	return create(bytes, bytes.Length);
}

public bool create(byte[] bytes, int size)
/// リソースクラスのデータ読み込み
{
	ByteArrayInputStream b_ist = new ByteArrayInputStream(bytes, size);

	if (b_ist == null)
	{
		return false;
	}

	bool ret_flag = create(b_ist);

	b_ist = null;

	return ret_flag;
}

public bool create(InputStream ist)
/// リソースクラスの生成
{
	dispose();
	
	FileDataInputStream	dis = new FileDataInputStream(ist);

	short version;
	// The version decides which optional field groups follow in each element, so with version 0
	// the item and coin fields keep their default of zero.
	dis.readHeader(out version);

	element_count	= dis.readInt();

	if (element_count > 0)
	{
		elements = new LoginBonussElement[element_count];
	}

	for (int	i=0;i < element_count; ++i)
	{
		dis.seekElementAt(i);
		
		// 変数にエレメントポインタを格納する
		LoginBonussElement element_pointer = elements[i] = new LoginBonussElement();

		element_pointer.day		= dis.readShort();
		element_pointer.point	= dis.readInt();
		
		if (version >= 1)
		{
			element_pointer.item_no				= dis.readInt();
			element_pointer.item_num			= dis.readInt();
			element_pointer.gain_shop_coin		= dis.readInt();
			element_pointer.gain_gacha_ticket	= dis.readInt();

		}

		if (version >= 2)
		{
			element_pointer.item_no_2nd				= dis.readInt();
			element_pointer.item_num_2nd			= dis.readInt();
			element_pointer.gain_shop_coin_2nd		= dis.readInt();
			element_pointer.gain_gacha_ticket_2nd	= dis.readInt();
		}

		// The strict comparison keeps the first of several elements that share the highest day;
		// for example, days 1, 7, 7 keep the first 7.
		if (finalDayData == null || ((finalDayData != null) && (finalDayData.day < element_pointer.day)))
		{
			finalDayData = element_pointer;
		}
	}

	return	true;
}

public void dispose()
/// リソースクラスの破棄
{
	if ( elements != null )
	{
		for ( int	i=0;i < element_count; ++i )
		{
			if ( elements[i] != null )
			{
				// 各エレメントのポインタを削除する
				elements[i] = null;
			}
		}

		elements		= null;
		element_count	= 0;
		finalDayData = null;
	}
}

/// <summary>
/// Linear scan that returns the first element with a matching day, or null when none matches, so
/// duplicate days resolve to the earliest in file order.
/// </summary>
public LoginBonussElement find(int day)
{
	for (int i = 0; i < element_count; i++)
	{
		if (elements[i].day == day)
		{
			return elements[i];
		}
	}

	return null;
}

public LoginBonussElement getFinalDay()
{
	return finalDayData;
}

}

public class LoginBonussElement
{
public short						day;
public int							point;

public int							item_no;
public int							item_num;
public int							gain_shop_coin;
public int							gain_gacha_ticket;

public int							item_no_2nd;
public int							item_num_2nd;
public int							gain_shop_coin_2nd;
public int							gain_gacha_ticket_2nd;

public LoginBonussElement()
{
}

/// <summary>
/// Copies the first reward set, then overwrites all four outputs with the second set when
/// is2ndCycle is true, so every out parameter is assigned on both paths.
/// </summary>
public void GetBonusDetailInfo(bool is2ndCycle, out int dst_item_no, out int dst_item_num, out int dst_gain_shop_coin, out int dst_gain_gacha_ticket)
{
	dst_item_no = item_no;
	dst_item_num = item_num;
	dst_gain_shop_coin = gain_shop_coin;
	dst_gain_gacha_ticket = gain_gacha_ticket;

	if (is2ndCycle)
	{
		dst_item_no = item_no_2nd;
		dst_item_num = item_num_2nd;
		dst_gain_shop_coin = gain_shop_coin_2nd;
		dst_gain_gacha_ticket = gain_gacha_ticket_2nd;
	}
}

}
