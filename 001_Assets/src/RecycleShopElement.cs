/*
 * Holds one recycle shop product row and decides from its start and end times whether it can be
 * bought at a given moment.
 */
using System;

public class RecycleShopElement
{
	public int productID;
	public int itemID;
	public int needPoint;
	public DateTime startDateTime;
	public DateTime endDateTime;
	public bool isSale;
    public string permitLangCSV;

	public RecycleShopElement()
	{
		productID = 0;
		itemID = 0;
		needPoint = 0;
		startDateTime = new DateTime();
		endDateTime = new DateTime();
		isSale = false;
	}

    public bool isPermitLocal
    {
        get
        {
            return CommonUtilBase.CheckPermitLocale(permitLangCSV);
        }
    }

    public bool isLimitedTime
    {
        get
        {
			// A default DateTime has year 1, so an end time that was never parsed counts as
			// unlimited.
			return endDateTime.Year > 2;
        }
    }

	public override string ToString()
    {
        return string.Format("productID : {0} itemID :{1} needPoint : {2} startDateTime : {3} endDateTime : {4} isSale: {5}",
                      productID, itemID, needPoint, startDateTime, endDateTime, isSale);
	}

    public bool CheckBuy(ref DateTime time)
    {
		// Both bounds are strict: a time equal to startDateTime or to endDateTime is not
		// purchasable.
		return ((isLimitedTime == false || endDateTime > time) && startDateTime < time);
    }
}
