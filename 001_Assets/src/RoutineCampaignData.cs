/*
 * Builds an array of routine campaign records from a binary master stream and finds them by id.
 * Create reads each record as an id, a start date, an end date and four float multipliers. A date
 * that is missing or fails to parse becomes an open bound. Find scans the array in order.
 */
using System;
using UnityEngine;
using Avabel;

/// <summary>
/// 常設キャンペーンマスタデータ.
/// </summary>
public class RoutineCampaignData : MasterData<RoutineCampaignElement>
{
	protected override void Create( FileDataInputStream dis , short version , int element_count)
	{
        var elements = this.elements = new RoutineCampaignElement[element_count];

        string strDate = null;
        const string DateTimeParseFormat = "yyyy/MM/dd HH:mm:ss";

        for ( int i=0; i<element_count; i++ )
		{
			dis.seekElementAt(i);

            var ele = elements[i] = new RoutineCampaignElement();
            ele.id = dis.readInt();

            strDate = dis.readUtf8Len1();
            // The string must match "yyyy/MM/dd HH:mm:ss" exactly under the invariant culture; if
            // it is empty or fails to parse, the start falls back to the earliest representable
            // date, so the campaign has no lower bound.
            if (string.IsNullOrEmpty(strDate) || !DateTime.TryParseExact(strDate, DateTimeParseFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ele.startDate))
                ele.startDate = new DateTime(1, 1, 1, 0, 0, 0);

            strDate = dis.readUtf8Len1();
            // A missing or unparsable end date becomes the last second of year 9999, which leaves
            // the campaign with no upper bound.
            if (string.IsNullOrEmpty(strDate) || !DateTime.TryParseExact(strDate, DateTimeParseFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ele.endDate))
                ele.endDate = new DateTime(9999, 12, 31, 23, 59, 59);

            // These four reads must stay in stream order after the two date strings, or every
            // later value shifts.
            ele.expMagnification = dis.readFloat();
            ele.jexpMagnification = dis.readFloat();
            ele.moneyMagnification = dis.readFloat();
            ele.dpMagnification = dis.readFloat();
        }
	}

    /// <summary>
    /// 常設キャンペーン要素を取得.
    /// 見つからない場合は null.
    /// </summary>
    /// <param name="id">キャンペーンID.</param>
    public RoutineCampaignElement Find(int id)
    {
        var elements = this.elements;
        if (elements == null)
        {
            return null;
        }

        // If ids repeat, the first match wins.
        for ( int i=0; i<elements.Length; i++ )
        {
            if (elements[i].id == id)
            {
                return elements[i];
            }
        }
        return null;
    }
}
