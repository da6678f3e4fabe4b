/// <summary>
/// マップ入場の結果定数群  //
/// </summary>
public enum MapApiResult
{
    /// <summary>
    /// Success is 16 rather than 0, so a result compared with zero means failure (PACKET_RES_NG),
    /// not success.
    /// </summary>
    PACKET_RES_OK = 16,		/**< 処理成功 */
    PACKET_RES_NG = 0,		/**< 処理失敗 */

    MOBFIELDIN_INVALID                  = 1,  /**< (フィールド入場)不正なマップ種別エラー */
    /// <summary>
    /// This shares the value 1 with MOBFIELDIN_INVALID, so a switch cannot list both as case
    /// labels, and converting 1 to a name may yield either one.
    /// </summary>
    MOBFIELDIN_OTHER                    = 1,
    MOBFIELDIN_FULL                     = 3,  /**< (フィールド入場)満席エラー */
    MOBFIELDIN_UNRELATED_MAPNO          = 6,  /**< (フィールド入場)指定したマップ番号不正 */
    MOBFIELDIN_GO_ENTORANCE             = 7,  /**< (フィールド入場)エントランスに戻れない */
    MOBFIELDIN_BADTIMING 	            = 10, /**< (フィールド入場)ふさわしくないタイミングエラー */
	MOBFIELDIN_GRAID_CAP_OVER           = 48, /**< (フィールド入場)梯団タイトル取得数上限オーバー //*/
	MOBFIELDIN_TOO_LOW_REINCARNATION_COUNT = 49, /// 転生回数が足りません
	MOBFIELDIN_NOT_CLEAR_REQUEST_MAP_QUEST_TRANSPORT = 50, ///必要クエストクリアしてないエラー
	MOBFIELDIN_TOO_MANY_REINCARNATION_COUNT = 51, /// 転生回数が多すぎます
	MOBFIELDIN_MYROOM_CAPACITY_OVER = 52, ///マイルーム満員
	MOBFIELDIN_TOO_LOW_DEFENSE_STAMINA = 53, ///防衛場に入るのに必要な防衛スタミナがない
	MOBFIELDIN_MYROOM_OWNER_HAS_NOT_LOGINED = 54, ///マイルーム持ち主がログインしていない
    MOBFIELDIN_EVENT201512_ENTER_TIME_OUT = 898, ///ダンジョン入場終了
    /// <summary>
    /// Codes 100 through 111 run consecutively, one per name, apart from the 1–54 field-entry codes
    /// and 898.
    /// </summary>
    NON_SPECIFIED = 100,
    ROOM_FULL = 101,
    COND_CLEAR_TIME = 102,
    ENERGY_NOT_ENOUGH = 103,
    MAINTENANCE = 104,
    NOT_FOUND_CHANNEL_GROUP = 105,
    NOT_ZERO_REMAIN_ENTRY = 106,
    PRIVATE_CONNECTION_MAX = 107,
    PUBLIC_CONNECTION_MAX = 108,
    TOKEN_LIMIT = 109,
    TOKEN_NOT_UNIQUE = 110,
    UPDATE_REQUEST = 111,
}
