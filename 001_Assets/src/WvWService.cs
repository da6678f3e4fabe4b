/*
 * Decodes war-between-worlds replies: force scores, area ownership, field occupancy with field
 * objects, many result-only action replies, and the object menu. The list replies start with a
 * count; the 16-bit ones are force and area lists, while the field reply uses 32-bit counts and
 * nests a per-field force list. Optional trailing data is detected with EndOfStream, and missing
 * parts keep their defaults. WvWObjectMenuInfoGetResponsePacket parses its body only for an OK
 * result.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

public class WvWGetforceInfoResponse : ResponsePacket
{
	/// <summary>
	/// Starts empty so callers can iterate it before any reply has been read.
	/// </summary>
	public WvWForceInfo[] infoS = new WvWForceInfo[0];

	public WvWGetforceInfoResponse() { }
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.infoS = new WvWForceInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			this.infoS[i].force_no = response.ReadInt();
			this.infoS[i].total_score = response.ReadInt();
			this.infoS[i].today_score = response.ReadInt();
		}
		return true;
	}
}

public class WvWGetAreaInfoResponse : ResponsePacket
{
	public WvWAreaInfo[] infoS = new WvWAreaInfo[0];

	public WvWGetAreaInfoResponse() { }
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.infoS = new WvWAreaInfo[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			this.infoS[i].field_no = response.ReadInt();
			this.infoS[i].force_no = response.ReadInt();
			this.infoS[i].def_count = response.ReadInt();
		}
		return true;
	}
}

public class WvWGetFieldInfoResponse : ResponsePacket
{
	public WvWFieldInfo[] infoS = new WvWFieldInfo[0];
	public WvWFieldOBj[] objinfoS = new WvWFieldOBj[0];

	public WvWGetFieldInfoResponse() { }
	public override bool ReadResponse(BinaryInputStream response)
	{

		// The field and object counts here are full 32-bit ints, unlike the 16-bit counts in the
		// force and area replies.
		this.infoS = new WvWFieldInfo[response.ReadInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			this.infoS[i].field_no = response.ReadInt();
			this.infoS[i].field_pc_num = response.ReadInt();
			this.infoS[i].force_num = response.ReadInt();
			// Both arrays are sized from force_num, so each field holds one (force_no,
			// force_pc_num) pair per force, read interleaved below.
			this.infoS[i].force_no = new int[infoS[i].force_num];
			this.infoS[i].force_pc_num = new int[infoS[i].force_num];

			for (int num = 0; num < this.infoS[i].force_num; num++)
			{
				this.infoS[i].force_no[num] = response.ReadInt();
				this.infoS[i].force_pc_num[num] = response.ReadInt();
			}
		}

		// The object list follows right after the last field's force pairs.
		this.objinfoS = new WvWFieldOBj[response.ReadInt()];
		for (int i=0; i<objinfoS.Length; i++)
		{
			this.objinfoS[i].id = response.ReadInt();
			this.objinfoS[i].damege = response.ReadInt();
			this.objinfoS[i].field_no = response.ReadInt();
		}

		// The mhp column comes after all object records, one value per object in the same order;
		// without it every mhp stays 0.
		if (!response.EndOfStream())
		{
			for (int i = 0; i < objinfoS.Length; i++)
			{
				this.objinfoS[i].mhp = response.ReadInt();
			}
		}

        return true;
    }
}

public class WvWObjectHealResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    public WvWObjectHealResponsePacket() { }
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class WvWObjectAddStatusResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    public WvWObjectAddStatusResponsePacket() { }
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class WvWPassFieldResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    public WvWPassFieldResponsePacket() {}
    public override bool ReadResponse(BinaryInputStream response) {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class WvWTransportFieldResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public WvWTransportFieldResponsePacket() { }
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class WvWChargeResponsePacket : ResponsePacket
{
	public ServerApiResult result;
	public int get_crystal;

	public WvWChargeResponsePacket() { }
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// get_crystal is read after the result whatever the result code is.
		get_crystal = response.ReadInt();
		return true;
	}
}

public class WvWSpecialSummonResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public WvWSpecialSummonResponsePacket() { }
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}

public class WvWObjectMenuInfoGetResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public WvWObjectMenuInfo info;

	public WvWObjectMenuInfoGetResponsePacket() { }
	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();

		// Any other result means no body follows, so nothing past the result code is read.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			this.info.force_infoS = new WvWForceInfo[response.ReadShortAsInt()];
			for (int i = 0; i < info.force_infoS.Length; i++)
			{
				this.info.force_infoS[i].force_no = response.ReadInt();
				this.info.force_infoS[i].total_score = response.ReadInt();
				this.info.force_infoS[i].today_score = response.ReadInt();
			}
			// The 64-bit value is in milliseconds and goes to the _msec converter, not the
			// seconds-based one.
			Int64 stTime;
			stTime = response.ReadLongLong();
			//他択した時刻(msec)
			info.occupy_start_time = CommonUtilBase.UnixTimeStampToDateTime_msec(stTime);

			info.is_dead = response.ReadBool();
			info.mhp = response.ReadInt();
			info.hp = response.ReadInt();
			info.add_mhp = response.ReadInt();
			info.add_def = response.ReadInt();
			info.add_mdef = response.ReadInt();
			info.lv1_summon_crystal_stock = response.ReadInt();
			info.lv2_summon_crystal_stock = response.ReadInt();
			info.lv3_summon_crystal_stock = response.ReadInt();

			// The charge time and the defence block below are separate optional tails; a reply may
			// hold the first without the second, but not the reverse.
			if (!response.EndOfStream())
			{
				stTime = response.ReadLongLong();
				//クリスタルチャージ回復時間（msec）
				info.charge_time = CommonUtilBase.UnixTimeStampToDateTime_msec(stTime);
			}

			if (!response.EndOfStream())
			{
				info.add_defmdef_lv = response.ReadInt();
				info.lv1_add_defmdef_stock = response.ReadInt();
				info.lv2_add_defmdef_stock = response.ReadInt();
				info.lv3_add_defmdef_stock = response.ReadInt();
			}
		}
		else
		{
			// Set to an empty array so callers can iterate force_infoS after a failed request; the
			// other info fields are not reset here.
			this.info.force_infoS = new WvWForceInfo[0];
		}

		return true;
	}
}

public class WvWReturnLobbyResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    public WvWReturnLobbyResponsePacket() { }
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class WvWObjectAddStatus2ResponsePacket : ResponsePacket
{
    public ServerApiResult result;

    public WvWObjectAddStatus2ResponsePacket() { }
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
