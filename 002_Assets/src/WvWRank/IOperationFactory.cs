namespace WvWRank
{
    public interface IOperationFactory
    {
        /// <summary>
        /// ランキングリストの取得クラスを作成する
        /// </summary>
        /// <returns>ランキングリスト取得クラス</returns>
        IRankListAcquisition CreateRankListAcquisition();

        /// <summary>
        /// クリスタル数の取得クラスを作成する
        /// </summary>
        /// <returns>クリスタル数取得クラス</returns>
        ICrystalAcquisition CreateCrystalAcquisition();

        /// <summary>
        /// ユーザー情報の取得クラスを作成する
        /// </summary>
        /// <returns>ユーザー情報取得クラス</returns>
        IMyRankInfoAcquisition CreateMyRankInfoAcquisition();

        /// <summary>
        /// ランキング登録管理クラスを作成する
        /// </summary>
        /// <returns>ランキング登録管理クラス</returns>
        IRankRegisterManager CreateRankRegisterManager();
    }
}
