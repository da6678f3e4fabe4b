/*
 * Decodes the server's character status reply into public fields and read-only properties that
 * other code reads after ReadResponse has run. The reply has a fixed leading part that is always
 * read, followed by optional blocks that are each read only while bytes remain in the stream, so a
 * shorter reply leaves the later fields at their defaults. Experience is sent twice: first as
 * 32-bit values, then optionally as 64-bit values, and the wider pair is preferred when present.
 */
using System;
using UnityEngine;


public class ChrStatResponsePacket : ResponsePacket {
	public int inHP;
	public int inMaxHP;
	public int inSP;
	public int inMaxSP;
	public byte inBANLvNo;
	public byte inJobNo;
	public int inHaveMoney;
	public short inStatPt;
	public short inBaseDEX;
	public short inBaseSTR;
	public short inBaseINT;
	public short inBaseVIT;
	public short inBaseMEN;
	public short inRevisionDEX;
	public short inRevisionSTR;
	public short inRevisionINT;
	public short inRevisionVIT;
	public short inRevisionMEN;
	public short inMinATK;
	public short inMaxATK;
	public short inMinMATK;
	public short inMaxMATK;
	public short inAddPhysicDEF;
	public short inMultiplePhysicDEF;
	public short inAddMagicDEF;
	public short inMultipleMagicDEF;
	public short inHIT;
	public byte inATKAttributeNo;
	public byte inDEFAttributeNo;
	public byte inPKCount;
	public string inGuildName = string.Empty;
	public short inBaseLv;
	public short inJobLv;
	public long inNeedExp;
	public long inNowExp;
	public int inJobNeedExp;
	public int inJobNowExp;
	public int inMaxWeight;
	public int inNowWeight;
	public int inAdventurePoint;
	public TimeSpan inAdventureHealTime;
	public int inReincarnationCount;

	/// <summary>
	/// These ten flags come from the first optional block and stay false when the reply ends after
	/// the adventure heal time.
	/// </summary>
	public bool field_change_max_hp;
	public bool field_change_max_sp;

	public bool field_change_min_physics_atk;
	public bool field_change_max_physics_atk;
	public bool field_change_add_physics_def;
	public bool field_change_mul_physics_def;

	public bool field_change_min_magic_atk;
	public bool field_change_max_magic_atk;
	public bool field_change_add_magic_def;
	public bool field_change_mul_magic_def;

	/// <summary>
	/// The level sync flags, rank and inspection values are private and set only by ReadResponse;
	/// the getter properties below expose them read-only.
	/// </summary>
	private bool isLevelSyncAtk;
	private bool isLevelSyncMatk;
	private bool isLevelSyncDef;
	private bool isLevelSyncMdef;
	private bool isLevelSyncHit;

	private int rank_id;

	private int inspection;
	private int inspectionRank;
	private bool inspectionDisplay;
	private int inspectionRankRate;

	public bool IsLevelSyncAtk { get { return isLevelSyncAtk; } }
	public bool IsLevelSyncMatk { get { return isLevelSyncMatk; } }
	public bool IsLevelSyncDef { get { return isLevelSyncDef; } }
	public bool IsLevelSyncMdef { get { return isLevelSyncMdef; } }
	public bool IsLevelSyncHit { get { return isLevelSyncHit; } }
	public int RankId { get { return rank_id; } }
	public int Inspection {get {return inspection;}}
	public int InspectionRank {get {return inspectionRank;}}
	public bool InspectionDisplay {get {return inspectionDisplay;}}
	public int InspectionRankRate {get {return inspectionRankRate;}}
	
