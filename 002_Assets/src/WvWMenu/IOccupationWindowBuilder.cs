namespace WvWMenu
{
    public interface IOccupationWindowBuilder
    {
        /// <summary>
        /// ウィンドウを作成する
        /// </summary>
        void CreateWindow();

        /// <summary>
        /// 救助要請マネージャーを設定する
        /// </summary>
        void SetRescueCommandManager();

        /// <summary>
        /// フィールド情報リストを設定する
        /// </summary>
        void SetFieldInfos();

        /// <summary>
        /// 戦況ボタンに命令を登録する
        /// </summary>
        void SetForceStatusButtonCommand();

        /// <summary>
        /// 簡易命令ボタンに命令を登録する
        /// </summary>
        void SetSimpleCommandButtonCommand();

        /// <summary>
        /// 閉じるボタンに命令を登録する
        /// </summary>
        void SetCloseButtonCommand();

        /// <summary>
        /// 作成したウィンドウを引き渡す
        /// </summary>
        /// <returns>作成したウィンドウ</returns>
        OccupationWindow GetWindow();
    }
}
