/// <summary>オフィシャルPVP申請に対する回答結果 レスポンスパケット</summary>
public class OPvPRecAppResponse : ResponsePacket
{
    /// <summary>回答 </summary>
    public OfficialPvPAppRecData info;

    /// <summary>
    /// Reads the responding character's name as a string first, then the int answer value rec, into
    /// a new info object.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        this.info = new OfficialPvPAppRecData();

        info.charName = response.ReadStdString();
        info.rec = response.ReadInt();

        return true;
    }
}
