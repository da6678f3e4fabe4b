namespace MobBook
{
    //============================================================
    /// <summary>
    /// Field種別選択ウィンドウビルダー
    /// </summary>
    public interface IFieldSelectWindowBuilder
    {
        void CreateWindow();
        void SetFieldBarCommand();
        void SetBackButtonCommand();
        void SetFields();
        FieldSelectWindow GetWindow();
    }
}
