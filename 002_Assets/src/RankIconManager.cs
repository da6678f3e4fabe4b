/*
 * Shows a rank by giving every child sprite the same rank icon and activating only some of them.
 */
using UnityEngine;

public class RankIconManager : MonoBehaviour
{
	public void SetRank(int rank)
	{
		if (rank < 0)
		{
			return;
		}
		UISprite[] componentsInChildren = base.transform.GetComponentsInChildren<UISprite>(true);
		int num = ItemData.CalcRankIconIndex(rank);
		int num2 = 0;
		// With 3 sprites, rank 4 shows 1, rank 3 shows 3, and rank 0 hides all.
		if (rank > 0)
		{
			num2 = rank % componentsInChildren.Length;
			num2 = ((num2 == 0) ? componentsInChildren.Length : num2);
		}
		for (int num3 = componentsInChildren.Length - 1; num3 >= 0; num3--)
		{
			componentsInChildren[num3].spriteName = ItemData.LankIconName[num];
			componentsInChildren[num3].gameObject.SetActive(num3 + 1 <= num2);
		}
	}
}
