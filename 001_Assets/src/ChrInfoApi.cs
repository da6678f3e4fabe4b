/// <summary>
/// Requests a character's info by seat number or its full data by character number, and parses both
/// replies. Each parser reads a fixed core, then optional trailing blocks guarded by EndOfStream
/// checks. Some later blocks replace earlier, narrower values: team type, hair style and total
/// experience. Once the stream ends, every later block is skipped and its fields keep their initial
/// values.
/// </summary>
public class ChrInfoRequestPacket : RequestPacket
{
	public SeatNo outSeatNumber;

	public ChrInfoRequestPacket(SeatNo seatNumber)
	{
		outSeatNumber = seatNumber;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHRINFO; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The seat number goes out as the low part and then the high part, the same split the
		// responses read back.
		request.WriteSeatNoLo(outSeatNumber);
		request.WriteSeatNoHi(outSeatNumber);
	}
}

public class ChracterDataRequestPacket : RequestPacket
{
	public int player_no; // キャラクタ番号

	public ChracterDataRequestPacket( int player_no )
	{
		this.player_no = player_no;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHARACTER_DATA; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The character number is the only body field.
		request.WriteInt( player_no );
	}
}

public class ChrInfoResponsePacket : ResponsePacket
{

	public SeatNo inSeatNumber; //座席No
	// キャラクター情報
	public string inCharaName = string.Empty;   // 名前
	public byte inPhysicsNo; //タイプ（男性型・女型）
	public ushort inHairStyle; // 髪形
	public byte inHairColor; // 頭の色
	public byte inBodyColor; //体の色
	public byte inProfession; //職業
	public int inPlayerNo; //キャラクタ番号

	/// <summary>
	/// This is read with ReadFloat, not the ReadJavaFloat used by the cast packets.
	/// </summary>
	public float base_chargeSpeed; // MPチャージ速度。

	//以下 既存のレスに追加分
	public int? level; // レベル
	public int? guild_no; //ギルドNo
	public string guild_name = string.Empty;   // ギルド名称
	public GameConstants.TeamType? teamType; // チーム
	public int? hp_rate_100; // HP残量
	public int eventstaff_type; // 役職（イベント系権限者）

	public int alli_no; // 同盟No

	// 以下1次追加分
	public int reincarnationCount = 0; // 転生回数
	public float move_speed_rate;// 移動速度基本値に対する割合（100%が基本値、200%が基本値の2倍）
	
	// 以下 2.0次追加 
	private int wvw_rank = 0; // 同ランク値
	private int wvw_team = 0; // 同色ユーザチーム（同じ色同士のチーム。戦争で敵味方判定を行う。）
	public byte autorun_status = 0; // オートラン状態

	public int WvWRank
	{
		get { return wvw_rank; }
	}

	public int WvWTeam
	{
		get { return wvw_team; }
	}

	public ChrInfoResponsePacket() {}

