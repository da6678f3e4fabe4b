/*
 * Implements the operation factory by returning the concrete acquisition classes for the field,
 * race and element lists, the full monster list, and the three filtered monster lists.
 * Operations.CreateOperations calls it once and then links the results to each other, so the
 * factory itself only creates objects and never connects them.
 */
namespace MobBook
{
    //============================================================
    /// <summary>
    /// オペレーションを生成
    /// </summary>
    public class OperationFactory : IOperationFactory
    {
        public OperationFactory()
        {
        }

        // フィールドリスト
        public IFieldListAcquisition CreateFieldListAcquisition()
        {
            // Each call creates a new instance, so calling a method twice gives two objects that
            // share no state.
            return new FieldListAcquisition();
        }

        // レースリスト
        public IRaceListAcquisition CreateRaceListAcquisition()
        {
            return new RaceListAcquisition();
        }

        // エレメントリスト
        public IElementListAcquisition CreateElementListAcquisition()
        {
            return new ElementListAcquisition();
        }
        
        // モンスターリスト(SessionManagerから生成)
        public IMobListAcquisiton CreateMobListAcquisition()
        {
            return new MobListAcquisiton();
        }
        
        // モンスターリスト(フィールドで絞り込み)
        public IFilteringFieldMobListAcquisition CreateFilteringFieldMobListAcquisition()
        {
            return new FilteringFieldMobListAcquisition();
        }
        
        // モンスターリスト(レースで絞り込み)
        public IFilteringRaceMobListAcquisition CreateFilteringRaceMobListAcquisiton()
        {
            return new FilteringRaceMobListAcquisition();
        }
        
        // モンスターリスト(属性で絞り込み)
        public IFilteringElementMobListAcquisition CreateFilteringElementMobListAcquisition()
        {
            return new FilteringElementMobListAcquisition();
        }
    }
}
