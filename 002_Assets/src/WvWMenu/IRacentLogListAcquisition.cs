using UnityEngine;

namespace WvWMenu
{
    public interface IRacentLogListAcquisition
    {
        /// <summary>
        /// 最近の戦況リスト
        /// </summary>
        RacentLogBar.BarMetaData[] logs { get; }

        /// <summary>
        /// 更新処理開始
        /// </summary>
        /// <param name="dst">更新完了時に呼ばれるメソッド実体</param>
        /// <returns>コルーチンオブジェクト</returns>
        Coroutine UpdateStart(System.Action dst);
    }
}
