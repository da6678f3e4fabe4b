/*
 * Shows the on state by activating one object and hiding the other, and the off state the reverse
 * way. Both objects must be assigned, since neither mode checks for null.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    public class SwitchDisplayChange : ISwitchDisplayComponent
    {
        /// <summary>
        /// ON時に表示されるオブジェクト
        /// </summary>
        [SerializeField]
        GameObject m_on_display;

        /// <summary>
        /// OFF時に表示されるオブジェクト
        /// </summary>
        [SerializeField]
        GameObject m_off_display;

        #region ISwitchDisplayHandler
        /// <summary>
        /// 切り替えフラグ
        /// </summary>
        public override bool is_on
        {
            // Write-only: CustomButton keeps the on flag itself and passes false here while
            // disabled, so a disabled button that is on still shows the off object.
            set
            {
                if (value)
                {
                    //ON状態
                    OnMode();
                }
                else
                {
                    //OFF状態
                    OffMode();
                }
            }
        }
        #endregion

        /// <summary>
        /// ON表示
        /// </summary>
        void OnMode()
        {
            m_on_display.SetActive(true);
            m_off_display.SetActive(false);
        }

        /// <summary>
        /// OFF表示
        /// </summary>
        void OffMode()
        {
            m_on_display.SetActive(false);
            m_off_display.SetActive(true);
        }
    }
}
