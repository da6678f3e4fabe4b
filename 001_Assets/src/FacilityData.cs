/// <summary>
/// 施設情報.
/// </summary>
public struct FacilityData
{
    public int facility_no;
    public long exp_long;
}
