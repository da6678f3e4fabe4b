/*
 * Shows the on/off state purely by scale. The target transform gets the on vector when true and
 * the off vector when false, which replaces its whole local scale, including z.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    public class SwitchDisplayReversal : ISwitchDisplayComponent
    {
        /// <summary>
        /// 表示を制御するオブジェクトの Transform
        /// </summary>
        [SerializeField]
        Transform m_display_transform;

        /// <summary>
        /// ON時のスケール値
        /// </summary>
        [SerializeField]
        Vector3 m_on_scale;

        /// <summary>
        /// OFF時のスケール値
        /// </summary>
        [SerializeField]
        Vector3 m_off_scale;

        #region ISwitchDisplayComponent
        /// <summary>
        /// 押し込むか位置を戻すか切り替える
        /// </summary>
        public override bool is_on
        {
            set
            {
                m_display_transform.localScale = value ? m_on_scale : m_off_scale;
            }
        }
        #endregion
    }
}
