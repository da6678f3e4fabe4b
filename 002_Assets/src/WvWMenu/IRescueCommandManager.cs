namespace WvWMenu
{
    public interface IRescueCommandManager
    {
        /// <summary>
        /// 救助依頼をする攻城ID
        /// </summary>
        int field_no { set; }

        /// <summary>
        /// 救助依頼を登録する
        /// </summary>
        void Remark();
    }
}
