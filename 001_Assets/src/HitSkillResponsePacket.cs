/// <summary>
/// スキルの当たり（ダメージ）通知
/// </summary>
public class HitSkillResponsePacket : ResponsePacket
{
	public SeatNo res_owner_seat_no;	// 攻撃した側 (0 = 発生元なし)
	public SeatNo inHitSeatNumber;		// 当たった側
	public int inDamage;				// ダメージ値
	public int inHitHpPercent;			// 当たった側の残りHP(%)
	public bool criticaled;				// クリティカル
	public bool viewDamage;				// ダメージ値を表示するか
	public byte atkElementNo;			// 攻撃属性
	public byte defElementNo;			// 防御属性

	// コンストラクタ
	public HitSkillResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		res_owner_seat_no = response.ReadSeatNoWord();
		inHitSeatNumber = response.ReadSeatNoWord();
		inDamage = response.ReadInt();
		inHitHpPercent = response.ReadByteAsInt();
		criticaled = response.ReadBool();
		viewDamage = response.ReadBool();
		atkElementNo = response.ReadByte();
		defElementNo = response.ReadByte();
		return true;
	}
}
