/*
 * Holds one pickup event record as read by PickupEventData. All the dates and URLs are kept as raw
 * strings and are not parsed here.
 */
using System.Diagnostics;

[DebuggerDisplay("Id = {eventNo}, Name = {title}")]
public class PickupEventElement
{
	public int eventNo;
	public string locale;
	public string title;
	public string titleSize;
	public string startDate;
	public string endDate;
	public string dispStartDate;
	public string dispEndDate;
	public string description;
	public int npcNo;
	public string detailsWebURL;
	public string bannerImageURL;

	//#####################################################
	public short dispMinLv;
	public short dispMaxLv;
	public int gachaId;
}
