/// <summary> ギルド施設情報取得レスポンスパケット </summary> 
public class GuildGuardianGetFacilityInfoResponse : ResponsePacket
{
    // ギルド施設情報
    public FacilityData[] infoS = new FacilityData[] { };


    /// <summary>
    /// Reads an int count, then for each record a facility number int and a long long experience
    /// value, stopping early when the stream ends.
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        //情報件数
        int count = response.ReadInt();
        System.Collections.Generic.List<FacilityData> list = new System.Collections.Generic.List<FacilityData>();

        // A zero or negative count reads no records and leaves infoS empty.
        for (int i = 0; i < count && false == response.EndOfStream(); ++i)
        {

            FacilityData data = new FacilityData();
            data = new FacilityData();
            data.facility_no = response.ReadInt();
            data.exp_long = response.ReadLongLong();
            list.Add(data);
        }
        this.infoS = list.ToArray();

        return true;
    }
}
