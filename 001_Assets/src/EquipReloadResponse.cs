/// <summary>
/// Reads a seat's refreshed equipment in stages. The low part of the seat number comes first. If
/// bytes remain, the high part follows. If bytes still remain, eighteen int item numbers are read:
/// nine equipped slots (tops, bottoms, caps, two weapons, four accessories), then the nine matching
/// avatar slots. A payload holding only the seat leaves every item number at its prior value, which
/// is 0 on a new instance.
/// </summary>
public class EquipReloadResponse : ResponsePacket
{
	public SeatNo seatId;

	public int TopsItemNo;
	public int BottomsItemNo;
	public int CapsItemNo;
	public int Weapon1ItemNo;
	public int Weapon2ItemNo;
	public int Accessory1ItemNo;
	public int Accessory2ItemNo;
	public int Accessory3ItemNo;
	public int Accessory4ItemNo;

	public int avatarTopsItemNo;
	public int avatarBottomsItemNo;
	public int avatarCapsItemNo;
	public int avatarWeapon1ItemNo;
	public int avatarWeapon2ItemNo;
	public int avatarAccessory1ItemNo;
	public int avatarAccessory2ItemNo;
	public int avatarAccessory3ItemNo;
	public int avatarAccessory4ItemNo;


#region- enum -
#endregion
	
	// コンストラクタ
	public EquipReloadResponse() : base()
	{
	}

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		seatId = response.ReadSeatNoLo();
		if(response.EndOfStream() == false) {
			seatId = response.ReadSeatNoHi(this.seatId);
		}

		if(response.EndOfStream() == false) {
			TopsItemNo = response.ReadInt();
			BottomsItemNo = response.ReadInt();
			CapsItemNo = response.ReadInt();
			Weapon1ItemNo = response.ReadInt();
			Weapon2ItemNo = response.ReadInt();
			Accessory1ItemNo = response.ReadInt();
			Accessory2ItemNo = response.ReadInt();
			Accessory3ItemNo = response.ReadInt();
			Accessory4ItemNo = response.ReadInt();
			avatarTopsItemNo = response.ReadInt();
			avatarBottomsItemNo = response.ReadInt();
			avatarCapsItemNo = response.ReadInt();
			avatarWeapon1ItemNo = response.ReadInt();
			avatarWeapon2ItemNo = response.ReadInt();
			avatarAccessory1ItemNo = response.ReadInt();
			avatarAccessory2ItemNo = response.ReadInt();
			avatarAccessory3ItemNo = response.ReadInt();
			avatarAccessory4ItemNo = response.ReadInt();
		}

		return true;
	}
#endregion
}
