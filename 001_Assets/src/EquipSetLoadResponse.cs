/// <summary>
/// Reads a saved equipment set as eighteen 64-bit unique ids with no optional parts. The first nine
/// are equipped slots (tops, bottoms, caps, weapon 1 and 2, accessory 1 to 4), and the next nine
/// are the same slots for the avatar. This matches the order EquipSetSaveRequest writes after its
/// set number.
/// </summary>
public class EquipSetLoadResponse : ResponsePacket
{
	public long TopsUID;
	public long BottomsUID;
	public long CapsUID;
	public long Weapon1UID;
	public long Weapon2UID;
	public long Accessory1UID;
	public long Accessory2UID;
	public long Accessory3UID;
	public long Accessory4UID;
	public long avatarTopsUID;
	public long avatarBottomsUID;
	public long avatarCapsUID;
	public long avatarWeapon1UID;
	public long avatarWeapon2UID;
	public long avatarAccessory1UID;
	public long avatarAccessory2UID;
	public long avatarAccessory3UID;
	public long avatarAccessory4UID;

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.TopsUID = response.ReadLongLong();
		this.BottomsUID = response.ReadLongLong();
		this.CapsUID = response.ReadLongLong();
		this.Weapon1UID = response.ReadLongLong();
		this.Weapon2UID = response.ReadLongLong();
		this.Accessory1UID = response.ReadLongLong();
		this.Accessory2UID = response.ReadLongLong();
		this.Accessory3UID = response.ReadLongLong();
		this.Accessory4UID = response.ReadLongLong();
		this.avatarTopsUID = response.ReadLongLong();
		this.avatarBottomsUID = response.ReadLongLong();
		this.avatarCapsUID = response.ReadLongLong();
		this.avatarWeapon1UID = response.ReadLongLong();
		this.avatarWeapon2UID = response.ReadLongLong();
		this.avatarAccessory1UID = response.ReadLongLong();
		this.avatarAccessory2UID = response.ReadLongLong();
		this.avatarAccessory3UID = response.ReadLongLong();
		this.avatarAccessory4UID = response.ReadLongLong();
		return true;
	}
	#endregion
}
