/*
 * Starts the item exchange screen for a shop: builds the operations, loads the categories at once,
 * and creates the exchange window only after the item stacks arrive.
 */
namespace ItemExchange
{
    public class UIClient
    {
        public void Start(System.Action dst, int shop_no)
        {
            Operations operations = new Operations();
            operations.CreateOperations(new OperationFactory());
            UIFactory factory = new UIFactory(dst);
            factory.operations = operations;
            ConnectCounter.GetInstance().ResetCount();
            operations.category_list_acquisiton.Initialize(shop_no);
            operations.item_list_acquisition.Initialize(() =>
            {
                factory.CreateItemExchangeWindow();
            });
        }
    }
}
