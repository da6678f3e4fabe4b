/*
 * Reads a versioned binary table of WvW event periods and finds the period that contains or
 * follows a given moment. create reads the header version and element count, then seeks to each
 * element and reads its id and its start and end dates; from version 1 on it also reads start and
 * end times. Each WvWTimeTableElement joins its date and time ints into yyyyMMddHHmm text and
 * parses that into the DateTime values the searches compare.
 */
using System;
using System.Collections.Generic;

public class WvWTimeTableData : Avabel.ICreate
{
    public int element_count;
    public WvWTimeTableElement[] elements;

    public WvWTimeTableData()
    {
        element_count = 0;
        elements = null;
    }

    public bool Create(byte[] bytes)
    {
        return create(bytes, bytes.Length);
    }

    public bool create(byte[] bytes, int size) {
        ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
        if (bais == null) return false;
        bool result = create(bais);
        bais = null;

        return result;
    }

    public bool create(InputStream ist) {
        // Clears any earlier load first so old entries are not kept; with a count of 0, elements
        // stays null and every lookup returns null.
        dispose();

        FileDataInputStream dis = new FileDataInputStream(ist);
        short version;
        dis.readHeader(out version);
        element_count = dis.readInt();

        if (element_count > 0) {
            elements = new WvWTimeTableElement[element_count];
        }

        for (int i = 0; i < element_count; ++i) {
            dis.seekElementAt(i);

            WvWTimeTableElement element = elements[i] = new WvWTimeTableElement();
            element.id = dis.readInt();
            element.startDate = dis.readInt();
            element.endDate = dis.readInt();

            if (version >= 1)
            {
                element.startTime = dis.readInt();
                element.endTime = dis.readInt();
            }
            else
            {
                // Files before version 1 carry no times, so both default to 0, which the string
                // conversion turns into 00:00 of the stored day.
                element.startTime = 0;
                element.endTime = 0;
            }
        }

        return true;
    }

    public void dispose() {
        if (elements != null) {
            for (int i = 0; i < element_count; ++i) {
                if (elements[i] != null) {
                    elements[i] = null;
                }
            }
            elements = null;
            element_count = 0;
        }
    }

    public WvWTimeTableElement Find( int id )
    {
        if (elements == null) return null;
        return Array.Find(elements, ele => ele.id == id );
    }
    
    public WvWTimeTableElement FindPeriod( DateTime date )
    {
        if (elements == null) return null;
        // Returns the first element whose open interval holds the date; a date exactly at a start
        // or an end matches neither.
        return Array.Find(elements, (WvWTimeTableElement ele) => ele.CheckPeriodNow(date));
    }

    /// <summary>現在の時刻以降で最も近いものを探す</summary>
    public WvWTimeTableElement FindPeriodNext(DateTime date)
    {
        if (elements == null) return null;
        var elementList = new List<WvWTimeTableElement>(elements);
        // Sorting by latest start first and then taking the last match that starts after date
        // gives the earliest upcoming period; the result is null when nothing starts after date.
        elementList.Sort((ele, ele2) => DateTime.Compare(ele2.StartDate, ele.StartDate));
        return elementList.FindLast((ele) => ele.StartDate > date);
    }
}


public class WvWTimeTableElement
{
    public int id;
    public int startDate;
    public int endDate;
    public int startTime;
    public int endTime;

    public DateTime StartDate { get { return DateTime.ParseExact(StartDateString, "yyyyMMddHHmm", null); } }

    public DateTime EndDate { get { return DateTime.ParseExact(EndDateString, "yyyyMMddHHmm", null); } }

    public string StartDateString
    {
        get
        {
            // Shifts the yyyyMMdd int four digits left and adds the HHmm int, so a startTime of
            // 930 fills the last four digits as 0930. The long multiplier keeps an eight-digit
            // date from overflowing int.
            return (startDate * 10000L + startTime).ToString();
        }
    }

    public string EndDateString
    {
        get
        {
            return (endDate * 10000L + endTime).ToString();
        }
    }

    public bool CheckPeriodNow(DateTime date)
    {
        return date < EndDate && date > StartDate;
    }
}