	// レス
	public override bool ReadResponse(BinaryInputStream response)
	{
		//座席Noを読み込む(lo)
		inSeatNumber = response.ReadSeatNoLo();
		//名前文字列を読み込む
		inCharaName = response.ReadStdString(false);
		//タイプを読み込む
		inPhysicsNo = response.ReadByte();
		// The one-byte hair style is kept in a local. It is used only if the later 16-bit hair
		// style is missing.
		byte hairStyle = response.ReadByte();
		//頭の色を読み込む
		inHairColor = response.ReadByte();
		//体の色を読み込む
		inBodyColor = response.ReadByte();
		//職業を読み込む
		inProfession = response.ReadByte();
		//キャラクタ番号を読み込む
		inPlayerNo = response.ReadInt();
		//レベルを読み込む
		level = response.ReadShort();
		//ギルドNo
		guild_no = response.ReadInt();
		//ギルド名称文字列を読み込む
		guild_name = response.ReadStdString(false);
		//チームを読み込む
		teamType = (GameConstants.TeamType)response.ReadByte();
		//MPチャージ速度
		base_chargeSpeed = response.ReadFloat();

		//以下 既存のレスに追加分
		if (!response.EndOfStream())
		{
			//HP残量
			hp_rate_100 = response.ReadByte();
			// 以下追加
			if (!response.EndOfStream())
			{
				// イベント系権限者
				eventstaff_type = response.ReadByte();
			}
		}

		// 以下追加 2008.08.01
		if (!response.EndOfStream())
		{
			// The alliance number stays 0 if the stream ends before it.
			alli_no = response.ReadInt();
		}

		// 以下追加 2011.07.01
		if (!response.EndOfStream())
		{
			// When present, this replaces inSeatNumber with the combined low and high parts.
			inSeatNumber = response.ReadSeatNoHi(inSeatNumber);
		}

		// 以下追加 2011.07.12
		if (!response.EndOfStream())
		{
			reincarnationCount = response.ReadInt();
		}

		// 以下追加 2012.10.15
		if (!response.EndOfStream())
		{
			move_speed_rate = response.ReadFloat();
		}

		// 以下追加 2013.05.15 teamType→intに拡張
		if (!response.EndOfStream())
		{
			// When present, this int overrides the one-byte team type read earlier, so a team
			// value above 255 can only arrive through this path.
			teamType = (GameConstants.TeamType)response.ReadInt();
		}

		// 以下追加 2014.11.19 髪型をishortに拡張
		if (!response.EndOfStream())
		{
			// The 16-bit value wins if present, and a negative short wraps in the ushort cast, for
			// example -1 becomes 65535. If it is absent, the one-byte value is widened, so 7 stays
			// 7.
			inHairStyle = (ushort)response.ReadShort();
		}
		else
		{
			// 追加前の役割　後方でパース
			inHairStyle = hairStyle;
		}

		// 以下追加 2015.07.16 wvw_rank
		if (!response.EndOfStream())
		{
			// These two ints follow the hair-style block and depend on it being present.
			wvw_rank = response.ReadInt();
		}

		// 以下追加 2015.08.04 wvw_team
		if (!response.EndOfStream())
		{
		    wvw_team = response.ReadInt();
		}

        // 以下追加２０１６．０３．２９
        if (!response.EndOfStream())
        {
            // This is the last optional byte; autorun_status stays 0 without it.
            autorun_status = response.ReadByte();
        }

		// Returns true regardless of how many optional blocks were present.
		return true;
	}
}

public class ChracterDataResponsePacket : ResponsePacket
{
    /// <summary>
    /// When this is false, ReadResponse stops after the character number.
    /// </summary>
    public bool exist;
	// キャラクター情報
	public string inCharaName = string.Empty;	// 名前
	public byte inPhysicsNo;					// タイプ（男性型・女型）
	public ushort inHairStyle;					// 髪形
	public byte inHairColor;					// 頭の色
	public byte inBodyColor;					// 体の色
    public byte inFaceNo;
	public int inPlayerNo;						// キャラクタ番号
	public byte inJobNo;						// 現在の職業
	public int inHaveMoney;						// 所持金
	public short inBaseLv;						// 現在の職業のレベル
	public short inBaseDEX;						// 器用さ値
	public short inBaseSTR;						// 力値
	public short inBaseINT;						// 賢さ値
	public short inBaseVIT;						// 体力値
	public short inBaseMEN;						// 精神力値
	public long inTotalExp;						// 累積経験値
	public int inJobNowExp;						// 現在の職業で、次のレベルアップまでに必要な経験値
	/// <summary>
	/// Holds ten equipment slots. Indices 0 to 7 come from the core, and 8 to 9 only from the final
	/// optional block.
	/// </summary>
	public long[] inEquipItemList = new long[10];	// [所持品ID]装備している武器、防具一覧
	/// <summary>
	/// Holds nine avatar slots. Indices 0 to 3 come from the core, 4 to 6 from the first optional
	/// block, and 7 to 8 from the final one.
	/// </summary>
	public long[] avatarItemList = new long[9];		// [所持品ID]外見用アイテム一覧
    public int currentHp; // 現在HP
	public int currentSp; // 現在SP
	public short bag_weight_bonus;			// Bagの重量ボーナス(10 == 1.0f)

	// 以下1次追加分
	public int reincarnationCount = 0;           // 転生回数
	public int equipAccessoryCapacity;	// 選択アクセサリ容量
	public int avatarAccessoryCapacity;	// AC容量

	public ChracterDataResponsePacket() { }

