namespace WvWRank
{
    public interface IRankGetWindowBuilder
    {
        /// <summary>
        /// ウィンドウを作成する
        /// </summary>
        void CreateWindow();

        /// <summary>
        /// ランキング登録クラスを設定する
        /// </summary>
        void SetRankRegisterManager();

        /// <summary>
        /// ランキングバーリストを設定する
        /// </summary>
        void SetRanks();

        /// <summary>
        /// ユーザー情報バーを設定する
        /// </summary>
        void SetMyRankInfo();

        /// <summary>
        /// クリスタル数を設定する
        /// </summary>
        void SetCrystal();

        /// <summary>
        /// 閉じるボタンに命令を登録する
        /// </summary>
        void SetCloseButtonCommand();

        /// <summary>
        /// ヘルプ画面のボタンに命令を登録する
        /// </summary>
        void SetHelpBookElement();

        /// <summary>
        /// 作成したウィンドウを引き渡す
        /// </summary>
        /// <returns>作成したウィンドウ</returns>
        RankGetWindow GetWindow();
    }
}
