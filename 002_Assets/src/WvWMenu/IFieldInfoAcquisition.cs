using UnityEngine;

namespace WvWMenu
{
    public interface IFieldInfoAcquisition
    {
        /// <summary>
        /// ログイン中の攻城ID
        /// </summary>
        int login_field_no { get; }

        /// <summary>
        /// 陣地情報を取得する
        /// </summary>
        /// <param name="field_no">陣地情報を取得したい陣地番号</param>
        /// <returns></returns>
        FieldInfo GetFieldInfo(int field_no);

        /// <summary>
        /// 更新処理開始
        /// </summary>
        /// <param name="dst">更新完了時に呼ばれるメソッド実体</param>
        /// <returns>コルーチンオブジェクト</returns>
        Coroutine UpdateStart(System.Action dst);
    }
}
