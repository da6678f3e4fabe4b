namespace MobBook
{
    //============================================================
    /// <summary>
    /// Element種別選択ウィンドウビルダー
    /// </summary>
    public interface IElementSelectWindowBuilder
    {
        void CreateWindow();
        void SetElementBarCommand();
        void SetBackButtonCommand();
        void SetElements();
        ElementSelectWindow GetWindow();
    }
}