	/// <summary>
	/// レスポンス受け取り
	/// </summary>
	/// <param name="response"></param>
	/// <returns></returns>
	public override bool ReadResponse(BinaryInputStream response) {
		// Reads must follow the server's field order exactly, because one wrong width shifts every
		// later value.
		inHP = response.ReadInt();
		inMaxHP = response.ReadInt();

		inSP = response.ReadInt();
		inMaxSP = response.ReadInt();

		inBANLvNo = response.ReadByte();
		inJobNo = response.ReadByte();
		inHaveMoney = response.ReadInt();
		inStatPt = response.ReadShort();
		inBaseDEX = response.ReadShort();
		inBaseSTR = response.ReadShort();
		inBaseINT = response.ReadShort();
		inBaseVIT = response.ReadShort();
		inBaseMEN = response.ReadShort();
		inRevisionDEX = response.ReadShort();
		inRevisionSTR = response.ReadShort();
		inRevisionINT = response.ReadShort();
		inRevisionVIT = response.ReadShort();
		inRevisionMEN = response.ReadShort();
		inMinATK = response.ReadShort();
		inMaxATK = response.ReadShort();
		inMinMATK = response.ReadShort();
		inMaxMATK = response.ReadShort();
		inAddPhysicDEF = response.ReadShort();
		inMultiplePhysicDEF = response.ReadShort();
		inAddMagicDEF = response.ReadShort();
		inMultipleMagicDEF = response.ReadShort();
		inHIT = response.ReadShort();
		inATKAttributeNo = response.ReadByte();
		inDEFAttributeNo = response.ReadByte();
		inPKCount = response.ReadByte();
		inGuildName = response.ReadStdString(false);
		inBaseLv = response.ReadShort();
		inJobLv = response.ReadShort();
		// These 32-bit experience values are kept in locals and used only as a fallback for
		// inNeedExp and inNowExp further down.
		int antMaxExp = response.ReadInt();
		int antNowExp = response.ReadInt();
		inJobNeedExp = response.ReadInt();
		inJobNowExp = response.ReadInt();
		inMaxWeight = response.ReadInt();
		inNowWeight = response.ReadInt();
		// The adventure point is sent as a single byte and widened to int.
		inAdventurePoint = response.ReadByteAsInt();
		// The heal time arrives as a whole number of seconds, so 90 becomes a TimeSpan of 1 minute
		// 30 seconds.
		inAdventureHealTime = TimeSpan.FromSeconds(response.ReadInt());

		// Each optional block is guarded separately and read in order, so a reply that ends after
		// any block still decodes and leaves the rest at their defaults.
		if( !response.EndOfStream() ) {
			field_change_max_hp = response.ReadBool();
			field_change_max_sp = response.ReadBool();

			field_change_min_physics_atk = response.ReadBool();
			field_change_max_physics_atk = response.ReadBool();
			field_change_add_physics_def = response.ReadBool();
			field_change_mul_physics_def = response.ReadBool();

			field_change_min_magic_atk = response.ReadBool();
			field_change_max_magic_atk = response.ReadBool();
			field_change_add_magic_def = response.ReadBool();
			field_change_mul_magic_def = response.ReadBool();
		}

		if( !response.EndOfStream() ) {
			inReincarnationCount = response.ReadInt();
		}

		if( !response.EndOfStream() ) {
			//レベルシンク対象パラメータ情報を受信
			isLevelSyncAtk = response.ReadBool();
			isLevelSyncMatk = response.ReadBool();
			isLevelSyncDef = response.ReadBool();
			isLevelSyncMdef = response.ReadBool();
			isLevelSyncHit = response.ReadBool();
		}

		// When the 64-bit pair is absent, the 32-bit values read earlier are widened into the long
		// fields; for example, 5000 and 1200 become inNeedExp 5000 and inNowExp 1200.
		if( !response.EndOfStream() ) {
			inNeedExp = response.ReadLongLong();
			inNowExp = response.ReadLongLong();
		}
		else {
			inNeedExp = antMaxExp;
			inNowExp = antNowExp;
		}

		if( !response.EndOfStream() ) {
			rank_id = response.ReadInt();
		}

		if( !response.EndOfStream() ) {
			inspection = response.ReadInt();
		}

		// The display flag and both rank values are read together under one check, so they are
		// either all set or all left at their defaults.
		if( !response.EndOfStream() ) {
			inspectionDisplay = response.ReadBool();
			inspectionRank = response.ReadInt();
			inspectionRankRate = response.ReadInt();
		}

		// Always reports success; a short stream only leaves optional fields unset.
		return true;
	}
}
