namespace MobBook
{
    //============================================================
    /// <summary>
    /// Race種族選択ウィンドウビルダー
    /// </summary>
    public interface IRaceSelectWindowBuilder
    {
        void CreateWindow();
        void SetRaceBarCommand();
        void SetBackButtonCommand();
        void SetRaces();
        RaceSelectWindow GetWindow();
    }
}
