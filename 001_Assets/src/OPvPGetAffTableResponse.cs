/// <summary>オフィシャルPVP所属鯖 取得 レスポンスパケット</summary>
public class OPvPGetAffTableResponse : ResponsePacket
{
    /// <summary>チーム情報 </summary>
    public OPvPGetAffTableData info;

    /// <summary>
    /// Creates a new OPvPGetAffTableData and reads the team number, possTimes and final_flg as
    /// three consecutive ints, in that order.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.info = new OPvPGetAffTableData();
        this.info.team_no = response.ReadInt();
        this.info.possTimes = response.ReadInt();
        this.info.final_flg = response.ReadInt();

        return true;
    }
}
