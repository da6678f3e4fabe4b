/*
 * Shows one of two objects depending on the enabled state. Enabled activates the first and hides
 * the second, and disabled does the reverse. Both objects must be assigned, since neither mode
 * checks for null.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    public class DisableDisplayChange : IDisableDisplayComponent
    {
        /// <summary>
        /// 有効時に表示するオブジェクト
        /// </summary>
        [SerializeField]
        GameObject m_enabled_display;

        /// <summary>
        /// 無効時に表示するオブジェクト
        /// </summary>
        [SerializeField]
        GameObject m_disable_display;

        #region IDisableDisplayComponent
        /// <summary>
        /// 有効/無効フラグ
        /// </summary>
        public override bool is_enabled
        {
            // Write-only: the state is held only in which object is active, so it cannot be read
            // back here.
            set
            {
                if (value)
                {
                    EnabledMode();
                }
                else
                {
                    DisableMode();
                }
            }
        }
        #endregion

        /// <summary>
        /// 有効モード
        /// </summary>
        void EnabledMode()
        {
            m_enabled_display.SetActive(true);
            m_disable_display.SetActive(false);
        }

        /// <summary>
        /// 無効モード
        /// </summary>
        void DisableMode()
        {
            m_enabled_display.SetActive(false);
            m_disable_display.SetActive(true);
        }
    }
}
