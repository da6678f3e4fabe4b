namespace WvWMenu
{
    public interface IOperationFactory
    {
        /// <summary>
        /// 勢力情報取得クラスを作成する
        /// </summary>
        /// <returns>勢力情報取得クラス</returns>
        IForceInfoAcquisition CreateForceInfoAcquisition();

        /// <summary>
        /// 最近の戦況リスト取得クラスを作成する
        /// </summary>
        /// <returns>最近の戦況リスト取得クラス</returns>
        IRacentLogListAcquisition CreateRacentLogListAcquisition();

        /// <summary>
        /// 簡易命令リスト取得クラスを作成する
        /// </summary>
        /// <returns>簡易命令リスト取得クラス</returns>
        ISimpleCommandListAcquisition[] CreateSimpleCommandListAcquisitions();

        /// <summary>
        /// フィールド情報取得クラスを作成する
        /// </summary>
        /// <returns>フィールド情報取得クラス</returns>
        IFieldInfoAcquisition CreateFieldInfoAcquisition();

        /// <summary>
        /// 簡易命令管理クラスを作成する
        /// </summary>
        /// <returns>簡易命令管理クラス</returns>
        ISimpleCommandManager CreateSimpleCommandManager();

        /// <summary>
        /// 救助要請管理クラスを作成する
        /// </summary>
        /// <returns>救助要請管理クラス</returns>
        IRescueCommandManager CreateRescueCommandManager();
    }
}
