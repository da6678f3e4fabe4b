/// <summary>
/// 対人戦部屋作成レスポンスパケット
/// </summary>
public class PvpMakeRoomResponsePacket : ResponsePacket
{
    public MapApiResult result_as_mapapi;
    /// <summary>
    /// Folds the map API code into a ServerApiResult. PACKET_RES_OK maps to GAMEAPIRESULT_OK and
    /// every other code maps to SERVER_API_RESULT_INTERNAL_SERVER_ERROR, so the exact failure is
    /// kept only in result_as_mapapi.
    /// </summary>
    public ServerApiResult result {
        get {
            return ( result_as_mapapi == MapApiResult.PACKET_RES_OK ) ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.SERVER_API_RESULT_INTERNAL_SERVER_ERROR;
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PvpMakeRoomResponsePacket()
        : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        result_as_mapapi = (MapApiResult)response.ReadInt();
        return true;
    }
}
