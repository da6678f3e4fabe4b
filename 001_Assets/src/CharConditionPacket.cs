/*
 * Decodes per-seat status packets (condition timers, buff timers and values) and a field packet
 * listing portals and mob ids. Each ReadResponse pulls fields in a fixed wire order, so adding,
 * removing or reordering a read shifts every value after it. The seat number arrives in two parts:
 * ReadSeatNoLo starts it, and ReadSeatNoHi, given that partial value, completes it later in the
 * body. Trailing blocks are guarded by EndOfStream, so a shorter payload still parses and the
 * fields of a missing block keep whatever values they already had.
 */
using UnityEngine;

public class CharConditionPacket : ResponsePacket
{
	public SeatNo seatNo;
	public FieldPlayerControllerInfo.ConditionInfo info;

#region- inherited from ResponsePacket-
	public override bool ReadResponse(BinaryInputStream response)
	{
		// Only the low part of the seat number is read here; the high part comes between the
		// silence and resist timers.
		this.seatNo = response.ReadSeatNoLo();
		this.info.stun_restTime = response.ReadFloat();
		this.info.poison_restTime = response.ReadFloat();
		this.info.sleep_restTime = response.ReadFloat();
		this.info.sick_restTime = response.ReadFloat();
		this.info.silence_restTime = response.ReadFloat();
		this.seatNo = response.ReadSeatNoHi(this.seatNo);
		this.info.resistcond_restTime = response.ReadFloat();
		// Skill count prefix; the array is sized to it, so 0 gives an empty array and no entries
		// are read.
		var restrictSkillNum = response.ReadInt();
		this.info.restrictSkills = new FieldPlayerControllerInfo.ConditionInfo.RestrictSkillInfo[restrictSkillNum];
		for(int i = 0; i < restrictSkillNum; ++i) {
			// Each entry is an int skill item number followed by a float remaining time.
			this.info.restrictSkills[i].skillItemNo = response.ReadInt();
			this.info.restrictSkills[i].restTime = response.ReadFloat();
		}
		this.info.antiHeal_restTime = response.ReadFloat();

		// The twelve further timers form one optional block that is read all or nothing.
		if(response.EndOfStream() == false) {
			this.info.frostbite_restTime = response.ReadFloat();
			this.info.onDamage_restTime = response.ReadFloat();
			this.info.bleed_restTime = response.ReadFloat();
			this.info.petrify_restTime = response.ReadFloat();
			this.info.stop_restTime = response.ReadFloat();
			this.info.shock_restTime = response.ReadFloat();
			this.info.blind_restTime = response.ReadFloat();
			this.info.flash_restTime = response.ReadFloat();
			this.info.detain_restTime = response.ReadFloat();
			this.info.confuse_restTime = response.ReadFloat();
			this.info.fear_restTime = response.ReadFloat();
			this.info.curse_restTime = response.ReadFloat();
		}

		return true;
	}
#endregion
}

/// <summary>
/// Buff state for a seat: a mandatory speed pair, a skipped run of floats, then five optional
/// blocks.
/// </summary>
public class CharBufPacket : ResponsePacket
{
	public SeatNo seatNo;
	public ServerBufInfo info;

#region- inherited from ResponsePacket-
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.seatNo = response.ReadSeatNoLo();
		this.info.speed_restTime = response.ReadFloat();
		this.info.speed_val = response.ReadFloat();

		// Twenty floats are read and dropped only to move past them; removing any one shifts every
		// later field.
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();
		response.ReadFloat();

		// Each optional block below is checked on its own in this order, so a payload may end
		// after any of them.
		if(response.EndOfStream() == false) {
			this.info.attackSpeed_restTime = response.ReadFloat();
			this.info.attackSpeed_val = response.ReadFloat();
			this.info.castSpeed_restTime = response.ReadFloat();
			this.info.castSpeed_val = response.ReadFloat();
			this.info.coolSpeed_restTime = response.ReadFloat();
			this.info.coolSpeed_val = response.ReadFloat();
		}
		if(response.EndOfStream() == false) {
			bool isHide = response.ReadBool();
			// Hide data is a rest time, then a walk rate sent as a short in hundredths (150
			// becomes 1.5f), then a short that is read and ignored. When the flag is false only
			// the flag is consumed and hide_restTime is set to 0, while hide_walkRate keeps its
			// old value.
			if(isHide) {
				this.info.hide_restTime = response.ReadFloat();
				this.info.hide_walkRate = response.ReadShort() / 100f;
				response.ReadShort();
			} else {
				this.info.hide_restTime = 0f;
			}

		}
		if(response.EndOfStream() == false) {
			this.info.chargeSpeed_restTime = response.ReadFloat();
			this.info.chargeSpeed_val = response.ReadFloat();
			this.info.rangeRate_restTime = response.ReadFloat();
			this.info.rangeRate_val = response.ReadFloat();
			this.info.collisionRate_restTime = response.ReadFloat();
			this.info.collisionRate_val = response.ReadFloat();
		}

