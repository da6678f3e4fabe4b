/// <summary>
/// 装備中アイテムの情報 (装備部位ごと)
/// </summary>
public struct EquipElementData
{
	public ItemInfo itemInfo;          // アイテム情報
	public ItemElement equipElement;   // アイテムのマスターデータ
	public long uniqueID;              // 所持品ID
}
