namespace MobBook
{
    //============================================================
    /// <summary>
    /// メニューウィンドウビルダー
    /// </summary>
    public interface IMenuWindowBuilder
    {
        void CreateWindow();
        void SetFieldButtonCommand();
        void SetRaceButtonCommand();
        void SetElementButtonCommand();
        void SetCloseButtonCommand();
        MenuWindow GetWindow();
    }
}
