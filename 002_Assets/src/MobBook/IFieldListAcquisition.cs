namespace MobBook
{
	//! フィールドリストの取得
	public interface IFieldListAcquisition
	{
		IFilteringFieldMobListAcquisition field_mob_list { set; }

		FieldBar.BarMetaData[] fields { get; }

		//! 更新
		void Update();
	}
}
