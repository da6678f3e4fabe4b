namespace GuildRoom
{
	// 選択している施設と区画
	public interface ISelectFacilityManager
	{
		Facility select_facility { get; set; }
		int frame_index { get; set; }
	}
}
