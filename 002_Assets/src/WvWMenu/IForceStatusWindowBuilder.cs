namespace WvWMenu
{
    public interface IForceStatusWindowBuilder
    {
        /// <summary>
        /// ウィンドウを作成する
        /// </summary>
        void CreateWindow();

        /// <summary>
        /// チームごとの獲得ポイントを更新する
        /// </summary>
        void SetForcePoint();

        /// <summary>
        /// 占領状況ボタンに命令を登録する
        /// </summary>
        void SetOccupationButtonCommand();

        /// <summary>
        /// 簡易命令ボタンに命令を登録する
        /// </summary>
        void SetSimpleCommandButtonCommand();

        /// <summary>
        /// 戦況ログボタンに命令を登録する
        /// </summary>
        void SetRecentLogButtonCommand();

        /// <summary>
        /// ランキング情報ボタンに命令を登録する
        /// </summary>
        void SetRankInfoButtonCommand();

        /// <summary>
        /// 閉じるボタンにコマンドを登録する
        /// </summary>
        void SetCloseButtonCommand();

        /// <summary>
        /// 作成したウィンドウを引き渡す
        /// </summary>
        /// <returns>作成したウィンドウ</returns>
        ForceStatusWindow GetWindow();
    }
}
