namespace WvWMenu
{
    public interface IOccupationDetailWindowBuilder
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
        /// フィールド情報を設定する
        /// </summary>
        void SetFieldInfo();

        /// <summary>
        /// 閉じるボタンに命令を登録する
        /// </summary>
        void SetCloseButtonCommand();

        /// <summary>
        /// 作成したウィンドウを引き渡す
        /// </summary>
        /// <returns>作成したウィンドウ</returns>
        OccupationDetailWindow GetWindow();
    }
}
