namespace ItemExchange {
    public interface IStatusPreviewWindowBuilder {
        void CreateWindow();

        void SetOKButtonText();

        void SetCloseButtonText();

        void SetItem();

        void SetOKButtonCommand();

        void SetCloseButtonCommand();

        StatusPreviewWindow GetWindow();
    }
}
