/*
 * Parses pickup event records from a versioned binary stream into eventList. Create wraps the
 * bytes in a stream and hands it to create(InputStream). That method clears the list first, so
 * each load replaces the earlier contents rather than adding to them.
 */
using System.Collections.Generic;
using Avabel;

public class PickupEventData : ICreate
{

	/// <summary>
	/// This is the same list that eventLists returns, and Clear empties it in place rather than
	/// replacing it.
	/// </summary>
	public List<PickupEventElement> eventList = new List<PickupEventElement>();

	public PickupEventData()
	{
	}

	public List<PickupEventElement> eventLists
	{
		get { return eventList; }
	}

	//#####################################################
	public bool Create(byte[] bytes)
	{
		return this.create(bytes, bytes.Length);
	}

	//#####################################################
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
		if (ist == null)
		{
			return false;
		}
		bool result = this.create(ist);
		ist = null;
		return result;
	}

	//#####################################################
	public bool create(InputStream ist)
	{
		// Clearing first keeps a second load from adding duplicates to the events already held.
		this.Clear();
		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);

		int i;
		int element_count = dis.readInt();

		for (i = 0; i < element_count; ++i)
		{
			// Each record is read from its own seek offset, so bytes that this code does not read
			// cannot shift the next record.
			dis.seekElementAt(i);
			PickupEventElement element = new PickupEventElement();
			element.eventNo = dis.readInt();
			element.locale = dis.readUtf8Len1();
			element.title = dis.readUtf8Len1();
			element.titleSize = dis.readUtf8Len1();
			element.startDate = dis.readUtf8Len1();
			element.endDate = dis.readUtf8Len1();
			element.description = dis.readUtf8Len2();
			element.npcNo = dis.readInt();
			element.detailsWebURL = dis.readUtf8Len1();
			element.bannerImageURL = dis.readUtf8Len1();
			element.dispStartDate = dis.readUtf8Len1();
			element.dispEndDate = dis.readUtf8Len1();

			// 表示レベル追加
			if( version >= 3 )
			{
				element.dispMinLv = dis.readShort();
				element.dispMaxLv = dis.readShort();
				element.gachaId = dis.readInt();
			}
			this.eventList.Add(element);
		}

		// Returns true once every record is read, whatever the records contain.
		return true;
	}

	//#####################################################
	public void Clear()
	{
		this.eventList.Clear();
	}
}
