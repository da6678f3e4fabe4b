/*
 * Abstract MonoBehaviour base for disabled-state visuals, which lets CustomButton hold one in a
 * serialized field.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    public abstract class IDisableDisplayComponent : MonoBehaviour
    {
        /// <summary>
        /// 制限を無効にするときに呼ぶ
        /// </summary>
        public abstract bool is_enabled
        {
            set;
        }
    }
}
