using System.Collections.Generic;

/// <summary>
/// 進化レシピでつながる装備のグループ一覧
/// (進化元の装備と進化先の装備は同じグループ)
/// </summary>
public class ItemEvolutionGroupDefList
{
	// アイテム番号 → グループ番号
	private Dictionary<int, int> m_groupNoDic = new Dictionary<int, int>();

	/// <summary>
	/// マスタの進化レシピからグループ一覧を作る
	/// </summary>
	public static ItemEvolutionGroupDefList Create(GlobalResources resources)
	{
		ItemEvolutionGroupDefList groupList = new ItemEvolutionGroupDefList();
		ClientRecipesElement[] recipes = resources.clientRecipesData.elements;
		if (recipes == null)
		{
			return groupList;
		}

		Dictionary<int, int> parent = new Dictionary<int, int>();
		foreach (ClientRecipesElement recipe in recipes)
		{
			if (recipe == null || recipe.recipeType != ClientRecipesElement.RecipeType.Evolution
				|| recipe.createMaterialInfos == null || recipe.createMaterialInfos.Length == 0 || recipe.createProductInfos == null)
			{
				continue;
			}

			// 進化元(素材0番)と進化先を同じグループにまとめる
			int baseItemNo = recipe.createMaterialInfos[0].item_no;
			foreach (ClientRecipesElement.CreateProductInfo product in recipe.createProductInfos)
			{
				Union(parent, baseItemNo, product.item_no);
			}
		}

		foreach (int itemNo in new List<int>(parent.Keys))
		{
			groupList.m_groupNoDic[itemNo] = FindRoot(parent, itemNo);
		}
		return groupList;
	}

	/// <summary>
	/// 2つの装備が同じ進化グループか
	/// </summary>
	public static bool IsSameGroup(int itemNoA, int itemNoB, ItemEvolutionGroupDefList groupList)
	{
		int groupA, groupB;
		if (groupList == null
			|| !groupList.m_groupNoDic.TryGetValue(itemNoA, out groupA)
			|| !groupList.m_groupNoDic.TryGetValue(itemNoB, out groupB))
		{
			return false;
		}
		return groupA == groupB;
	}

	/// <summary>
	/// 装備が属する進化グループがあるか
	/// </summary>
	public static bool IsExistSameGroup(int itemNo, ItemEvolutionGroupDefList groupList)
	{
		return groupList != null && groupList.m_groupNoDic.ContainsKey(itemNo);
	}

	private static int FindRoot(Dictionary<int, int> parent, int itemNo)
	{
		int root = itemNo;
		while (parent[root] != root)
		{
			root = parent[root];
		}
		// 経路を縮める
		while (parent[itemNo] != root)
		{
			int next = parent[itemNo];
			parent[itemNo] = root;
			itemNo = next;
		}
		return root;
	}

	private static void Union(Dictionary<int, int> parent, int itemNoA, int itemNoB)
	{
		if (!parent.ContainsKey(itemNoA))
		{
			parent[itemNoA] = itemNoA;
		}
		if (!parent.ContainsKey(itemNoB))
		{
			parent[itemNoB] = itemNoB;
		}
		int rootA = FindRoot(parent, itemNoA);
		int rootB = FindRoot(parent, itemNoB);
		if (rootA != rootB)
		{
			parent[rootB] = rootA;
		}
	}
}
