/*
 * Holds planner settings whose XmlElement attributes map XML element names onto members: a mode
 * flag and an in-game stream block with a URL and start and end times. The times are stored as raw
 * strings and converted to DateTime only when read. A static shared instance gives the rest of the
 * program one place to read them.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

/// <summary>
/// 企画設定
/// </summary>
public class PlannerSetting
{
	[XmlElement("InGameWebStream")]
	public InGameWebStream _inGameWebStream = new InGameWebStream();

	public PlannerSetting()
	{
	}

	[XmlElement("WvWASFMode")]
	public bool isWvWASFMode { get; set; }

	public InGameWebStream inGameWebStream
	{
		// Read-only view of the public field above, which is the member the XmlElement attribute
		// maps.
		get { return _inGameWebStream; }
	}

	public static PlannerSetting instance = new PlannerSetting();

	/// <summary>
	/// ゲーム内配信設定
	/// </summary>
	public class InGameWebStream
	{
		public InGameWebStream()
		{
		}

		[XmlElement("URL")]
		public string url { get; set; }

		[XmlElement("StartDate")]
		public string _startDate { get; set; }

		public DateTime startDate
		{
			get
			{
				// Null or empty text yields a fixed fallback value; otherwise the text must match
				// the pattern exactly under invariant culture (one-digit month, day and hour
				// allowed, two-digit minutes), or ParseExact throws FormatException.
				return string.IsNullOrEmpty(_startDate) ? new DateTime(1986, 1, 1) : DateTime.ParseExact(_startDate, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
			}
		}

		[XmlElement("EndDate")]
		public string _endDate { get; set; }

		public DateTime endDate
		{
			get
			{
				// Same conversion and fallback as startDate, applied to the end string.
				return string.IsNullOrEmpty(_endDate) ? new DateTime(1986, 1, 1) : DateTime.ParseExact(_endDate, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
			}
		}
	}
}
