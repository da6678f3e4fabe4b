/*
 * One row linking a preview category id to an avatar set id.
 */
using UnityEngine;

public class AvatarSetPreviewItemElement
{
	public int categoryId; // カテゴリID
	public int avatarSetId; // アバターセットID
}
