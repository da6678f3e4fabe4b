/// <summary>
/// 対人戦の結果取得レスポンスパケット
/// </summary>
public class PvpCountResultResponse : ResponsePacket
{
    public ServerApiResult result;
    /// <summary>
    /// Filled field by field from the stream in ReadResponse.
    /// </summary>
    public PvpCountResultScore total_score;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PvpCountResultResponse() : base()
    {

    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // After the status code come seven ints in fixed order: total_play, day_play, win, lose,
        // draw, kill, death.
        result = ( ServerApiResult )response.ReadInt();
        total_score.total_play      = response.ReadInt();
        total_score.day_play        = response.ReadInt();
        total_score.win             = response.ReadInt();
        total_score.lose            = response.ReadInt();
        total_score.draw            = response.ReadInt();
        total_score.kill            = response.ReadInt();
        total_score.death           = response.ReadInt();
        
        return true;
    }
}
