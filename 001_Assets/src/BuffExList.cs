using UnityEngine;

/// <summary>
/// 効果アイテムリスト要求パケット
/// </summary>
public class BuffExListRequestPacket : RequestPacket
{
	//---------------------------------------
	//【IF群】


	/// <summary>
	/// 効果アイテムリスト要求パケットクラスのインスタンスを作る
	/// </summary>
	public BuffExListRequestPacket()
	{
	}


	//---------------------------------------
	//【共通】

    /// <summary>
    /// パケットタイプを返します
    /// </summary>
	public PacketType packetType
	{
		get {return PacketType.PACKET_TYPE_BUFFEX_LIST;}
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

/// <summary>
/// 装備効果アイテムリスト要求パケット
/// </summary>
public class EquipBuffListRequestPacket : RequestPacket
{
    //---------------------------------------
    //【IF群】


    /// <summary>
    /// 装備効果アイテムリスト要求パケットクラスのインスタンスを作る
    /// </summary>
    public EquipBuffListRequestPacket()
    {
    }


    //---------------------------------------
    //【共通】

    /// <summary>
    /// パケットタイプを返します
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_EQUIP_BUFF_LIST; }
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

/// <summary>
/// つぶやこうぶ使用要求パケット
/// </summary>
public class TweetBuffUseRequestPacket : RequestPacket
{
    //---------------------------------------
    //【IF群】

    /// <summary>
    /// つぶやこうぶ使用要求パケットクラスのインスタンスを作る
    /// </summary>
    public TweetBuffUseRequestPacket()
    {
    }

    //---------------------------------------
    //【共通】

    /// <summary>
    /// パケットタイプを返します
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_TWEETBUFF_USE; }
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

/// <summary>
/// つぶやこうぶエモーション文字列リクエストパケット
/// </summary>
public class TweetBuffWordingRequestPacket : RequestPacket
{

    //---------------------------------------
    //【IF群】


    /// <summary>
    /// つぶやこうぶエモーション文字列リクエストパケットクラスのインスタンスを作る
    /// </summary>
    public TweetBuffWordingRequestPacket()
    {
    }


    //---------------------------------------
    //【共通】

    /// <summary>
    /// パケットタイプを返します
    /// </summary>
    public PacketType packetType
    {
        get { return PacketType.PACKET_TYPE_TWEETBUFF_WORDING; }
    }

    /// <summary>
    /// パケットボディ部のシリアライズ処理
    /// </summary>
    /// <param name="request">送信データ</param>
    public void WriteRequestBody(BinaryOutputStream request)
    {
        //【参考(要求)バイナリ化経緯】
        // リクエストボディの転送方式は以下の通り
        // ==> なし
    }
}

/// <summary>
/// 効果アイテムリスト回答クラス
/// </summary>
public class BuffExListResponsePacket : ResponsePacket
{

    /// <summary>
    /// 回答用メンバ変数
    /// </summary>
    public BuffExInfo[] BuffEx = new BuffExInfo[0];                     /**< 効果アイテム */

    /// <summary>
    /// 回答データを解析する関数
    /// </summary>
    /// <param name="response">受信データ</param>
    /// <returns>true:チェック通過、false:チェックエラー終了</returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // 件数
        int count = response.ReadByteAsInt();

        // データリストの領域を確保
        this.BuffEx = new BuffExInfo[count];
        for (int i = 0; i < count; i++)
        {

            this.BuffEx[i].id = response.ReadInt();
            this.BuffEx[i].time_end = response.ReadInt();
            this.BuffEx[i].time_use = response.ReadInt();
            this.BuffEx[i].item_no = response.ReadInt();
            this.BuffEx[i].time_abs_end = response.ReadInt();
            this.BuffEx[i].time_abs_use = response.ReadInt();
            this.BuffEx[i].target_item_no = response.ReadInt();
        }

        return true;
    }
}

/// <summary>
/// 装備効果アイテムリスト回答クラス
/// </summary>
public class EquipBuffListResponsePacket : ResponsePacket
{

    /// <summary>
    /// 回答用メンバ変数
    /// </summary>
    public BuffExInfo[] BuffEx = new BuffExInfo[0];                     /**< 装備効果アイテム */

    /// <summary>
    /// 回答データを解析する関数
    /// </summary>
    /// <param name="response">受信データ</param>
    /// <returns>true:チェック通過、false:チェックエラー終了</returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        // 件数
        int count = response.ReadByteAsInt();

        // データリストの領域を確保
        this.BuffEx = new BuffExInfo[count];
        for (int i = 0; i < count; i++)
        {

            this.BuffEx[i].id = response.ReadInt();
            this.BuffEx[i].time_end = response.ReadInt();
            this.BuffEx[i].time_use = response.ReadInt();
            this.BuffEx[i].item_no = response.ReadInt();
            this.BuffEx[i].time_abs_end = response.ReadInt();
            this.BuffEx[i].time_abs_use = response.ReadInt();
            this.BuffEx[i].target_item_no = response.ReadInt();
            this.BuffEx[i].target_item_uid = response.ReadLongLong();
        }


        return true;
    }
}

/// <summary>
/// つぶやこうぶ使用応答パケットクラス
/// </summary>
public class TweetBuffUseResponsePacket : ResponsePacket
{
    /// <summary>
    /// 回答用メンバ変数
    /// </summary>
    public ServerApiResult result;                     /**< 処理結果 */

    //---------------------------------------
    //【入力】

    /// <summary>
    /// つぶやこうぶ使用応答クラスのインスタンスを作る
    /// </summary>
    public TweetBuffUseResponsePacket()
    {
    }

    /// <summary>
    /// 回答データを解析する関数
    /// </summary>
    /// <param name="response">受信データ</param>
    /// <returns>true:チェック通過、false:チェックエラー終了</returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        //【参考(応答)バイナリ化経緯】
        // ==> レスポンスボディの転送方式は以下の通り
        this.result = (ServerApiResult)response.ReadInt();

        return true;
    }
}

/// <summary>
/// つぶやこうぶエモーション文字列応答パケットクラス
/// </summary>
public class TweetBuffWordingResponsePacket : ResponsePacket
{
    /// <summary>
    /// 文字列
    /// </summary>
    public string wording;

    /// <summary>
    /// 回答データを解析する関数
    /// </summary>
    /// <param name="response">受信データ</param>
    /// <returns>true:チェック通過、false:チェックエラー終了</returns>
    public override bool ReadResponse(BinaryInputStream response)
    {
        //【参考(応答)バイナリ化経緯】
        // ==> レスポンスボディの転送方式は以下の通り

        if (!response.EndOfStream())
        {
            this.wording = response.ReadStdString(false);
        }


        return true;
    }
}
