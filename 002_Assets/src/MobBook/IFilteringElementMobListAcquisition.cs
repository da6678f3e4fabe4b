namespace MobBook
{
	//! 属性で絞り込んだモンスター一覧の取得
	public interface IFilteringElementMobListAcquisition
	{
		IMobListAcquisiton all_mob_list_acquisition { set; }

		MobBar.BarMetaData[] mobs { get; }

		void FilteringElement(ElementType element_type);
	}
}
