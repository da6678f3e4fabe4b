namespace ItemExchange
{
    public interface ICategoryListAcquisition
    {
        string title_text { get; }

        CategoryBar.BarMetaData[] categories { get; }

        void Initialize(int shop_no);
    }
}
