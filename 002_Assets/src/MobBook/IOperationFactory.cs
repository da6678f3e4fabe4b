namespace MobBook
{
    //============================================================
    /// <summary>
    /// オペレーションを生成
    /// </summary>
    public interface IOperationFactory
    {
        // フィールドリスト
        IFieldListAcquisition CreateFieldListAcquisition();

        // レースリスト
        IRaceListAcquisition CreateRaceListAcquisition();

        // エレメントリスト
        IElementListAcquisition CreateElementListAcquisition();

        // モンスターリスト
        IMobListAcquisiton CreateMobListAcquisition();

        // モンスターリスト(フィールドで絞り込み)
        IFilteringFieldMobListAcquisition CreateFilteringFieldMobListAcquisition();

        // モンスターリスト(レースで絞り込み)
        IFilteringRaceMobListAcquisition CreateFilteringRaceMobListAcquisiton();

        // モンスターリスト(属性で絞り込み)
        IFilteringElementMobListAcquisition CreateFilteringElementMobListAcquisition();
    }
}
