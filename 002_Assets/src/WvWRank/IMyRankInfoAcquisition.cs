using UnityEngine;

namespace WvWRank
{
    public interface IMyRankInfoAcquisition
    {
        /// <summary>
        /// ユーザー情報
        /// </summary>
        MyRankInfo my_rank_info { get; }

        /// <summary>
        /// 更新処理開始
        /// </summary>
        /// <param name="dst">更新完了時に呼ばれるメソッド実体</param>
        /// <returns>コルーチンオブジェクト</returns>
        Coroutine UpdateStart(System.Action dst);
    }
}
