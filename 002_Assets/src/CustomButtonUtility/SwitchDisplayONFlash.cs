/*
 * Shows the flash object only while the button is on, by activating it with the assigned flag.
 */
using UnityEngine;

namespace CustomButtonUtility
{
    public class SwitchDisplayONFlash : ISwitchDisplayComponent
    {
        [SerializeField]
        GameObject m_flash_sprite;

        #region ISwitchDisplayComponent
        public override bool is_on
        {
            set
            {
                m_flash_sprite.SetActive(value);
            }
        }
        #endregion
    }
}
