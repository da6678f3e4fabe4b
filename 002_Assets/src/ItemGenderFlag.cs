/// <summary>
/// アイテムの装備可能性別(ItemElementBase.gender の値)
/// </summary>
public enum ItemGenderFlag
{
	Unisex = 0,		// 男女共通
}
