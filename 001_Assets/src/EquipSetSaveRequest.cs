/// <summary>
/// Saves an equipment set. The constructor copies ids from two arrays into named fields, and
/// WriteRequestBody sends setNo followed by eighteen 64-bit ids, nine equipped then nine avatar.
/// Equip array indices follow EquipParts: 0 weapon 1, 1 weapon 2, 2 caps, 3 tops, 4 bottoms, 5 and
/// 6 accessories 1 and 2, 8 and 9 accessories 3 and 4, and index 7 is never read. Avatar indices 0
/// to 8 follow AvatarParts. A null array, or one too short for an index, leaves that id 0; a
/// 7-element equip array, for example, gives accessory 3 and 4 ids of 0.
/// </summary>
public class EquipSetSaveRequest : RequestPacket
{
	private int setNo;
	private long topsUID;
	private long bottomsUID;
	private long capsUID;
	private long weapon1UID;
	private long weapon2UID;
	private long accessory1UID;
	private long accessory2UID;
	private long accessory3UID;
	private long accessory4UID;
	private long avatarTopsUID;
	private long avatarBottomsUID;
	private long avatarCapsUID;
	private long avatarWeapon1UID;
	private long avatarWeapon2UID;
	private long avatarAccessory1UID;
	private long avatarAccessory2UID;
	private long avatarAccessory3UID;
	private long avatarAccessory4UID;
	
	public EquipSetSaveRequest(int setNo, long[] equipItemList, long[] avatarItemList)
	{
		this.setNo = setNo;

		if(equipItemList != null) {
			this.topsUID = equipItemList.Length > 3 ? equipItemList[3] : 0;
			this.bottomsUID = equipItemList.Length > 4 ? equipItemList[4] : 0;
			this.capsUID = equipItemList.Length > 2 ? equipItemList[2] : 0;
			this.weapon1UID = equipItemList.Length > 0 ? equipItemList[0] : 0;
			this.weapon2UID = equipItemList.Length > 1 ? equipItemList[1] : 0;
			this.accessory1UID = equipItemList.Length > 5 ? equipItemList[5] : 0;
			this.accessory2UID = equipItemList.Length > 6 ? equipItemList[6] : 0;
			this.accessory3UID = equipItemList.Length > 8 ? equipItemList[8] : 0;
			this.accessory4UID = equipItemList.Length > 9 ? equipItemList[9] : 0;
			
		}
		if (avatarItemList != null)
		{
			this.avatarTopsUID = avatarItemList.Length > 0 ? avatarItemList[0] : 0;
			this.avatarBottomsUID = avatarItemList.Length > 1 ? avatarItemList[1] : 0;
			this.avatarCapsUID = avatarItemList.Length > 2 ? avatarItemList[2] : 0;
			this.avatarWeapon1UID = avatarItemList.Length > 3 ? avatarItemList[3] : 0;
			this.avatarWeapon2UID = avatarItemList.Length > 4 ? avatarItemList[4] : 0;
			this.avatarAccessory1UID = avatarItemList.Length > 5 ? avatarItemList[5] : 0;
			this.avatarAccessory2UID = avatarItemList.Length > 6 ? avatarItemList[6] : 0;
			this.avatarAccessory3UID = avatarItemList.Length > 7 ? avatarItemList[7] : 0;
			this.avatarAccessory4UID = avatarItemList.Length > 8 ? avatarItemList[8] : 0;
		}
	}
	
#region- inherited from RequestPacket-
	public PacketType packetType { get { return PacketType.PACKET_TYPE_EQUIP_SET_SAVE; } }
	
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(setNo);
		request.WriteLongLong(topsUID);
		request.WriteLongLong(bottomsUID);
		request.WriteLongLong(capsUID);
		request.WriteLongLong(weapon1UID);
		request.WriteLongLong(weapon2UID);
		request.WriteLongLong(accessory1UID);
		request.WriteLongLong(accessory2UID);
		request.WriteLongLong(accessory3UID);
		request.WriteLongLong(accessory4UID);
		request.WriteLongLong(avatarTopsUID);
		request.WriteLongLong(avatarBottomsUID);
		request.WriteLongLong(avatarCapsUID);
		request.WriteLongLong(avatarWeapon1UID);
		request.WriteLongLong(avatarWeapon2UID);
		request.WriteLongLong(avatarAccessory1UID);
		request.WriteLongLong(avatarAccessory2UID);
		request.WriteLongLong(avatarAccessory3UID);
		request.WriteLongLong(avatarAccessory4UID);
	}
#endregion
}
