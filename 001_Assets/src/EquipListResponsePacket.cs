/// <summary>
/// Decodes equipped and avatar item ids (64-bit) into two arrays indexed by EquipParts and
/// AvatarParts; the constructor sizes each array by its MAX. Wire order differs from index order.
/// Seven equip slots, RIGHT through ACCESSARY2, are mandatory. Four optional groups follow, each
/// guarded by EndOfStream: four avatar slots, then the JUEL slot, then three more avatar slots,
/// then the two accessory capacities with equip and avatar ACCESSARY3/4. On a new instance, a
/// shorter payload leaves the later slots and both capacities at 0.
/// </summary>
public class EquipListResponsePacket : ResponsePacket
{
	public long[] inEquipItemList = new long[0];
	public long[] avatarItemList = new long[0];

	public int equipAccessoryCapacity;
	public int avatarAccessoryCapacity;


#region- enum -
	public enum EquipParts
	{
		RIGHT = 0,
		LEFT  = 1,
		HEAD  = 2,
		TOP   = 3,
		UNDER = 4,
		ACCESSARY1  = 5,
		ACCESSARY2  = 6,
		JUEL = 7,
		ACCESSARY3 = 8,
		ACCESSARY4 = 9,
		MAX = 10,
	};

	public enum AvatarParts
	{
		TOP  = 0,
		UNDER= 1,
		HEAD = 2,
		RIGHT=3,
		LEFT =4,
		ACCESSARY1=5,
		ACCESSARY2=6,
		ACCESSARY3=7,
		ACCESSARY4=8,
		MAX=9,
	};


#endregion

	
	public EquipListResponsePacket() : base() {
		inEquipItemList = new long[(int)EquipParts.MAX];
		avatarItemList  = new long[(int)AvatarParts.MAX];
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inEquipItemList[(int)EquipParts.RIGHT] = response.ReadLongLong();
		inEquipItemList[(int)EquipParts.LEFT] = response.ReadLongLong();
		inEquipItemList[(int)EquipParts.HEAD] = response.ReadLongLong();
		inEquipItemList[(int)EquipParts.TOP] = response.ReadLongLong();
		inEquipItemList[(int)EquipParts.UNDER] = response.ReadLongLong();
		inEquipItemList[(int)EquipParts.ACCESSARY1] = response.ReadLongLong();
		inEquipItemList[(int)EquipParts.ACCESSARY2] = response.ReadLongLong();
		if(response.EndOfStream() == false) {
			avatarItemList[(int)AvatarParts.TOP] = response.ReadLongLong();
			avatarItemList[(int)AvatarParts.UNDER] = response.ReadLongLong();
			avatarItemList[(int)AvatarParts.HEAD] = response.ReadLongLong();
			avatarItemList[(int)AvatarParts.RIGHT] = response.ReadLongLong();
		}

		if(response.EndOfStream() == false) {
			inEquipItemList[(int)EquipParts.JUEL] = response.ReadLongLong();
		}

		if(response.EndOfStream() == false) {
			avatarItemList[(int)AvatarParts.LEFT] = response.ReadLongLong();
			avatarItemList[(int)AvatarParts.ACCESSARY1] = response.ReadLongLong();
			avatarItemList[(int)AvatarParts.ACCESSARY2] = response.ReadLongLong();
		}

		if(response.EndOfStream() == false) {
			equipAccessoryCapacity = response.ReadInt();
			avatarAccessoryCapacity = response.ReadInt();

			inEquipItemList[(int)EquipParts.ACCESSARY3] = response.ReadLongLong();
			inEquipItemList[(int)EquipParts.ACCESSARY4] = response.ReadLongLong();

			avatarItemList[(int)AvatarParts.ACCESSARY3] = response.ReadLongLong();
			avatarItemList[(int)AvatarParts.ACCESSARY4] = response.ReadLongLong();
		}
		return true;
	}
}
