/// <summary>
/// 表情一覧要求パケット<BR>
/// </summary>
//-------------------------------------------------------------------------------
///  一覧
//-------------------------------------------------------------------------------
/// 【この文書で使用する用語の定義】
/// ・表情エモーション：感情表現で変更される表情のこと
///-------------------------------------------------------------------------------
/// 【要望仕様】
/// ・ログイン時に、自分が利用できる《表情エモーション》の一覧を取得する
/// ・他のプレイヤーが、どの《表情エモーション》を利用できるかを判断する情報は、
///   パーティ、フレンド検索等で取得する
///-------------------------------------------------------------------------------
/// 【補足】
/// ・この通信では、利用できる《表情エモーション》を、IDで表わして送受信する
/// ・IDと実際の《表情エモーション》との対応は、プログラム資産のマスタデータで結びつける
///-------------------------------------------------------------------------------
public class AccountEmotionListRequestPacket : RequestPacket
{

	//---------------------------------------
	//【IF群】


	/// <summary>
	/// 一覧要求<BR>
	/// </summary>
	public AccountEmotionListRequestPacket()
	{
	
	}



	//---------------------------------------
	//【共通】

	/// <summary>
    /// パケットタイプを返します
    /// </summary>
	public PacketType packetType
	{
		get {return PacketType.PACKET_TYPE_EMOTION_LIST;}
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

public class AccountEmotionListResponsePacket : ResponsePacket
{

	//---------------------------------------
	//【IF群】

	//---------------------------------------
	//【出力】

	/// <summary>
	/// 利用可能な表情エモーションのIDの配列<BR>
	/// </summary>
	public int[] emotion_id;
	
	//---------------------------------------
	//【入力】

	/// <summary>
	/// 一覧応答<BR>
	/// </summary>
	public AccountEmotionListResponsePacket()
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
		emotion_id = new int[count];

		// 利用可能な表情エモーションのIDをデータリストに格納する
		for (int i = 0; i < count; i++)
		{
			emotion_id[i] = response.ReadInt();
		}


		return true;
	}
}
