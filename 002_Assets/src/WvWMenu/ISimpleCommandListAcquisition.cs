namespace WvWMenu
{
    public interface ISimpleCommandListAcquisition
    {
        /// <summary>
        /// 前処理（必要であれば）
        /// </summary>
        void Initialize();

        /// <summary>
        /// 簡易命令名
        /// </summary>
        string name { get; }

        /// <summary>
        /// 簡易命令発言形式
        /// </summary>
        int chat_type { get; }

        /// <summary>
        /// 簡易命令登録ダイアログメッセージ
        /// </summary>
        string dialog_message { get; }

        /// <summary>
        /// 簡易命令リスト
        /// </summary>
        SimpleCommandBar.BarMetaData[] commands { get; }
    }
}
