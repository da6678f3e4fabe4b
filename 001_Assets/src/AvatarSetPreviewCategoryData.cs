/*
 * Reads preview categories from a stream. When the language is not Japanese, it swaps in localized
 * names. It then filters the categories by shop number.
 */
using UnityEngine;
using System.Collections.Generic;
using Avabel;

public class AvatarSetPreviewCategoryData : MasterData<AvatarSetPreviewCategoryElement>
{
	public AvatarSetPreviewCategoryData() : base() { }

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		AvatarSetPreviewCategoryElement[] elms = elements = new AvatarSetPreviewCategoryElement[element_count];

		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AvatarSetPreviewCategoryElement elm = elms[i] = new AvatarSetPreviewCategoryElement();
			elm.id = dis.readInt();
			elm.name = dis.readUtf8Len1();
			elm.shopNo = dis.readInt();

			// The lookup key joins the id with a suffix. For example, id 7 gives
			// "AvatarSetPreviewCategory7_1". If the key is missing, the name read from the file
			// stays.
			if(StringTable.languageType != LanguageType.Japanese) {
				string prefix = "AvatarSetPreviewCategory" + elm.id + "_1";
				string text = null;
				if(StringTable.XlsDataDictionary.TryGetValue(prefix, out text)) { elm.name = text; }
			}
		}
	}

	/// <summary>
	/// result is set only when FindList calls the first delegate with the matched items. If that
	/// delegate is never called, the method returns null rather than an empty list.
	/// </summary>
	public List<AvatarSetPreviewCategoryElement> FindAll(int shopId)
	{
		List<AvatarSetPreviewCategoryElement> result = null;
		FindList(
			delegate(List<AvatarSetPreviewCategoryElement> items)
			{
				result = items;
			},
			delegate(AvatarSetPreviewCategoryElement item)
			{
				return item.shopNo == shopId;
			}
		);
		return result;
	}
}
