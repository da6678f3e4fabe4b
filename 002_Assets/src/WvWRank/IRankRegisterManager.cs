using UnityEngine;

namespace WvWRank
{
    public interface IRankRegisterManager
    {
        /// <summary>
        /// ランク
        /// </summary>
        int rank { set; get; }

        /// <summary>
        /// ランキング情報登録開始
        /// </summary>
        /// <param name="dst">登録完了時に呼ばれるメソッド実体</param>
        /// <returns>コルーチンオブジェクト</returns>
        Coroutine RegisterRankStart(System.Action<ServerApiResult> dst);
    }
}
