/// <summary>
/// 吹き出し音声一覧要求パケット<BR>
/// </summary>
//-------------------------------------------------------------------------------
///  一覧
//-------------------------------------------------------------------------------
/// 【この文書で使用する用語の定義】
/// ・吹き出し音声：感情表現時に流れる音声のこと
///-------------------------------------------------------------------------------
/// 【要望仕様】
/// ・ログイン時に、自分が利用できる吹き出し音声の一覧を取得する
/// ・他のプレイヤーが、どの吹き出し音声を利用できるかを判断する情報は、パーティメンバ情報、
///  フレンドリスト情報、フレンド検索で取得したプレイヤー情報、に含める
///-------------------------------------------------------------------------------
/// 【補足】
/// ・この通信では、利用できる吹き出し音声を、IDで表わして送受信する
/// ・IDと実際の吹き出し音声との対応は、プログラム資産のマスタデータで結びつける
///-------------------------------------------------------------------------------
public class AccountVoiceListRequestPacket : RequestPacket
{

	//---------------------------------------
	//【IF群】


	/// <summary>
	/// 一覧要求<BR>
	/// </summary>
	public AccountVoiceListRequestPacket()
	{
	
	}



	//---------------------------------------
	//【共通】

	/// <summary>
    /// パケットタイプを返します
    /// </summary>
	public PacketType packetType
	{
		get {return PacketType.PACKET_TYPE_VOICE_LIST;}
	}

    /// <summary>
    /// パケットボディ部のシリアライズ処理
    /// </summary>
    /// <param name="request"></param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//【参考(要求)バイナリ化経緯】
		// リクエストボディの転送方式は以下の通り
		// ==> なし
	}
}

public class AccountVoiceListResponsePacket : ResponsePacket
{

	//---------------------------------------
	//【IF群】

	//---------------------------------------
	//【出力】

	/// <summary>
	/// 利用可能な吹き出し音声のIDの配列<BR>
	/// </summary>
	public int[] voice_id;
	
	//---------------------------------------
	//【入力】

	/// <summary>
	/// 一覧応答<BR>
	/// </summary>
	public AccountVoiceListResponsePacket()
	{
	
	}


	/// <summary>
	/// 回答データ読み込み<BR>
	/// </summary> 
	public override bool ReadResponse(BinaryInputStream response)
	{
		//【参考(応答)バイナリ化経緯】
		// ==> レスポンスボディの転送方式は以下の通り

		// 件数
		int count = response.ReadInt();

		// データリストの領域を確保
		voice_id = new int[count];

		// 利用可能な吹き出し音声のIDをデータリストに格納する
		for (int i = 0; i < count; i++)
		{
			voice_id[i] = response.ReadInt();
		}


		return true;
	}
}
