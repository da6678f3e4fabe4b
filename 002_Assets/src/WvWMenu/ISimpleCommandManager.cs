namespace WvWMenu
{
    public interface ISimpleCommandManager
    {
        /// <summary>
        /// 簡易命令のメニュー番号
        /// </summary>
        int command_index { set; }

        /// <summary>
        /// 簡易命令の発言形式
        /// </summary>
        int chat_type { set; }

        /// <summary>
        /// 簡易命令を登録する
        /// </summary>
        void Remark();
    }
}
