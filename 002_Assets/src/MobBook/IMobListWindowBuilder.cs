namespace MobBook
{
    //============================================================
    /// <summary>
    /// モンスターリストウィンドウビルダー
    /// </summary>
    public interface IMobListWindowBuilder
    {
        void CreateWindow();
        void SetLeftTitleText();
        void SetMobs();
        void SetBackButtonCommand();
        MobListWindow GetWindow();
    }
}
