/*
 * Builds unit campaign records from a versioned master data stream through the MasterData base,
 * which supplies the stream, header version and count to Create. Each record is read field by
 * field in a fixed order. The period field exists only from version 1 on. Outside Japanese, the
 * name and description may be replaced from localized entries. Find does a linear search by id.
 */
using System; // String etc.

public class UnitCampaignData : MasterData<UnitCampaignElement>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		elements = new UnitCampaignElement[element_count];
		
		for (int i = 0; i < element_count; i++) {
			dis.seekElementAt(i);

			UnitCampaignElement element = elements[i] = new UnitCampaignElement();

			element.id = dis.readInt();

			element.name = dis.readUtf8Len1();
			element.description = dis.readUtf8Len2();
			element.url = dis.readUtf8Len1();
			element.shopNo = dis.readInt();
			element.applyItemNo = dis.readInt();
			element.itemAmount = dis.readInt();
			element.startDate = dis.readUtf8Len1();
			element.endDate = dis.readUtf8Len1();
			element.permitLangauges = dis.readUtf8Len1();

			// Version 0 data has no period field, so period keeps its empty default.
			if(version >= 1) {
				element.period = dis.readUtf8Len2();
			}

			if (StringTable.languageType != LanguageType.Japanese) {
				string data;
				
				if (StringTable.XlsDataDictionary.TryGetValue("VirtualCurrencyEvent" + element.id + "_1", out data)) {
					element.name = data;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("VirtualCurrencyEvent" + element.id + "_2", out data)) {
					element.description = data;
				}
			}
		}
	}
	//	IDから検索
	public UnitCampaignElement Find (int id)
	{
		UnitCampaignElement [] elemTable = elements;
		
		// guard
		if (elemTable == null) {
			return null;
		}
		
		// Scans the whole array and returns the first element with a matching id, or null when
		// none matches.
		for (int i = 0; i < elemTable.Length; i ++) {
			if (elemTable [i].id == id) {
				return elemTable [i];
			}
		}
		return null;
	}
}

public class UnitCampaignElement
{
    public int id;
	public string name      = string.Empty;
	public string description = string.Empty;
	public string period    = string.Empty;
	public string url       = string.Empty;
	public int shopNo;
	public int applyItemNo;
	public int itemAmount;
	public string startDate = string.Empty;
	public string endDate   = string.Empty;
	public string permitLangauges = string.Empty;
	
	public bool isPermitLocale {
		get {
			return CommonUtilBase.CheckPermitLocale(permitLangauges);
		}
	}
}
