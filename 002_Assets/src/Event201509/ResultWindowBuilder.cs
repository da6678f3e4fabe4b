namespace Event201509
{
    /// <summary>
    /// 大会用:ResultWindow を組み立てるビルダー（ResultWindowDirector が順に呼ぶ）
    /// </summary>
    public interface ResultWindowBuilder
    {
        ResultWindow result_window { get; }

        void Init();

        void CreateWindow();

        void SetBattleResult();

        void SetRank();

        void SetName();

        void SetLevel();

        void SetKill();

        void SetBattleResultTop10();

        void SetCloseButtonCommand();
    }
}
