/*
 * Loads pairs of category id and avatar set id and filters them by category.
 */
using UnityEngine;
using System.Collections.Generic;
using Avabel;

public class AvatarSetPreviewItemData : MasterData<AvatarSetPreviewItemElement>
{
	public AvatarSetPreviewItemData() : base() { }

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		AvatarSetPreviewItemElement[] elms = elements = new AvatarSetPreviewItemElement[element_count];

		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AvatarSetPreviewItemElement elm = elms[i] = new AvatarSetPreviewItemElement();
			elm.categoryId = dis.readInt();
			elm.avatarSetId = dis.readInt();
		}
	}

	public List<AvatarSetPreviewItemElement> FindAll(int categoryId)
	{
		// result is filled only when FindList invokes the first delegate with the matching items,
		// so the method returns null if FindList never calls it.
		List<AvatarSetPreviewItemElement> result = null;
		FindList(
			delegate(List<AvatarSetPreviewItemElement> items)
			{
				result = items;
			},
			delegate(AvatarSetPreviewItemElement item)
			{
				return item.categoryId == categoryId;
			}
		);
		return result;
	}
}
