namespace ItemExchange {
    public interface IItemExchangeWindowBuilder {
        void CreateWindow();

        void SetItemListAcquisition();

        void SetItemExchangeManager();

        void SetTitleText();

        void SetCategories();

        void SetCloseButtonCommand();

        void SetHelpBookElement();

        ItemExchangeWindow GetWindow();
    }
}
