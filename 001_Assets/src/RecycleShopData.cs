/*
 * Loads recycle shop product rows from a binary master file and answers lookups over them. Create
 * picks a reader for the data version, seeks to each element and fills a new RecycleShopElement.
 * Version 1 reads the version 0 fields followed by a locale CSV, and any unknown version falls
 * back to the version 0 layout. Start and end times arrive as text and are parsed by ReadDateTime.
 * The find methods filter the loaded array through the base class Find and FindList callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Avabel;

public class RecycleShopData : MasterData<RecycleShopElement>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        elements = new RecycleShopElement[element_count];

        // The reader is chosen once before the loop, so every element in the file is read with the
        // same layout.
        var readExec = GetVersionReadExec(version);

        for (int i = 0; i < element_count; i++)
        {
            // Seeking by index puts the stream at each record, whatever number of bytes the
            // previous read consumed.
            dis.seekElementAt(i);

            var element = elements[i] = new RecycleShopElement();

            readExec(element, dis);
        }
    }

    protected override ReadExec GetVersionReadExec(short version)
    {
        switch (version)
        {
            case 0:
                return ReadExecVer0;
            case 1:
                return ReadExecVer1;
            default:
                return ReadExecVer0;
        }
    }

    /// <summary>
    /// Expects date and time text separated by one space, with the date split on '/' and the time
    /// on ':'. Missing or empty parts become 1, so a time part "10:30" gives hour 10, minute 30,
    /// second 1. Text with no space returns year 1, month 1, day 1 at 12:00:00. int.Parse throws on
    /// non-numeric parts, and the DateTime constructor throws on out-of-range ones.
    /// </summary>
    private DateTime ReadDateTime(ref string readTarget)
    {
        var splitDateTimeStr = readTarget.Split(' ');
        if (splitDateTimeStr.Length > 1)
        {
			var splitDateStr = splitDateTimeStr[0].Split('/');

			var year = (splitDateStr.Length > 0 && splitDateStr[0] != string.Empty) ? int.Parse(splitDateStr[0]) : 1;
			var summer = (splitDateStr.Length > 1 && splitDateStr[1] != string.Empty) ? int.Parse(splitDateStr[1]) : 1;
			var autumn = (splitDateStr.Length > 2 && splitDateStr[2] != string.Empty) ? int.Parse(splitDateStr[2]) : 1;

			var splitTimeStr = splitDateTimeStr[1].Split(':');

            var hour = (splitTimeStr.Length > 0 && splitTimeStr[0] != string.Empty) ? int.Parse(splitTimeStr[0]) : 1;
			var minute = (splitTimeStr.Length > 1 && splitTimeStr[1] != string.Empty) ? int.Parse(splitTimeStr[1]) : 1;
			var second = (splitTimeStr.Length > 2 && splitTimeStr[2] != string.Empty) ? int.Parse(splitTimeStr[2]) : 1;

			return new DateTime(year, summer, autumn, hour, minute, second);
        }

        return new DateTime(1, 1, 1, 12, 0, 0);
    }

    private void ReadExecVer0(RecycleShopElement element, FileDataInputStream dis)
    {
        element.productID = dis.readInt();
        element.itemID = dis.readInt();
        element.needPoint = dis.readInt();

        // An empty string skips parsing and leaves the default DateTime, which isLimitedTime
        // treats as having no end time.
        var strDateTime = dis.readUtf8Len1();
        if (!string.IsNullOrEmpty(strDateTime))
        {
            element.startDateTime = ReadDateTime(ref strDateTime);
        }

        strDateTime = dis.readUtf8Len1();
        if (!string.IsNullOrEmpty(strDateTime))
        {
            element.endDateTime = ReadDateTime(ref strDateTime);
        }

        element.isSale = dis.readBool();
    }

    private void ReadExecVer1(RecycleShopElement element, FileDataInputStream dis)
    {
        ReadExecVer0(element, dis);

        element.permitLangCSV = dis.readUtf8Len1();
    }

    /// <summary>
    /// Returns the element that the Find callback hands over, or null if the callback never runs.
    /// </summary>
    public RecycleShopElement find(int productID)
    {
        RecycleShopElement ele = null;
        Find(hitsElement => { ele = hitsElement; },
                    check => check.productID == productID);
        return ele;
    }

    public RecycleShopElement[] findSaleArray()
    {
        List<RecycleShopElement> list = null;
        FindList(hitList => { list = hitList; },
                    check => check.isSale);
        return list.ToArray();
    }

    /// <summary>
    /// Elements with no end time keep year 1, so they fail this test for any later date.
    /// </summary>
    public RecycleShopElement[] findLimitedTimeArray(DateTime date)
    {
        List<RecycleShopElement> list = null;
        FindList(hitList => { list = hitList; },
                    check => check.endDateTime > date);
        return list.ToArray();
    }

    /// <summary>
    /// Keeps elements that CheckBuy reports as purchasable at date and that are permitted for the
    /// local language.
    /// </summary>
    public RecycleShopElement[] findArray(DateTime date)
    {
        List<RecycleShopElement> list = null;
        FindList(hitList => { list = hitList; },
                    check => (check.CheckBuy(ref date) && check.isPermitLocal));
        return list.ToArray();
    }
}
