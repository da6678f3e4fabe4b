using UnityEngine;

namespace WvWMenu
{
    public interface IForceInfoAcquisition
    {
        /// <summary>
        /// 今日の赤が占領している陣地の数
        /// </summary>
        int daily_red_point { get; }

        /// <summary>
        /// 今日の青が占領している陣地の数
        /// </summary>
        int daily_blue_point { get; }

        /// <summary>
        /// 今日の緑が占領している陣地の数
        /// </summary>
        int daily_green_point { get; }

        /// <summary>
        /// 通算の赤が占領している陣地の数
        /// </summary>
        int total_red_point { get; }

        /// <summary>
        /// 通算の青が占領している陣地の数
        /// </summary>
        int total_blue_point { get; }

        /// <summary>
        /// 通算の緑が占領している陣地の数
        /// </summary>
        int total_green_point { get; }

        /// <summary>
        /// 更新処理開始
        /// </summary>
        /// <param name="dst">更新完了時に呼ばれるメソッド実体</param>
        /// <returns>コルーチンオブジェクト</returns>
        Coroutine UpdateStart(System.Action dst);
    }
}
