/*
 * Decodes the reply to cancelling a player-versus-player reservation as one int status code;
 * ReadResponse returns true regardless of its value.
 */
using UnityEngine;

/// <summary>
/// 対人戦予約キャンセルレスポンスパケット
/// </summary>
public class PvpCancelResponsePacket : ResponsePacket
{
    /// <summary>クエリが成功したかどうか(エラーコード)</summary>
    public ServerApiResult result;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PvpCancelResponsePacket()
        : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}