		// High part of the seat number; if it is absent, seatNo holds only the low part.
		if(response.EndOfStream() == false) {
			this.seatNo = response.ReadSeatNoHi(this.seatNo);
		}

		if(response.EndOfStream() == false) {
			this.info.weaponRate_restTime = response.ReadFloat();
			this.info.weaponRate_val = response.ReadFloat();
			this.info.armorRate_restTime = response.ReadFloat();
			this.info.armorRate_val = response.ReadFloat();
		}

		return true;
	}
#endregion
}

/// <summary>
/// Shorter buff layout: the speed, attack, cast and hide data are mandatory with no skipped floats,
/// and the remaining blocks match CharBufPacket's tail.
/// </summary>
public class CharBufMinimumPacket : ResponsePacket
{
	public SeatNo seatNo;
	public ServerBufInfo info;

#region- inherited from ResponsePacket-
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.seatNo = response.ReadSeatNoLo();
		this.info.speed_restTime = response.ReadFloat();
		this.info.speed_val = response.ReadFloat();
		this.info.attackSpeed_restTime = response.ReadFloat();
		this.info.attackSpeed_val = response.ReadFloat();
		this.info.castSpeed_restTime = response.ReadFloat();
		this.info.castSpeed_val = response.ReadFloat();
		{
			// Here the hide flag is always present, unlike the optional hide block in
			// CharBufPacket.
			bool isHide = response.ReadBool();
			if(isHide) {
				this.info.hide_restTime = response.ReadFloat();
				this.info.hide_walkRate = response.ReadShort() / 100f;
				response.ReadShort();
			} else {
				this.info.hide_restTime = 0f;
			}
		}
		if(response.EndOfStream() == false) {
			this.info.chargeSpeed_restTime = response.ReadFloat();
			this.info.chargeSpeed_val = response.ReadFloat();
			this.info.rangeRate_restTime = response.ReadFloat();
			this.info.rangeRate_val = response.ReadFloat();
			this.info.collisionRate_restTime = response.ReadFloat();
			this.info.collisionRate_val = response.ReadFloat();
		}
		if(response.EndOfStream() == false) {
			this.seatNo = response.ReadSeatNoHi(this.seatNo);
		}
		if(response.EndOfStream() == false) {
			this.info.weaponRate_restTime = response.ReadFloat();
			this.info.weaponRate_val = response.ReadFloat();
			this.info.armorRate_restTime = response.ReadFloat();
			this.info.armorRate_val = response.ReadFloat();
		}

		return true;
	}
#endregion
}

public class ExtendFieldInfoPacket : ResponsePacket
{
	/// <summary>
	/// ReadResponse fills only pos and field_no; portal_id and player_pos stay at their defaults.
	/// </summary>
	public struct PortalInfo
	{
		public int portal_id;
		public Vector3 pos;
		public Vector3 player_pos;
		public int field_no;
	};

	/// <summary>
	/// Empty arrays, not null, until a read replaces them.
	/// </summary>
	public PortalInfo[] portalInfoS = new PortalInfo[0];
	public int[] mob_idS = new int[0];

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		//移動装置の情報
		this.portalInfoS = new PortalInfo[response.ReadByte()];
		// The portal count is one byte, so 0 to 255; each portal is a Vector3 followed by an int
		// field number.
		for(int i = 0; i < this.portalInfoS.Length; ++i) {
			this.portalInfoS[i].pos = response.ReadVector3();
			this.portalInfoS[i].field_no = response.ReadInt();
		}
		//mob
		this.mob_idS = new int[response.ReadByte()];
		// The mob count is also one byte; each id is an int.
		for(int i = 0; i < this.mob_idS.Length; ++i) {
			this.mob_idS[i] = response.ReadInt();
		}
		return true;
	}
	#endregion
}
