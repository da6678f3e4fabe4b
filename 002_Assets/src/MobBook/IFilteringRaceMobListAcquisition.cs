namespace MobBook
{
	//! 種族で絞り込んだモンスター一覧の取得
	public interface IFilteringRaceMobListAcquisition
	{
		IMobListAcquisiton all_mob_list_acquisition { set; }

		MobBar.BarMetaData[] mobs { get; }

		void FilteringRace(byte race_id);
	}
}
