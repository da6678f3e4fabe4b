/*
 * Holds the defense mode's request and reply packets: data initialisation, stamina status, result,
 * ranking, ranking detail and stamina recovery item use. Each request writes its constructor
 * arguments in a fixed order, and each reply reads the server's fields in that same order into
 * public fields. Several replies guard trailing sections with EndOfStream, so those sections are
 * read only when bytes remain. When they are absent, the fields keep their defaults. Counted lists
 * are sent as a short count that is widened to int, and that count sizes the array before its
 * elements are filled in.
 */
using UnityEngine;


/// <ディフェンス用データ初期化リクエスト
/// @ingroup Defense
public class DefenseDataInitRequest : RequestPacket
{
	public DefenseDataInitRequest()
	{
		
	}

	#region IGameApiRequest メンバ

	public PacketType packetType { get { return PacketType.PACKET_TYPE_DEFENSE_INIT; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		
	}

	#endregion
}

/// <ディフェンス用データ初期化レスポンス用
/// @ingroup Defense
public class DefenseDataInitResponse : ResponsePacket
{
	/// <結果
	public ServerApiResult result;	///< <処理結果

	#region IGameApiResponse メンバ

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
		
	#endregion
}

/// <ディフェンス用スタミナ取得リクエスト
/// @ingroup Defense
public class DefenseStatusGetRequest : RequestPacket
{
	public DefenseStatusGetRequest()
	{
		
	}

	#region IGameApiRequest メンバ

	public PacketType packetType { get { return PacketType.PACKET_TYPE_DEFENSE_GET_STATUS; } }

	public void WriteRequestBody(BinaryOutputStream request)
	{
		
	}

	#endregion
}


/// <ディフェンス用スタミナ取得レスポンス
/// @ingroup Defense
public class DefenseStatusGetResponse : ResponsePacket
{
	/// <summary>
	/// The four stamina values are always present and are read as 32-bit integers in declaration
	/// order.
	/// </summary>
	public int stamina;						///< <現在のスタミナ
	public int stamina_max;					///< <スタミナの最大値
	public int item_use_count;				///< <回復アイテム使用回数
	public int item_use_count_max;			///< <回復アイテムの最大使用回数

	public override bool ReadResponse(BinaryInputStream response)
	{
		stamina = response.ReadInt();		///< <現在のスタミナ
		stamina_max = response.ReadInt();	///< <スタミナの最大値
		item_use_count = response.ReadInt();	///< <回復アイテム使用回数
		item_use_count_max = response.ReadInt();	///< <回復アイテムの最大使用回数

		return true;
	}
}

/// <ディフェンスのリザルト取得リクエスト
/// @ingroup Defense
public class DefenseResultRequestPacket : RequestPacket
{
	public DefenseResultRequestPacket()
	{
	}

	public PacketType packetType {get { return PacketType.PACKET_TYPE_DEFENSE_RESULT;}}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

/// <ディフェンスのリザルト取得レスポンス
/// @ingroup Defense
public class DefenseResultResponsePacket : ResponsePacket
{
	public ServerApiResult result;	///< <APIレスポンス
	/// <summary>
	/// The result details are filled in one field at a time by ReadResponse and stay at their
	/// defaults when the reply holds only the result code.
	/// </summary>
	public DefenseResult info;		///< <リザルト情報

	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		// Everything after the result code is read only when the stream has more bytes, so a reply
		// carrying just the code leaves info untouched.
		if(response.EndOfStream() == false){
			info.score = response.ReadInt();
			info.baseScore = response.ReadInt();
			info.rank = response.ReadByte();
			info.reward_exp = response.ReadInt();
			info.reward_jexp = response.ReadInt();
			// The item count is a short widened to int and sizes the array; with a count of 0 the
			// loop does not run and the array is empty.
			info.reward_itemS = new DefenseResult.RewardItem[response.ReadShortAsInt()];
			for(int i = 0;i < info.reward_itemS.Length;++i){
				info.reward_itemS[i].id = response.ReadInt();
				info.reward_itemS[i].cnt = response.ReadInt();
			}
			info.missionS = new DefenseResult.Mission[response.ReadShortAsInt()];
			for(int i = 0;i < info.missionS.Length;++i){
				info.missionS[i].id = response.ReadInt();
				info.missionS[i].score = response.ReadInt();
				info.missionS[i].clear = response.ReadBool();
			}

			// The delivery flags come with their own count and are written into reward_itemS by
			// index, so this count must not exceed the number of reward items read above.
			if( !response.EndOfStream() ) {
				int rewardItemS = response.ReadShortAsInt();
				for( int i = 0; i < rewardItemS; ++i ) {
					info.reward_itemS[i].sendBag = response.ReadBool();
					info.reward_itemS[i].sendGarage = response.ReadBool();
					info.reward_itemS[i].sendMail = response.ReadBool();
				}
			}
		}
		
		return true;
	}
}

/// <ディフェンスのランキング取得リクエスト
/// @ingroup Defense
public class DefenseRankingRequestPacket : RequestPacket
{
	private int defense_id;
	private bool is_last_week;

