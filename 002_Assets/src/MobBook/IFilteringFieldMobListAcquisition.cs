namespace MobBook
{
	//! フィールドで絞り込んだモンスター一覧の取得
	public interface IFilteringFieldMobListAcquisition
	{
		int register_count { get; }

		IMobListAcquisiton all_mob_list_acquisition { set; }

		MobBar.BarMetaData[] mobs { get; }

		void FilteringField(int field_no);
	}
}
