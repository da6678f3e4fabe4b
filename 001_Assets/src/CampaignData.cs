/// <summary>
/// Reads campaign records from a master data stream into the base elements array and looks them up
/// by id. Create seeks to each element in turn and reads its fields in a fixed order. When the
/// language is not Japanese, it then swaps name and description for entries from
/// StringTable.XlsDataDictionary. Find scans linearly and returns null when the array is unset or
/// no id matches.
/// </summary>
public class CampaignData : MasterData<CampaignElement>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		var item_list = elements = new CampaignElement[element_count];

		for( int i = 0; i < element_count; i++ )
		{
			dis.seekElementAt(i);
			CampaignElement item = item_list[i] = new CampaignElement();
			item.id = dis.readInt();
			item.name = dis.readUtf8Len1();
			item.description = dis.readUtf8Len2();
			item.url = dis.readUtf8Len1();
			item.shopNo = dis.readInt();
			item.startDate = dis.readUtf8Len1();
			item.endDate = dis.readUtf8Len1();
			item.startTosAgreeDate = dis.readUtf8Len1();
			item.endTosAgreeDate = dis.readUtf8Len1();
			item.startTutorialCleardDate = dis.readUtf8Len1();
			item.endTutorialCleardDate = dis.readUtf8Len1();
			item.permitLangauges = dis.readUtf8Len1();

			// 言語切替用に書き換え
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string str;
				// Keys are built from the id: for id 12 they are "Campaign12_1" for the name and
				// "Campaign12_2" for the description. A missing key keeps the value read from the
				// stream.
				string key = "Campaign" + item.id + "_1";
				if (StringTable.XlsDataDictionary.TryGetValue(key, out str))
				{
					item.name = str;
				}

				key = "Campaign" + item.id + "_2";
				if (StringTable.XlsDataDictionary.TryGetValue(key, out str))
				{
					item.description = str;
				}
			}
		}
	}

	public CampaignElement Find(int id)
	{
		if (null == elements)
		{
			return null;
		}

		for (int i = 0; i < elements.Length; ++i)
		{
			if (elements[i].id == id)
			{
				return elements[i];
			}
		}

		return null;
	}
}

public class CampaignElement
{
	public int id;
	public string name = string.Empty;
	public string description = string.Empty;
	public string url = string.Empty;
	public int shopNo;
	public string startDate = string.Empty;
	public string endDate = string.Empty;
	public string startTosAgreeDate = string.Empty;
	public string endTosAgreeDate = string.Empty;
	public string startTutorialCleardDate = string.Empty;
	public string endTutorialCleardDate = string.Empty;
	public string permitLangauges = string.Empty;

	public bool isPermitLocale
	{
		get
		{
			return CommonUtilBase.CheckPermitLocale(permitLangauges);
		}
	}
}