	public DefenseRankingRequestPacket(int defense_id, bool is_last_week)
	{
		this.defense_id = defense_id;
		this.is_last_week = is_last_week;
	}

	public PacketType packetType {get { return PacketType.PACKET_TYPE_DEFENSE_RANKING;}}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(defense_id);
		// Writes a 32-bit defense id followed by a bool, and the server reads them in that order.
		request.WriteBool(is_last_week);
	}
}

/// <ディフェンスのランキング取得レスポンス
/// @ingroup Defense
public class DefenseRankingResponsePacket : ResponsePacket
{
	public DefenseRanking[] dataS = new DefenseRanking[0];
	public bool isExistMyRankData;
	public DefenseRanking myRankData;
	public int bestScore;

	public override bool ReadResponse( BinaryInputStream response )
	{
		// Each ranking entry is six fields in a fixed order: character number, a job number sent
		// as a byte, a level sent as a short, the name, the score and the rank, followed by
		// dataNo.
		dataS = new DefenseRanking[response.ReadShortAsInt()];
		for(int i = 0;i < dataS.Length;++i){
			dataS[i].firstCharaInfo.character_no = response.ReadInt();
			dataS[i].firstCharaInfo.job_no = response.ReadByteAsInt();
			dataS[i].firstCharaInfo.level = response.ReadShortAsInt();
			dataS[i].firstCharaInfo.name = response.ReadStdString(false);
			dataS[i].score = response.ReadInt();
			dataS[i].rankingRank = response.ReadInt();
			dataS[i].dataNo = response.ReadInt();
		}

		// The player's own entry is read whenever bytes remain, so its fields are filled even when
		// isExistMyRankData is false; callers should check the flag before using myRankData.
		if(response.EndOfStream() == false){
			isExistMyRankData = response.ReadBool();
			myRankData.firstCharaInfo.character_no = response.ReadInt();
			myRankData.firstCharaInfo.job_no = response.ReadByteAsInt();
			myRankData.firstCharaInfo.level = response.ReadShortAsInt();
			myRankData.firstCharaInfo.name = response.ReadStdString(false);
			myRankData.score = response.ReadInt();
			myRankData.rankingRank = response.ReadInt();
			myRankData.dataNo = response.ReadInt();
		}

		// The best score is a further optional trailer and stays 0 when the reply ends after the
		// player's own entry.
		if( !response.EndOfStream() ) {
			bestScore = response.ReadInt();
		}

		return true;
	}
}

/// <ディフェンスのランキング詳細取得リクエスト
/// @ingroup Defense
public class DefenseRankingDetailRequestPacket : RequestPacket
{
	private int defense_id;
	private bool is_last_week;
	private int data_no;

	public DefenseRankingDetailRequestPacket(int defense_id, bool is_last_week, int data_no)
	{
		this.defense_id = defense_id;
		this.is_last_week = is_last_week;
		this.data_no = data_no;
	}

	public PacketType packetType {get { return PacketType.PACKET_TYPE_DEFENSE_RANKING_DETAIL;}}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(defense_id);
		request.WriteBool(is_last_week);
		// Same order as the ranking request, followed by data_no.
		request.WriteInt(data_no);
	}
}

/// <ディフェンスのランキング詳細取得レスポンス
/// @ingroup Defense
public class DefenseRankingDetailResponsePacket : ResponsePacket
{
	 
	public DefenseRanking.CharaInfo[] dataS = new DefenseRanking.CharaInfo[0];

	public override bool ReadResponse( BinaryInputStream response )
	{
		// Uses the same per-character layout as the firstCharaInfo fields in the ranking reply,
		// repeated once for each entry in the short count.
		dataS = new DefenseRanking.CharaInfo[response.ReadShortAsInt()];
		for(int i = 0;i < dataS.Length;++i){
			dataS[i].character_no = response.ReadInt();
			dataS[i].job_no = response.ReadByteAsInt();
			dataS[i].level = response.ReadShortAsInt();
			dataS[i].name = response.ReadStdString(false);
		}
		return true;
	}
}

/// <ディフェンス用スタミナ回復アイテム使用リクエスト
/// @ingroup Defense
public class DefenseStaminaRecoverItemUseRequestPacket : RequestPacket
{
	private int item_no;	///< <アイテムNoキー

	public DefenseStaminaRecoverItemUseRequestPacket(int item_no)
	{
		this.item_no = item_no;
	}

	public PacketType packetType {get { return PacketType.PACKET_TYPE_DEFENSE_STAMINA_RECOVER_ITEM_USE;}}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(item_no);
	}
}

/// <ディフェンス用スタミナ回復アイテム使用レスポンス
/// @ingroup Defense
public class DefenseStaminaRecoverItemUseResponse : ResponsePacket
{
	public InventoryUseResponsePacket.Result result;			///< <スタミナ回復アイテムを使用した結果

	public override bool ReadResponse( BinaryInputStream response )
	{
		// The outcome is sent as a single byte and cast to the inventory use result enum.
		result = (InventoryUseResponsePacket.Result)response.ReadByte();
		return true;
	}
}
