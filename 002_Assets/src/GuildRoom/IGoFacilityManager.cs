namespace GuildRoom
{
	// 選択した施設へ移動する
	public interface IGoFacilityManager
	{
		void GoFacility();
	}
}
