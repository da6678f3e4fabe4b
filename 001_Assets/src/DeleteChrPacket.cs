/*
 * Defines the request and response for fetching the list of deletable characters. The request
 * writes an empty body, so only its packet type distinguishes it. The response reads three
 * byte-sized counts, then that many fixed-layout character records in stream order. Callers read
 * the public array after ReadResponse returns.
 */
using UnityEngine;

/// <リクエスト
public class DeleteChrListRequest : RequestPacket
{
	public DeleteChrListRequest()
	{
	}

	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_DELETE_CHARACTER_LIST; } }

	/// <summary>
	/// Writes no bytes to the stream, so this request carries no body fields.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}

	#endregion
}

// <キャラクター削除情報
public class DeleteChrListResponse : ResponsePacket
{
	/// <デリートキャラクター構造体
	public struct DeleteCharacterInfo
	{
		public int			number;							/// <キャラクター番号
		public string		name;							/// <キャラクター名
		public int			level;							/// <レベル
		public int			feature_no;						/// <キャラクター雛形見た目No
		public int			reincarnationCount;				/// <転生回数
		public int			sex_no;							/// <性別
		public int			face_no;						/// <顔番号
		public int			hair_no;						/// <前髪番号
		public int			tops_no;						/// <胴体番号
		public int			bottoms_no;						/// <脚番号
		public int			body_color_no;					/// <胴・脚番号
		public int			hair_color_no;					/// <髪色番号
		public int			rightweapon_no;					/// <右手
		public int			leftweapon_no;					/// <左手
		public int			head_no;						/// <頭番号
		public int			avatarHead_no;					/// <アバター-頭No
		public int			avatarTops_no;					/// <アバター-上半身No
		public int			avatarBottoms_no;				/// <アバター-下半身No
		public int			avatarRightweapon_no;			/// <アバター-右手No
		public int			avatarLeftweapon_no;			/// <アバター-左手No
		public int			avatarAccessoryA_no;			/// <アバター-アクセサリANo
		public int			avatarAccessoryB_no;			/// <アバター-アクセサリBNo
		public int			avatarAccessoryCapacity;		/// <アバター-アクセサリ容量
		public int			avatarAccessoryC_no;			/// <アバター-アクセサリCNo
		public int			avatarAccessoryD_no;			/// <アバター-アクセサリDNo
	}

	public int					characterMax;							// <キャラクター作成最大数
	public int					characterEnableNum;						// <キャラクター作成可能数
	public int					characterNum;							// <削除可能キャラクター数
	/// <summary>
	/// Starts as an empty array, so callers see zero entries rather than null before a response is
	/// read. ReadResponse replaces it.
	/// </summary>
	public DeleteCharacterInfo[] characterInfo = new DeleteCharacterInfo[0]; // <デリートキャラクター情報

	#region ResponsePacket member

	public override bool ReadResponse( BinaryInputStream response )
	{
		// Each count is one byte widened to int, so all three lie in 0–255.
		this.characterMax = response.ReadByte();
		this.characterEnableNum = response.ReadByte();
		this.characterNum = response.ReadByte();
		// The length comes from characterNum. With 0 the array is empty and the loop reads nothing
		// further.
		this.characterInfo = new DeleteCharacterInfo[this.characterNum];

		for ( int i = 0; i < this.characterNum; i++ ) {
			// Indexing an array of structs yields the element itself, not a copy, so these
			// assignments fill the array in place. Order matters because each read consumes the
			// next bytes of the stream.
			this.characterInfo[i].number					= response.ReadInt();
			this.characterInfo[i].name						= response.ReadStdString(false);
			// level arrives as a short and feature_no as a single byte; every other numeric field
			// here is an int.
			this.characterInfo[i].level						= response.ReadShort();
			this.characterInfo[i].feature_no				= response.ReadByte();
			this.characterInfo[i].reincarnationCount		= response.ReadInt();
			this.characterInfo[i].sex_no					= response.ReadInt();
			this.characterInfo[i].face_no					= response.ReadInt();
			this.characterInfo[i].hair_no					= response.ReadInt();
			this.characterInfo[i].tops_no					= response.ReadInt();
			this.characterInfo[i].bottoms_no				= response.ReadInt();
			this.characterInfo[i].body_color_no				= response.ReadInt();
			this.characterInfo[i].hair_color_no				= response.ReadInt();
			this.characterInfo[i].rightweapon_no			= response.ReadInt();
			this.characterInfo[i].leftweapon_no				= response.ReadInt();
			this.characterInfo[i].head_no					= response.ReadInt();
			// Wire order here is tops, bottoms, head, which differs from the struct's declaration
			// order. Keep this sequence when changing the layout.
			this.characterInfo[i].avatarTops_no				= response.ReadInt();
			this.characterInfo[i].avatarBottoms_no			= response.ReadInt();
			this.characterInfo[i].avatarHead_no				= response.ReadInt();
			this.characterInfo[i].avatarRightweapon_no		= response.ReadInt();
			this.characterInfo[i].avatarLeftweapon_no		= response.ReadInt();
			this.characterInfo[i].avatarAccessoryA_no		= response.ReadInt();
			this.characterInfo[i].avatarAccessoryB_no		= response.ReadInt();
			this.characterInfo[i].avatarAccessoryCapacity	= response.ReadInt();
			this.characterInfo[i].avatarAccessoryC_no		= response.ReadInt();
			this.characterInfo[i].avatarAccessoryD_no		= response.ReadInt();
		}

		// Returns true once all reads finish; no values are range-checked.
		return true;
	}

	#endregion
}
