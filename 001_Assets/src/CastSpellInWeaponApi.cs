/// <summary>
/// Uses the same wire layout as the plain cast packets (one int skill number, six floats and a
/// bool) but is sent under PACKET_TYPE_CASTSPELL_WEAPON_KBN. The response parser reads the seat low
/// part, skill ID and six floats, then the optional seat high part and flag, in that order.
/// </summary>
public class CastSpellInWeaponRequestPacket : RequestPacket
{
	private int outSkillNo;
	private float outTargetX;
	private float outTargetY;
	private float outTargetZ;
	private float outX;
	private float outY;
	private float outZ;
	private bool targetPostSelected;

	/// <summary>
	/// This overload always sends targetPostSelected as true. Pass the flag explicitly through the
	/// eight-argument constructor to send false.
	/// </summary>
	public CastSpellInWeaponRequestPacket(int skillNo,
		float targetX,
		float targetY,
		float targetZ,
		float x,
		float y,
		float z)
	{
		this.outSkillNo = skillNo;
		this.outTargetX = targetX;
		this.outTargetY = targetY;
		this.outTargetZ = targetZ;
		this.outX = x;
		this.outY = y;
		this.outZ = z;
		targetPostSelected = true;
	}

	public CastSpellInWeaponRequestPacket(int skillNo,
		float targetX,
		float targetY,
		float targetZ,
		float x,
		float y,
		float z,
		bool targetPostSelected)
	{
		this.outSkillNo = skillNo;
		this.outTargetX = targetX;
		this.outTargetY = targetY;
		this.outTargetZ = targetZ;
		this.outX = x;
		this.outY = y;
		this.outZ = z;
		this.targetPostSelected = targetPostSelected;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// スキル・座標など
		request.WriteInt(outSkillNo);
		request.WriteJavaFloat(outTargetX);
		request.WriteJavaFloat(outTargetY);
		request.WriteJavaFloat(outTargetZ);
		request.WriteJavaFloat(outX);
		request.WriteJavaFloat(outY);
		request.WriteJavaFloat(outZ);
		// The flag is the last value after the six floats; the server reads the body in this exact
		// sequence.
		request.WriteBool(targetPostSelected);

	}

}

public class CastSpellInWeaponResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber; //座席No
	public int inSkillID; // スキルID
	public float inTargetX;
	public float inTargetY;
	public float inTargetZ;
	public float inX;
	public float inY;
	public float inZ;
	public bool targetPostSelected; // ターゲット位置

	public CastSpellInWeaponResponsePacket()
	{
	}

	// レス
	public override bool ReadResponse(BinaryInputStream response)
	{
		//座席Noを読み込む(lo)
		inSeatNumber = response.ReadSeatNoLo();
		//スキルIDを読み込む
		inSkillID = response.ReadInt();
		//座標を取得
		inTargetX = response.ReadJavaFloat();
		inTargetY = response.ReadJavaFloat();
		inTargetZ = response.ReadJavaFloat();
		inX = response.ReadJavaFloat();
		inY = response.ReadJavaFloat();
		inZ = response.ReadJavaFloat();
		//座席Noを読み込む(hi)
		if (!response.EndOfStream()) {
			// The high part is read only if bytes remain. ReadSeatNoHi combines it with the low
			// part read first, and without it inSeatNumber holds the low part alone.
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}
		// ターゲット位置
		if (!response.EndOfStream()) {
			// If the stream ends before this byte, targetPostSelected stays false.
			targetPostSelected = response.ReadBool();
		}
		// Returns true whether or not the optional trailing fields were present.
		return true;
	}

}
