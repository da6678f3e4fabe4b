using UnityEngine;

namespace WvWRank
{
    public interface ICrystalAcquisition
    {
        /// <summary>
        /// 保持クリスタル数
        /// </summary>
        int crystal { get; }

        /// <summary>
        /// 更新処理開始
        /// </summary>
        /// <param name="dst">更新完了時に呼ばれるメソッド実体</param>
        /// <returns>コルーチンオブジェクト</returns>
        Coroutine UpdateStart(System.Action dst);
    }
}
