///////////////////////////////////////////////////////////////////////////////
//処理結果取得メソッド用定義CS  //
///////////////////////////////////////////////////////////////////////////////


/// <summary>
/// ネットワークプロトコル.
/// </summary>
internal enum NetworkProtocol
{
    PROTOCOL_TCP,	/**< TCPプロトコル */
    PROTOCOL_UDP,	/**< UDPプロトコル */

    PROTOCOLS_COUNT	/**< プロトコルの種類の数 */
}


/**
 * ユーティリティクラス。
 * ソケット周りの定数定義を行う。
 *
 */
internal enum NetworkConstants
{
	NETWORK_CALL_SUCCESS = 0,				//!< ネットワーク関数が成功
	NETWORK_CALL_ERROR = -1,				//!< ネットワーク関数にエラー

	NETWORK_CONNECTION_CLOSED = 0,			//!< 先方でコネクションがクローズ

	NETWORK_INVALID_SOCKET = -1,			//!< 無効なソケット
	NO_TIMEOUT = -1,						//!< タイムアウトなし

	DEFAULT_OPEN_TIMEOUT = 20000,			//!< デフォルトタイムアウト時間20秒
};



/**
 * ユーティリティクラス。
 * ソケット周りの定数定義を行う。
 */
internal enum PacketConstants
{
	SESSION_NUMBER_NONE = 0,		//!< セッション番号なし
};



/**
 * コネクション確立関数の戻り値.
 */
internal enum OpenResult
{
	OPEN_RESULT_SUCCESS = 0,				//!< データ送受信可能
	OPEN_RESULT_CANNOT_BUILD_ADDRESS = 1,	//!< アドレスが不正なためデータ送受信不可能
	OPEN_RESULT_CANNOT_CONNECT_TO_ADDRESS = 2,	//!< アドレスへコネクションを張れなかったためデータ送受信不可能
	OPEN_RESULT_TIMEOUT = 3,				//!< コネクション確立タイムアウト
	OPEN_RESULT_ERROR_OCCURED = 4,			//!< その他のエラー
	OPEN_RESULTS_COUNT = 5,				//!< 戻り値の種類の数
};
