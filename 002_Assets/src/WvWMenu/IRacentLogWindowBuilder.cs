namespace WvWMenu
{
    public interface IRacentLogWindowBuilder
    {
        /// <summary>
        /// ウィンドウを作成する
        /// </summary>
        void CreateWindow();

        /// <summary>
        /// 戦況ログバーリストを更新する
        /// </summary>
        void SetLogs();

        /// <summary>
        /// 閉じるボタンに命令を登録する
        /// </summary>
        void SetCloseButtonCommand();

        /// <summary>
        /// 作成したウィンドウを引き渡す
        /// </summary>
        /// <returns>作成したウィンドウ</returns>
        RacentLogWindow GetWindow();
    }
}