	// レス
	public override bool ReadResponse(BinaryInputStream response)
	{
        exist = response.ReadBool();

        //キャラクタ番号を読み込む
        inPlayerNo = response.ReadInt();

        // For a missing character only exist and inPlayerNo are filled; every other field keeps
        // its default.
        if (!exist) return true;

		//名前文字列を読み込む
		inCharaName = response.ReadStdString(false);
		// タイプNo.読み込む
		inPhysicsNo = response.ReadByte();
		// Unlike ChrInfoResponsePacket, a face byte sits between hair style and hair color, so the
		// two layouts cannot share a reader.
		byte hairStyle = response.ReadByte();// 髪形
		inFaceNo = response.ReadByte();// 顔形
		inHairColor = response.ReadByte();// 頭の色
		inBodyColor = response.ReadByte();// 体の色
		//職業を読み込む
		inJobNo = response.ReadByte();
		//所持金
		inHaveMoney = response.ReadInt();
		// 累積経験値
		int tmpTotalExp = response.ReadInt();
		// This is read right after the 32-bit total experience held in tmpTotalExp.
		inJobNowExp = response.ReadInt();
		//現在の職業のレベル
		inBaseLv = response.ReadShort();
		//力値
		inBaseSTR = response.ReadShort();
		//賢さ値
		inBaseINT = response.ReadShort();
		//体力値
		inBaseVIT = response.ReadShort();
		//精神力値
		inBaseMEN = response.ReadShort();
		//器用さ値
		inBaseDEX = response.ReadShort();
		// On the wire, seven equipment slots come first, then four avatar slots, then equipment
		// index 7, then HP and SP.
		inEquipItemList[0] = response.ReadLongLong(); // 右手装備
		inEquipItemList[1] = response.ReadLongLong(); // 左手装備
		inEquipItemList[2] = response.ReadLongLong(); // 体防具
		inEquipItemList[3] = response.ReadLongLong(); // 手防具
		inEquipItemList[4] = response.ReadLongLong(); // 足防具
		inEquipItemList[5] = response.ReadLongLong(); // 足防具
		inEquipItemList[6] = response.ReadLongLong(); // 腰防具
		avatarItemList[0] = response.ReadLongLong(); //【服アバター】装備している防具一覧
		avatarItemList[1] = response.ReadLongLong();  //【手アバター】装備している防具一覧
		avatarItemList[2] = response.ReadLongLong();  //【足アバター】装備している防具一覧
		avatarItemList[3] = response.ReadLongLong();  //アバター【頭上】装備している防具一覧
		// Equipment index 7 comes after the avatar slots, not with indices 0 to 6.
		inEquipItemList[7] = response.ReadLongLong();
		currentHp = response.ReadInt();
		currentSp = response.ReadInt();
		if (!response.EndOfStream())
		{
			// Bagの重量ボーナス
			bag_weight_bonus = response.ReadShort();
		}
		// ここからは1次追加
		if (!response.EndOfStream())
		{
			// These three avatar slots come as a unit under one end-of-stream check.
			avatarItemList[4] = response.ReadLongLong();  //【足アバター】装備している防具一覧
			avatarItemList[5] = response.ReadLongLong();  //アバター【左手】装備している防具一覧
			avatarItemList[6] = response.ReadLongLong();  //アバター【右手】装備している防具一覧
		}
		if (!response.EndOfStream())
		{
			reincarnationCount = response.ReadInt(); //転生回数
		}
		// 2次データ補正
		if (!response.EndOfStream())
		{
			// When present, the 64-bit total replaces the 32-bit one. Otherwise the int is
			// widened, so 1,500,000 stays 1,500,000.
			inTotalExp = response.ReadLongLong();
		}
		else
		{
			inTotalExp = tmpTotalExp;
		}
		// 2次データ補正
		if (!response.EndOfStream())
		{
			// The 16-bit hair style is preferred; without it, the one-byte value read near the
			// start is used.
			inHairStyle = (ushort)response.ReadShort();
		}
		else
		{
			inHairStyle = hairStyle;
		}
		// 以下20111219追加分
		if (!response.EndOfStream())
		{
			// All six values of this block are read under a single check.
			equipAccessoryCapacity = response.ReadInt(); // 装備アクセサリ容量
			avatarAccessoryCapacity = response.ReadInt(); // アバターアクセサリ容量
			inEquipItemList[8] = response.ReadLongLong(); // ACレンズA
			inEquipItemList[9] = response.ReadLongLong(); // ACレンズB
			avatarItemList[7] = response.ReadLongLong();  //アバター【ACレンズA】装備しているアクセサリ一覧
			avatarItemList[8] = response.ReadLongLong();  //アバター【ACレンズB】装備しているアクセサリ一覧
		}
		// Returns true on both the missing-character path and the full path.
		return true;
	}
}
