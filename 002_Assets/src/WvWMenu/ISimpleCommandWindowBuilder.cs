namespace WvWMenu
{
    public interface ISimpleCommandWindowBuilder
    {
        /// <summary>
        /// ウィンドウを作成する
        /// </summary>
        void CreateWindow();

        /// <summary>
        /// 簡易命令リストを設定する
        /// </summary>
        void SetCommands();

        /// <summary>
        /// 陣営リザルトボタンに命令を登録する
        /// </summary>
        void SetForceStatusButtonCommand();

        /// <summary>
        /// 作戦要項ボタンに命令を登録する
        /// </summary>
        void SetOccupationButtonCommand();

        /// <summary>
        /// 閉じるボタンに命令を登録する
        /// </summary>
        void SetCloseButtonCommand();

        /// <summary>
        /// 作成したウィンドウを引き渡す
        /// </summary>
        /// <returns>作成したウィンドウ</returns>
        SimpleCommandWindow GetWindow();
    }
}
