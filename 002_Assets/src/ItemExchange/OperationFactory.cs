/*
 * Supplies the concrete list-acquisition and exchange-manager operations for Operations; each call
 * creates a new instance, so calls share nothing.
 */
namespace ItemExchange
{
    public class OperationFactory : IOperationFactory
    {
        public ICategoryListAcquisition CreateCategoryListAcquisition()
        {
            return new CategoryListAcquisition();
        }

        public IItemListAcquisition CreateItemListAcquisition()
        {
            return new ItemListAcquisition();
        }

        public IItemExchangeManager CreateItemExchangeManager()
        {
            return new ItemExchangeManager();
        }
    }
}
