/// <summary>
/// Wraps an inventory Bag together with either weapon or clothing info. Setting one info clears the
/// other, and UpgradeCnt and Exp read from the weapon info when it is set and from the clothing
/// info otherwise.
/// </summary>
public class UpgradeItemContainer
{
	public InventoryListResponsePacket.Bag itemInfo;
	private ItemInfoWeaponResponsePacket _weaponUniqueInfo = null;
	private ItemInfoClothingResponsePacket _clothUniqueInfo = null;

    public UpgradeItemContainer() { }

	public ItemInfoWeaponResponsePacket weaponUniqueInfo
	{
		get { return _weaponUniqueInfo; }
		set 
		{
			_weaponUniqueInfo = value;
			_clothUniqueInfo = null;
		}
	}
	public ItemInfoClothingResponsePacket clothUniqueInfo
	{
		get { return _clothUniqueInfo; }
		set 
		{
			_clothUniqueInfo = value;
			_weaponUniqueInfo = null;
		}
	}

	public int UpgradeCnt
	{
		get 
		{
			// One of the two infos must be set; with neither set, this reads the clothing info
			// through a null reference.
			return (_weaponUniqueInfo != null) ? _weaponUniqueInfo.inUpgradeCount : _clothUniqueInfo.inUpgradeCount;
		}
	}

	public int Exp
	{
		get 
		{
			return (_weaponUniqueInfo != null) ? _weaponUniqueInfo.Exp : _clothUniqueInfo.Exp;
		}
	}

	public ItemElement itemElement
	{
		get 
		{
			return itemInfo.itemElement;
		}
	}

	public long UniqueNo
	{
		get
		{
			return itemInfo.itemUniqueNo;
		}
	}
}
