/*
 * Holds the set of list operations used by the monster book screens. It fills every property from
 * a factory and then links them into one graph. The field list feeds the field filter, and all
 * three filters read from the single full monster list. UIClient builds this once and passes it
 * through UIFactory, so the builders share the same instances and their results.
 */
namespace MobBook
{
    /// <summary>
    /// 表示に使用するオペレーション
    /// </summary>
    public class Operations
    {
        // フィールドリスト
        public IFieldListAcquisition field_list_acquisition { get; set; }
        
        // レースリスト
        public IRaceListAcquisition race_list_acquisition { get; set; }
        
        // エレメントリスト
        public IElementListAcquisition element_list_acquisition { get; set; }
        
        // モンスターリスト(SessionManagerから生成)
        public IMobListAcquisiton mob_list_acquisition { get; set; }
        
        // モンスターリスト(フィールドで絞り込み)
        public IFilteringFieldMobListAcquisition filtering_field_mob_list_acquisition { get; set; }
        
        // モンスターリスト(レースで絞り込み)
        public IFilteringRaceMobListAcquisition filtering_race_mob_list_acquisition { get; set; }
        
        // モンスターリスト(属性で絞り込み)
        public IFilteringElementMobListAcquisition filtering_element_mob_list_acquisition { get; set; }

        // ファクトリーからそれぞれのオペレーションを受け取りメンバーにセット
        public void CreateOperations( IOperationFactory factory )
        {
            // Every property must be assigned before the links below, because they dereference
            // these objects; a null factory result would throw there.
            field_list_acquisition = factory.CreateFieldListAcquisition();
            race_list_acquisition = factory.CreateRaceListAcquisition();
            element_list_acquisition = factory.CreateElementListAcquisition();
            mob_list_acquisition = factory.CreateMobListAcquisition();
            filtering_field_mob_list_acquisition = factory.CreateFilteringFieldMobListAcquisition();
            filtering_race_mob_list_acquisition = factory.CreateFilteringRaceMobListAcquisiton();
            filtering_element_mob_list_acquisition = factory.CreateFilteringElementMobListAcquisition();
            
            // Gives the field list access to the field filter.
            field_list_acquisition.field_mob_list = filtering_field_mob_list_acquisition;
            // All three filters share one full-list instance, so loading it once through
            // UpdateStart serves every filter.
            filtering_field_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
            filtering_race_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
            filtering_element_mob_list_acquisition.all_mob_list_acquisition = mob_list_acquisition;
        }
    }
}
