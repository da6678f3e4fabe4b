/*
 * Abstract base for components that swap their display on an input switch, driven by the
 * write-only is_on flag.
 */
using UnityEngine;

namespace CustomButtonUtility{
    /// <summary>
    /// 入力切り替えで表示を差し替えるコンポーネントのヘッダ
    /// </summary>
    public abstract class ISwitchDisplayComponent : MonoBehaviour
    {
        /// <summary>
        /// 切り替えフラグ
        /// </summary>
        public abstract bool is_on
        {
            set;
        }
    }

}
