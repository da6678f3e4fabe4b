namespace ItemExchange
{
    public interface IOperationFactory
    {
        ICategoryListAcquisition CreateCategoryListAcquisition();

        IItemListAcquisition CreateItemListAcquisition();

        IItemExchangeManager CreateItemExchangeManager();
    }
}
