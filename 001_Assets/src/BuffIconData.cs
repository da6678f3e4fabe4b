/*
 * Loads buff icon records from a binary table into a dictionary keyed by id, and lets callers look
 * up an icon by buff kind and direction. Create hands the base loader three delegates: one reads a
 * key, one reads a full element and one takes the key from an element.
 */
using UnityEngine;
using Avabel;

/// <summary>
/// アイコンのパラメータ
/// </summary>
public class BuffIconData : DataDicAbstract<int, BuffIconElement>
{
	/// 読み込み
	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(BuffIconElement element)
	{
		return element.id;
	}

	// キーデータの読み込み
	private int ReadKey(BinaryStreamReader reader)
	{
		// Consumes exactly one int from the stream for each key.
		return reader.ReadInt();
	}

	// エレメントの読み込み
	private BuffIconElement ReadElement(BinaryStreamReader reader)
	{
		// Object-initializer assignments run in written order, so the record layout is int id,
		// byte target, byte flag, then a short string. Only a flag byte of exactly 1 makes is_up
		// true.
		return new BuffIconElement() {
			id = reader.ReadInt(),
			target = reader.ReadByte(),
			is_up = (reader.ReadByte() == 1),
			icon_name = reader.ReadShortString()
		};
	}

	public BuffIconElement find(byte target, bool is_up)
	{
		// Matches on both target and is_up; id plays no part, so records sharing the same pair
		// cannot be told apart here.
		return FindInternal((BuffIconElement check) => (check.target == target && check.is_up == is_up));
	}
}

/// <summary>
/// プロパティデータの各要素
/// </summary>
public class BuffIconElement
{
	/// <summary>コードテーブルとあわせる。</summary>
	public enum Target : byte
	{
		/// <summary>
		/// Codes are not contiguous: 0 and 35 to 39 sit at the end of the list, and the
		/// speed-related kinds start at 101, so compare by value, not by position.
		/// </summary>
		STR = 1,
		VIT = 2,
		INT = 3,
		MEN = 4,
		DEX = 5,
		MAX_HP = 6,
		MAX_SP = 7,
		ATK = 8,
		DEF = 9,
		MATK = 10,
		MDEF = 11,
		CRI = 12,
		CRI_DEF = 13,
		RESIST_PHYS = 14,
		RESIST_MAG = 15,
		HP_RECOVERY = 16,
		SP_RECOVERY = 17,
		COSTCUT = 18,
		ELEMENT_ATK = 19,
		ELEMENT_DEF = 20,
		MIN_ATK = 21,
		MAX_ATK = 22,
		MIN_MATK = 23,
		MAX_MATK = 24,
		SKILL_DAMAGE = 25,
		RESIST_STUN = 26,
		RESIST_POISON = 27,
		RESIST_SLEEP = 28,
		UP_ELEMENT_DEF = 29,
		LERNING_SKILL = 30,
		UP_ELEMENT_ATK = 31,
		EXP = 32,
		JEXP = 33,
		DROP = 34,
		SPEED = 101,
		ATTACK_SPEED = 102,
		COOL_SPEED = 103,
		CAST_SPEED = 104,
		CHARGE_SPEED = 105,
		RANGE_RATE = 106,
		COLLISION_RATE = 107,
		ALL_STATUS= 108,
		letter_4_TargetLabel = 0,
		letter_2_TargetLabel = 35,
		letter_34_TargetLabel = 36,
		DROP_RATE_PLUS = 37,
		EXP_RATE_PLUS = 38,
		NEW_STATUS_RATE_PLUS = 39,
	}

	/// <summary>基本のアイコンIDデータ</summary>
	public int id;
	/// <summary>上下判定</summary>
	public bool is_up;
	/// <summary>バフ種類(アイコンの上下で使う)</summary>
	public byte target;
	/// <summary>ICON名</summary>
	public string icon_name;
}
