using UnityEngine;

public class AvatarSetPreviewCategoryElement
{
	public int id; // ID
	public string name; // カテゴリ名
	public int shopNo; // ショップID
}
