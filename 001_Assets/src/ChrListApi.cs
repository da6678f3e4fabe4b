/// <summary>
/// Requests the account's character list with an empty body. The response gives a maximum, a count,
/// one record per character and the last-login character number. Optional blocks follow, each
/// looping over every character again in list order. GetHighestLevelCharaInfo then picks the most
/// advanced entry from the parsed array.
/// </summary>
public class ChrListRequestPacket : RequestPacket
{
	public ChrListRequestPacket() { }

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHRLIST; }
	}

	public void WriteRequestBody(BinaryOutputStream request) { }
}

public class ChrListResponsePacket : ResponsePacket
{

	public struct LoginCharacterInfo
	{
		// キャラクタ情報
		public int inCharaNo;				// キャラクタ番号
		public string inCharaName;			// 名前
		public byte inGender;				// タイプ（男性型・女型）
		public ushort inHairStyle;			// 髪型
		public byte inHairColor;			// 頭の色
		public byte inSkinColor;			// 体の色
		public byte inJobNo;				// 職業
		public byte inCountryNo;			// 国
		public short inLv;					// 現在レベル
		public int? inFieldNo;				// 最終ログイン地名No
		public bool need_rename;			// 再命名が必要である。現状、StandmadePackageの後方互換のため

		// 以下1次追加分
		public int reincarnationCount;		// 転生回数

		// 以下 2.0次追加
		public int wvw_clone_player_no; // Armored Ballet鏡コピー専用。変身元キャラクターPlayerNo
	}

	public byte inChrMax;				// 作成できるキャラクタ数
	public byte inChrNum;				// 作成済キャラクタ数
	public int inLastLoginCharacterNo;	// 最後にログインしたキャラクターNo
	/// <summary>
	/// Starts as an empty array, so a reader never sees null before ReadResponse runs.
	/// </summary>
	public LoginCharacterInfo[] inCharaInfo = new LoginCharacterInfo[0]; // キャラクタ情報群

	public ChrListResponsePacket() { }

	// レス
	public override bool ReadResponse(BinaryInputStream response)
	{
		//キャラクタ最大数読み込む
		inChrMax = response.ReadByte();

		//キャラクタ数読み込む
		inChrNum = response.ReadByte();

		//キャラクタ情報領域新規作成
		inCharaInfo = new LoginCharacterInfo[inChrNum];
		// inChrNum is a byte, so there are at most 255 records. Hair style here is one byte and is
		// replaced later if the short block is present.
		for (int i = 0; i < inChrNum; i++)
		{
			//キャラクタNoを読み込む
			inCharaInfo[i].inCharaNo = response.ReadInt();

			//キャラクタ名読み込む
			inCharaInfo[i].inCharaName = response.ReadStdString(false);

			// 性別読み込む
			inCharaInfo[i].inGender = response.ReadByte();

			// 髪型読み込む
			inCharaInfo[i].inHairStyle = response.ReadByte();

			// 頭の色
			inCharaInfo[i].inHairColor = response.ReadByte();

			// 体の色
			inCharaInfo[i].inSkinColor = response.ReadByte();

			// キャラクタ職業No読み込む
			inCharaInfo[i].inJobNo = response.ReadByte();

			//キャラクタ国No読み込む
			inCharaInfo[i].inCountryNo = response.ReadByte();

			//キャラクタ現在Level読み込む
			inCharaInfo[i].inLv = response.ReadShort();
		}

		// 最後にログインしたキャラクターNo読み込む
		inLastLoginCharacterNo = response.ReadInt();

		//最終ログインした地名を読み込む
		if (!response.EndOfStream())
		{
			// Each optional block holds one value per character, so its length depends on
			// inChrNum. The blocks must be read in this order or every later value shifts.
			for (int i = 0; i < inChrNum; i++)
			{
				inCharaInfo[i].inFieldNo = response.ReadInt();
			}
		}

		// 誰得　無視で良い
		if (!response.EndOfStream())
		{
			for (int i = 0; i < inChrNum; i++)
			{
				// Each character contributes one bool here, read even though nothing else in this
				// class uses it.
				inCharaInfo[i].need_rename = response.ReadBool();
			}
		}

		// wvwcloneチェック
		if (!response.EndOfStream())
		{
			// The clone block opens with a bool. When it is false, no per-character values follow
			// and every wvw_clone_player_no stays 0.
			if (response.ReadBool())
			{
				for (int i = 0; i < inChrNum; i++)
				{
					// 変身元キャラクターPlayerNoを読み込む
					inCharaInfo[i].wvw_clone_player_no = response.ReadInt();
				}
			}
		}

		// 髪型をshortに拡張
		if (!response.EndOfStream())
		{
			for (int i = 0; i < inChrNum; i++)
			{
				// When present, this replaces the one-byte hair style read in the first loop.
				inCharaInfo[i].inHairStyle = (ushort)response.ReadShort();
			}
		}

		// 以下1次追加分
		if (!response.EndOfStream())
		{
			for (int i = 0; i < inChrNum; i++)
			{
				inCharaInfo[i].reincarnationCount = response.ReadInt();
			}
		}

		return true;
	}

	/// <summary>
	/// Ranks characters by reincarnation count first and level second, using strict greater-than so
	/// the earliest of tied entries wins. For example, (1 reincarnation, Lv 10) beats (0, Lv 99),
	/// and two entries at (0, Lv 50) keep the first. If every entry is (0, Lv 0), index 0 is
	/// returned.
	/// </summary>
	public LoginCharacterInfo GetHighestLevelCharaInfo()
	{
		if (inChrNum <= 0)
		{
			// With no characters, this returns a default struct whose name and field number are
			// null.
			return default(LoginCharacterInfo);
		}
		int maxIndex = 0;
		int maxReincarnationCount = 0;
		int maxLv = 0;
		for (int i = 0; i < inChrNum; ++i)
		{
			LoginCharacterInfo info = inCharaInfo[i];
			if (info.reincarnationCount > maxReincarnationCount || (info.reincarnationCount == maxReincarnationCount && info.inLv > maxLv))
			{
				maxIndex = i;
				maxReincarnationCount = info.reincarnationCount;
				maxLv = info.inLv;
			}
		}
		return inCharaInfo[maxIndex];
	}
}
